using UnityEngine;
using FairyGUI;

/// <summary>
/// 飞行物
/// </summary>
public class FlyItem : MonoBehaviour
{
    public float speed;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
