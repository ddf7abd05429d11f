/*
 * Each button press posts fields id and cid, both 1100001, to the configured url, prints either
 * the error or the response text, then disposes the request.
 */
using UnityEngine;
using System.Collections;

public class phpUnity1 : MonoBehaviour
{


    public string url;


    void OnGUI()
    {

        if (GUILayout.Button("Post php"))
        {
            StartCoroutine(OnGet());
        }
    }

    IEnumerator OnGet()
    {
        // 创建 Form 表单对象
        WWWForm form_1 = new WWWForm();       
        form_1.AddField("id", 1100001);
        form_1.AddField("cid", 1100001);
        // 发送 POST 请求
        WWW www = new WWW(url, form_1);
        yield return www;
        if (www.error != null)
        {
            print("php请求错误: 代码为" + www.error);
        }
        else
        {
            print("php请求成功" + www.text);
        }
        www.Dispose();
    }

}
