/*
 * The Exit button, found by name in Start, loads the AllDemo menu scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudUI : MonoBehaviour
{
GameObject exit;
// Use this for initialization
void Start () {
  exit = GameObject.Find("Exit"); 
  Button button_exit = exit.GetComponent<Button>();
  button_exit.onClick.AddListener(()=>{OnClick(exit);});
}

public void OnClick(GameObject sender){
     if (sender == exit)
     {
          Application.LoadLevel("AllDemo");
     }
}

}
