/*
 * Keeps the device camera in continuous autofocus for the whole Vuforia session and sets Unity's
 * frame rate to the rate Vuforia recommends. Start registers three Vuforia callbacks. The started
 * callback sets focus and frame rate once. The pause callback sets focus again on every pause or
 * resume, and the trackables callback sets it again on every camera frame. OnDestroy removes the
 * three callbacks again.
 */
using UnityEngine;
using Vuforia;


/**
 * 1, A script for camera auto focus
 *    set camera mode to CONTINUOUSAUTO when Vuforia started
 *    keep focus mode when Vuforia paused, resumed
 * 2, set target frame rate 
 */

public class CameraAutoFocus : MonoBehaviour
{

		// Use this for initialization
	void Start ()
    {
        // The device list is used only to log the first camera's name; an empty list logs nothing.
        WebCamDevice[] devices = WebCamTexture.devices;
        // print available camera devices on windows
        if (devices.Length > 0)
        {
            Debug.Log("DevicesName" + devices[0].name);
        }
        VuforiaARController vuforia = VuforiaARController.Instance;
        // All three callbacks are registered once, on the controller's shared instance.
        vuforia.RegisterVuforiaStartedCallback(OnVuforiaStarted);
        vuforia.RegisterOnPauseCallback(OnPaused);
        vuforia.RegisterTrackablesUpdatedCallback(OnTrackablesUpdated);
    }

    // called when Vuforia is started
    private void OnVuforiaStarted()
    {
        CameraDevice.Instance.SetFocusMode(
            CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        // Focus mode is requested twice in a row; only the second call's result is checked and
        // logged.
        bool isSetFocusModeSuccess = CameraDevice.Instance.SetFocusMode(
            CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        if (isSetFocusModeSuccess)
        {
            Debug.Log("set focus mode successfully!!!");
        }
        else
        {
            Debug.Log("cannot set focus mode .......");
        }
        //set target frame rate
        int targetFPS = VuforiaRenderer.Instance.
            GetRecommendedFps(VuforiaRenderer.FpsHint.NONE);
        // The rate is assigned and logged only when it differs from the current one; FpsHint.NONE
        // asks for the recommendation without any hint.
        if (Application.targetFrameRate != targetFPS)
        {
            Application.targetFrameRate = targetFPS;
            Debug.Log("Setting frame rate to " + targetFPS + "fps");
        }

    }

    // called when Vufria paused or resumed
    private void OnPaused(bool paused)
    {
        // On resume focus is requested here and again below, so a resume makes two requests and a
        // pause makes one; only the last result is logged.
        if (!paused) // resumed
        {
            CameraDevice.Instance.SetFocusMode(
                CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
        //keep camera still focused when paused
        bool AutoSuccess = CameraDevice.Instance.SetFocusMode(
            CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO); 
        if (AutoSuccess)
        {
            Debug.Log("set focus mode successfully!!!");
        }
        else
        {
            Debug.Log("cannot set focus mode .......");
        }
    }
    //OnTrackablesUpdated is a calledback event, which runs every time when a new image is captured. 
    //For performance considerations, only test code that is crucial to auto focusing in here.
    //Unnecessary coding will slow down Vuforia's frame rate and harm its performance.
    private void OnTrackablesUpdated()
    {
        // get current image (and discard it...)
        Vuforia.Image image = CameraDevice.Instance.GetCameraImage(Vuforia.Image.PIXEL_FORMAT.RGBA8888);
        // set auto focus mode
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }  

    // remove the callbacks from the shared controller when destroyed
    void OnDestroy()
    {
        VuforiaARController vuforia = VuforiaARController.Instance;
        vuforia.UnregisterVuforiaStartedCallback(OnVuforiaStarted);
        vuforia.UnregisterOnPauseCallback(OnPaused);
        vuforia.UnregisterTrackablesUpdatedCallback(OnTrackablesUpdated);
    }
}
