using UnityEngine;

/// <summary>
/// Logging FinderInterface used to check that Marker forwards find and lost events.
/// </summary>
public class TestFinderInterface : MonoBehaviour,FinderInterface {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnFind()
    {
        UnityEngine.Debug.Log("Find  " + gameObject.name);
    }

    public void OnLost()
    {
        UnityEngine.Debug.Log("Lost " + gameObject.name);
    }
}
