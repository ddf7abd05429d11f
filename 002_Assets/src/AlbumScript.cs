/*
 * Only holds a photoItem prefab reference; its lifecycle methods are empty.
 */
using UnityEngine;

public class AlbumScript : MonoBehaviour {
    public GameObject photoItem;

    #region 生命周期
    void Awake()
    {

    }

    void Start ()
    {
    }
	
	void Update ()
    {
	
	}
    #endregion
}
