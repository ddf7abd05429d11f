/*
 * Demo menu. Start finds five buttons by GameObject name, and each button's click handler passes
 * its own GameObject to OnClick, which loads the scene of the same name. The objects must be
 * active and named exactly as in the Find calls; otherwise Find returns null and Start fails at
 * GetComponent.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllDemoUI : MonoBehaviour
{
GameObject imageDemo;
GameObject shapeDemo;
GameObject videoDemo;
GameObject cloudDemo;
GameObject dynamicLoadDemo;  
// Use this for initialization
void Start () {
  imageDemo = GameObject.Find("ImageDemo"); 
  Button button_imageDemo = imageDemo.GetComponent<Button>();
  // The lambda reads the field at click time, so it compares against the object stored here.
  button_imageDemo.onClick.AddListener(()=>{OnClick(imageDemo);});
  shapeDemo = GameObject.Find("ShapeDemo"); 
  Button button_shapeDemo = shapeDemo.GetComponent<Button>();
  button_shapeDemo.onClick.AddListener(()=>{OnClick(shapeDemo);});
  videoDemo = GameObject.Find("VideoDemo"); 
  Button button_videoDemo = videoDemo.GetComponent<Button>();
  button_videoDemo.onClick.AddListener(()=>{OnClick(videoDemo);});
  cloudDemo = GameObject.Find("CloudDemo"); 
  Button button_cloudDemo = cloudDemo.GetComponent<Button>();
  button_cloudDemo.onClick.AddListener(()=>{OnClick(cloudDemo);});
  dynamicLoadDemo = GameObject.Find("DynamicLoadDemo"); 
  Button button_dynamicLoadDemo = dynamicLoadDemo.GetComponent<Button>();
  button_dynamicLoadDemo.onClick.AddListener(()=>{OnClick(dynamicLoadDemo);});
}

/// <summary>
/// Compares references, not names, so only the objects found in Start trigger a scene load.
/// </summary>
public void OnClick(GameObject sender){
     if (sender == imageDemo)
     {
          Application.LoadLevel("ImageDemo");
     }
     if (sender == shapeDemo)
     {
          Application.LoadLevel("ShapeDemo");
     }
     if (sender == videoDemo)
     {
          Application.LoadLevel("VideoDemo");
     }
     if (sender == cloudDemo)
     {
          Application.LoadLevel("CloudDemo");
     }
     if (sender == dynamicLoadDemo)
     {
          Application.LoadLevel("DynamicLoadDemo");
     }
}
// Update is called once per frame
void Update () {

}

}
