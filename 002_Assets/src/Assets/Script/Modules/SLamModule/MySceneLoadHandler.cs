namespace Assets.Script.Modules.SLamModule
{
    /// <summary>场景加载完成后触发的委托</summary>
    public delegate void MySceneLoadHandler();
}
