using UnityEngine;

/// <summary>
/// 标记场景中下载加载的模型；Controller 摆放模型时将其移除
/// </summary>
public class CubeScript : MonoBehaviour
{
}
