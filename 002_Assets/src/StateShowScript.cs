using UnityEngine;
using UnityEngine.UI;

public class StateShowScript : MonoBehaviour
{
    public Text stateText;
    public static string str_State;
   
    public GameObject plane;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        stateText.text = str_State;
    }
 }
