/*
 * Tracks whether one target is found and shows or hides its model to match. UpdateState compares
 * each detection result with the stored state and calls OnFind or OnLost on a change. These post
 * messages through MessageCenter and, unless lostTargetKeepModel is set, forward the event to
 * every FinderInterface component on the model. setMatrix splits a pose matrix with the MyUtils
 * extensions and writes it onto the model's local transform.
 */
using UnityEngine;

public class Marker : MonoBehaviour
{
    public GameObject model;
     
	public string imageFilePath;
	public bool lostTargetKeepModel = false;	
    private EMarkerState markerState;
	
	public Vector3 defaultPos;
	public Vector3 defaultRos;
    void Start() {
        // Comparing a UnityEngine.Object to true uses its implicit bool, so this is false for an
        // unassigned or destroyed model.
        if ( model == true ) {
            model.SetActive ( false );
        }
         GameObject obj = transform.FindChild ( "MarkerQuad" ).gameObject;
         obj.SetActive ( false );
        markerState = EMarkerState.INIT;
    }

    public void UpdateState (bool find ) {
        // While in FIND, TRACKED is posted on every call, even one whose find is false.
        if ( markerState == EMarkerState.FIND ) {
            MessageCenter.Ins.PostMessage( this,"TRACKED");
            if ( find ==false) {
                OnLost ();
            }
        } else {
            if ( find == true ) {
                OnFind ();
            }
        }
    }
    
    public void OnFind () {
		MessageCenter.Ins.PostMessage( this,"FOUNDTARGET");
        markerState =  EMarkerState.FIND;
        if ( model == true ) {
            model.SetActive ( true );
            var compArr = model.GetComponents ( typeof ( FinderInterface ) );
            if ( compArr == null ) {
                return;
            }
            foreach ( FinderInterface comp in compArr ) {
                comp.OnFind ();

            }
		}
    }

    public void OnLost () {
        if ( lostTargetKeepModel == false  ) {
			MessageCenter.Ins.PostMessage( this,"LOST");
            if ( model == true ) {
                model.SetActive ( false );
                var compArr = model.GetComponents ( typeof ( FinderInterface ) );
                if ( compArr == null ) {
                    return;
                }
                foreach ( FinderInterface comp in compArr ) {
                    comp.OnLost ();

                }
            }
        } else {
            // reset
            if ( model == true ) {
                // In keep mode the model stays visible and nothing is posted or forwarded; only
                // this marker's own transform returns to defaultPos and defaultRos.
                gameObject.transform.localPosition = defaultPos;
                gameObject.transform.localEulerAngles = defaultRos;
            }
        }
        markerState = EMarkerState.LOST;
    }

    public void OnTracking () {
        Debug.Log ( "[Marker]=====OnTracking" );
    }
    
    
    public void setMatrix (Matrix4x4 worldMatrix) {
        if ( model == true ) {
            model.transform.localScale = worldMatrix.GetScale ();
			model.transform.localRotation = worldMatrix.GetRotation();
			model.transform.localPosition = worldMatrix.GetPosition();
        }
    }

    enum EMarkerState {
        INIT, FIND, LOST
    }
}
