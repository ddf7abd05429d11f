/*
 * Forwards share messages to the ShareScript in shareScript, one method per message name; the
 * observers are registered in Awake, before any Start runs.
 */
using UnityEngine;

public class ShareMedaritor : MonoBehaviour
{
    public ShareScript shareScript;
    void Awake()
    {
        MessageCenter.Ins.AddObserver(this, "SINASHARE");
        MessageCenter.Ins.AddObserver(this, "WECHATSHARE");
        MessageCenter.Ins.AddObserver(this, "MOMENTSHARE");
    }

    void HandleNotification(MSG msg)
    {
        switch (msg.name)
        {
            case "SINASHARE":
                {
                    shareScript.SinaShare();
                }
                break;
            case "WECHATSHARE":
                {
                    shareScript.WeChatSessionShare();
                }
                break;
            case "MOMENTSHARE":
                {
                    shareScript.WeChatMomentShare();
                }
                break;
        }
    }
}
