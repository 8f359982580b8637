/*
 * Hits every living target four times, 0.5 s apart, then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;

/// <summary>
/// 龙卷风
/// </summary>
public class Tornado : CustomSkill
{
    float checktime;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(tornado());
    }


    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator tornado()
    {
        for (int i = 0; i < 4; i++)
        {
            Attack();
            checktime = Time.time;
            while (true)
            {
                yield return new WaitForFixedUpdate();

                // The gap is checked on fixed updates, so each wait lasts at least 0.5 s.
                if (Time.time - checktime >= 0.5f)
                {
                    break;
                }
            }
        }

        Dispose();
    }
}
