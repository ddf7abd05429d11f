/*
 * Exposes a button slot and a handler that logs "responseTest" when invoked.
 */
using UnityEngine;

public class TestGUI : MonoBehaviour
{

    public GameObject _testBtn;

    // Use this for initialization
    void Start()
    {

    }

    void responseTest(GameObject ob)
    {
        Debug.Log("responseTest");
    }
}
