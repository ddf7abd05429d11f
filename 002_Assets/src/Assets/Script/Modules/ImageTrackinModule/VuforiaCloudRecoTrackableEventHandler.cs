/*
 * Reacts to Vuforia tracking changes for a cloud-recognised target. Start caches the camera
 * background material and the content controller, and gives this transform to the controller
 * singleton. On found, the base class re-shows the content, child animators and audio resume, and
 * cloud recognition stops. ShowProperUI then decides from the third child of CloudRecoTarget
 * whether the photo/return panel appears. On lost, the steps run in reverse: video stops, the
 * panel hides, content is discarded if the prompt is open, recognition restarts, and child audio
 * and animators pause, so a change to one handler usually needs the matching change in the other.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Vuforia;
using UnityEngine.Audio;
using System;
using LitJson;

namespace Assets.Script.Modules.ImageTrackinModule
{
    /// A custom handler that implements the ITrackableEventHandler interface.

    public class VuforiaCloudRecoTrackableEventHandler : DefaultTrackableEventHandler {

        #region PUBLIC_MEMBER_VARIABLES

        /// <summary>
        /// Start overwrites this with the background plane's material, replacing any Inspector
        /// value. Its _ScanMode float is set to 0 on found and 1 on lost.
        /// </summary>
        public Material m_ScanLine;

        #endregion // PUBLIC_MEMBER_VARIABLES

        #region PRIVATE_MEMBER_VARIABLES

        private ImageTrackingModuleController m_CloudRecoContentManager;

        #endregion // PRIVATE_MEMBER_VARIABLES

        protected override void Start()
        {
            // Start needs scene objects named ARCamera/BackgroundPlane and
            // ImageTrackingModuleController with the named components.
            base.Start();

            // Get target scanline mesh renderer:
            m_ScanLine = GameObject.Find("ARCamera/BackgroundPlane").GetComponent<MeshRenderer>().material;
            // Store reference to cloud reco content manager:
            m_CloudRecoContentManager = GameObject.Find("ImageTrackingModuleController").GetComponent<ImageTrackingModuleController>();

            // The rest of this class reaches the controller through Instance rather than the
            // cached field.
            ImageTrackingModuleController.Instance.CloudTarget = transform;
        }

        #region PROTECTED_MEMBER_METHODS

        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        protected override void OnTrackingFound()
        {
            Debug.Log("<color=red>OnTrackingFound()</color>");

            // This code will make sure that the content is 
            // visible again if you move the camera relatively close
            // to the Target.
            base.OnTrackingFound();

            // Passing true also includes inactive children, so hidden content resumes too. Speed 1
            // undoes the 0 set in OnTrackingLost.
            Animator[] animators = GetComponentsInChildren<Animator>(true);
            foreach (Animator anim in animators)
            {
                anim.speed = 1;
            }

            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // If there is no tracker defined (simulator), the target finder is skipped:
            if (tracker != null)
            {
                TargetFinder finder = tracker.TargetFinder;
                // Recognition stays stopped until OnTrackingLost calls StartRecognition, so no new
                // cloud result arrives while this target is tracked.
                finder.Stop();

                // Stop the target finder (i.e. stop scanner line):
                if (m_ScanLine)
                    m_ScanLine.SetFloat("_ScanMode", 0);
            }

            // These codes are for enabling the scipt of button sounds
            AudioSource[] audioSource = GetComponentsInChildren<AudioSource>(true);
            // Mirrors the disabling in OnTrackingLost, with inactive children included.
            foreach (AudioSource audio in audioSource)
            {
                audio.enabled = true;
            }

            ShowProperUI();
        }

        private void ShowProperUI()
        {
            // Loaded content is expected at child index 2. With two or fewer children, nothing has
            // been placed yet and the UI is left unchanged.
            if(GameObject.Find("CloudRecoTarget").transform.childCount <= 2) { return; }
            GameObject targetChild = GameObject.Find("CloudRecoTarget").transform.GetChild(2).gameObject;
            Transform takephotoreturn = ImageTrackingModuleController.Instance.TakephotoReturn.transform;
            
            // Acting only while the panel is hidden keeps repeated found events from calling
            // OnMovieDetected again.
            if (!takephotoreturn.gameObject.activeInHierarchy && GameObject.Find("CloudRecoTarget").transform.childCount > 2)
            {
                if (targetChild.GetComponent<ScriptMovieBase>())   //logic for video
                {
                    takephotoreturn.gameObject.SetActive(true);
                    targetChild.GetComponent<ScriptMovieBase>().OnMovieDetected();
                }
                else if (targetChild.transform.childCount > 0 && targetChild.transform.GetChild(0).name.Contains("Plane"))
                {
                    // Content whose first child's name contains "Plane" always hides Btn_Cache.
                    // The panel appears only above five children: 6 children shows it, 3 leaves it
                    // hidden.
                    takephotoreturn.Find("Btn_Cache").gameObject.SetActive(false);
                    if (targetChild.transform.childCount > 5)
                    {
                        takephotoreturn.gameObject.SetActive(true);
                    }

                }
                else
                {
                    // Any other content shows the panel if it has at least one child. Btn_Cache is
                    // hidden either way.
                    if (targetChild.transform.childCount > 0)
                    {
                        takephotoreturn.gameObject.SetActive(true);
                    }
                    takephotoreturn.Find("Btn_Cache").gameObject.SetActive(false);
                }
                
            }
        }

        protected override void OnTrackingLost()
        {
            Debug.Log("<color=red>OnTrackingLost()</color>");

            base.OnTrackingLost();

            // Video is stopped only while the panel is showing. In the found handler, the panel is
            // shown for video content.
            if (ImageTrackingModuleController.Instance.TakephotoReturn != null && ImageTrackingModuleController.Instance.TakephotoReturn.activeInHierarchy)
            {
                if(GameObject.Find("CloudRecoTarget").transform.childCount > 2)
                {
                    GameObject targetChild = GameObject.Find("CloudRecoTarget").transform.GetChild(2).gameObject;
                    if (targetChild.GetComponent<UnityEngine.Video.VideoPlayer>())
                    {
                        GameObject.Find("CloudRecoTarget").transform.GetChild(2).gameObject.GetComponent<UnityEngine.Video.VideoPlayer>().Stop();
                    }
                }
              
            }

          
            // Hiding the panel here lets the next found event pass the activeInHierarchy check in
            // ShowProperUI.
            ImageTrackingModuleController.Instance.TakephotoReturn.SetActive(false);

            // Runs before recognition restarts.
            HandleDownloadingObjects();

            var tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

            // If there is no tracker defined (simulator), the target finder is skipped:
            if (tracker != null)
            {
                // Passing false keeps the scene objects, so this target and its children survive
                // while the trackable list is emptied for a new recognition.
                tracker.TargetFinder.ClearTrackables(false);
                tracker.TargetFinder.StartRecognition();

                // Restart the target finder (i.e. restart scanner line):
                if (m_ScanLine)
                    m_ScanLine.SetFloat("_ScanMode", 1);
            }

            AudioSource[] audioSource = GetComponentsInChildren<AudioSource>(true);
            foreach (AudioSource audio in audioSource)
            {
                audio.enabled = false;
                // Button-sound sources also lose their clip, so they have nothing to play after
                // being re-enabled until a clip is assigned again.
                if (audio.gameObject.GetComponent<ScriptButtonSound>())
                {
                    audio.clip = null;
                }

            }

            Animator[] animators = GetComponentsInChildren<Animator>(true);

            foreach (Animator anim in animators)
            {
                // Speed 0 freezes each animation on its current frame until OnTrackingFound sets
                // it back to 1.
                anim.speed = 0;
            }
        }

        void HandleDownloadingObjects()
        {
            // Only runs while the prompt panel is open. Otherwise the content and the controller's
            // current fields are left untouched.
            if ( PromptModuleController.Instance.PromptPanel.activeInHierarchy)
            {
               
                PromptModuleController.Instance.TurnOffPrompt();
                //this will remove current target and make next target active..
                if (GameObject.Find("CloudRecoTarget").transform.childCount > 2)
                {
                    GameObject targetChild = GameObject.Find("CloudRecoTarget").transform.GetChild(2).gameObject;
                    if (targetChild != null && !targetChild.GetComponent<UnityEngine.Video.VideoPlayer>()) // video can't be deleted because other target's videos are under that same videoplayer
                    {
                        // The Augmentations entry is keyed by the current target's name and removed
                        // before the object goes.
                        if (ImageTrackingModuleController.Instance.Augmentations.ContainsKey(ImageTrackingModuleController.Instance.currentTargetName))
                        {
                            ImageTrackingModuleController.Instance.Augmentations.Remove(ImageTrackingModuleController.Instance.currentTargetName);
                        }
                        if (targetChild.GetComponent<ScriptModelBase>())
                        {
                            targetChild.GetComponent<ScriptModelBase>().StopDownload();
                        }
                        else if (targetChild.GetComponent<ScriptShowProductInfo>())
                        {
                        }
                        // Destroy is deferred to the end of the frame, so childCount still counts
                        // this object until then.
                        Destroy(targetChild);
                    }
                    else if (targetChild != null && targetChild.GetComponent<UnityEngine.Video.VideoPlayer>())
                    {
                        // The video object is stopped and detached from CloudRecoTarget rather
                        // than destroyed. It leaves index 2 but stays in the scene, and the
                        // current name is kept as lastTargetName.
                        targetChild.GetComponent<UnityEngine.Video.VideoPlayer>().Stop();
                        ImageTrackingModuleController.Instance.lastTargetName = ImageTrackingModuleController.Instance.currentTargetName;
                        targetChild.transform.parent = null;
                    }
                }
                // Cleared in every branch once the prompt was open, so nothing stays marked as
                // current.
                ImageTrackingModuleController.Instance.currentAugmentation = null;
                ImageTrackingModuleController.Instance.currentTargetName = string.Empty;
            }
        }

        #endregion // PROTECTED_MEMBER_METHODS
    }
}
