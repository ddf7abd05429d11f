/*
 * Tells whether a screen point lies over UI. Each check builds a PointerEventData at that point
 * and reports true when a raycast returns at least one hit. The first two overloads cast through
 * every raycaster of the current EventSystem, using the mouse position or a given point. The third
 * casts only through one canvas's GraphicRaycaster. Instance offers a shared object, since the
 * class keeps no state.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Vector2 = UnityEngine.Vector2;


public class ClickIsOverUI {
    public static     ClickIsOverUI Instance       = new ClickIsOverUI();

    public ClickIsOverUI () {

    }

    //方式一
    /// <summary>
    /// 当前坐标点是否为UI
    /// </summary>
    public bool IsPointerOverUIObject () {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;
        List<RaycastResult> list = new List<RaycastResult>();
        // RaycastAll fills the list with hits from all active raycasters; a single hit of any kind
        // makes the result true.
        EventSystem.current.RaycastAll(eventData , list);
        return list.Count > 0;
    }

    //方式二
    /// <summary>
    /// 判断某个UI坐标点是否为UI
    /// </summary>
    /// <param name="screenPosition">需要判断的屏幕坐标.</param>
    public bool IsPointerOverUIObject ( Vector2 screenPosition ) {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2( screenPosition.x, screenPosition.y); //屏幕坐标
        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);
        return list.Count > 0;
    }

    //方式三
    /// <summary>
    /// 指定某个canvas判断某个UI坐标点是否为UI
    /// </summary>
    /// <param name="screenPosition">需要判断的屏幕坐标.</param>
    public bool IsPointerOverUIObject ( Canvas canvas, Vector2 screenPosition ) {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = screenPosition;
        // Only this canvas's own GraphicRaycaster is queried, so UI on other canvases is ignored;
        // the canvas must carry that component.
        GraphicRaycaster gr = canvas.gameObject.GetComponent<GraphicRaycaster>();
        List<RaycastResult> list = new List<RaycastResult>();
        gr.Raycast(eventData, list);
        return list.Count > 0;
    }
}
