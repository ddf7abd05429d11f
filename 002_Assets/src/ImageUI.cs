/*
 * Start finds the object named Exit and hooks its Button click to OnClick, which loads the AllDemo
 * scene when Exit is the sender.
 */
using UnityEngine.UI;

using UnityEngine;

public class ImageUI :  MonoBehaviour
{
    GameObject exit;
    // Use this for initialization
    void Start()
    {
        exit = GameObject.Find("Exit");
        Button exit_Button = exit.GetComponent<Button>();
        exit_Button.onClick.AddListener(delegate () { OnClick (exit); });
    }

    public void OnClick(GameObject sender)
    {

        if (sender == exit)
        {
            Application.LoadLevel("AllDemo");
        }
    }

}
