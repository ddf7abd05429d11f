/*
 * Each frame hides the focus square, then, if IsSquareAppear is set, hit-tests the screen centre
 * against existing ARKit planes within their extent and shows the square at the first hit. The
 * first hit after ARAnchorAdd (called by Start) clears IsShowOcen and calls FoundPlaneSucc once.
 * CreatScene and CreatCube instantiate under scenesRoot at the square's position, and CreatCube
 * then selects the new model in ModelController.
 */
using System.Collections.Generic;
using Assets.Script.Modules.SLamModule;
using UnityEngine;
using UnityEngine.XR.iOS;

/// <summary>
/// AR 场景的对焦框：从屏幕中心对识别到的水平面做射线检测，找到平面后显示对焦框并通知 AR 模块，
/// 模型摆放在对焦框的位置
/// </summary>
public class FocusSquareTest : MonoBehaviour
{
    public static FocusSquareTest Instance;

    /// <summary>对焦框</summary>
    public GameObject focusSquare;
    /// <summary>模型的父物体</summary>
    public Transform scenesRoot;

    /// <summary>是否显示对焦框</summary>
    public bool IsSquareAppear = true;
    /// <summary>是否在等待平面</summary>
    public bool IsShowOcen { get; set; }

    private bool foundPlane;

    void Awake()
    {
        Instance = this;
        // If no ScenesRoot is assigned or found, scenesRoot stays null and Instantiate places
        // models at the scene root.
        if (scenesRoot == null && GameObject.Find("ScenesRoot") != null)
            scenesRoot = GameObject.Find("ScenesRoot").transform;
    }

    void Start()
    {
        IsShowOcen = true;
        ARAnchorAdd();
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// 重新等待识别平面
    /// </summary>
    public void ARAnchorAdd()
    {
        foundPlane = false;
    }

    void Update()
    {
        // Hidden first so the square disappears on any frame with no plane hit or with
        // IsSquareAppear off.
        if (focusSquare != null)
            focusSquare.SetActive(false);
        if (!IsSquareAppear)
            return;
        Vector3 center = Camera.main != null ? Camera.main.ScreenToViewportPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0)) : new Vector3(0.5f, 0.5f, 0);
        ARPoint point = new ARPoint { x = center.x, y = center.y };
        List<ARHitTestResult> hits = UnityARSessionNativeInterface.GetARSessionNativeInterface().HitTest(point, ARHitTestResultType.ARHitTestResultTypeExistingPlaneUsingExtent);
        if (hits.Count == 0)
            return;
        if (focusSquare != null)
        {
            focusSquare.SetActive(true);
            focusSquare.transform.position = UnityARMatrixOps.GetPosition(hits[0].worldTransform);
        }
        if (!foundPlane)
        {
            foundPlane = true;
            IsShowOcen = false;
            ARKitSLamModuleController.Instance.FoundPlaneSucc();
        }
    }

    private Vector3 FocusPosition()
    {
        // Hiding the square does not move it, so this is where it was last shown; zero when no
        // square is set.
        return focusSquare != null ? focusSquare.transform.position : Vector3.zero;
    }

    /// <summary>
    /// 在对焦框处放置整个场景（没有碰撞体的模型或保存的场景）
    /// </summary>
    public void CreatScene(GameObject obj)
    {
        GameObject scene = Instantiate(obj, scenesRoot);
        scene.name = obj.name;
        scene.transform.position = FocusPosition();
        scene.SetActive(true);
        // 保存的场景中的模型是隐藏的，放置时显示
        foreach (Transform model in scene.transform)
            model.gameObject.SetActive(true);
    }

    /// <summary>
    /// 在对焦框处放置一个模型，按原始尺寸缩放，并设为当前操作的模型
    /// </summary>
    public void CreatCube(GameObject obj, Vector3 oriSize)
    {
        GameObject model = Instantiate(obj, scenesRoot);
        model.name = obj.name;
        model.transform.position = FocusPosition();
        BoxCollider box = model.GetComponent<BoxCollider>();
        if (box != null && oriSize != Vector3.zero)
        {
            Vector3 size = box.size;
            // Uniform scale from the largest per-axis ratio: oriSize (2,1,1) over box size
            // (1,1,0.5) gives ratios 2, 1 and 2, so scale 2. A zero box axis gives ratio 0, and a
            // result of 0 keeps the prefab's scale.
            float scale = Mathf.Max(Mathf.Max(Ratio(oriSize.x, size.x), Ratio(oriSize.y, size.y)), Ratio(oriSize.z, size.z));
            if (scale > 0)
                model.transform.localScale = Vector3.one * scale;
        }
        model.SetActive(true);
        ModelController.Instance.Select(model);
    }

    private static float Ratio(float a, float b)
    {
        return b == 0 ? 0 : a / b;
    }
}
