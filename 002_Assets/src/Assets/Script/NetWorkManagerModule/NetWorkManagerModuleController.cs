/*
 * Queues form fields in a static dictionary shared by every caller and posts them to the server,
 * and offers coroutines that wait on downloads from the storage address, the server address or a
 * full URL. Callers add fields with WriteData and then run WriteSend with a path relative to
 * GlobalData.SeverAddress. The queue is cleared once the response arrives, so a batch should be
 * complete before WriteSend starts, and the next batch should begin only after it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Core.Helper;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = Assets.Script.Core.Helper.Debug;

namespace Assets.Script.NetWorkManagerModule
{

    public static class Extension
    {
        /// <summary>
        /// Only the empty string counts as empty; calling this on null makes str.Equals throw a
        /// NullReferenceException.
        /// </summary>
        public static bool isEmpty(this string str)
        {
            if (str.Equals(string.Empty))
                return true;

            return false;

        }
    }

    public class Common
    {
        /// <summary>
        /// MD5 加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string StrEncrypMd5(string str)
        {
            if (str == null)
            {
                // Null input returns this message text instead of a hash.
                return "加密字符不能为空";
            }
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bytValue, bytHash;
            bytValue = System.Text.Encoding.Default.GetBytes(str);
            bytHash = md5.ComputeHash(bytValue);
            // BitConverter gives dash-separated uppercase hex pairs; removing the dashes and
            // lowering the case yields 32 lowercase hex characters.
            string sTemp = System.BitConverter.ToString(bytHash).Replace("-", string.Empty);
            return sTemp.ToLower();
        }
    }


    /// <summary>
    /// NetWorkManagerModule控制器
    /// </summary>
    public class NetWorkManagerModuleController : WTFramework.WTMonoSingleton<NetWorkManagerModuleController>
    {
        //KEY
        public static Dictionary<string, string> formQueue = new Dictionary<string, string>();

        public override void OnSingletonInit()
        {
        }

        public void WritePrepare(int type)
        {
        }

        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="str1">key</param>
        /// <param name="str2">value</param>
        public void WriteData(string str1, string str2)
        {
            // The first value for a key wins; repeated keys are ignored until WriteSend clears the
            // queue.
            if (!formQueue.ContainsKey(str1))
                formQueue.Add(str1, str2);
        }

        /// <summary>
        /// 下载存储资源
        /// </summary>
        public IEnumerator get_image(string url)
        {
            // The base addresses differ: get_image uses GlobalData.StorageAddress, get_imageSever
            // uses GlobalData.SeverAddress, and Get_Headimg takes a full URL as given.
            WWW www = new WWW(GlobalData.StorageAddress + url);
            yield return www;
        }
        /// <summary>
        /// 下载服务器资源
        /// </summary>
        public IEnumerator get_imageSever(string url)
        {
            Debug.Log("get_image:" + GlobalData.SeverAddress + url);
            WWW www = new WWW(GlobalData.SeverAddress + url);
            yield return www;
        }

        /// <summary>
        /// 下载头像资源
        /// </summary>
        public IEnumerator Get_Headimg(string url)
        {
            WWW www = new WWW(url);
            yield return www;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public IEnumerator WriteSend(string url)
        {
            WWWForm form = new WWWForm();
            foreach (var item in formQueue)
            {
                form.AddField(item.Key, item.Value);
            }
            WWW www = new WWW(GlobalData.SeverAddress + url, form);
            Debug.Log(Time.time + "-WriteSend:" + GlobalData.SeverAddress + url);
            yield return www;
            if (www.error != null)
            {
                Debug.LogError(www.error);
            }
            // The queue is cleared even after an error, which is only logged, so a retry must
            // write its fields again.
            formQueue.Clear();
        }

    }
}
