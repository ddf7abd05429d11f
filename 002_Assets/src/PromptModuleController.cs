/*
 * Shows text messages from a queue on a prompt panel loaded from resources. The PromptPanel
 * property builds the panel on first use through Init. Init parents it under 2D_UI/Layer_4 when
 * that object exists and caches the inner Prompt box, its text and its starting position. Callers
 * enqueue text in PromptMessage, then call ShowPromptMethod for a timed message or
 * ShowPromptMethodNoTime for one that stays until TurnOffPrompt.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Core.Helper;
using UnityEngine;
using UnityEngine.UI;
using WTFramework;
using Debug = Assets.Script.Core.Helper.Debug;

public class PromptModuleController : WTMonoSingleton<PromptModuleController> {

    public GameObject promptPanel;
    public GameObject Prompt;
    public Text PromptText;
    public bool IsRaycastTarget;
    public Vector3 Startpoint;
    Coroutine showPrompt;

    public Queue<string> PromptMessage = new Queue<string>();

    public GameObject PromptPanel {
        get {
            if (promptPanel == null) {
                Init();
            }

            return promptPanel;
        }
    }

    public void Init () {
        // ReSharper disable once StringLiteralTypo
        GameObject ToolTip = Resources.Load("UI/0_CommonModule/Prompt") as GameObject;
        ToolTip = Instantiate(ToolTip);
        ToolTip.name = "Prompt";
        GameObject layer = GameObject.Find("2D_UI/Layer_4");
        // promptPanel is set before any PromptPanel access below, so the getter does not re-enter
        // Init.
        promptPanel = ToolTip;
        if (layer != null) {
            PromptPanel.transform.SetParent(layer.transform);
            PromptPanel.transform.SetAsLastSibling();
            UITools.FullParent(PromptPanel);
        }

        Prompt = PromptPanel.transform.Find("Prompt").gameObject;
        // The box's original position is kept so calls without a positive y restore it.
        Startpoint = Prompt.GetComponent<RectTransform>().anchoredPosition3D;
        PromptText = PromptPanel.transform.Find("Prompt/Text").GetComponent<Text>();
        PromptPanel.SetActive(false);
    }

    IEnumerator ShowPrompt (int time) {
        // ReSharper disable once StringLiteralTypo
        Debug.Log("------" + PromptPanel.name);
        PromptPanel.SetActive(true);
        // Each show consumes exactly one queued message, so one must be enqueued before every
        // call.
        PromptText.text = PromptMessage.Dequeue();
        yield return new WaitForSeconds(time);
        PromptPanel.SetActive(false);
    }

    public enum PromptType {
        NoneCircular
    }

    public void ShowPromptMethod (Vector3 point = default(Vector3), int time = 2) {
        PromptPanel.GetComponent<Image>().raycastTarget = false;
        // Only a positive y moves the box, keeping its x and z; the default zero vector, or any y
        // at or below 0, uses Startpoint.
        if ( point.y > 0 ) {
            Prompt.GetComponent<RectTransform>().anchoredPosition3D = new Vector3( Startpoint.x, point.y, Startpoint.z );
        }
        else {
            Prompt.GetComponent<RectTransform>().anchoredPosition3D = Startpoint;
        }

        // A running timer is stopped first, so an earlier message's timeout cannot hide this newer
        // message early.
        if ( showPrompt != null ) {
            StopCoroutine( showPrompt );
        }
        showPrompt = StartCoroutine( ShowPrompt( time ) );
    }

    /// <summary>
    /// type is not read; this overload shows the message for the default two seconds.
    /// </summary>
    public void ShowPromptMethod (Vector3 point, PromptType type) {
        ShowPromptMethod( point );
    }

    public void ShowPromptMethodNoTime (Vector3 point, bool isRaycastTarget = true) {
        // With isRaycastTarget true the panel's Image catches raycasts, so UI beneath it gets no
        // clicks until TurnOffPrompt hides it.
        PromptPanel.GetComponent<Image>().raycastTarget = isRaycastTarget;
        if ( point.y > 0 ) {
            Prompt.GetComponent<RectTransform>().anchoredPosition3D = new Vector3( Startpoint.x, point.y, Startpoint.z );
        }
        else {
            Prompt.GetComponent<RectTransform>().anchoredPosition3D = Startpoint;
        }

        PromptText.text = PromptMessage.Dequeue();
        PromptPanel.SetActive(true);
    }
    public void TurnOffPrompt() {
        Debug.Log("TurnOffPrompt");
        PromptPanel.SetActive(false);
    }
    void Update () {

    }
}
