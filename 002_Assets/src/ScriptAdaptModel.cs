/*
 * Grows an attached model each frame, hidden, until it first touches something, then shows it at
 * the last size that did not touch. Start parents it under the CloudRecoTarget object and adds a
 * Rigidbody with no gravity and all motion frozen, so physics reports contacts without moving it.
 * The first collision ends the growth and moves the model under that object's third child;
 * later contacts change nothing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 脚本放在适配层页上
/// 1.控制模型放大
/// 2.加刚体
/// 3.碰撞后回归适配
/// </summary>
public class ScriptAdaptModel : MonoBehaviour {
    
    private bool adapted = false;

    void Start () 
    {
        gameObject.transform.SetParent(GameObject.Find("CloudRecoTarget").transform);
        gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        gameObject.AddComponent<Rigidbody>();
        gameObject.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        gameObject.GetComponent<Rigidbody>().useGravity = false;
        gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        // Started by name so OnCollisionEnter can stop it by the same name.
        StartCoroutine("EnlargeModel");
    }
    private IEnumerator EnlargeModel()
    {
        while (true)
        {
            MeshRenderer[] rendererComponents = GetComponentsInChildren<MeshRenderer>(true);
            foreach (MeshRenderer component in rendererComponents)
            {
                component.enabled = false;
            }
            // Each frame adds 0.008 per axis: starting from 0.1, the scale is 0.3 after 25 frames.
            gameObject.transform.localScale = gameObject.transform.localScale + new Vector3(0.008f, 0.008f, 0.008f);
            yield return new WaitForEndOfFrame();
        }
    }
	
    void OnCollisionEnter(Collision collision)
    {
        if (adapted)
        {
            return;
        }
        adapted = true;
        StopCoroutine("EnlargeModel");
        MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>(true);
        foreach (var m in mr)
        {
            m.enabled = true;
        }
        // Steps back one increment, e.g. 0.3 becomes 0.292, the size from the frame before
        // contact.
        gameObject.transform.localScale = gameObject.transform.localScale - new Vector3(0.008f, 0.008f, 0.008f);
        gameObject.transform.SetParent(GameObject.Find("CloudRecoTarget").transform.GetChild(2));
    }
}
