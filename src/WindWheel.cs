/*
 * Sweeps across nine stand indices in a fixed order. Each index is hit twice, 0.025 s apart, with
 * a further 0.035 s pause before the next index; the skill then disposes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FairyGUI;

public class WindWheel : CustomSkill
{
    float checktime;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Crash());
    }


    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator Crash()
    {
        int[] poslist = { 2, 3, 5, 6, 9, 8, 7, 4, 1 };
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j<2; j++)
            {
                Attack(poslist[i]);
                checktime = Time.time;
                while (true)
                {
                    yield return new WaitForFixedUpdate();

                    // Elapsed time is checked only on fixed updates, so waits round up. With a
                    // 0.02 s step, the 0.025 s wait ends after two steps, at 0.04 s.
                    if (Time.time - checktime >= 0.025f)
                    {
                        break;
                    }
                }
            }
            checktime = Time.time;
            while (true)
            {
                yield return new WaitForFixedUpdate();

                if (Time.time - checktime >= 0.035f)
                {
                    break;
                }
            }
        }


        Dispose();
    }
}
