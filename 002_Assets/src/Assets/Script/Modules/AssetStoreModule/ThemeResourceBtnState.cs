namespace Assets.Script.Modules.AssetStoreModule
{
    /// <summary>资源按钮状态委托</summary>
    public delegate void ThemeResourceBtnState();
}
