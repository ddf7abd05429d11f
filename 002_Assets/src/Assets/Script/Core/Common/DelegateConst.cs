using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Script.Core.Common
{
    /// <summary> 系统常用的回调类型写在这里 </summary>
    public class DelegateConst
    {

        /// <summary> 按钮回调 </summary>
        public delegate void OnButtonEventHander(GameObject go);

        /// <summary> 按钮回调 </summary>
        public delegate void OnButtonEventHanderBtye(GameObject go, byte state);

        /// <summary> 按钮回调 </summary>
        public delegate void OnButtonEventHanderVec2(GameObject go, Vector2 pos);

        /// <summary> 回调为byte </summary>
        public delegate void OnCommandEventHander(byte type);

        /// <summary> 回调为bool </summary>
        public delegate void OnCommandBoolEventHandler(bool flag);

        /// <summary> 通用回调 </summary>
        public delegate void VoidDelegate();

    }

}
