using UnityEngine;

public class GuidePlayer : MonoBehaviour
{
    public int posindex;

    public void Init(Transform t, int type)
    {
    }

    public void PlayIdle()
    {
    }

    public void PlayRun()
    {
    }

    public void PlayAttack2()
    {
    }

    public void Talk(string words)
    {
    }

    public void Surprise(int time)
    {
    }

    public void Dispose()
    {
    }
}
