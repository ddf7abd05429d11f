namespace Assets.Script.Modules.AssetStoreModule
{
    /// <summary>消息类型：1 点赞，2 评论，3 回复；data 为对应数据的 JSON</summary>
    public class CommentsType
    {
        public int type;
        public string data;
    }
}
