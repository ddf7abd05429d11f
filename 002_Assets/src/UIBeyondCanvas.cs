/*
 * Each LateUpdate enables the Graphic on each direct child only while its world rectangle overlaps
 * the screen rectangle, and disables it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 超出屏幕的子物体不显示：子物体的 Graphic 只在与屏幕相交时启用
/// </summary>
public class UIBeyondCanvas : MonoBehaviour
{
    private readonly Vector3[] corners = new Vector3[4];

    void LateUpdate()
    {
        Cull();
    }

    /// <summary>
    /// 重新加载内容后，全部显示并重新判断
    /// </summary>
    public void ResetState()
    {
        // Re-enables every Graphic below this object, inactive ones included, but Cull only
        // revisits direct children.
        foreach (Graphic graphic in GetComponentsInChildren<Graphic>(true))
            graphic.enabled = true;
        Cull();
    }

    private void Cull()
    {
        Rect screen = new Rect(0, 0, Screen.width, Screen.height);
        foreach (Transform child in transform)
        {
            Graphic graphic = child.GetComponent<Graphic>();
            if (graphic == null)
                continue;
            graphic.rectTransform.GetWorldCorners(corners);
            // corners[0] is bottom-left and corners[2] top-right; world corners are compared with
            // pixel coordinates, which coincide on a Screen Space - Overlay canvas.
            graphic.enabled = screen.Overlaps(new Rect(corners[0], corners[2] - corners[0]));
        }
    }
}
