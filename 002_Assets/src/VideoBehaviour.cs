/*
 * Plays a video on this object's material through an Android Java player that writes frames into a
 * native texture. In play mode, early OnRenderObject calls send path to the player and create the
 * texture. Later calls refresh that texture, read the player state, size the picture once it is
 * ready, and show or loop it. In edit mode, Update sizes the object to the sibling MarkerQuad.
 * Marker plays or pauses it through FinderInterface.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class VideoBehaviour : MonoBehaviour,FinderInterface {
	public enum ScaleMode {
		FILL,
		FIT,
		FIT_WIDTH,
		FIT_HEIGHT
	} 
	/// <summary>
	/// updateVideoPath acts only when path differs from this; because this starts empty, a null or
	/// empty path never loads anything.
	/// </summary>
	string lastPath = string.Empty;

	// true是开启按照marker的大小自动缩放，false关闭此功能
	public bool autoScale = true;
	public ScaleMode scaleMode;
	public string path;
	public bool loop = false;
	
	private enum PlayerState {
		NOT_READY = 0,
		READY = 1,
		PLAYING = 2,
		PAUSED = 3,
		END = 4,
		STOPPED = 5,
		ERROR = 6,
	};
	private PlayerState mCurrState;
	private bool isReady = false;
	private AndroidJavaObject javaVideoPlayer;
	
	// The texture used to draw the current video frame
	private int nativeTextureID = -1;
	
	void Start () {
	}
	
	private void updateShaderProperties(int texWidth, int texHeight) {		
		float scaleX = this.gameObject.transform.localScale.x;
		float scaleZ = this.gameObject.transform.localScale.z;		

		if (scaleMode == ScaleMode.FILL) {
			this.gameObject.GetComponent<Renderer>().material.SetInt("_FillMode", 0);
		} else if (scaleMode == ScaleMode.FIT) {
			this.gameObject.GetComponent<Renderer>().material.SetInt("_FillMode", 1);
			
			// rx and ry are reciprocals, so at most one exceeds 1. With equal x and z scale,
			// 1920x1080 gives rx 1.78, so _ScaleX is 1 and _ScaleY is 0.5625; 1080x1920 gives
			// _ScaleX 0.5625 and _ScaleY 1.
			float rx = texWidth / ((texHeight * scaleX) / scaleZ);
			float ry = texHeight / ((texWidth * scaleZ) / scaleX);
			if (rx < 1.0f) {
				this.gameObject.GetComponent<Renderer>().material.SetFloat("_ScaleX", rx);
				this.gameObject.GetComponent<Renderer>().material.SetFloat("_ScaleY", 1.0f);
			} else {
				this.gameObject.GetComponent<Renderer>().material.SetFloat("_ScaleX", 1.0f);
				this.gameObject.GetComponent<Renderer>().material.SetFloat("_ScaleY", ry);
			}
		} else if (scaleMode == ScaleMode.FIT_WIDTH) {
			
			this.gameObject.GetComponent<Renderer>().material.SetInt("_FillMode", 2);
			
			// Width always spans the object; ry can exceed 1 when the video is taller than the
			// object's aspect.
			float ry =  texHeight / ((texWidth * scaleZ) / scaleX);
			this.gameObject.GetComponent<Renderer>().material.SetFloat("_ScaleX", 1.0f);
			this.gameObject.GetComponent<Renderer>().material.SetFloat("_ScaleY", ry);
		} else if (scaleMode == ScaleMode.FIT_HEIGHT) {
			this.gameObject.GetComponent<Renderer>().material.SetInt("_FillMode", 3);
			
			float rx =  texWidth / ((texHeight * scaleX) / scaleZ);
			this.gameObject.GetComponent<Renderer>().material.SetFloat("_ScaleX", rx);
			this.gameObject.GetComponent<Renderer>().material.SetFloat("_ScaleY", 1.0f);
		}
	}
	
	private void updateVideoPath() {
		if(!UnityEngine.Application.isPlaying) {			
			return;
		}
		
		if(lastPath == path) {
			return;
		}
		
		lastPath = path;
		
		if(path != null && path.Length > 0) {
			this.getVideoPlayer().Call("setVideoURL", path);
			// The texture starts at 0x0; its native id is what updateVideoTexture receives, and
			// the renderer stays off until the state reaches PLAYING.
			createTexture(0, 0);
			this.gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
	private void createTexture(int videoWidth, int videoHeight) {
        Texture2D videoTexture = new Texture2D(videoWidth, videoHeight, TextureFormat.ARGB32, false);
		videoTexture.filterMode = FilterMode.Bilinear;
		videoTexture.wrapMode = TextureWrapMode.Clamp;
		
		// The native texture id
		nativeTextureID = videoTexture.GetNativeTexturePtr().ToInt32();
		
		// Set the texture
		this.GetComponent<Renderer>().material.mainTexture = videoTexture;
	}
	
	private void OnRenderObject() 
    {
        // -1 means there is no texture yet; path is only checked while it stays -1, which in play
        // mode lasts until a non-empty path has been sent.
        if (nativeTextureID == -1) {
            updateVideoPath();
			return;
        }

		if(this.javaVideoPlayer != null) {	
			mCurrState = (PlayerState) this.getVideoPlayer().Call<int>("updateVideoTexture", nativeTextureID);
			
			// isReady is never reset, so shader sizing and the automatic play on READY happen only
			// once per component.
			if(!this.isReady) {
				if(mCurrState == PlayerState.READY || mCurrState == PlayerState.PLAYING) {
					// Videos  dimension
					int videoWidth = this.getVideoPlayer().Call<int>("getVideoWidth");
					int videoHeight = this.getVideoPlayer().Call<int>("getVideoHeight");
					updateShaderProperties(videoWidth, videoHeight);					
					this.isReady = true;
					
					if(mCurrState==PlayerState.READY){
						this.getVideoPlayer().Call("play");
					}
				}
			}
			
			// GL.InvalidateState makes Unity drop its cached graphics state, since the native
			// player changed that state while writing the frame.
			if(mCurrState == PlayerState.PLAYING) {
				this.GetComponent<Renderer>().enabled = true;
				
				// Update the Texture Buffer with new frame data
				GL.InvalidateState();
			} else if(mCurrState == PlayerState.END) {
				if(this.loop) {
					// END with loop restarts from 0; without loop the state is left alone and the
					// last frame stays shown.
					this.getVideoPlayer().Call("seekTo", 0.0f);
					this.getVideoPlayer().Call("play");
				} else  {
					// Keep the last frame rendered
				}
			} else if(mCurrState == PlayerState.ERROR) {
				
			}
		} 
    }
	
	private AndroidJavaObject getVideoPlayer() {
		// The player is created lazily on first use and given the current Unity activity; the
		// using block disposes the AndroidJavaClass.
		if(this.javaVideoPlayer == null) {
			// Create the new native android media player
			using(AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");				
				if(this.javaVideoPlayer == null) {
					this.javaVideoPlayer = new AndroidJavaObject("cn.voidar.engine.NativeVideoPlayer");
				}
				
				this.javaVideoPlayer.Call("setActivity", activity);
			}
		}
		
		return this.javaVideoPlayer;
	}

    void Update() {
		if(!UnityEngine.Application.isPlaying && autoScale) {
            // Despite its name, parent is the MarkerQuad sibling: a quad scaled (10, 5) gives this
            // object (1, 0.1, 0.5).
            var parent = this.transform.parent.FindChild("MarkerQuad");
			if(parent != null) {
				this.transform.localScale = new Vector3(parent.localScale.x / 10.0f, 0.1f, parent.localScale.y / 10.0f);
			}
		}	
	}
	
	private void OnDestroy() {
		if(!UnityEngine.Application.isPlaying) {
			return;
		}
		this.getVideoPlayer().Call("onExit");
	}
	
	void OnApplicationPause(bool pause)
	{
		if(pause) {
			this.getVideoPlayer().Call("pause");
		}
	}


    public void OnFind()
    {
        // Other video markers lose their target before this one starts playing.
        LostOther();
        Play(true);
    }

    public void OnLost()
    {
        Play(false);
    }


    public void Play( bool isPlay) 
    {
        if (isPlay == false)
        {
            this.getVideoPlayer().Call("pause");
        }
        else
        {
            this.getVideoPlayer().Call("play");
        }
    }


    void LostOther()
    {
        Marker[] arr = (Marker[])GameObject.FindObjectsOfType(typeof(Marker));
        foreach (Marker m in arr)
        {
            if (m.model == true && m.model.activeSelf == true)
            {
                if (m.model.GetComponent<VideoBehaviour>() != false)
                {
                    // Markers with lostTargetKeepModel set only reset their transform in OnLost,
                    // so their video is not paused.
                    if (m.model.GetComponent<VideoBehaviour>()  != this)
                    {
                        m.OnLost();
                    }
                }
            }
        }

    }
}
