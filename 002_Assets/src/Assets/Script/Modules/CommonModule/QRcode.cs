/*
 * Runs a camera QR scanner shown on a RawImage. Start asks for webcam permission, chooses a camera
 * and starts it. Update then launches a coroutine every 0.1 seconds that copies the frame's pixels
 * and decodes them. Text containing both '?' and '=' goes to the client start manager or to the
 * user module, depending on GlobalData.CurrentState. Any other text opens a Notfound panel whose
 * confirm button resumes scanning. isScan gates the polling, and ReInit stops both the polling and
 * the camera.
 */
using System.Collections;
using Assets.Script.Modules.UserModule;
using UnityEngine;
using UnityEngine.UI;
using WTFramework;
using ZXing;


namespace Assets.Script.Modules.CommonModule {
    public class QRcode : WTMonoSingleton<QRcode> {


        /// <summary>
        /// Pixels of the latest camera frame, written by ScanQRcode and read by DecodeQR.
        /// </summary>
        public Color32[] data;
        public WebCamDevice[] devices;

        private bool isScan = false;
        public RawImage cameraTexture;
        public Text txtQRcode;
        private WebCamTexture webCameraTexture;
        private BarcodeReader barcodeReader;
        private float timer;
        Coroutine tempIE;

        IEnumerator Start () {
            cameraTexture = gameObject.GetComponent<RawImage>();
            barcodeReader = new BarcodeReader();
            yield return Application.RequestUserAuthorization( UserAuthorization.WebCam );
            if ( Application.HasUserAuthorization( UserAuthorization.WebCam ) ) {
                devices = WebCamTexture.devices;
                for ( int i = 0; i < devices.Length; i++ ) {
                    // In the macOS or Windows editor the first device is taken whatever way it
                    // faces; on other platforms the first camera that is not front facing is used.
                    if ( Application.platform == RuntimePlatform.OSXEditor || ! devices[i].isFrontFacing || Application.platform == RuntimePlatform.WindowsEditor ) {
                        // WebCamTexture treats the 1600x900 at 60 fps as a request; the device may
                        // deliver another size, which is why DecodeQR takes width and height from
                        // the texture.
                        webCameraTexture = new WebCamTexture( devices[i].name, 1600, 900, 60 );
                        cameraTexture.texture = webCameraTexture;

                        // This rotates only the on-screen preview; the pixels passed to the
                        // decoder keep the camera's own orientation.
                        cameraTexture.transform.localEulerAngles = new Vector3( 0, 0, -90 );
                        webCameraTexture.Play();
                        break;
                    }
                }
                 // Polling starts only if a camera was chosen; with no devices, or only front
                 // cameras on a device, isScan stays false and Update does nothing.
                 isScan = webCameraTexture != null;
            }
        }

        void Update () {

            if ( isScan )
            {
                timer += Time.deltaTime;
                // Example: at 60 fps deltaTime is about 0.0167, so the timer passes 0.1 after six
                // or seven frames, giving roughly six scans a second.
                if ( timer > 0.1f )
                {
                    // Started by name so that ReInit can stop it with StopCoroutine(string).
                    StartCoroutine("ScanQRcode");
                    timer = 0;
                }
            }

        }

        public void ReInit () {
            isScan = false;
            StopCoroutine("ScanQRcode");
            if ( webCameraTexture != null ) webCameraTexture.Stop();
        }

        public void ReStart () {
            isScan = true;
            webCameraTexture.Play();
        }


        IEnumerator ScanQRcode () {
            yield return new WaitForEndOfFrame();
            data = webCameraTexture.GetPixels32();
            DecodeQR(webCameraTexture.width, webCameraTexture.height);
        }


        void DecodeQR (int width, int height) {
            var result = barcodeReader.Decode(data, width, height);
            if ( result != null ) {
                // Rejects text lacking either character: "a?b=1" passes, while "a?b" and "a=b"
                // both open Notfound.
                if ( ! result.Text.Contains( "?" ) || ! result.Text.Contains( "=" ) )
                {
                    gameObject.transform.parent.Find("Notfound").gameObject.SetActive(true);
                    // Old listeners are removed before AgainShow is added, so repeated misses do
                    // not stack several handlers on the button.
                    gameObject.transform.parent.Find("Notfound/BottomSavePanel/Btn_Sure").GetComponent<Button>().onClick.RemoveAllListeners();
                    gameObject.transform.parent.Find("Notfound/BottomSavePanel/Btn_Sure").GetComponent<Button>().onClick.AddListener(AgainShow);
                    ReInit();
                    return;
                }
                UserModuleController.QREntry = true;
                Debug.Log("二維碼掃描結果：" + result.Text);

                // Polling and the camera stop before the result is dispatched, so later ticks do
                // not decode and dispatch the same code again.
                ReInit();
                // The state "None" sends the text to the client start manager; any other state
                // sends it to the user module's QRSwitch. Both receive "1" as the second argument.
                if ( GlobalData.CurrentState == "None" )
                {
                    Debug.Log ( GlobalData.CurrentState );
                    ClientStartManager.ClientStartManager.HandleScanQRCodeResult(result.Text, "1");
                }
                else {
                    Debug.Log ( GlobalData.CurrentState );
                    UserModuleController.Instance.QRSwitch(result.Text, "1");
                }
            }
        }
        /// <summary>
        /// Hides Notfound, turns polling back on, runs one scan at once and restarts the camera
        /// that ReInit stopped.
        /// </summary>
        public void AgainShow () {
            gameObject.transform.parent.Find ("Notfound").gameObject.SetActive (false);
            if ( isScan == false ) {
                isScan = true;
            }
            StartCoroutine ( "ScanQRcode" );
            webCameraTexture.Play ();
        }

        public void ColseQRReader () {
        }
    }
}
