/*
 * Instance returns the cached T, else one found in the scene, else a new GameObject named after T
 * that survives scene loads. SetInstance calls OnSingletonInit once per new value; Awake registers
 * the first instance to wake, and Dispose clears the cache so the next read searches again.
 */
using UnityEngine;

namespace WTFramework
{
    /// <summary>
    /// 单例基类：Instance 找到场景中已有的 T，没有则创建一个以 T 命名的 GameObject
    /// </summary>
    public abstract class WTMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    T found = FindObjectOfType<T>();
                    if (found == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        // Only the auto-created object is kept across scene loads; one found in
                        // the scene is not.
                        DontDestroyOnLoad(go);
                        found = go.AddComponent<T>();
                    }
                    // AddComponent already ran Awake, which set this same value, so this call
                    // returns early and OnSingletonInit runs only once.
                    SetInstance(found);
                }
                return instance;
            }
        }

        private static void SetInstance(T value)
        {
            if (instance == value) return;
            instance = value;
            (value as WTMonoSingleton<T>).OnSingletonInit();
        }

        protected virtual void Awake()
        {
            if (instance == null)
                SetInstance(this as T);
        }

        public virtual void OnSingletonInit()
        {
        }

        /// <summary>
        /// 释放单例，下次访问 Instance 时重新创建
        /// </summary>
        public void Dispose()
        {
            if (instance == this)
                instance = null;
        }
    }
}
