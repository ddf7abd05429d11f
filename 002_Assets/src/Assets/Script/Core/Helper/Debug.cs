/*
 * Forwards each message unchanged to Unity's console at info, warning or error level; other files
 * here alias this class as Debug.
 */
namespace Assets.Script.Core.Helper
{
    /// <summary>
    /// 日志输出
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
