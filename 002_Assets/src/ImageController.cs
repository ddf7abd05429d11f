/*
 * Shows a texture in a full-screen panel with a scroll view and lets the user zoom it. Init wires
 * up the panel, fits the image to the canvas width and registers the panel with the client start
 * manager; the BG button destroys it. Each frame, Update handles double taps, which reset the
 * zoom, and two-finger pinches, which step the zoom while scrolling is disabled. It also handles
 * sideways tilt, which turns the image a quarter turn. All per-frame work stops once
 * ResourcesImagePanel is cleared.
 */
using Assets.Script;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.ScenesModule;
using UnityEngine;
using UnityEngine.UI;

public class ImageController : MonoBehaviour {

    GameObject ResourcesImagePanel;

    Touch newTouch1;//マルチフィンガータッチ用タッチ1
    Touch newTouch2;//マルチフィンガータッチ用タッチ2
    Touch oldTouch1;//マルチフィンガータッチ用タッチ1
    Touch oldTouch2;//マルチフィンガータッチ用タッチ2
    /// <summary>
    /// Source width and height in pixels are kept so the image height can be recomputed when the
    /// orientation changes.
    /// </summary>
    float withd;//圖片寬
    float height;
    public bool isAllowHorizontal = true;

    private RectTransform textureRect;
    private Transform textureScale;

    private ScrollRect imagescrollRect;

    /// <summary>
    /// Realtime of the previous and the current single-finger tap; a gap under 0.2 seconds counts
    /// as a double tap.
    /// </summary>
    private float time1,time2; // 双击两个时间差

    void Start () {

    }

    /// <summary>
    /// 给预设提供初始信息
    /// </summary>
    public void Init (GameObject go, Texture texture) {
        ResourcesImagePanel = go;
        ResourcesImagePanel.transform.Find( "Scroll View/Viewport/RawImage" ).GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        ResourcesImagePanel.transform.Find( "BG" ).GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        if ( GlobalData.isIphoneX == true ) {
            ResourcesImagePanel.GetComponent<RectTransform>().offsetMin = new Vector2( 0, - 102 );
            ResourcesImagePanel.GetComponent<RectTransform>().offsetMax = new Vector2( 0, 72 );
        }
        ClientStartManager.panelListAnd.Add( ResourcesImagePanel );
        ResourcesImagePanel.transform.Find( "Scroll View/Viewport/RawImage" ).GetComponent<RawImage>().texture = texture;
        withd = texture.width;
        height = texture.height;
        print (withd + "|" + height);

        textureScale = ResourcesImagePanel.transform.Find( "Scroll View/Viewport/RawImage" ).transform;
        textureRect = ResourcesImagePanel.transform.Find( "Scroll View/Viewport/RawImage" ).GetComponent<RectTransform>();
        // Width matches the canvas and height keeps the aspect ratio: a 1000x500 texture on a
        // 750-wide canvas becomes 750x375.
        textureRect.sizeDelta = new Vector2 (ScenesModuleController.Instance.UICanvas.sizeDelta.x, height * ( ScenesModuleController.Instance.UICanvas.sizeDelta.x / withd ));
        imagescrollRect = ResourcesImagePanel.transform.Find( "Scroll View" ).GetComponent<ScrollRect>();
        // ResourcesImagePanel is cleared before the panel is destroyed, so Update's null checks
        // stop it from touching the destroyed objects.
        ResourcesImagePanel.transform.Find( "BG" ).GetComponent<Button>().onClick.AddListener(() => {
            ResourcesImagePanel = null;
            Destroy( go );
        });
    }


    void Update () {
        // 判断用户是否点击
        if ( ResourcesImagePanel != null && Input.touchCount == 1 && Input.GetTouch( 0 ).phase == TouchPhase.Began )
        {
            time2 = Time.realtimeSinceStartup;

            // Example: taps at 10.00 s and 10.15 s differ by 0.15, so the zoom resets; a further
            // tap at 10.30 s also resets, because time1 then holds 10.15.
            if ( time2 - time1 < 0.2 ) {
                ResetScale();
            }
            time1 = time2; // 这次的点击会成为下次的上次点击
        }
        else if ( ResourcesImagePanel != null && Input.touchCount > 1 ) {
            ScaleBanner();
        }
        else if ( ResourcesImagePanel != null ) {
            // With no touch, or a single touch that is not beginning, scrolling is turned back on
            // after ScaleBanner disabled it during a pinch.
            imagescrollRect.enabled = true;
        }

        //水平旋转相关
        if ( isAllowHorizontal ) {
            // Comparing against the current rotation applies the rotation and size once per
            // orientation change rather than every frame.
            if ( ResourcesImagePanel != null && CheckOrientation() && textureRect.rotation != Quaternion.Euler( 0, 0, -90 ) )
            {
                textureRect.rotation = Quaternion.Euler( 0, 0, -90 );
                textureRect.sizeDelta = new Vector2( ScenesModuleController.Instance.UICanvas.sizeDelta.x, height * ( ScenesModuleController.Instance.UICanvas.sizeDelta.x / withd ));
            }
            else if ( ResourcesImagePanel != null && ! CheckOrientation() && textureRect.rotation != Quaternion.Euler( 0, 0, 0 ) ) {
                textureRect.rotation = Quaternion.Euler( 0, 0, 0 );
                textureRect.sizeDelta = new Vector2( ScenesModuleController.Instance.UICanvas.sizeDelta.x, height * ( ScenesModuleController.Instance.UICanvas.sizeDelta.x / withd ) );
            }
        }
    }

    /// <summary> 检测设备方向变化 水平方向true</summary>
    private bool CheckOrientation ()
    {
        // A gravity z near ±1 means the device lies flat and counts as upright; otherwise it is
        // sideways when gravity pulls more along x than y. Example: (0.8, 0.3, 0.5) gives true,
        // (0.2, 0.9, 0.3) gives false.
        if ( Mathf.Abs( Input.gyro.gravity.z ) <= 0.9 )
        {
            if ( Mathf.Abs( Input.gyro.gravity.x ) > Mathf.Abs( Input.gyro.gravity.y ) )
            {
                //左右倾斜
                return true;
            }
        }
        return false;
    }


    private void ScaleBanner () {
        imagescrollRect.enabled = false;

        newTouch1 = Input.GetTouch( 0 );
        newTouch2 = Input.GetTouch( 1 );

        // 2点目のタッチが始まったときは何もしない
        if ( newTouch2.phase == TouchPhase.Began ) {
            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
            return;
        }
        if ( newTouch2.phase == TouchPhase.Moved ) {
            // 2点の距離の差が
            float oldTouchDistance = Vector2.Distance( oldTouch1.position, oldTouch2.position );
            float currentTouchDistance = Vector2.Distance( newTouch1.position, newTouch2.position );

            // 倍率
            float sub = currentTouchDistance - oldTouchDistance;
            Vector3 scale = textureScale.localScale;

            // The zoom moves by a fixed 0.07 per frame in the direction of the distance change,
            // not by its size: scale 1.2 with spreading fingers becomes 1.27. Mathf.Sign returns 1
            // for zero, so an unchanged distance also grows the scale.
            Vector3 sc = new Vector3( scale.x + 0.07f * Mathf.Sign( sub ), scale.y + 0.07f * Mathf.Sign( sub ), 1 );
            textureScale.localScale = sc;
            // Any x scale below 1.01 snaps back to 1, so the image never shrinks below its fitted
            // size.
            if ( textureScale.localScale.x < 1.01f ) textureScale.localScale = Vector3.one;


            oldTouch1 = newTouch1;
            oldTouch2 = newTouch2;
        }
    }
    // 拡大率をリセット
    private void ResetScale () {
        textureScale.localScale = Vector3.one;
    }

}
