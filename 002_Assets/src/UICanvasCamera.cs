/*
 * Points every canvas in canvas at the MainCamera-tagged camera once in Start; if no object has
 * that tag, Start throws.
 */
using UnityEngine;

public class UICanvasCamera : MonoBehaviour {
    public Canvas[] canvas;

    #region 生命周期
    void Start () {

        for (int i = 0; i < canvas.Length; i++)
        {
            canvas[i].worldCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        }
    }

    void Update () {
	
	}
    #endregion
}
