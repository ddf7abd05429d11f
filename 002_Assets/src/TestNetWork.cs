/*
 * On each press, adds a user id and a password passed twice through Common.StrEncrypMd5 to
 * NetWorkManagerModuleController.formQueue; no request is sent here.
 */
using UnityEngine;
using Assets.Script.NetWorkManagerModule;

public class TestNetWork : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), "SendTest"))
        {

            NetWorkManagerModuleController.formQueue.Add("userId", "100002");
                                                         NetWorkManagerModuleController.formQueue.Add("password", Common.StrEncrypMd5(Common.StrEncrypMd5("YOUR_PASSWORD")));



        }
    }
}
