/*
 * Reveals text one character per frame in a FairyGUI field. SetComponent must run before
 * StartType, which resets the count and hides the continue button when hideBtn is set. Update then
 * grows the shown prefix until all of it shows, and at that point shows the button and calls
 * onFinish once.
 */
using System;
using UnityEngine;
using FairyGUI;

//打字效果：把文字逐字打进文本框，打完前可隐藏继续按钮
public class Typer : MonoBehaviour
{
    //没有正在打的字
    public bool finish = true;

    private GTextField textField;
    private GComponent continueBtn;
    private bool hideBtn;
    private string content = string.Empty;
    private int count;
    private Action onFinish;

    public void SetComponent(GTextField text, GComponent continuebtn, bool hidebtn)
    {
        textField = text;
        continueBtn = continuebtn;
        hideBtn = hidebtn;
    }

    public void StartType(string content, Action onfinish)
    {
        this.content = content ?? string.Empty;
        onFinish = onfinish;
        count = 0;
        finish = false;
        textField.text = string.Empty;
        if (hideBtn)
        {
            continueBtn.visible = false;
        }
    }

    //每帧打一个字，不随Time.timeScale停下(战斗暂停时引导也在说话)
    void Update()
    {
        if (finish)
        {
            return;
        }
        // An empty string finishes on the first Update, with count staying at 0.
        count = Math.Min(count + 1, content.Length);
        textField.text = content.Substring(0, count);
        if (count == content.Length)
        {
            finish = true;
            continueBtn.visible = true;
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
