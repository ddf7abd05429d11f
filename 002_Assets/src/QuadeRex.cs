using UnityEngine;

namespace QuadeRex
{
    /// <summary>
    /// 与 WTFramework.WTMonoSingleton 同一个单例：同一类型只有一个实例
    /// </summary>
    public abstract class WTMonoSingleton<T> : WTFramework.WTMonoSingleton<T> where T : MonoBehaviour
    {
    }

    public abstract class SolriRen<T> : WTFramework.WTMonoSingleton<T> where T : MonoBehaviour
    {
    }
}
