using System;
using UnityEngine;
using FairyGUI;

public class Typer : MonoBehaviour
{
    public bool finish;

    public void SetComponent(GTextField text, GComponent continuebtn, bool hidebtn)
    {
    }

    public void StartType(string content, Action onfinish)
    {
    }
}
