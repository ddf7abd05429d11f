/*
 * Start wires the add, clear and Exit buttons to OnClick and reads the tracking flag from
 * VoidARMain on MainCamera as 1 or 0. Add asks VoidAR to add the current shape as an image target
 * and logs the reported success and name. Clear resets VoidAR, and Exit loads AllDemo. OnGUI
 * recolours the Image object by the VoidAR track status.
 */
using System;
using UnityEngine.UI;

using UnityEngine;
using System.Diagnostics;
using System.Text;

public class ShapeUI : MonoBehaviour {
   
    GameObject add;
    GameObject clear;
    GameObject exit;
    GameObject image; 
    int isTracking= 1;

	void Start () {
        image = GameObject.Find("Image");
         add = GameObject.Find("add");
        Button add_Button = add.GetComponent<Button>();
        add_Button.onClick.AddListener(delegate () { OnClick(add); });

        clear = GameObject.Find("clear");
        Button clear_Button = clear.GetComponent<Button>();
        clear_Button.onClick.AddListener(delegate () { OnClick(clear); });

        exit = GameObject.Find("Exit");
        Button exit_Button = exit.GetComponent<Button>();
        exit_Button.onClick.AddListener(delegate () { OnClick( exit); });

        // The flag is read only once here, so later changes to VoidARMain.tracking do not reach
        // addCurrentShapeImageTarget.
        isTracking = GameObject.Find("MainCamera").GetComponent<VoidARMain>().tracking ? 1 : 0;

        

    }

    void OnGUI()
    {
        Image image = this.image.GetComponent<Image >();

        int staus =VoidAR.GetInstance().getTrackStatus();
        // Status 0 shows red, 1 shows blue and any other value shows green; OnGUI can run several
        // times per frame, so the colour is set repeatedly.
        if (staus == 0)
        {
            image.color = new Color(1.0f, 0, 0, 1.0f);
        }
        else if( staus == 1)
        {
            image.color = new Color(0.0f , 0,1.0f, 1.0f);
        }
        else
        {
            image.color = new Color(0, 1.0f, 0, 1.0f);
        }
        
    }

    public void OnClick(GameObject sender)
    {
        if (sender == add)
        {
            int success = 0;
            Byte[] buff = new Byte[512];
            VoidAR.GetInstance().addCurrentShapeImageTarget(ref success,buff, isTracking);

            string str = System.Text.Encoding.UTF8.GetString(buff);

            UnityEngine.Debug.Log("success  :" + success + "name : " + str);
        }
        else if (sender == clear)
        {

            VoidAR.GetInstance().reset();
        }
        else if (sender == exit)
        {
            Application.LoadLevel("AllDemo");
        }
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnPreRender()
    {
    }
    void OnPostRender()
    {
    }
}
