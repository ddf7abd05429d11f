/*
 * Runs IEnumerator tasks on one hidden MonoBehaviour that persists across scene loads, and hands
 * each task's last yielded value to a callback when the task ends. The tasks map links a task to
 * its running Coroutine, and results caches its final value; both are keyed by the enumerator
 * instance. A second start of a task that is still registered waits for the first run to store its
 * result instead of stepping the enumerator again. A start after the task has finished reuses the
 * cached value. StopAllCoroutineTask clears both maps, so later starts run their tasks afresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script
{
    /// <summary>
    /// 协程任务管理：任务结束后把它最后 yield 的值（通常是 WWW）交给回调；
    /// 同一个任务再次启动时不重跑，等它结束后把同一个结果交给回调
    /// </summary>
    public static class ACoroutineManager
    {
        private class CoroutineRunner : MonoBehaviour
        {
        }

        private static CoroutineRunner runner;
        private static readonly Dictionary<IEnumerator, Coroutine> tasks = new Dictionary<IEnumerator, Coroutine>();
        private static readonly Dictionary<IEnumerator, object> results = new Dictionary<IEnumerator, object>();

        private static CoroutineRunner Runner
        {
            get
            {
                // Unity's == null is also true once the runner object has been destroyed, so a new
                // host object is built in that case.
                if (runner == null)
                {
                    GameObject go = new GameObject("ACoroutineManager");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<CoroutineRunner>();
                }
                return runner;
            }
        }

        public static void StartCoroutineTask(IEnumerator task)
        {
            StartCoroutineTask(task, null);
        }

        public static void StartCoroutineTask(IEnumerator task, Action<object> callback)
        {
            // StartCoroutine runs RunTask up to its first yield before it returns, so on a first
            // start the task is not yet in tasks and steps itself.
            tasks[task] = Runner.StartCoroutine(RunTask(task, callback));
        }

        private static IEnumerator RunTask(IEnumerator task, Action<object> callback)
        {
            object last = null;
            if (tasks.ContainsKey(task))
            {
                while (!results.ContainsKey(task))
                    yield return null;
            }
            if (!results.TryGetValue(task, out last))
            {
                while (task.MoveNext())
                {
                    last = task.Current;
                    yield return last;
                }
                results[task] = last;
            }
            tasks.Remove(task);
            if (callback != null)
                callback(last);
        }

        public static void StopCoroutineTask(IEnumerator task)
        {
            Coroutine coroutine;
            if (task != null && tasks.TryGetValue(task, out coroutine))
            {
                tasks.Remove(task);
                if (runner != null && coroutine != null)
                    runner.StopCoroutine(coroutine);
            }
        }

        public static void StopAllCoroutineTask()
        {
            tasks.Clear();
            results.Clear();
            if (runner != null)
                runner.StopAllCoroutines();
        }
    }
}
