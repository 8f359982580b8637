using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 用于Show之前
/// </summary>
public class WaitShow : MonoBehaviour
{
    public List<GameObject> showlist = new List<GameObject>();
    public List<float> waittimelist = new List<float>();
    float timecounting = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        timecounting += Time.deltaTime;
        for (int i = 0; i < waittimelist.Count; i++)
        {
            if (timecounting >= waittimelist[i])
            {
                showlist[i].SetActive(true);
            }
        }
    }
}
