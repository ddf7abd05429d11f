/*
 * Builds and looks up a screen-space interface: CreateUICanvas and CreateUIEventSystem find or
 * create the root canvas and the input event system, and CreateUILayer then adds the ui, msg and
 * temp layers under that canvas. The static properties cache those four objects after their first
 * lookup. The remaining helpers work on the hierarchy: they find children, list their paths, clear
 * them, copy them, stretch them to fill their parent, and add components that are missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITools
{
    static GameObject _canvas;
    static GameObject _ui;
    static GameObject _msg;
    static GameObject _temp;

    /// <summary>
    /// Uses GameObject.Find, which only finds active objects, so this stays null until an active
    /// object named Canvas exists. Unity treats a destroyed object as equal to null, so the lookup
    /// runs again after the cached canvas is destroyed.
    /// </summary>
    public static GameObject canvas
    {
        get
        {
            if (_canvas == null)
            {
                _canvas = GameObject.Find("Canvas");
            }
            return _canvas;
        }
    }

    /// <summary>
    /// Needs the canvas to exist, since FindChild reads canvas.transform. The same applies to msg
    /// and temp.
    /// </summary>
    public static GameObject ui
    {
        get
        {
            if (_ui == null)
            {
                _ui = FindChild(canvas, "ui");
            }
            return _ui;
        }
    }

    public static GameObject msg
    {
        get
        {
            if (_msg == null)
            {
                _msg = FindChild(canvas, "msg");
            }
            return _msg;
        }
    }

    public static GameObject temp
    {
        get
        {
            if (_temp == null)
            {
                _temp = FindChild(canvas, "temp");
            }
            return _temp;
        }
    }

    /// <summary>
    /// Returns a RectTransform object parented under parent and stretched to fill it.
    /// </summary>
    public static GameObject CreateEmpty(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // SetParent keeps the world position, so FullParent must run afterwards to reset local
        // position, scale and anchors.
        AddChild(parent, go);
        FullParent(go);
        return go;
    }

    public static GameObject CreateUIEventSystem()
    {
        var eventSystem = GameObject.Find("EventSystem");
        if (eventSystem == null)
        {
            eventSystem = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule), typeof(TouchInputModule));
            GameObject.DontDestroyOnLoad(eventSystem);
        }
        return eventSystem;
    }

    public static GameObject CreateUICanvas()
    {
        var uiCanvas = GameObject.Find("Canvas");
        if (uiCanvas == null)
        {
            uiCanvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            GameObject.DontDestroyOnLoad(uiCanvas);
            var canvas = uiCanvas.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }
        return uiCanvas;
    }

    /// <summary>
    /// CreateUICanvas must run first, because every layer is placed under canvas. Each layer is
    /// created only if it is missing, so repeated calls add no duplicates.
    /// </summary>
    public static void CreateUILayer()
    {
        if (ui == null)
        {
            var go = CreateEmpty(canvas, "ui");
        }
        if (msg == null)
        {
            var go = CreateEmpty(canvas, "msg");
        }
        if (temp == null)
        {
            var go = CreateEmpty(canvas, "temp");
            // The getter still finds temp while it is inactive, because transform.Find also
            // matches inactive children.
            go.SetActive(false);
        }
    }

    public static GameObject FindChild(GameObject go, string name)
    {
        var t = go.transform.Find(name);
        if (t != null)
        {
            return t.gameObject;
        }
        return null;
    }

    /// <summary>
    /// A child with this name must exist, because the result of FindChild is used without a null
    /// check.
    /// </summary>
    public static T FindChild<T>(GameObject go, string name) where T : Component
    {
        var goFind = FindChild(go, name);
        return goFind.GetComponent<T>();
    }

    /// <summary>
    /// Removes children from the last index down. DestroyImmediate detaches each child at once, so
    /// childCount drops on every pass and the loop ends.
    /// </summary>
    public static void ClearChild(GameObject go)
    {
        while (go.transform.childCount > 0)
        {
            GameObject child = go.transform.GetChild(go.transform.childCount - 1).gameObject;
            GameObject.DestroyImmediate(child);
        }
    }

    /// <summary>
    /// Covers direct children only, in sibling order.
    /// </summary>
    public static List<GameObject> GetAllChild(GameObject go)
    {
        List<GameObject> goList = new List<GameObject>();
        for (int i = 0; i < go.transform.childCount; i++)
        {
            goList.Add(go.transform.GetChild(i).gameObject);
        }
        return goList;
    }

    /// <summary>
    /// Adds T to any child that lacks it, so the call changes the hierarchy.
    /// </summary>
    public static List<T> GetAllChild<T>(GameObject go) where T : Component
    {
        var goList = GetAllChild(go);
        List<T> tList = new List<T>();
        goList.ForEach(c => {
            tList.Add(AddMissingComponent<T>(c));
        });
        return tList;
    }

    /// <summary>
    /// Gives every descendant path relative to go, with duplicate paths dropped. For example, child
    /// a holding b yields "/a" and "/a/b". Children are visited from the last sibling to the first.
    /// </summary>
    public static List<string> GetFindNames(GameObject go)
    {
        var names = new List<string>();

        int childCount = go.transform.childCount;
        if (childCount > 0)
        {
            for (int i = childCount - 1; i >= 0; i--)
            {
                var child = go.transform.GetChild(i).gameObject;

                var findName = "/" + child.name;
                if (!names.Contains(findName))
                {
                    names.Add(findName);
                }

                var childNames = GetFindNames(child);
                childNames.ForEach((childName) =>
                {
                    findName = "/" + child.name + childName;
                    if (!names.Contains(findName))
                    {
                        names.Add(findName);
                    }
                });
            }
        }

        return names;
    }

    /// <summary>
    /// Includes go itself and inactive descendants. Because the search goes depth-first starting
    /// from go, the first object found with a given name keeps it.
    /// </summary>
    public static Dictionary<string, GameObject> GetFindNameDic(GameObject go)
    {
        var nameDic = new Dictionary<string, GameObject>();
        var tList = go.GetComponentsInChildren<Transform>(true);
        tList.ToList().ForEach(t =>
        {
            if (!nameDic.ContainsKey(t.name))
            {
                nameDic[t.name] = t.gameObject;
            }
        });
        return nameDic;
    }

    public static void AddChild(GameObject parent, GameObject go)
    {
        go.transform.SetParent(parent.transform);
    }

    /// <summary>
    /// Anchors from 0 to 1 with zero offsets make the rect exactly cover its parent.
    /// </summary>
    public static void FullParent(GameObject go)
    {
        var rect = go.GetComponent<RectTransform>();
        rect.localPosition = Vector3.zero;
        rect.localScale = Vector3.one;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }

    public static void StretchBottom(GameObject go)
    {
        var rect = go.GetComponent<RectTransform>();
        rect.localScale = Vector3.one;
    }

    public static void StretchBottom2(GameObject go)
    {
        var rect = go.GetComponent<RectTransform>();
        rect.localScale = Vector3.one;
        rect.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Activates the source for the moment it is copied, so the copy starts out active. The
    /// source's state is restored afterwards.
    /// </summary>
    public static GameObject AddNewChild(GameObject parent, GameObject go)
    {
        bool isActive = go.activeSelf;
        go.SetActive(true);
        GameObject instanceGO = GameObject.Instantiate(go);
        instanceGO.transform.SetParent(parent.transform);
        // Instantiate appends "(Clone)" to the name, so the copy takes the source's exact name
        // back.
        instanceGO.name = go.name;
        go.SetActive(isActive);
        return instanceGO;
    }

    public static T AddNewChild<T>(GameObject parent, T t) where T : Component
    {
        return AddNewChild(parent, t.gameObject).GetComponent<T>();
    }

    /// <summary>
    /// Returns the existing T if there is one, otherwise adds T. Calling it again never adds a
    /// second copy.
    /// </summary>
    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T t = go.GetComponent<T>();
        if (t == null)
        {
            t = go.AddComponent<T>();
        }
        return t;
    }
}

/// <summary>
/// The UITools helpers written as GameObject extensions, as the module files call them.
/// </summary>
public static class UIToolsExtension
{
    public static void FullParent(this GameObject go)
    {
        UITools.FullParent(go);
    }

    public static void StretchBottom(this GameObject go)
    {
        UITools.StretchBottom(go);
    }

    public static void StretchBottom2(this GameObject go)
    {
        UITools.StretchBottom2(go);
    }
}
