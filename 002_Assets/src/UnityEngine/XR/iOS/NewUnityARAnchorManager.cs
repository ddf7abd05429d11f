/*
 * Places an instance of planePrefab on the first horizontal plane ARKit reports after subscribing.
 * The Instance getter creates the manager from the "Test" resource and subscribes AddAnchor to
 * ARAnchorAddedEvent. The next anchor spawns the prefab, hit-tests from the screen centre and
 * moves the object to the first hit. AddAnchor then unsubscribes itself, so later anchors are
 * ignored. SetPlanePrefab must be called before an anchor arrives, since AddAnchor instantiates
 * whatever planePrefab holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.iOS;

namespace UnityEngine.XR.iOS
{
    public class NewUnityARAnchorManager : MonoBehaviour
    {
        public static float maxRayDistance = 30.0f;

        //检测范围，相对于屏幕中心的位置
        public static float findingSquareDist = 0.5f;

        public LayerMask collisionLayerMask;

        //平面的预制体
        public static GameObject planePrefab;

        //判断锚点是否已经被创建出来了
        private bool isCreat = false;

        private static NewUnityARAnchorManager _instance;

        //根据锚点生成的对象
        private static GameObject go;

        public static NewUnityARAnchorManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    //创建一个UnityARAnchorManager的对象，确保只有一个UnityARAnchorManager
                    GameObject go = Instantiate(Resources.Load("Test")) as GameObject;
                    _instance = go.GetComponent<NewUnityARAnchorManager>() ?? go.AddComponent<NewUnityARAnchorManager>();
                    //当识别出锚点时，调用AddAnchor方法
                    UnityARSessionNativeInterface.ARAnchorAddedEvent += AddAnchor;
                }

                return _instance;
            }
        }

        //接受锚点识别结果，然后根据识别结果进行平面检测并实例化对象
        public static void AddAnchor(ARPlaneAnchor arPlaneAnchor)
        {
            go = Instantiate<GameObject>(planePrefab);
            UpdatePlaneWithAnchorTransform(arPlaneAnchor);
            //锚点被创建出来之后就取消订阅事件
            UnityARSessionNativeInterface.ARAnchorAddedEvent -= AddAnchor;
        }

        //从屏幕中心进行射线检测
        public static void UpdatePlaneWithAnchorTransform(ARPlaneAnchor arPlaneAnchor)
        {
            // Screen centre in pixels: 1920×1080 gives (960, 540), and integer division drops the
            // half pixel on odd sizes. ScreenToViewportPoint maps this to the 0..1 range, so the
            // hit-test point is about (0.5, 0.5).
            Vector3 vector3 = new Vector3(Screen.width / 2, Screen.height / 2, findingSquareDist);
            Vector3 viewportVector3 = Camera.main.ScreenToViewportPoint(vector3);
            ARPoint point = new ARPoint
            {
                x = viewportVector3.x,
                y = viewportVector3.y
            };
            ARHitTestResultType[] resultTypes = {
                //只在平面检测结果中进行点击检测 
                ARHitTestResultType.ARHitTestResultTypeHorizontalPlane,
            };
            // Stops at the first result type that hits; with one type listed it runs once.
            foreach (ARHitTestResultType resultType in resultTypes)
            {
                if (HitTestWithResultType(point, resultType))
                {
                    return;
                }
            }
            return;
        }
        //根据射线检测返回的结果放置对象
        static bool HitTestWithResultType(ARPoint point, ARHitTestResultType resultTypes)
        {
            // Returns as soon as the first hit is applied; if nothing is hit, the object keeps the
            // pose it got from Instantiate.
            List<ARHitTestResult> hitResults = UnityARSessionNativeInterface.GetARSessionNativeInterface().HitTest(point, resultTypes);
            if (hitResults.Count > 0)
            {
                foreach (var hitResult in hitResults)
                {
                    go.transform.position = UnityARMatrixOps.GetPosition(hitResult.worldTransform);
                    go.transform.rotation = UnityARMatrixOps.GetRotation(hitResult.worldTransform);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 设置平面预制体
        /// </summary>
        public void SetPlanePrefab(GameObject go)
        {
            planePrefab = go;
        }


    }
}
