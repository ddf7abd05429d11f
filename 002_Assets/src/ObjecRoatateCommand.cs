/*
 * Posts the touch's deltaPosition as an OBJECTROTATE message on every physics step while exactly
 * one finger is down.
 */
using UnityEngine;

public class ObjecRoatateCommand : MonoBehaviour {

	void Start () {
        MessageCenter.Ins.AddObserver(this, "OBJECTROTATE");
	}
	
	
	void Update () {
	
	}



    void FixedUpdate()
    {
        if (Input.touchCount == 1)
        {
            MessageCenter.Ins.PostMessage(this, "OBJECTROTATE", Input.touches[0].deltaPosition);

        }
    }

    void HandleNotification(MSG msg)
    {
        transform.Rotate(Vector3.up, -((Vector2)msg.data).x, Space.World);
    }
}
