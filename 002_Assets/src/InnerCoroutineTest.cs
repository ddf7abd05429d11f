/*
 * Test harness driven by on-screen buttons and the space key. Start launches an endless coroutine
 * that prints the time every three seconds until space stops it through the stored enumerator. One
 * button posts a login form. Another requests a recommendation list and appends its JSON entries
 * to WaringMsgList. A third downloads the bundle named by the pc field of the entry with pid "34".
 * That third button depends on the list having been filled first; otherwise tempUrl keeps whatever
 * value it last had.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.NetWorkManagerModule;

public class InnerCoroutineTest : MonoBehaviour
{

    /// <summary>
    /// Kept so Update can stop this same running instance; StopCoroutine needs that exact
    /// enumerator.
    /// </summary>
    IEnumerator coroutine;
    //分类列表存取发送数据

    public class categoryData
    {
        public string pid { set; get; }
        public string p_name { set; get; }
        public string p_pic { set; get; }
        public string p_rating { set; get; }
        public string ios { set; get; }
        public string and { set; get; }
        public string pc { set; get; }
        public string iosSize { set; get; }
        public string andSize { set; get; }
        public string pcSize { set; get; }
        public override string ToString()
        {
            return string.Format("pid:{0};p_name:{1};p_pic:{2};p_rating:{3};ios:{4};iosSize:{5};and:{6};andSize:{7};pc:{8};pcSize:{9}", pid, p_name, p_pic, p_rating, ios, iosSize, and, andSize, pc, pcSize);
        }
    }
    public List<categoryData> WaringMsgList = new List<categoryData>();
    void Start()
    {
        print("Starting " + Time.time);

        //每隔几秒运行
        coroutine = WaitAndPrint(3.0F);
        StartCoroutine(coroutine);
        print("Done " + Time.time);
    }

    public IEnumerator WaitAndPrint(float waitTime)
    {

        // Loops until stopped from Update.
        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            print("WaitAndPrint " + Time.time);
        }

    }

    void Update()
    {
        // if you hit the space key, quit the test
        if (Input.GetKeyDown("space"))
        {
            StopCoroutine(coroutine);
            print("Stopped " + Time.time);
        }
    }

    public string tempUrl;
    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), "Test"))
        {
            ACoroutineManager.StartCoroutineTask(logining(), (object obj) =>
            {
                //接受数据
                WWW www = obj as WWW;               
            });
        }
        if (GUI.Button(new Rect(0, 100, 100, 100), "TestClassList"))
        {
            NetWorkManagerModuleController.Instance.WriteData("user_id", "2");
            NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);

            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_Recommend), (object _categoryObj) =>
            {
                WWW www = _categoryObj as WWW;


                // The response text must be a JSON array whose keys match categoryData's property
                // names; each press appends, so repeated presses add duplicate entries.
                categoryData[] ListData = LitJson.JsonMapper.ToObject<categoryData[]>(www.text);
                foreach (categoryData obj in ListData)
                {
                    WaringMsgList.Add(obj);
                }
            });
        }
        if (GUI.Button(new Rect(0, 200, 100, 100), "ShowClassList"))
        {
            // Scans the whole list: if several entries have pid "34" the last one wins, and with
            // none tempUrl is left unchanged.
            for (int i = 0; i < WaringMsgList.Count; i++)
            {
                if (WaringMsgList[i].pid == "34")
                {
                    tempUrl = WaringMsgList[i].pc;
                }

            }

            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + tempUrl), (object obj) =>
            {
                WWW www = obj as WWW;

                //没有找到资源包时不实例化
                if (www.assetBundle != null)
                {
                    GameObject go = Instantiate(www.assetBundle.LoadAssetAsync("model").asset) as GameObject;
                    // Unloads the bundle's data but keeps the object already instantiated.
                    www.assetBundle.Unload(false);
                }


            });

        }


    }

    IEnumerator logining()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", "1");
        // Posts user_id 1 to the personal endpoint under GlobalData.SeverAddress and only logs the
        // outcome.
        WWW www = new WWW(GlobalData.SeverAddress + "admin_panel/client/personal.php", form);

        yield return www;
        if (www.error != null)
        {
            print("error is login:" + www.error);
        }
        else
        {
            print(www.text);
        }
    }

}
