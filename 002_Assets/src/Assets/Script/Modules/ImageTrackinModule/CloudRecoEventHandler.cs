/*
 * Handles Vuforia cloud recognition. Start registers this object with the CloudRecoBehaviour on
 * the same GameObject, and Vuforia then reports initialization, scanning state and new search
 * results. Each new result starts tracking with ImageTargetTemplate's object and is passed to
 * ImageTrackingModuleController to build the AR content.
 */
using UnityEngine;
using Vuforia;

namespace Assets.Script.Modules.ImageTrackinModule
{
    /// <summary>
    /// 云识别事件处理：注册到同一物体上的CloudRecoBehaviour，识别到新目标时用CloudRecoTarget跟踪它，
    /// 再把识别结果交给ImageTrackingModuleController生成AR内容
    /// </summary>
    public class CloudRecoEventHandler : MonoBehaviour, ICloudRecoEventHandler
    {
        /// <summary>
        /// 跟踪识别结果的ImageTarget（场景中的CloudRecoTarget）
        /// </summary>
        public ImageTargetBehaviour ImageTargetTemplate;

        void Start()
        {
            CloudRecoBehaviour cloudReco = GetComponent<CloudRecoBehaviour>();
            // Without a CloudRecoBehaviour, the handler is never registered and none of these
            // callbacks fire.
            if (cloudReco)
            {
                cloudReco.RegisterEventHandler(this);
            }
        }

        public void OnInitialized()
        {
            Debug.Log("云识别初始化完成");
        }

        public void OnStateChanged(bool scanning)
        {
            Debug.Log("云识别扫描中：" + scanning);
        }

        public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
        {
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // Tracking is enabled on the template object before the controller receives the
            // result.
            tracker.TargetFinder.EnableTracking(targetSearchResult, ImageTargetTemplate.gameObject);
            ImageTrackingModuleController.Instance.HandleTargetFinderResult(targetSearchResult);
        }
    }
}
