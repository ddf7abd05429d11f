/*
 * Drives a panorama view. Each frame, the main camera is slerped toward the device gyro attitude,
 * and a one-finger drag rotates the "LeftRight" pivot and its child pivot, under which this object
 * is placed. Scale turns a pinch into field-of-view changes, clamped between 20 and 100 degrees.
 * In the editor, the component disables itself so Update does not run. Once both pivots are
 * destroyed, the gyro is switched off and this object destroys itself.
 */
using UnityEngine;

public class VRPicController : MonoBehaviour
{

    public Transform leftRight;
    public Transform upDown;
    private  Camera cam;
    #region 缩放用变量
    private Touch oldTouch1;  //上次触摸点1(手指1)  
    private Touch oldTouch2;  //上次触摸点2(手指2)  
    private Touch newTouch1;  //最新触摸点1(手指
    private Touch newTouch2;  //最新触摸点2(手指2)  
    #endregion

    private Quaternion cameraBase = Quaternion.identity;

    private Quaternion calibration = Quaternion.identity;

    /// <summary>
    /// This base orientation is a 90° turn about X, undone through referanceRotation.
    /// </summary>
    private Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);

    private Quaternion referanceRotation = Quaternion.identity;

    /// <summary>
    /// With a slerp factor of 0.5 per frame, the camera moves halfway to the gyro target each
    /// frame, which smooths sensor jitter.
    /// </summary>
    private const float lowPassFilterFactor = 0.5f;

    private Quaternion quatMult;


    // Use this for initialization
    protected void Start()
    {
        leftRight = GameObject.Find("LeftRight").transform;
        // The upDown pivot is the first child of LeftRight, so horizontal and vertical drags
        // rotate nested transforms.
        upDown = leftRight.transform.GetChild(0);
        transform.SetParent(upDown);
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            // Disabling the component stops Update in the editor, where no gyro is present.
            enabled = false;
        }
        Input.gyro.enabled = true;
        if (Input.gyro.enabled)
        {
            Vector3 grav = Input.gyro.gravity;
            Vector3 rotRate = Input.gyro.rotationRate;
            Vector3 rotRateUnbiased = Input.gyro.rotationRateUnbiased;

            Input.gyro.updateInterval = 0.1f;
            Vector3 userAccel = Input.gyro.userAcceleration;
            // change to the right landscape mode (if you're in portrait mode then use Quaternion(0, 0, 0.7071f, 0.7071f) instead)
            quatMult = new Quaternion(0, 0, 1, 0);
            
        }
        
        // Because calibration is identity here, this reduces to the inverse of baseOrientation.
        referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);

        cam = GameObject.Find("Main Camera").GetComponent<Camera>();

        // A texture scale of (-1, 1) mirrors the main texture horizontally.
        gameObject.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(-1, 1));
    }
    private static Quaternion ConvertRotation(Quaternion q)
    {
        // Negating z and w flips handedness, the usual conversion from device gyro attitude to
        // Unity's coordinate frame.
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }
    // Update is called once per frame
    void Update()
    {

        if (Input.gyro.enabled)
        {
            cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation, cameraBase * ConvertRotation(referanceRotation * Input.gyro.attitude), lowPassFilterFactor);
        }
        if (Input.touchCount==1)
        {
            Rotate();
        }   
        if ( leftRight == null && upDown == null)
        {
            Input.gyro.enabled = false;
            Destroy(gameObject);
        }
    }

    private void Scale()
    {
        newTouch1 = Input.GetTouch(0);
        newTouch2 = Input.GetTouch(1);
        //第2点刚开始接触屏幕, 只记录，不做处理  
        if (newTouch2.phase == TouchPhase.Began)
        {
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
            return;
        }

        //计算老的两点距离和新的两点间距离，变大要放大模型，变小要缩放模型  
        if (newTouch2.phase == TouchPhase.Moved)
        {
            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
            float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);
            float offset = oldDistance - newDistance;
            // The field of view changes by a fixed 0.8° per frame: it widens when the fingers
            // close and narrows when they spread.
            float temp = cam.fieldOfView + 0.8f * Mathf.Sign(offset);
            cam.fieldOfView = temp;
            if (cam.fieldOfView > 100)
            {
                cam.fieldOfView = 100f;
            }
            if (cam.fieldOfView < 20)
            {
                cam.fieldOfView = 20f;
            }
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
        }
    }

    private void Rotate()
    {   //unity中的输入系统，实际上有2点
        //1.滑动
        //2.位置变化无滑动(持续按住某个点)
        //我们此处采用却换触摸类型判断，而不是直接监测位置变化量
        if (Input.GetTouch(0).phase == TouchPhase.Moved)
        {

            // The drag is read from Unity's Mouse X/Y axes rather than from the touch delta.
            float xMove = Input.GetAxis("Mouse X");
            float yMove = Input.GetAxis("Mouse Y");

            // Only the dominant axis rotates, and movements within ±0.1 are ignored.
            if (Mathf.Abs(xMove) > Mathf.Abs(yMove))
            {
                if (xMove < -0.1)
                {
                    // Rotation runs at 70° per second about the camera's current up axis in world
                    // space, so a swipe turns the view relative to where the camera faces.
                    leftRight.Rotate(-cam.transform.up, 70 * Time.deltaTime, Space.World);
                }
                if (xMove > 0.1)
                {
                    leftRight.Rotate(cam.transform.up, 70 * Time.deltaTime, Space.World);
                }
            }

            if (Mathf.Abs(yMove) > Mathf.Abs(xMove))
            {
                if (yMove < -0.1)
                {
                    upDown.Rotate(-cam.transform.right, 70 * Time.deltaTime, Space.World);
                }
                if (yMove > 0.1)
                {
                    upDown.Rotate(cam.transform.right, 70 * Time.deltaTime, Space.World);
                }
            }
        }
    }
}
