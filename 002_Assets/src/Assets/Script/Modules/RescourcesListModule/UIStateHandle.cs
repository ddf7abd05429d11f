namespace Assets.Script.Modules.RescourcesListModule
{
    /// <summary>资源状态回调：产品 id 或下载数量</summary>
    public delegate void UIStateHandle(string state);
}
