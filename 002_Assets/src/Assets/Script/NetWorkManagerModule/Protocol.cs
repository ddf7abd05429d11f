/*
 * Lists server paths as public static strings. They are relative, so callers join them to a base
 * address, as NetWorkManagerModuleController does with GlobalData.SeverAddress or
 * GlobalData.StorageAddress. Entries ending in "/" (products/, picture/, arscan/, news/) are
 * folder prefixes for file names. Entries ending in "=" are page URLs that need a value appended
 * to complete their query string. The fields are neither const nor readonly, so any code can
 * reassign one, and every later request sees the change. Several names hold the same path, such as
 * RPC_C2G_FourThemeProduct and RPC_C2G_TobShowProducts. The Int16 fields in the last region are
 * numeric codes, not paths.
 */
using System;

namespace Assets.Script.NetWorkManagerModule
{
    /// <summary>
    /// 注册协议
    /// </summary>
    public static class Protocol
    {
        /// <summary>
        /// 测试登录账号地址
        /// </summary>
        public static string Test = "admin_panel/client/login.php";
        /// <summary>
        /// 登录账号
        /// </summary>
        public static string RPC_C2G_Login = "admin_panel/client_new/login.php";
        /// <summary>
        /// 直接登录账号
        /// </summary>
        public static string RPC_C2G_DirectLogin = "admin_panel/client_new/login_byId.php";
        /// <summary>
        /// 展示Banner
        /// </summary>
        public static string RPC_C2G_ShowBanner = "admin_panel/client/show_banner.php";
        /// <summary>
        /// 产品图片储存地址
        /// </summary>
        public static string RPC_C2G_Products = "products/";
        /// <summary>
        /// 展示图片储存地址
        /// </summary>
        public static string RPC_C2G_Image = "picture/";
        /// <summary>
        /// AR扫描储存地址
        /// </summary>
        public static string RPC_C2G_ARScan = "arscan/";
        /// <summary>
        /// 推荐与资讯图片储存地址
        /// </summary>
        public static string RPC_C2G_NewsPics = "news/";
        /// <summary>
        /// 上传AR扫描结果
        /// </summary>
        public static string RPC_C2G_SendARScanResult = "admin_panel/client/count_scan.php";
        /// <summary>
        /// AR扫描结果明细
        /// </summary>
        public static string RPC_C2G_ScanConsumption = "admin_panel/client/scan_consumption.php";
        /// <summary>
        /// 分享二维码
        /// </summary>
        public static string RPC_C2G_ShareQrcode = "admin_panel/client/count_share_qrcode.php";
        /// <summary>
        /// 记录时间
        /// </summary>
        public static string RPC_C2G_CountTime = "admin_panel/client/count_time_length.php";
        /// <summary>
        /// 展示分类产品
        /// </summary>
        public static string RPC_C2G_ShowCategory = "admin_panel/client/show_category.php";
        /// <summary>
        /// 分类产品
        /// </summary>
        public static string RPC_C2G_ProductsCategory = "admin_panel/client/show_products_category.php";
        /// <summary>
        /// 展示组合
        /// </summary>
        public static string RPC_C2G_ShowCompilations = "admin_panel/client/show_collection.php";
        /// <summary>
        /// 展示组合详情
        /// </summary>
        public static string RPC_C2G_ShowCompilationsDetails = "admin_panel/client/collection_details.php";
        /// <summary>
        /// 组合包含产品列表
        /// </summary>
        public static string RPC_C2G_ShowCompilationsProducts = "admin_panel/client/collection_products.php";
        /// <summary>
        /// 推荐
        /// </summary>
        public static string RPC_C2G_Recommend = "admin_panel/client/recommend.php";
        /// <summary>
        /// 显示所有列表
        /// </summary>
        public static string RPC_C2G_ShowProducts = "admin_panel/client/show_products.php";
        /// <summary>
        /// 激活企业账户
        /// </summary>
        public static string RPC_C2G_ActiveBusiness = "admin_panel/client/active_business.php";
        /// <summary>
        /// 产品详情
        /// </summary>
        public static string RPC_C2G_ProductDetails = "admin_panel/client/product_details.php";
        /// <summary>
        /// 产品随机排序  
        /// </summary>
        public static string RPC_C2G_ProductsRandom = "admin_panel/client/products_random.php";
        /// <summary>
        /// 场景数据
        /// </summary>
        public static string RPC_C2G_MyScene = "admin_panel/client_new/myScene.php";
        /// <summary>
        /// 收藏数据
        /// </summary>
        public static string RPC_C2G_MyFavourtie = "admin_panel/client_new/myFavourtie.php";
        /// <summary>
        /// 搜索
        /// </summary>
        public static string RPC_C2G_Search = "admin_panel/client/search.php";
        /// <summary>
        /// 发送短信验证码
        /// </summary>
        public static string RPC_C2G_SendMsgRegister = "admin_panel/client_new/api_sengMsg/sendMsg_register.php";
        /// <summary>
        /// 找回密码验证码
        /// </summary>
        public static string RPC_C2G_SendMsgPassword = "admin_panel/client_new/api_sengMsg/sendMsg_password.php";
        /// <summary>
        /// 重设密码
        /// </summary>
        public static string RPC_C2G_ResetPassword = "admin_panel/client_new/reset_password.php";
        /// <summary>
        /// 验证验证码
        /// </summary>
        public static string RPC_C2G_CheckCode = "admin_panel/client_new/checkCode.php";
        /// <summary>
        /// 热门标签
        /// </summary>
        public static string RPC_C2G_HotTags = "admin_panel/client_new/hot_tags.php";
        /// <summary>
        /// Banner详情
        /// </summary>
        public static string RPC_C2G_BannerDetails = "admin_panel/client/banner_details.php";
        /// <summary>
        /// 注册
        /// </summary>
        /// 
        public static string RPC_C2G_Register = "admin_panel/client_new/register.php";
        /// <summary>
        /// 获取场景
        /// </summary>
        public static string RPC_C2G_Get_scene = "admin_panel/client_new/get_scene.php";
        /// <summary>
        /// 保存场景
        /// </summary>
        public static string RPC_C2G_Save_scene = "admin_panel/client_new/save_scene.php";
        /// <summary>
        /// 反馈意见
        /// </summary>
        public static string RPC_C2G_FeedBackSave = "admin_panel/client/feedback.php";
        /// <summary>
        /// 更新昵称
        /// </summary>
        public static string RPC_C2G_UpdateUserName = "admin_panel/client_new/update_username.php";
        /// <summary>
        /// 更新头像
        /// </summary>
        public static string RPC_C2G_UpdateUserHead = "admin_panel/client_new/update_protrait.php";
        /// <summary>
        /// 合集推荐
        /// </summary>
        public static string RPC_C2G_Collection_Random = "admin_panel/client/collection_random.php";
        /// <summary>
        /// 评论列表
        /// </summary>
        public static string RPC_C2G_Comments_List = "admin_panel/client/comments.php";
        /// <summary>
        /// 收藏或取消
        /// </summary>
        public static string RPC_C2G_Favorite = "admin_panel/client_new/favourite.php";
        /// <summary>
        /// 删除场景
        /// </summary>
        public static string RPC_C2G_DeletScene = "admin_panel/client_new/delete_myScene.php";
        /// <summary>
        /// 删除收藏
        /// </summary>
        public static string RPC_C2G_DeletFavourite = "admin_panel/client_new/delete_myFavourite.php";
        /// <summary>
        /// 评论添加
        /// </summary>
        public static string RPC_C2G_Evaluate = "admin_panel/client/evaluate.php";
        /// <summary>
        /// 点赞
        /// </summary>
        public static string RPC_C2G_EvaluateGiveUp = "admin_panel/client/comments_likes.php";
        /// <summary>
        /// 分享产品
        /// </summary>
        public static string RPC_C2G_ShareProduct = "mobile/productDetail.html?pid=";
        /// <summary>
        /// 分享场景
        /// </summary>
        public static string RPC_C2G_ShareScene = "admin_panel/share/share_scene.html?scene_id=";
        /// <summary>
        /// 获取场景图片
        /// </summary>
        public static string RPC_C2G_Get_Scene_Img = "admin_panel/client_new/get_scene_img.php";
        /// <summary>
        /// 短信验证码
        /// </summary>
        public static string RPC_C2G_SendThirdVerificationCode = "admin_panel/client_new/api_sengMsg/sendMsg_binding.php";
        /// <summary>
        /// 绑定第三方账号
        /// </summary>
        public static string RPC_C2G_BindingThird = "admin_panel/client_new/binding_third.php";
        /// <summary>
        /// 绑定手机号
        /// </summary>
        public static string RPC_C2G_Binding_Phone = "admin_panel/client_new/binding_phone.php";
        /// <summary>
        /// 直接绑定
        /// </summary>
        public static string RPC_C2G_Binding_Direct = "admin_panel/client_new/binding_third_direct.php";
        /// <summary>
        /// 强制升级
        /// </summary>
        public static string RPC_C2G_CheckForcedUpdate = "admin_panel/client_new/forced_update.php";

        /// <summary>
        /// Differs from RPC_C2G_CheckForcedUpdate in both folder (client rather than client_new)
        /// and script name, so which field a caller picks decides which server script is hit.
        /// </summary>
        public static string RPC_C2G_CheckForcedUpdate2 = "admin_panel/client/forced_update2.php";
        /// <summary>
        /// 更新APP
        /// </summary>
        public static string RPC_C2G_CheckUpdate = "admin_panel/client/check_version.php";
        /// <summary>
        /// 更新文件
        /// </summary>
        public static string RPC_C2G_SystemUpdate = "ixnetro.txt";

        /// <summary>
        /// 场景产品
        /// </summary>
        public static string RPC_C2G_Scene_Product = "admin_panel/client_new/get_scene_product.php";

        
        #region 服务端协议
        /// <summary>
        /// 展示企业信息
        /// </summary>
        public static string RPC_C2G_TobShowCompany = "admin_panel/client/tob_show_company.php";
        /// <summary>
        /// 展示企业专属分类
        /// </summary>
        public static string RPC_C2G_TobShowCategory = "admin_panel/client/tob_show_category.php";
        /// <summary>
        /// 企业详情
        /// </summary>
        public static string RPC_C2G_TobCompanyInformation = "admin_panel/client/tob_company_information.php";
        /// <summary>
        /// 展示Banner
        /// </summary>
        public static string RPC_C2G_TobShowBanner = "admin_panel/client/tob_show_banner.php";
        /// <summary>
        /// 展示分类产品
        /// </summary>
        public static string RPC_C2G_TobCategoryProducts = "admin_panel/client/tob_category_products.php";
        /// <summary>
        /// 展示全部产品 （资源、合集）
        /// </summary>
        public static string RPC_C2G_TobShowProducts = "admin_panel/client/tob_show_products.php";
        /// <summary>
        /// 展示资讯列表
        /// </summary>
        public static string RPC_C2G_TobShowNews = "admin_panel/client/tob_show_news.php";
        /// <summary>
        /// 按浏览量显示相应企业
        /// </summary>
        public static string RPC_C2G_ViewBusiness = "admin_panel/client_new/tob_view_business.php";
        /// <summary>
        /// 搜索企业单位
        /// </summary>
        public static string RpC_C2G_SearchBusiness = "admin_panel/client/tob_search.php";
        /// <summary>
        /// 获取我的企业单位数据
        /// </summary>
        public static string RpC_C2G_MyFavourtieBusiness = "admin_panel/client_new/tob_myFavourtie.php";
        /// <summary>
        /// 企业单位推荐
        /// </summary>
        public static string RpC_C2G_RecommendBusiness = "admin_panel/client/tob_recommend.php";
        /// <summary>
        /// 企业资源详情
        /// </summary>
        public static string RPC_C2G_ProductDetailsBusiness = "admin_panel/client/tob_product_details.php";
        /// <summary>
        /// 分享企业资源
        /// </summary>
        public static string RPC_C2G_ShareBusinessResource = "admin_panel/share/tob_share_product.html?pid=";
        /// <summary>
        /// 分享企业场景
        /// </summary>
        public static string RPC_C2G_ShareBusinessScene = "admin_panel/share/tob_share_scene.html?scene_id=";
        /// <summary>
        /// 分享企业信息
        /// </summary>
        public static string RPC_C2G_ShareBusinessInfo = "admin_panel/share/share_tob.html?company_sign=";
        /// <summary>
        /// 生成企业标签码
        /// </summary>
        public static string RPC_C2G_BusinessSign = "admin_panel/client_new/tob_QRcode.php";
        /// <summary>
        /// 企业评论
        /// </summary>
        public static string RPC_C2G_BusinessEvaluate = "admin_panel/client/tob_comments.php";
        /// <summary>
        /// 删除收藏的企业单位
        /// </summary>
        public static string RPC_C2G_DeleteBusiness= "admin_panel/client_new/tob_view_business_delete.php";
        /// <summary>
        /// 删除足迹公司内未登录产品/资讯
        /// </summary>
        public static string RPC_C2G_DeleteProductsOrNews= "admin_panel/client_new/clear_user_footprint.php";
        /// <summary>
        /// 四个首页主题产品
        /// </summary>
        public static string RPC_C2G_FourThemeProduct = "admin_panel/client/tob_show_products.php";
        /// <summary>
        /// 企业单位账号状态
        /// </summary>
        public static string RPC_C2G_BusinessState = "admin_panel/client_new/count_user_enter.php";
        /// <summary>
        /// 推荐时
        /// </summary>
        public static string RPC_C2G_SearchRecommend = "admin_panel/client_new/recommend.php";
        /// <summary>
        /// 资源下载上传
        /// </summary>
        public static string RPC_C2G_ProductDownload = "admin_panel/client/count_download.php";
        /// <summary>
        /// 资源slam上传
        /// </summary>
        public static string RPC_C2G_SlamCount= "admin_panel/client/count_slam.php";
        /// <summary>
        /// 上传启动软件的情况
        /// </summary>
        public static string RPC_C2G_OPenApp = "admin_panel/client_new/count_start.php";
        /// <summary>
        /// Slam浏览列表
        /// </summary>
        public static string RPC_C2G_SlamConsumption = "admin_panel/client/slam_consumption.php";
        /// <summary>
        /// 资讯浏览上传
        /// </summary>
        public static string RPC_C2G_CountNewsView = "admin_panel/client/count_news_view.php";
        /// <summary>
        /// 资讯评论列表
        /// </summary>
        public static string RPC_C2G_CommentsNewsLikes = "admin_panel/client/comments_news_likes.php";
        /// <summary>
        /// 资讯评论
        /// </summary>
        public static string RPC_C2G_EvaluateNews = "admin_panel/client/evaluate_news.php";
        /// <summary>
        /// 安卓推送
        /// </summary>
        public static string RPC_C2G_AndroidPush = "admin_panel/client/push_android.php";


        #endregion


        #region 资讯详情
        /// <summary>
        /// 获取资讯评论
        /// </summary>
        public static string RPC_C2G_InformationComment = "admin_panel/client/comments_news.php";
        /// <summary>
        /// 资讯
        /// </summary>
        public static string RPC_C2G_InformationCommentLike = "admin_panel/client/comments_news_likes.php";
        /// <summary>
        /// 提交评论
        /// </summary>
        public static string RPC_C2G_InformationCommitComment = "admin_panel/client/evaluate_news.php";
        /// <summary>
        /// 分享资讯
        /// </summary>
        public static string RPC_C2G_ShareInformation = "mobile/newsDetail.html?newsId=";
        #endregion

        /// <summary>
        /// 获取指定产品对应的的素材布局
        /// </summary>
        public static string RPC_C2G_GteMaterial = "admin_panel/client_new/get_product_material.php";

        #region 资讯列表
        /// <summary>
        /// 获取资讯列表
        /// </summary>
        public static string RPC_C2G_InformationDetail = "admin_panel/client_new/show_news_detail.php";
        #endregion


        #region ShowMain_2
        /// <summary>
        /// 获取行业列表
        /// </summary>
        public static string RPC_C2G_ShowIndustry = "admin_panel/client_new/show_industry.php";
        /// <summary>
        /// 获取行业下的产品
        /// </summary>
        public static string RPC_C2G_ShowIndustryProducts = "admin_panel/client_new/show_industry_products.php";
        /// <summary>
        /// 获取行业下的资讯
        /// </summary>
        public static string RPC_C2G_ShowIndustryNews = "admin_panel/client_new/show_industry_news.php";

        #endregion
        #region ProductShow

        /// <summary>
        /// 资源详情
        /// </summary>
        public static string RPC_C2G_ProductDetailsNew = "admin_panel/client_new/product_details.php";
        /// <summary>
        /// 进入产品展示页面后进行随机排序
        /// </summary>
        public static string RPC_C2G_ProductRandomNew = "admin_panel/client_new/products_random.php";
        /// <summary>
        /// 对评论的评论
        /// </summary>
        public static string RPC_C2G_CommentsReplies = "admin_panel/client_new/show_comments_replies.php";
        /// <summary>
        /// 获取产品下得评论
        /// </summary>
        public static string RPC_C2G_ShowComments = "admin_panel/client_new/show_comments.php";
        /// <summary>
        /// 获取用户产品
        /// </summary>
        public static string RPC_C2G_UserProducts = "admin_panel/client_new/show_user_products.php";
        /// <summary>
        /// 获取用户的资讯
        /// </summary>
        public static string RPC_C2G_UserNews = "admin_panel/client_new/show_user_news.php";
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public static string RPC_C2G_UserInfo = "admin_panel/client_new/show_user_info.php";
        /// <summary>
        /// 新版搜索资源/用户
        /// </summary>
        public static string RPC_C2G_SearchNew = "admin_panel/client_new/search.php";
        /// <summary>
        /// Points to tob_search.php under client_new, while RpC_C2G_SearchBusiness points to the
        /// same script name under client; the two fields reach different paths on the server.
        /// </summary>
        public static string RPC_C2G_SearchUser = "admin_panel/client_new/tob_search.php";
        /// <summary>
        /// 创建一级评论
        /// </summary>
        public static string RPC_C2G_CreateComments = "admin_panel/client_new/comments_create.php";
        /// <summary>
        /// 创建对评论的评论/回复
        /// </summary>
        public static string RPC_C2G_CreateCommentsReply = "admin_panel/client_new/comments_reply_create.php";
        /// <summary>
        /// 获取评论的回复数据
        /// </summary>
        public static string RPC_C2G_CommentReplyData = "admin_panel/client_new/show_information_all.php";
        /// <summary>
        /// 获取点赞
        /// </summary>
        public static string RPC_C2G_LikeData = "admin_panel/client_new/show_information_like.php";
        /// <summary>
        /// 评论或回复点赞
        /// </summary>
        public static string RPC_C2G_CommentsLikes = "admin_panel/client_new/comments_likes.php";
        /// <summary>
        /// 分享用户网站
        /// </summary>
        public static string RPC_C2G_ShareUserWebsite = "mobile/personalOthers.html?userSign=";
        /// <summary>
        /// 获取我的足迹的资讯数据
        /// </summary>
        public static string RPC_C2G_FootprintNews = "admin_panel/client_new/show_footprint_news.php";
        /// <summary>
        /// 获取我的足迹
        /// </summary>
        public static string RPC_C2G_FootprintProducts = "admin_panel/client_new/show_footprint_products.php";
        #endregion

        #region 游戏协议
        /// <summary>
        /// G2C_初始化
        /// </summary>
        public static Int16 RPC_G2C_PlayerInfoInit = 20001;
        /// <summary>
        /// G2C_登陆成功
        /// </summary>
        public static Int16 RPC_G2C_LOGIN_Succeed = 20002;
        /// <summary>
        /// G2C_获取UID
        /// </summary>
        public static Int16 RPC_G2C_LOGIN_Uid = 20003;
        /// <summary>
        /// G2C_进入主界面
        /// </summary>
        public static Int16 RPC_G2C_MainStart = 20004;
        /// <summary>
        /// G2C_生成玩家昵称
        /// </summary>
        public static Int16 RPC_G2C_Player_RandomName = 20005;
        #endregion

    }
}
