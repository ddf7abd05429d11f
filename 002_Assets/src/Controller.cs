/*
 * Lets the user inspect a loaded 3D model by touch. Init resizes the object from a singleton's
 * per-name table and wraps it in a new parent through DealPoint. It then fits that parent to the
 * view of the first camera in the "3DModule" scene and starts LoadModuleAni, which tweens the
 * model in, records the baseline scale and position and hooks the reset button. Update sends one
 * finger to ObjectRotate and two fingers to ObjectScale. ObjectScale either pans or pinch-scales.
 * The isStop flag blocks gestures while the intro and reset tweens run. Init must run first,
 * because every gesture acts on the activeobject it sets.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UGUIEventModule;
using Assets.Script.Core.Common;
using WTFramework;
using Assets.Script.Modules.SLamModule;

public class Controller : MonoBehaviour
{
    /// <summary>
    /// The old touches are the baseline for the next frame's finger distance, and they are
    /// refreshed only after a Moved frame.
    /// </summary>
    public Touch oldTouch1;  //上次触摸点1(手指1)  
    public Touch oldTouch2;  //上次触摸点2(手指2)  
    public Touch newTouch1;  //最新触摸点1(手指
    public Touch newTouch2;  //最新触摸点2(手指2)  

    //原始数据
    public Vector3 NormalPosition;
    public Vector3 NormalAngles;
    public Vector3 NormalScale;

    /// <summary>
    /// MinScale is set to half the post-intro scale, and a pinch that would reach it on any axis is
    /// ignored.
    /// </summary>
    public Vector3 MinScale;
    /// <summary>
    /// ShowScale is captured once after the intro, so every pinch step is proportional to it rather
    /// than to the current scale.
    /// </summary>
    public Vector3 ShowScale;
    /// <summary>
    /// While true, Update ignores all touches; Init, ResetModel and their coroutines toggle it
    /// around their tweens.
    /// </summary>
    public bool isStop;

    public GameObject TopPanel;
    public GameObject BottomPanel;
    public GameObject LeftPanel;
    public GameObject RightPanel;
    public GameObject activeobject;

    /// <summary>
    /// These pan limits are derived in Init from the world position of the screen's top-right
    /// corner and read by the clamp in ObjectScale.
    /// </summary>
    private float maxy;
    private float miny;
    private float maxx;
    private float minx;
    private Vector3 boxsize;
    /// <summary>
    /// The box-to-view ratio is the smaller of the width and height ratios, so the whole collider
    /// box fits the camera view at depth distance.
    /// </summary>
    public float size;  //是box和碰撞体缩放比
    private Camera cam;

    /// <summary>
    /// This is the depth from the camera at which viewport corners are projected to compute size.
    /// </summary>
    public float distance = 90;
    /// <summary>
    /// This multiplier on pan steps is set after each accepted pinch to current scale over
    /// NormalScale, so panning covers more ground when zoomed in.
    /// </summary>
    private float speed = 1f;
    void Start()
    {

    }
    public void Init()
    {
        // The table is looked up by this object's name, and the stored size is halved before use.
        transform.localScale = WTMonoSingleton<ARKitSLamModuleController>.Instance.originalSizeAngle[gameObject.name].oriSize / 2;
        transform.localEulerAngles = WTMonoSingleton<ARKitSLamModuleController>.Instance.originalSizeAngle[gameObject.name].oriAngle;
        // DealPoint replaces activeobject with a fresh parent, so boxsize must be read afterwards
        // from that parent's collider.
        DealPoint();
        activeobject.transform.SetParent(GameObject.Find("Root").transform);

        boxsize = activeobject.GetComponent<BoxCollider>().size;

        Vector3 v3tl = Vector3.zero;
        Vector3 v3cc = Vector3.zero;
        Vector3 v3br = Vector3.zero;

        // Only the first root object carrying a Camera is used; if there is none, size stays 0 and
        // v3cc stays zero.
        GameObject[] Camera3D = SceneManager.GetSceneByName("3DModule").GetRootGameObjects();
        foreach (GameObject a in Camera3D)
        {
            if (a.GetComponent<Camera>() != null)
            {
                cam = a.GetComponent<Camera>();
                // Viewport corners (0,0) and (1,1) at depth distance span the visible rectangle in
                // world space.
                v3tl = a.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0, 0, distance));
                v3br = a.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(1, 1, distance));
                v3cc = a.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, distance));

                //计算显示窗口的缩放(需要铺满全屏)
                Vector3 d = v3br - v3tl;
                //用设备分辨率计算（放入Build中后，使用场景视图的宽高不准）
                if (d.x / boxsize.x > d.y / boxsize.y)
                {
                    // The smaller ratio wins. With d = (16, 9) and boxsize = (2, 1), the ratios
                    // are 8 and 9, so the else branch sets size to 8.
                    size = d.y / boxsize.y;
                }
                else
                {
                    size = d.x / boxsize.x;
                }
                Debug.Log(v3tl + "" + v3br + "差值" + (v3br - v3tl));
                break;
            }
        }
        Debug.Log(v3cc);
        miny = 1000 - v3cc.y;
        maxy = v3cc.y - 1000;
        minx = 1000 - v3cc.x;
        maxx = v3cc.x - 1000;
        // This is half the box height at the 0.85 × size scale that LoadModuleAni tweens to.
        // DealPoint put the pivot at the model's base, so shifting down by this amount centres the
        // model on the parent origin.
        float magicnumber = size * 0.85f * boxsize.y / 2;
        activeobject.transform.localPosition = new Vector3(0, -magicnumber, 0);
        // Gestures stay blocked until LoadModuleAni finishes.
        isStop = true;
        StartCoroutine(LoadModuleAni());
    }
    public void DealPoint()
    {
        // The physics components and CubeScript are removed, so the wrapped model only takes part
        // in display and gestures.
        if (transform.GetComponent<Rigidbody>())
        {
            DestroyImmediate(transform.GetComponent<Rigidbody>());
        }
        DestroyImmediate(transform.GetComponent<CubeScript>());
        DestroyImmediate(transform.GetComponent<BoxCollider>());

        gameObject.SetActive(true);
        //创建一个空的父物体
        GameObject parent = new GameObject();
        //将目标转成空物体的子物体
        transform.SetParent(parent.transform);

        //将中心挪到世界原点
        parent.transform.position = Vector3.zero;


        //计算物体的总中心
        Vector3 center = Vector3.zero;
        // Renderers are gathered from the parent, so every renderer in the model hierarchy counts.
        Renderer[] renderers = parent.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            center += renderers[i].bounds.center;
        }
        //求出中心平均值，并且作为轴心点
        center /= parent.GetComponentsInChildren<Renderer>().Length;

        // The bounds start at zero size on the average centre and grow to enclose each renderer.
        Bounds bounds = new Bounds(center, Vector3.zero);

        //Encapsulate特征:包含内部对象所有大小的Bounds会逐渐变大，反之较小
        foreach (Renderer childrenR in renderers)
        {
            bounds.Encapsulate(childrenR.bounds);
        }
        //计算出包含子物体的父物体的大小后就可以通过减去bounds.center的值来获取组合的中心点的单个值，然后就可以设置每个单独的值，将新的中心点实际移动到原来的位置
        foreach (Transform singleTransform in parent.transform)
        {
            // Each direct child is shifted so the combined bounds centre lands on the parent
            // origin and is then raised by half its height. For example, with centre (1,3,0) and
            // height 4, a child moves by (-1,-1,0) and the bottom ends at y = 0.
            singleTransform.position = singleTransform.position - bounds.center + new Vector3(0, bounds.size.y / 2, 0);
        }

        BoxCollider boxcollider = null;
        if (parent.GetComponent<BoxCollider>() == null)
        {
            boxcollider = parent.gameObject.AddComponent<BoxCollider>();
        }
        else
        {
            boxcollider = parent.GetComponent<BoxCollider>();
        }
        // The collider centre is raised by the same half height, so it matches the shifted
        // geometry.
        boxcollider.center = new Vector3(0, bounds.size.y / 2, 0);
        boxcollider.size = bounds.size;
        boxcollider = null;

        renderers = null;
        // From here on, activeobject is the wrapper, not the original object.
        activeobject = parent;
    }
    public IEnumerator LoadModuleAni()
    {
        // The loading page is hidden as soon as the intro begins.
        GameObject.Find("FrontCanvas/LoadingPage").SetActive(false);

        // The forward move is a quarter of the collider depth multiplied by size.
        float z = size * activeobject.GetComponent<BoxCollider>().size.z / 4;
        Tweener tweener1 = activeobject.transform.DOLocalMoveZ(z, 0.3f);
        Tweener tweener = activeobject.transform.DOScale(new Vector3(size * 0.85f, size * 0.85f, size * 0.85f), 0.5f);
        // The 0.8 s wait outlasts both tweens (0.3 s and 0.5 s), so the values recorded below are
        // the final ones.
        yield return new WaitForSeconds(0.8f);

        ShowScale = activeobject.transform.localScale;
        NormalScale = activeobject.transform.localScale;
        MinScale = activeobject.transform.localScale * 0.5f;
        isStop = false;

        NormalPosition = activeobject.transform.localPosition;

        // The reset button is bound only here, after NormalScale and NormalPosition exist for
        // Reset to tween back to.
        UGUIEventListener.Get(GameObject.Find("FrontCanvas/Resources3DPanel/Btn_Recovery")).onClick = ResetModel;
    }

    void Update()
    {
        // One finger rotates and two fingers pan or scale; three or more touches do nothing.
        if (Input.touchCount == 1 && !isStop)
        {
            Debug.Log("旋转");
            ObjectRotate();
        }
        else if (Input.touchCount == 2 && !isStop)
        {
            Debug.Log("缩放");
            ObjectScale();
        }
    }

    public void ObjectScale()
    {
        newTouch1 = Input.GetTouch(0);
        newTouch2 = Input.GetTouch(1);
        //第2点刚开始接触屏幕, 只记录，不做处理  
        if (newTouch2.phase == TouchPhase.Began)
        {
            Debug.Log("开始");
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
            return;
        }

        //计算老的两点距离和新的两点间距离，变大要放大模型，变小要缩放模型  
        if (newTouch2.phase == TouchPhase.Moved)
        {
            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
            float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);

            // When both finger spreads are under 350 px, the gesture counts as a two-finger pan
            // that follows finger 1. Otherwise it is a pinch.
            if (oldDistance < 350f && newDistance < 350f)
            {
                Vector2 mov = newTouch1.position - oldTouch1.position;
                Debug.Log(mov);
                // Each pixel moves the model 0.0001 × size × speed units.
                activeobject.transform.localPosition += new Vector3(mov.x * size * 0.0001f, mov.y * size * 0.0001f, 0) * speed;
                Vector3 scale = activeobject.transform.localScale;
                activeobject.transform.localPosition = new Vector3(Mathf.Clamp(activeobject.transform.localPosition.x, minx - scale.x * boxsize.x / 2, maxx + scale.x * boxsize.x / 2), Mathf.Clamp(activeobject.transform.localPosition.y, miny - scale.y * boxsize.y / 2, maxy + scale.y * boxsize.y / 2), activeobject.transform.localPosition.z);
            }
            else
            {
                // A positive offset means the fingers spread apart, which enlarges the model.
                float offset = newDistance - oldDistance;
                Debug.Log(offset + "|" + oldDistance + "|" + newDistance);
                Vector3 OriscaleGoal = activeobject.transform.localScale;
                float oldY = activeobject.transform.localScale.y * activeobject.GetComponent<BoxCollider>().size.y / 2;
                //计算设置的缩放值
                Vector3 scaleGoal = new Vector3(OriscaleGoal.x + 0.001f * offset * ShowScale.x, OriscaleGoal.y + 0.001f * offset * ShowScale.y, OriscaleGoal.z + 0.001f * offset * ShowScale.z);
                //符合预设值才能执行放缩
                if (scaleGoal.x > MinScale.x && scaleGoal.y > MinScale.y && scaleGoal.z > MinScale.z)
                {
                    speed = scaleGoal.x / NormalScale.x;
                    //缩放控制
                    activeobject.transform.localScale = scaleGoal;
                    float newY = activeobject.transform.localScale.y * activeobject.GetComponent<BoxCollider>().size.y / 2;
                    // The pivot sits at the model's base, so shifting by the change in half height
                    // keeps the box centre fixed: down when growing, up when shrinking.
                    float objectY = Mathf.Abs(newY - oldY);
                    if (offset < 0)
                    {
                        activeobject.transform.localPosition += new Vector3(0f, objectY, 0f);
                    }
                    else
                    {
                        activeobject.transform.localPosition -= new Vector3(0f, objectY, 0f);

                    }
                }

            }
            // The baseline advances only on Moved frames, so stationary frames keep comparing
            // against the last movement.
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
        }

    }

    /// <summary>
    /// 复位
    /// </summary>
    /// <param name="go"></param>
    public void ResetModel(GameObject go)
    {
        // Gestures are blocked until the reset tweens finish in Reset.
        isStop = true;
        StartCoroutine(Reset());
    }
    private IEnumerator Reset()
    {
        Tweener tweener = activeobject.transform.DOScale(NormalScale, 0.5f);
        Tweener tweener2 = activeobject.transform.DOLocalRotate(Vector3.zero, 0.5f);
        Tweener tweener1 = activeobject.transform.DOLocalMove(NormalPosition, 0.5f);

        // The wait outlasts the 0.5 s tweens before gestures resume.
        yield return new WaitForSeconds(0.8f);
        isStop = false;
    }

    public void ObjectRotate()
    {
        // A horizontal drag beyond 0.2 px spins the model by a fixed 5° step per frame about its
        // own up axis, against the drag direction.
        if (Input.GetTouch(0).deltaPosition.x > 0.2 || Input.GetTouch(0).deltaPosition.x < -0.2)//控制上下旋转速度
        {
            activeobject.transform.Rotate(Vector3.up, -Mathf.Sign(Input.GetTouch(0).deltaPosition.x) * 5, Space.Self);
        }
        //上下旋转角度限制
        if (Input.GetTouch(0).deltaPosition.y > 0.2 && (Vector3.Angle(-activeobject.transform.up, Vector3.back) > 30))//控制左右旋转速度
        {
            // Vertical drags tilt the model 4° per frame about world right. Each direction runs
            // only while the relevant up or down axis stays more than 30° from world back, which
            // caps the tilt both ways.
            activeobject.transform.Rotate(Vector3.right, Mathf.Sign(Input.GetTouch(0).deltaPosition.y) * 4, Space.World);
        }
        else if (Input.GetTouch(0).deltaPosition.y < -0.2 && (Vector3.Angle(activeobject.transform.up, Vector3.back) > 30))
        {
            activeobject.transform.Rotate(Vector3.right, Mathf.Sign(Input.GetTouch(0).deltaPosition.y) * 4, Space.World);
        }

    }

}
