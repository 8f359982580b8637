/*
 * Drives one character in the opening story. A Spine skeleton under the given Transform plays
 * looping idle or run, or a one-shot attack that queues idle after it. A FairyGUI text field added
 * to the root shows speech for a limited time. Init must run before any animation or speech call,
 * because it finds the skeleton and creates the text field.
 */
using System.Collections;
using UnityEngine;
using FairyGUI;

//开场剧情里的角色：播放动作，头上显示说的话
public class GuidePlayer : MonoBehaviour
{
    public int posindex;

    private SkeletonAnimation skeleton;
    private GTextField talk;
    private Coroutine talking;

    //type 0 战娘 1 怪物
    public void Init(Transform t, int type)
    {
        skeleton = t.FindChild("skeleton").GetComponent<SkeletonAnimation>();
        talk = new GTextField();
        talk.name = (type == 0 ? "hero" : "monster") + posindex + "talk";
        talk.visible = false;
        GRoot.inst.AddChild(talk);
        PlayIdle();
    }

    public void PlayIdle()
    {
        skeleton.state.SetAnimation(0, "idle", true);
    }

    public void PlayRun()
    {
        skeleton.state.SetAnimation(0, "run", true);
    }

    public void PlayAttack2()
    {
        skeleton.state.SetAnimation(0, "attack2", false);
        skeleton.state.AddAnimation(0, "idle", true, 0);
    }

    public void Talk(string words)
    {
        Say(words, 2);
    }

    //受惊：头上的感叹号显示time秒
    public void Surprise(int time)
    {
        Say("！", time);
    }

    private void Say(string words, float time)
    {
        // Stopping the previous coroutine keeps an older timer from hiding newer words early.
        if (talking != null)
        {
            StopCoroutine(talking);
        }
        talking = StartCoroutine(Saying(words, time));
    }

    private IEnumerator Saying(string words, float time)
    {
        talk.text = words;
        talk.visible = true;
        yield return new WaitForSeconds(time);
        talk.visible = false;
    }

    public void Dispose()
    {
        talk.Dispose();
        Destroy(gameObject);
    }
}
