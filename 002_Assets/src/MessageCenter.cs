/*
 * 消息中心：观察者按消息名注册，PostMessage 把 MSG 交给每个观察者的 HandleNotification(MSG)（可为私有）。
 * 没有注销接口，切换场景后已销毁的观察者在投递时移除。
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class MessageCenter
{
    static MessageCenter ins;
    public static MessageCenter Ins
    {
        get
        {
            if (ins == null)
                ins = new MessageCenter();
            return ins;
        }
    }

    /// <summary>
    /// Maps a message name to its observers; one component can be listed under several names.
    /// </summary>
    Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public void AddObserver(Component observer, string name)
    {
        if (!observers.ContainsKey(name))
            observers[name] = new List<Component>();
        // Registering the same component twice for a name is ignored, so it gets each message
        // once.
        if (!observers[name].Contains(observer))
            observers[name].Add(observer);
    }

    public void PostMessage(Component sender, string name)
    {
        PostMessage(sender, name, null);
    }

    public void PostMessage(Component sender, string name, object data)
    {
        List<Component> list;
        // A message name that nobody registered for is dropped without any call.
        if (!observers.TryGetValue(name, out list))
            return;
        // Unity's == null is true for destroyed components, so observers from unloaded scenes are
        // removed here.
        list.RemoveAll(o => o == null);
        MSG msg = new MSG(name, data);
        // Iterates a copy so that a handler which registers observers does not disturb the loop;
        // an exception thrown by a handler reaches the caller wrapped in
        // TargetInvocationException, and later observers are skipped.
        foreach (Component observer in list.ToArray())
        {
            MethodInfo handler = observer.GetType().GetMethod("HandleNotification", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (handler != null)
                handler.Invoke(observer, new object[] { msg });
        }
    }
}
