/*
 * Switches between a models panel and a scenes panel and toggles an edit mode in which per-item
 * Toggles are shown. Start finds both panels by name and hides the finish button and the scenes
 * panel. It then gathers every Toggle under both panels into objsTog, hiding each one. OnEdit and
 * OnFinish swap the two buttons and show or hide that list. OnFinish rebuilds the list first, so
 * removed items drop out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesPanelCommand : MonoBehaviour {

    private List<GameObject> objsPanel = new List<GameObject>();
    //包含不同资源对象的Panel
    private List<GameObject> objsTog = new List<GameObject>();
    //包含Panel中所有Toggle的List
    private GameObject btnEdit;
    //编辑按钮
    private GameObject btnFinish;
    //完成按钮

	// Use this for initialization
	void Start () {
        //添加到面板对象中
        objsPanel.Add(GameObject.Find("ModelsPanel"));
        objsPanel.Add(GameObject.Find("ScenesPanel"));
        btnEdit = transform.Find("PanelNavigation/BtnEdit").gameObject;
        btnFinish = transform.Find("PanelNavigation/BtnFinish").gameObject;

        //初始化
        btnFinish.gameObject.SetActive(false);
        // Index 1 is ScenesPanel because of the order of the Add calls above; OnScenes relies on
        // the same order.
        objsPanel[1].SetActive(false);
        
        //将全部的Toggle添加到List中
        SetTogs();
	}

    void Update()
    {

    }

    /// <summary>
    /// Hides the Toggles but leaves the edit and finish buttons as they are.
    /// </summary>
    public void OnBack()
    {
        //隐藏所有Toggle
        for(int i = 0; i < objsTog.Count; i++)
        {
            objsTog[i].SetActive(false);
        }
    }

    public void OnEdit()
    {
        //切换Btn
        btnEdit.SetActive(false);
        btnFinish.SetActive(true);

        //显示所有Toggle
        for (int i = 0; i < objsTog.Count; i++)
        {
            objsTog[i].SetActive(true);
        }
    }

    public void OnFinish()
    {
        //将全部的Toggle添加到List中
        SetTogs();

        //切换Btn
        btnFinish.SetActive(false);
        btnEdit.SetActive(true);

        //隐藏所有Toggle
        for (int i = 0; i < objsTog.Count; i++)
        {
            objsTog[i].SetActive(false);
        }
    }

    public void OnModels()
    {       
        SetObjsPanel(0);
    }

    public void OnScenes()
    {
        SetObjsPanel(1);
    }

    // 将全部的Toggle添加到TogAll中
    private void SetTogs()
    {
        objsTog.Clear();
        for(int i = 0; i < objsPanel.Count; i++)
        {
            //获得该Panel的所有子对象的Toggle
            Toggle[] togAssets = objsPanel[i].GetComponentsInChildren<Toggle>(true);
            for(int j = 0; j < togAssets.Length; j++)
            {
                //将所有Panel所有子对象的Toggle添加到TogAll中
                objsTog.Add(togAssets[j].gameObject);
                togAssets[j].gameObject.SetActive(false);
            }
        }
    }

    //显示value对应的Panel
    private void SetObjsPanel(int value)
    {
        for(int i = 0; i < objsPanel.Count; i++)
        {                    
            //如果是value下标所对应的则显示
            if(i == value)
            {
                objsPanel[i].SetActive(true);
            }else//不是则隐藏
            {                
                objsPanel[i].SetActive(false);
            }
        }
    }
}
