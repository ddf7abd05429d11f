// Stand-ins for the NGUI widgets that the scan app uses: TweenPosition (a tween switched on and
// off), UITexture (a widget showing mainTexture) and UIGrid (lays its children out in a row when
// it starts, as NGUI's grid does).
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture { get; set; }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).localPosition = new Vector3(i * cellWidth, 0, 0);
    }
}
