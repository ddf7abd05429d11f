/// <summary>
/// 识别回调接口：识别到目标与丢失目标
/// </summary>
public interface FinderInterface
{
    void OnFind();
    void OnLost();
}
