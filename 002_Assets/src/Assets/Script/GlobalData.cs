namespace Assets.Script
{
    /// <summary>
    /// 全局数据，启动时由 ClientStartManager 设置
    /// </summary>
    public static class GlobalData
    {
        /// <summary>服务器地址，以 "/" 结尾</summary>
        public static string SeverAddress = "";
        /// <summary>资源存储地址，以 "/" 结尾</summary>
        public static string StorageAddress = "";
        /// <summary>用户 id，"0" 为未登录</summary>
        public static string UserId = "0";
        public static string UserName = "";
        /// <summary>"Success" 或 "None"</summary>
        public static string isLogin = "None";
        /// <summary>"0" 为平台商城，否则为商家 id</summary>
        public static string BusinessID = "0";
        /// <summary>"ios"、"and" 或 "pc"</summary>
        public static string Platform = "and";
        /// <summary>当前模块："None"、"AssetStore"、"News"、"Slam"、"Scan"、"UserModule"</summary>
        public static string CurrentState = "None";
        /// <summary>待处理的链接："ResourcesID=..." 或 "SceneID=..."</summary>
        public static string Message = "";
        public static bool isIphoneX = false;
        /// <summary>AR 场景名</summary>
        public static string SLAMSceneName = "";
        /// <summary>"1" 为第一次打开应用</summary>
        public static string IsFirstOpenApp = "0";
    }
}
