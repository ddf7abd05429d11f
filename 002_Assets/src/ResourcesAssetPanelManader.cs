/*
 * Drives a select-all toggle and a delete button over the asset entries under AssetPanel. Both
 * handlers are hooked through EventTriggerListener in Start, and each acts only when the event
 * comes from its own control.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourcesAssetPanelManader : MonoBehaviour {

    private GameObject btnDelete;
    //删除所有选中资源
    private GameObject panelAsset; 
    //包含资源对象的Panle
    private Toggle togAll;
    private Toggle[] togAssets; 
    //对应资源对象的Toggle

    // Use this for initialization
    void Start()
    {
        togAll = transform.Find("MenuPanel/TogAll").GetComponent<Toggle>();
        btnDelete = transform.Find("MenuPanel/BtnDelete").gameObject;
        panelAsset = transform.Find("AssetPanel").gameObject;

        togAll.gameObject.AddComponent<EventTriggerListener>().onUpdateSelect += OnUpdateSelect;
        btnDelete.AddComponent<EventTriggerListener>().onClick += OnButtenClick;

        togAssets = panelAsset.GetComponentsInChildren<Toggle>();
    }

    void OnUpdateSelect(GameObject go)
    {
        //如果是全选框状态发生改变
        if (go == togAll.gameObject)
        {
            //删除过资源后，重新获取现有的Toggle
            togAssets = panelAsset.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < togAssets.Length; i++)
            {
                //将全选器的状态赋值给所有子对象的Toggle
                togAssets[i].isOn = togAll.isOn;
            }
        }
    }

    void OnButtenClick(GameObject go)
    {
        //如果是点击的删除按钮
        if (go == btnDelete)
        {
            // Fetched again here for the same reason as in OnUpdateSelect, since earlier deletes
            // removed entries.
            togAssets = panelAsset.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < togAssets.Length; i++)
            {
                //如果此子对象的toggle被选中，则删掉他
                if (togAssets[i].isOn)
                {
                    // Destroys the Toggle's parent, so each entry is the Toggle's direct parent;
                    // Destroy takes effect at frame end, so this loop still sees every Toggle
                    // found.
                    Destroy(togAssets[i].transform.parent.gameObject);
                }
            }
        }
    }

    void Update()
    {

    }
}
