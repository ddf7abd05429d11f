/*
 * Edits the selected model, activeObj, with one-finger touches: a touch beginning on a layer-11
 * collider selects that object, and each Moved phase then moves it on the world XZ plane, turns it
 * about world Y, or scales it, per the first of isMove, isRotate, isScale that is set. Select and
 * CancelActive attach or detach the LocationDisplayCanvas marker and show or hide the Operation
 * panel.
 */
using Assets.Script.Modules.SLamModule;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AR 场景中当前选中模型的操作：点击放置的模型选中它，单指拖动按当前模式移动、缩放或旋转模型，
/// 位置指示（LocationDisplayCanvas）跟随选中的模型
/// </summary>
public class ModelController : MonoBehaviour
{
    public static ModelController Instance;

    public bool isMove;
    public bool isScale;
    public bool isRotate;
    /// <summary>当前操作的模型</summary>
    public GameObject activeObj;
    /// <summary>选中模型的位置指示</summary>
    public GameObject LocationDisplayCanvas;

    public float moveSpeed = 0.002f;
    public float rotateSpeed = 0.5f;
    public float scaleSpeed = 0.005f;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// 选中模型，位置指示移到模型下，显示模型操作面板
    /// </summary>
    public void Select(GameObject obj)
    {
        activeObj = obj;
        if (LocationDisplayCanvas != null)
        {
            // SetParent with false keeps the marker's old local values, so the next lines reset
            // them to centre it on the model.
            LocationDisplayCanvas.transform.SetParent(obj.transform, false);
            LocationDisplayCanvas.transform.localPosition = Vector3.zero;
            LocationDisplayCanvas.transform.localRotation = Quaternion.identity;
            LocationDisplayCanvas.transform.localScale = Vector3.one;
            LocationDisplayCanvas.SetActive(true);
        }
        ARKitSLamModuleController.Instance.Operation.SetActive(true);
    }

    /// <summary>
    /// 取消选中，隐藏模型操作面板
    /// </summary>
    public void CancelActive()
    {
        activeObj = null;
        isMove = isScale = isRotate = false;
        if (LocationDisplayCanvas != null)
        {
            // Detached before hiding, so when DeleteObject destroys the model right after this,
            // the marker is not destroyed with it.
            LocationDisplayCanvas.transform.SetParent(null);
            LocationDisplayCanvas.SetActive(false);
        }
        ARKitSLamModuleController.Instance.Operation.SetActive(false);
    }

    /// <summary>
    /// 删除选中的模型
    /// </summary>
    public void DeleteObject()
    {
        // Kept before CancelActive clears activeObj.
        GameObject obj = activeObj;
        CancelActive();
        if (obj != null)
            Destroy(obj);
    }

    void Update()
    {
        if (Input.touchCount != 1)
            return;
        Touch touch = Input.GetTouch(0);
        // 点击放置的模型（第 11 层）再次选中它
        RaycastHit hit;
        if (touch.phase == TouchPhase.Began && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit, Mathf.Infinity, 1 << 11))
            Select(hit.collider.gameObject);
        if (activeObj == null)
            return;
        if (touch.phase != TouchPhase.Moved)
            return;
        Vector2 delta = touch.deltaPosition;
        if (isMove)
            activeObj.transform.position += new Vector3(delta.x, 0, delta.y) * moveSpeed;
        else if (isRotate)
        {
            activeObj.transform.Rotate(0, -delta.x * rotateSpeed, 0, Space.World);
            ARKitSLamModuleController.Instance.Lable_rotation.GetComponent<Text>().text = Mathf.CeilToInt(activeObj.transform.localEulerAngles.y * 1) + "°";
        }
        else if (isScale)
        {
            // The per-frame factor is clamped at 0.1 so a fast downward drag cannot flip or zero
            // the scale: delta.y -400 gives 1 - 2 = -1, clamped to 0.1.
            activeObj.transform.localScale *= Mathf.Max(0.1f, 1 + delta.y * scaleSpeed);
            // Shows the X scale as a percentage, 1.5 as 150%.
            ARKitSLamModuleController.Instance.Lable_scale.GetComponent<Text>().text = Mathf.CeilToInt(activeObj.transform.localScale.x * 100) + "%";
        }
    }
}
