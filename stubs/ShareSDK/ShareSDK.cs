// Stand-in for the ShareSDK Unity plug-in (cn.sharesdk.unity3d, its Hashtable API): ShowShareView
// prints the request ("[sharesdk] ..."). The native side's answer comes in as the host's
// `send OBJECT _Callback JSON`, e.g. {"reqID":0,"status":1,"platform":1,"res":{}} (status
// 1 success, 2 fail, 3 cancel), and goes to shareHandler, as the plug-in's callback does.
using System;
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }
    public enum PlatformType { SinaWeibo = 1, WeChatSession = 22, WeChatMoments = 23 }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventResultListener(int reqID, ResponseState state, PlatformType type, Hashtable data);
        public EventResultListener shareHandler;

        public void ShowShareView(int reqID, PlatformType platform, Hashtable content)
        {
            UnityStub.Host.Print("[sharesdk] ShowShareView " + reqID + " " + platform + " " + MiniJSON.jsonEncode(content));
        }

        void _Callback(string data)
        {
            var res = (Hashtable)MiniJSON.jsonDecode(data);
            if (shareHandler != null)
                shareHandler(Convert.ToInt32(res["reqID"]), (ResponseState)Convert.ToInt32(res["status"]), (PlatformType)Convert.ToInt32(res["platform"]), res["res"] as Hashtable);
        }
    }
}
