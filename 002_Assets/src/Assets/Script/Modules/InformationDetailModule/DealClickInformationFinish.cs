namespace Assets.Script.Modules.InformationDetailModule
{
    /// <summary>资讯数据获取完成的委托，参数为浏览量</summary>
    public delegate void DealClickInformationFinish(string views);
}
