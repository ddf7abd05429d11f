using Assets.Script.Core.Common;
using Assets.Script.Core.Helper;
using Assets.Script.FolderCache;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.InformationDetailModule;
using Assets.Script.Modules.ProCaseUpModule;
using Assets.Script.Modules.PromptModule;
using Assets.Script.Modules.RescourcesDetailModule;
using Assets.Script.Modules.ScenesModule;
using Assets.Script.Modules.UserModule;
using Assets.Script.NetWorkManagerModule;
using Assets.Script.NetWorkModule;
using Assets.Script.VuforiaARController.Scripts.GuideFrame;
using LitJson;
using System;
using System.Collections.Generic;
using UGUIEventModule;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using WTFramework;
using Debug = Assets.Script.Core.Helper.Debug;

namespace Assets.Script.Modules.AssetStoreModule
{
    using ClientStartManager = Assets.Script.Modules.ClientStartManager.ClientStartManager;

    /// <summary>
    /// 资源库资源商城关注模块
    /// </summary>
    public class NewsModuleController : WTMonoSingleton<NewsModuleController>
    {
        public GameObject _newsPanel;

        public Transform NoticeView;

        public GameObject NoticeEmptyItem;

        public GameObject CommentReply;

        public GameObject Like;

        public GameObject TableBarRedPoint;

        public GameObject LikesPanel;

        public Transform LikesParent;

        public GameObject LikesAllText;

        public GameObject CommentReplyPanel;

        public Transform CommentReplyParent;

        public GameObject CommentReplyAllText;

        public GameObject NoticePanel;

        public int UnreadNoticeNum = 0;

        private UserCommentsLikes[] commentsLikes;

        private UserComments[] commentsData;

        private UserCommentsReply[] commentsReplies;

        private List<CommentsType> commentsList = new List<CommentsType>();

        private int commentReplyIndex = 1;

        private int likesIndex = 1;

        public bool isFinish = false;

        private float timer = 0;

        private Image lastCommentReplyImage;

        private Image lastLikeImage;

        private string oriUserId = "";

        public void InitNewsPanel()
        {
            likesIndex = 1;
            commentReplyIndex = 1;
            commentsList.Clear();
            commentsLikes = null;
            commentsData = null;
            commentsReplies = null;
            if (LikesPanel != null)
                Destroy(LikesPanel);
            if (CommentReplyPanel != null)
                Destroy(CommentReplyPanel);
            if (NoticeEmptyItem != null)
                Destroy(NoticeEmptyItem);

            isFinish = false;
            GameObject NewsPanel = Resources.Load("UI/1_AssetStoreModule/News/NewsPanel1") as GameObject;
            NewsPanel = Instantiate(NewsPanel);
            NewsPanel.name = "NewsPanel";
            GameObject Layer_1 = GameObject.Find("2D_UI/Layer_1");
            if (Layer_1 != null)
            {
                NewsPanel.transform.SetParent(Layer_1.transform);
                NewsPanel.FullParent();
            }
            _newsPanel = NewsPanel;
            ClientStartManager.panelListAnd.Add(_newsPanel);
            NoticeView = _newsPanel.transform.Find("ScrollAll/Viewport/Content/NoticeView");
            CommentReply = _newsPanel.transform.Find("ScrollAll/Viewport/Content/CommentReply").gameObject;
            UGUIEventListener.Get(CommentReply).onClick = ShowCommentReply;
            Like = _newsPanel.transform.Find("ScrollAll/Viewport/Content/Like").gameObject;
            UGUIEventListener.Get(Like).onClick = ShowLikes;
            oriUserId = GlobalData.UserId;
            GetNewsData();
            if (GlobalData.CurrentState != "News")
                _newsPanel.SetActive(false);
            TableBarRedPoint = GameObject.Find("2D_UI/Layer_2/TableBarView/TableBarViewBG/Toggle_News").transform.Find("RedPoint").gameObject;
        }

        public void GetNewsData()
        {
            if (GlobalData.UserId != "0")
            {
                GetLikesData("0");
                GetCommentReplyData("0");
                GetNoticeData();
            }
            else if (GameObject.Find("TableBarView"))
            {
                GameObject.Find("TableBarViewBG/Toggle_News").transform.Find("RedPoint").gameObject.SetActive(false);
            }
        }
        
        #region 处理点赞数据
        private void GetLikesData(string readSign)
        {
            //1. readSign: 0：未读数据；1：已读数据
            if (readSign == "1"&&LikesParent!=null)
            {
                for (int i = 0; i < LikesParent.transform.childCount; i++)
                {
                    if (LikesParent.transform.GetChild(i).name != "Under")
                        Destroy(LikesParent.transform.GetChild(i).gameObject);
                }
            }
            commentsLikes = null;
            NetWorkManagerModuleController.Instance.WriteData("business_user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("read_sign", readSign);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_LikeData), (Obj) =>
            {
                WWW NewsData = Obj as WWW;
                Debug.Log(readSign + " 用户点赞数据：" + NewsData.text);
                JsonData Jsonnews = JsonMapper.ToObject(NewsData.text);

                if (NewsData.text != "[]" && Jsonnews["like"].ToJson() != "[\"\"]" && !string.IsNullOrEmpty(Jsonnews["like"].ToJson()))
                    commentsLikes = JsonMapper.ToObject<UserCommentsLikes[]>(Jsonnews["like"].ToJson());

                //1.默认从数据库读取所有未读数据（读取的全是新评论或点赞） 
                if (commentsLikes == null)
                {
                    if (readSign == "0")
                    {
                    }
                    else if (readSign == "1")
                        InstantiateLikes("1");
                }
                else if (readSign == "0" && commentsLikes != null)
                {
                    if (!TableBarRedPoint.activeInHierarchy)
                        TableBarRedPoint.SetActive(true);
                    ShowRedPoint(Like, commentsLikes.Length);
                }
                else if (readSign == "1")
                    InstantiateLikes(readSign);

            });
        }

        private void ShowLikes(GameObject go)
        {
            //1.发送本地信息反馈，标识已读该评论
            NetWorkManagerModuleController.Instance.WriteData("business_user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("read_sign", "1");
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_LikeData), (Obj) =>
            {
                WWW NewsData = Obj as WWW;
            });

            isFinish = false;
            if (LikesPanel != null)
                LikesPanel.SetActive(true);
            else
            {
                GameObject LikesPanel = Resources.Load("UI/1_AssetStoreModule/News/LikesPanel") as GameObject;
                LikesPanel = Instantiate(LikesPanel);
                LikesPanel.name = "LikesPanel";
                GameObject Layer_3 = GameObject.Find("2D_UI/Layer_3");
                if (Layer_3 != null)
                {
                    LikesPanel.transform.SetParent(Layer_3.transform);
                    LikesPanel.FullParent();
                }
                this.LikesPanel = LikesPanel;
                LikesParent = LikesPanel.transform.Find("ScrollAll/Viewport/Content");
                LikesAllText = LikesParent.transform.Find("Under").gameObject;
                //2.加载多条评论数据
                LikesAllText.transform.Find("AllText/More").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GetLikesData("1");
                });

                //3.新建的点赞面板中的返回按钮
                UGUIEventListener.Get(LikesPanel.transform.Find("TopBar/Btn_Back").gameObject).onClick = ReturnNewsPanel;

                if (LikesParent.GetComponent<UIBeyondCanvas>() == null)
                    LikesParent.gameObject.AddComponent<UIBeyondCanvas>();
                InstantiateLikes("0");
            }
        }

        private void InstantiateLikes(string readSign)
        {
            isFinish = false;
            if (readSign == "0")//首次获取评论
            {
                if (commentsLikes == null)//首次获取评论无评论数据时
                {
                    GetLikesData("1");
                    LikesAllText.transform.Find("AllText/More").gameObject.SetActive(false);
                }
                else//首次获取评论有评论数据时
                {
                    for (int j = commentsLikes.Length - 1; j >= 0; j--)
                    {
                        GetNewsItemLike(commentsLikes[j]);
                        if (j == 0)
                        {
                            LikesAllText.transform.SetAsLastSibling();
                            LikesAllText.transform.Find("AllText/AllText").gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (readSign == "1")//获取更多评论
            {
                if (commentsLikes == null)//更多评论时无评论
                {
                    if (Like.transform.childCount == 2)
                    {
                        GameObject EmptyItem = Resources.Load("UI/1_AssetStoreModule/News/LikesEmptyIllustrationItem") as GameObject;
                        EmptyItem = Instantiate(EmptyItem);
                        EmptyItem.name = "LikesEmptyIllustrationItem";
                        EmptyItem.transform.SetParent(LikesParent.transform);
                        EmptyItem.transform.SetAsFirstSibling();
                        EmptyItem.StretchBottom();
                        LikesAllText.SetActive(false);
                    }
                    else
                    {
                        LikesAllText.transform.Find("AllText/AllText").gameObject.SetActive(true);
                        LikesAllText.transform.Find("AllText/More").gameObject.SetActive(false);
                    }
                }
                else//更多评论有评论时
                {
                    int m;
                    if (commentsLikes.Length - likesIndex - 9 >= 0)
                        m = commentsLikes.Length - likesIndex - 9;
                    else
                        m = 0;
                    for (int j = commentsLikes.Length - likesIndex; j >= m; j--)
                    {
                        GetNewsItemLike(commentsLikes[j]);
                        if (j == m)
                        {
                            LikesAllText.transform.SetAsLastSibling();
                            LikesAllText.SetActive(false);
                            if (m == 0 || likesIndex == commentsLikes.Length)
                            {
                                LikesAllText.transform.SetAsLastSibling();
                                LikesAllText.SetActive(true);
                                LikesAllText.transform.Find("AllText/AllText").gameObject.SetActive(true);
                                LikesAllText.transform.Find("AllText/More").gameObject.SetActive(false);
                            }
                            lastLikeImage = LikesParent.transform.GetChild(LikesParent.transform.childCount - 2).Find("line").GetComponent<Image>();
                            isFinish = true;
                        }
                        likesIndex++;
                    }
                }
            }

        }

        public void GetNewsItemLike(UserCommentsLikes commentsLike)
        {
            GameObject Item_Comment_Like = Resources.Load("UI/1_AssetStoreModule/News/NewsItem_Like") as GameObject;
            Item_Comment_Like = Instantiate(Item_Comment_Like);
            if (LikesParent != null)
            {
                Item_Comment_Like.transform.SetParent(LikesParent);
                Item_Comment_Like.StretchBottom();
            }
            //获取用户logo
            if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(commentsLike.from_userimg))
                Item_Comment_Like.transform.Find("GameObject/Button/Logo/RawImage").GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(commentsLike.from_userimg, 58, 58);
            else
                WTMonoSingleton<AssetStoreModuleController>.Instance.GetUserLogo(Item_Comment_Like.transform.Find("GameObject/Button/Logo/RawImage").GetComponent<RawImage>(), commentsLike.from_userimg, 58);

            //获取内容配图
            if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(commentsLike.message_icon))
                Item_Comment_Like.transform.Find("GameObject/Image_Content/RawImage").GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(commentsLike.message_icon, 88, 88);
            else if (!string.IsNullOrEmpty(commentsLike.nid))
                GetResourcesPictures(Item_Comment_Like.transform.Find("GameObject/Image_Content/RawImage").GetComponent<RawImage>(), commentsLike.message_icon, 88, false);
            else if (!string.IsNullOrEmpty(commentsLike.pid))
                GetResourcesPictures(Item_Comment_Like.transform.Find("GameObject/Image_Content/RawImage").GetComponent<RawImage>(), commentsLike.message_icon, 88, true);

            Item_Comment_Like.transform.Find("GameObject/Image_Content").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnResourceDetailClick(Item_Comment_Like.transform.GetChild(0).GetChild(3).name);
            });
            Item_Comment_Like.transform.Find("GameObject/Image_Content").name = commentsLike.pid + "|" + commentsLike.nid;
            
            Item_Comment_Like.transform.Find("GameObject/Button/Text_Name").GetComponent<Text>().text = commentsLike.from_username;
            Item_Comment_Like.transform.Find("GameObject/Time").GetComponent<Text>().text = commentsLike.lr_time;

            if (commentsLike.from_uid != "0" && !string.IsNullOrEmpty(commentsLike.user_sign))
            {
                Item_Comment_Like.transform.Find("GameObject/Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (keyboard != null && keyboard.active == true)
                    {
                        keyboard.active = false;
                        keyboard = null;
                    }
                    WTMonoSingleton<AssetStoreModuleController>.Instance.SwitchBusiness(Item_Comment_Like.transform.GetChild(0).GetChild(0).GetChild(1).gameObject);
                });
                Item_Comment_Like.transform.Find("GameObject/Button/Text_Name").name = commentsLike.user_sign;
            }
        }
        #endregion

        #region 处理评价回复数据
        private void GetCommentReplyData(string readSign)
        {
            //1. readSign: 0：未读数据；1：已读数据
            if (readSign == "1" && CommentReplyParent != null)
            {
                for (int i = 0; i < CommentReplyParent.transform.childCount; i++)
                {
                    if (CommentReplyParent.transform.GetChild(i).name != "Under")
                        Destroy(CommentReplyParent.transform.GetChild(i).gameObject);
                }
            }
            commentsList.Clear();
            NetWorkManagerModuleController.Instance.WriteData("business_user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("read_sign", readSign);
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CommentReplyData), (Obj) =>
            {
                WWW NewsData = Obj as WWW;
                Debug.Log(readSign + " 用户评论回复数据：" + NewsData.text);
                int number = 0;
                JsonData Jsonnews = JsonMapper.ToObject(NewsData.text);

                if (Jsonnews["comment"].ToJson() != "[\"\"]")
                {
                    commentsData = JsonMapper.ToObject<UserComments[]>(Jsonnews["comment"].ToJson());
                    foreach (var item in commentsData)
                    {
                        CommentsType comment = new CommentsType();
                        comment.type = 2;
                        comment.data = JsonMapper.ToJson(item);
                        commentsList.Add(comment);
                    }
                    if (commentsData != null)
                        number += commentsData.Length;
                }

                if (Jsonnews["commentReply"].ToJson() != "[\"\"]")
                {
                    commentsReplies = JsonMapper.ToObject<UserCommentsReply[]>(Jsonnews["commentReply"].ToJson());
                    foreach (var item in commentsReplies)
                    {
                        CommentsType comment = new CommentsType();
                        comment.type = 3;
                        comment.data = JsonMapper.ToJson(item);
                        commentsList.Add(comment);
                    }

                    if (commentsReplies != null)
                        number += commentsReplies.Length;
                }

                if (commentsData != null || commentsReplies != null)
                {
                    SortInTime(ref commentsList);
                    if (readSign == "0")
                    {
                        ShowRedPoint(CommentReply, number);
                        Debug.Log(number + "   CommentReply number");
                        //显示主界面红点
                        if (!TableBarRedPoint.activeInHierarchy)
                            TableBarRedPoint.SetActive(true);
                    }
                    else
                        InstantiateComments(readSign);
                }
                else
                {
                    if (readSign == "0")
                    {
                    }
                    else if (readSign == "1")
                        InstantiateComments("1");
                }

            });

        }

        private void ShowCommentReply(GameObject go)
        {
            //1.发送本地信息反馈，标识已读该评论
            NetWorkManagerModuleController.Instance.WriteData("business_user_id", GlobalData.UserId);
            NetWorkManagerModuleController.Instance.WriteData("read_sign", "1");
            ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CommentReplyData), (Obj) =>
            {
                WWW NewsData = Obj as WWW;
            });

            isFinish = false;
            if (CommentReplyPanel != null)
                CommentReplyPanel.SetActive(true);
            else
            {
                GameObject CommentReplyPanel = Resources.Load("UI/1_AssetStoreModule/News/CommentReplyPanel") as GameObject;
                CommentReplyPanel = Instantiate(CommentReplyPanel);
                CommentReplyPanel.name = "CommentReplyPanel";
                GameObject Layer_3 = GameObject.Find("2D_UI/Layer_3");
                if (Layer_3 != null)
                {
                    CommentReplyPanel.transform.SetParent(Layer_3.transform);
                    CommentReplyPanel.FullParent();
                }
                this.CommentReplyPanel = CommentReplyPanel;
                CommentReplyParent = CommentReplyPanel.transform.Find("ScrollAll/Viewport/Content");
                CommentReplyAllText = CommentReplyParent.transform.Find("Under").gameObject;
                //2.加载多条评论数据
                CommentReplyAllText.transform.Find("AllText/More").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GetCommentReplyData("1");
                });

                //3.新建的评论面板中的返回按钮
                UGUIEventListener.Get(CommentReplyPanel.transform.Find("TopBar/Btn_Back").gameObject).onClick = ReturnNewsPanel;

                if (CommentReplyParent.GetComponent<UIBeyondCanvas>() == null)
                    CommentReplyParent.gameObject.AddComponent<UIBeyondCanvas>();
                InstantiateComments("0");
            }
        }

        private void InstantiateComments(string readSign)
        {
            isFinish = false;
            if (readSign == "0")//首次获取评论
            {
                if (commentsList.Count == 0)//首次获取评论无评论数据时
                {
                    GetCommentReplyData("1");
                    CommentReplyAllText.transform.Find("AllText/More").gameObject.SetActive(false);
                }
                else//首次获取评论有评论数据时
                {
                    for (int j = commentsList.Count - 1; j >= 0; j--)
                    {
                        if (commentsList[j].type == 2)
                            GetNewsItemComment(JsonMapper.ToObject<UserComments>(commentsList[j].data));
                        else if (commentsList[j].type == 3)
                            GetNewsItemReply(JsonMapper.ToObject<UserCommentsReply>(commentsList[j].data));

                        if (j == 0)
                        {
                            CommentReplyAllText.transform.SetAsLastSibling();
                            CommentReplyAllText.transform.Find("AllText/AllText").gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (readSign == "1")//获取更多评论
            {
                if (commentsList.Count == 0)//更多评论时无评论
                {
                    if (CommentReply.transform.childCount == 3)
                    {
                        GameObject EmptyItem = Resources.Load("UI/1_AssetStoreModule/News/CommentEmptyIllustrationItem") as GameObject;
                        EmptyItem = Instantiate(EmptyItem);
                        EmptyItem.name = "CommentEmptyIllustrationItem";
                        EmptyItem.transform.SetParent(CommentReplyParent.transform);
                        EmptyItem.transform.SetAsFirstSibling();
                        EmptyItem.StretchBottom();
                        CommentReplyAllText.SetActive(false);
                    }
                    else
                    {
                        CommentReplyAllText.transform.Find("AllText/AllText").gameObject.SetActive(true);
                        CommentReplyAllText.transform.Find("AllText/More").gameObject.SetActive(false);
                    }
                }
                else//更多评论有评论时
                {
                    int m;
                    if (commentsList.Count - commentReplyIndex - 9 >= 0)
                        m = commentsList.Count - commentReplyIndex - 9;
                    else
                        m = 0;
                    for (int j = commentsList.Count - commentReplyIndex; j >= m; j--)
                    {
                        if (commentsList[j].type == 2)
                            GetNewsItemComment(JsonMapper.ToObject<UserComments>(commentsList[j].data));
                        else if (commentsList[j].type == 3)
                            GetNewsItemReply(JsonMapper.ToObject<UserCommentsReply>(commentsList[j].data));

                        if (j == m)
                        {
                            CommentReplyAllText.transform.SetAsLastSibling();
                            CommentReplyAllText.SetActive(false);
                            if (m == 0 || commentReplyIndex == commentsList.Count)
                            {
                                CommentReplyAllText.transform.SetAsLastSibling();
                                CommentReplyAllText.SetActive(true);
                                CommentReplyAllText.transform.Find("AllText/AllText").gameObject.SetActive(true);
                                CommentReplyAllText.transform.Find("AllText/More").gameObject.SetActive(false);
                            }
                            lastCommentReplyImage = CommentReplyParent.transform.GetChild(CommentReplyParent.transform.childCount - 2).Find("line").GetComponent<Image>();
                            isFinish = true;
                        }
                        commentReplyIndex++;
                    }
                }
            }

        }

        public void GetNewsItemComment(UserComments commentsData)
        {
            GameObject Item_Comment_Like = Resources.Load("UI/1_AssetStoreModule/News/NewsItem_Comment") as GameObject;
            Item_Comment_Like = Instantiate(Item_Comment_Like);
            if (CommentReplyParent != null)
            {
                Item_Comment_Like.transform.SetParent(CommentReplyParent);
                Item_Comment_Like.StretchBottom();
            }
            Item_Comment_Like.name = commentsData.nc_id;
            //获取用户logo
            if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(commentsData.from_userimg))
                Item_Comment_Like.transform.Find("GameObject/Button/Logo/RawImage").GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(commentsData.from_userimg, 58, 58);
            else
                WTMonoSingleton<AssetStoreModuleController>.Instance.GetUserLogo(Item_Comment_Like.transform.Find("GameObject/Button/Logo/RawImage").GetComponent<RawImage>(), commentsData.from_userimg, 58);

            //获取内容配图
            if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(commentsData.message_icon))
                Item_Comment_Like.transform.Find("GameObject/Image_Content/RawImage").GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(commentsData.message_icon, 88, 88);
            else if (!string.IsNullOrEmpty(commentsData.nid))
                GetResourcesPictures(Item_Comment_Like.transform.Find("GameObject/Image_Content/RawImage").GetComponent<RawImage>(), commentsData.message_icon, 88, false);
            else if (!string.IsNullOrEmpty(commentsData.pid))
                GetResourcesPictures(Item_Comment_Like.transform.Find("GameObject/Image_Content/RawImage").GetComponent<RawImage>(), commentsData.message_icon, 88, true);

            Item_Comment_Like.transform.Find("GameObject/Image_Content").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnResourceDetailClick(Item_Comment_Like.transform.GetChild(0).GetChild(3).name);
            });
            Item_Comment_Like.transform.Find("GameObject/Image_Content").name = commentsData.pid + "|" + commentsData.nid;
            
            Item_Comment_Like.transform.Find("GameObject/Button/Text_Name").GetComponent<Text>().text = commentsData.username;
            Item_Comment_Like.transform.Find("GameObject/Time").GetComponent<Text>().text = commentsData.comment_time;

            //获取内容
            Item_Comment_Like.transform.Find("Text_Comment/TextObject/Text").GetComponent<Text>().text = commentsData.comment_content;
            Item_Comment_Like.transform.Find("Btn_Comment").GetComponent<Button>().onClick.AddListener(() =>
            {
                commentParent = Item_Comment_Like.transform;
                OnCommentBtnClick("回复@" + Item_Comment_Like.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text);
            });

            if (commentsData.uid != "0" && !string.IsNullOrEmpty(commentsData.user_sign))
            {
                Item_Comment_Like.transform.Find("GameObject/Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (keyboard != null && keyboard.active == true)
                    {
                        keyboard.active = false;
                        keyboard = null;
                    }
                    WTMonoSingleton<AssetStoreModuleController>.Instance.SwitchBusiness(Item_Comment_Like.transform.GetChild(0).GetChild(0).GetChild(1).gameObject);
                });
                Item_Comment_Like.transform.Find("GameObject/Button/Text_Name").name = commentsData.user_sign;
            }
            Item_Comment_Like.transform.GetChild(0).name = commentsData.uid;
            Item_Comment_Like.transform.GetChild(0).GetChild(0).name = commentsData.comment_author_uid;
        }

        public void GetNewsItemReply(UserCommentsReply commentsReplies)
        {
            GameObject Item_Comment_Like = Resources.Load("UI/1_AssetStoreModule/News/NewsItem_Reply") as GameObject;
            Item_Comment_Like = Instantiate(Item_Comment_Like);
            if (CommentReplyParent != null)
            {
                Item_Comment_Like.transform.SetParent(CommentReplyParent);
                Item_Comment_Like.StretchBottom();
            }
            Item_Comment_Like.name = commentsReplies.nc_id + "|" + commentsReplies.cr_id;
            //获取用户logo
            if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(commentsReplies.from_userimg))
                Item_Comment_Like.transform.Find("GameObject/Button/Logo/RawImage").GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(commentsReplies.from_userimg, 58, 58);
            else
                WTMonoSingleton<AssetStoreModuleController>.Instance.GetUserLogo(Item_Comment_Like.transform.Find("GameObject/Button/Logo/RawImage").GetComponent<RawImage>(), commentsReplies.from_userimg, 58);

            //获取内容配图
            if (WTMonoSingleton<LoadedPicturesData>.Instance.HasLoadedPicture(commentsReplies.message_icon))
                Item_Comment_Like.transform.Find("GameObject/Image_Content/RawImage").GetComponent<RawImage>().texture = WTMonoSingleton<LoadedPicturesData>.Instance.LoadTextureFromLocal(commentsReplies.message_icon, 88, 88);
            else if (!string.IsNullOrEmpty(commentsReplies.nid))
                GetResourcesPictures(Item_Comment_Like.transform.Find("GameObject/Image_Content/RawImage").GetComponent<RawImage>(), commentsReplies.message_icon, 88, false);
            else if (!string.IsNullOrEmpty(commentsReplies.pid))
                GetResourcesPictures(Item_Comment_Like.transform.Find("GameObject/Image_Content/RawImage").GetComponent<RawImage>(), commentsReplies.message_icon, 88, true);

            Item_Comment_Like.transform.Find("GameObject/Image_Content").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnResourceDetailClick(Item_Comment_Like.transform.GetChild(0).GetChild(3).name);
            });
            Item_Comment_Like.transform.Find("GameObject/Image_Content").name = commentsReplies.pid + "|" + commentsReplies.nid;
            
            Item_Comment_Like.transform.Find("GameObject/Button/Text_Name").GetComponent<Text>().text = commentsReplies.from_username;
            Item_Comment_Like.transform.Find("GameObject/Time").GetComponent<Text>().text = commentsReplies.cr_time;

            //获取内容
            Item_Comment_Like.transform.Find("Text_Comment/TextObject/Text").GetComponent<Text>().text = commentsReplies.cr_content;

            Item_Comment_Like.transform.Find("Btn_Comment").GetComponent<Button>().onClick.AddListener(() =>
            {
                commentParent = Item_Comment_Like.transform;
                OnCommentBtnClick("回复@" + Item_Comment_Like.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text);
            });

            if (commentsReplies.from_uid != "0" && !string.IsNullOrEmpty(commentsReplies.user_sign))
            {
                Item_Comment_Like.transform.Find("GameObject/Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (keyboard != null && keyboard.active == true)
                    {
                        keyboard.active = false;
                        keyboard = null;
                    }
                    WTMonoSingleton<AssetStoreModuleController>.Instance.SwitchBusiness(Item_Comment_Like.transform.GetChild(0).GetChild(0).GetChild(1).gameObject);
                });
                Item_Comment_Like.transform.Find("GameObject/Button/Text_Name").name = commentsReplies.user_sign;
            }
            Item_Comment_Like.transform.GetChild(0).name = commentsReplies.from_uid;
            Item_Comment_Like.transform.GetChild(0).GetChild(0).name = commentsReplies.cr_author_id;
        }
        #endregion

        private void SortInTime(ref List<CommentsType> datas)
        {
            for (int j = 0; j < datas.Count - 1; ++j)
            {
                for (int k = 0; k < datas.Count - 1 - j; ++k)
                {
                    string comment0Time = string.Empty;
                    if (datas[k].type == 1)
                        comment0Time = JsonMapper.ToObject<UserCommentsLikes>(datas[k].data).lr_time;
                    else if (datas[k].type == 2)
                        comment0Time = JsonMapper.ToObject<UserComments>(datas[k].data).comment_time;
                    else if (datas[k].type == 3)
                        comment0Time = JsonMapper.ToObject<UserCommentsReply>(datas[k].data).cr_time;

                    string comment1Time = string.Empty;
                    if (datas[k+1].type == 1)
                        comment1Time = JsonMapper.ToObject<UserCommentsLikes>(datas[k+1].data).lr_time;
                    else if (datas[k + 1].type == 2)
                        comment1Time = JsonMapper.ToObject<UserComments>(datas[k+1].data).comment_time;
                    else if (datas[k + 1].type == 3)
                        comment1Time = JsonMapper.ToObject<UserCommentsReply>(datas[k+1].data).cr_time;

                    if (DateTime.Compare(Convert.ToDateTime(comment0Time), Convert.ToDateTime(comment1Time)) > 0)
                    {
                        CommentsType temp = datas[k];
                        datas[k] = datas[k + 1];
                        datas[k + 1] = temp;
                    }
                }
            }
        }

        private void ShowRedPoint(GameObject parent, int number)
        {
            GameObject PointItem = Resources.Load("UI/1_AssetStoreModule/News/PonitItem") as GameObject;
            PointItem = Instantiate(PointItem);
            PointItem.name = "PonitItem";
            if (parent != null)
            {
                PointItem.transform.SetParent(parent.transform);
                PointItem.StretchBottom();
                PointItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(-69, 0);
            }
            PointItem.GetComponentInChildren<Text>().text = number.ToString();
        }

        private void ReturnNewsPanel(GameObject go)
        {
            if (go.transform.parent.parent.name == "LikesPanel")
            {
                if (Like.transform.childCount > 2)
                    Destroy(Like.transform.GetChild(2).gameObject);
                LikesPanel.SetActive(false);
            }
            else if (go.transform.parent.parent.name == "CommentReplyPanel")
            {
                if (CommentReply.transform.childCount > 3)
                    Destroy(CommentReply.transform.GetChild(3).gameObject);
                CommentReplyPanel.SetActive(false);
            }
        }
        #region 处理公告数据
        private void GetNoticeData()
        {
            UnreadNoticeNum = 0;
        }

        private void InstantiateNotices(string noticeData)
        {

        }

        private void ShowNoticeContent(GameObject go)
        {
            GameObject NoticePanel = Resources.Load("UI/1_AssetStoreModule/News/NoticePanel") as GameObject;
            NoticePanel = Instantiate(NoticePanel);
            GameObject Layer_3 = GameObject.Find("2D_UI/Layer_3");
            if (Layer_3 != null)
            {
                NoticePanel.transform.SetParent(Layer_3.transform);
                NoticePanel.FullParent();
            }
            this.NoticePanel = NoticePanel;
            NoticePanel.transform.Find("TopBar/Btn_Back").GetComponent<Button>().onClick.RemoveAllListeners();
            NoticePanel.transform.Find("TopBar/Btn_Back").GetComponent<Button>().onClick.AddListener(() =>
            {
                DeleteNoticePanel(go);
            });
            UnreadNoticeNum--;
        }

        private void DeleteNoticePanel(GameObject go)
        {
            go.transform.Find("TitleObject/RedPoint").gameObject.SetActive(false);
            Destroy(NoticePanel);
        }
        #endregion

        /// <summary>
        /// 点击评论回复点赞查看具体资源
        /// </summary>
        public void OnResourceDetailClick(string idData)
        {
            //点击后自动关掉手机键盘
            if (keyboard != null && keyboard.active == true)
            {
                keyboard.active = false;
                keyboard = null;
            }
            if (!string.IsNullOrEmpty(idData.Split('|')[0]))
            {
                NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                NetWorkManagerModuleController.Instance.WriteData("pid", idData.Split('|')[0]);
                NetWorkManagerModuleController.Instance.WriteData("platform", GlobalData.Platform);
                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_ProductDetailsNew), (textureobj) =>
                {
                    WWW DetailsData = textureobj as WWW;
                    Debug.Log("RPC_C2G_ProductDetails:" + DetailsData.text);
                    //显示资源详情界面
                    WTMonoSingleton<RescourcesDetailModuleController>.Instance.Show(true, DetailsData.text);
                    WTMonoSingleton<RescourcesDetailModuleController>.Instance.pid = idData.Split('|')[0];
                });
            }
            else if (!string.IsNullOrEmpty(idData.Split('|')[1]))
            {
                WTMonoSingleton<InformationDetailModuleController>.Instance.GetInformationDetailData(idData.Split('|')[1]);
            }
        }

        #region 获取资源评论内容
        public TouchScreenKeyboard keyboard;

        public Transform commentParent;

        public void OnCommentBtnClick(string placeHolderText)
        {
            Debug.Log("打开键盘输入");
            TouchScreenKeyboard.hideInput = false;
            keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, true, false, false, placeHolderText);
        }

        public void SendComment(Transform parent, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                if (commentParent.name.Contains("|"))
                {
                    Debug.Log(commentParent.name.Split('|')[0] + "  " + commentParent.name.Split('|')[1] + "  " + commentParent.transform.GetChild(0).name + "     发送回复");
                    NetWorkManagerModuleController.Instance.WriteData("comment_content", text);
                    NetWorkManagerModuleController.Instance.WriteData("comments_id", parent.name.Split('|')[0]);
                    NetWorkManagerModuleController.Instance.WriteData("ip", ClientStartManager.ipAddr);
                    NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                    NetWorkManagerModuleController.Instance.WriteData("business_user_id", parent.transform.GetChild(0).GetChild(0).name);
                    NetWorkManagerModuleController.Instance.WriteData("be_returned_user_id", parent.transform.GetChild(0).name);
                    NetWorkManagerModuleController.Instance.WriteData("comments_reply_id", parent.name.Split('|')[1]);
                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CreateCommentsReply), (obj) =>
                    {
                        WWW Data = obj as WWW;
                        Debug.Log("资源评价回复数据：" + Data.text);
                        if (Data.text == "200")
                        {
                            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("回复成功");
                            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
                        }
                        else
                        {
                            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("回复失败");
                            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
                        }
                    });
                }
                else
                {
                    Debug.Log(parent.name + "    " + commentParent.transform.GetChild(0).name + "     发送评论");
                    NetWorkManagerModuleController.Instance.WriteData("comment_content", text);
                    NetWorkManagerModuleController.Instance.WriteData("comments_id", parent.name);
                    NetWorkManagerModuleController.Instance.WriteData("ip", ClientStartManager.ipAddr);
                    NetWorkManagerModuleController.Instance.WriteData("user_id", GlobalData.UserId);
                    NetWorkManagerModuleController.Instance.WriteData("business_user_id", parent.transform.GetChild(0).GetChild(0).name);
                    NetWorkManagerModuleController.Instance.WriteData("be_returned_user_id", parent.transform.GetChild(0).name);
                    ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.WriteSend(Protocol.RPC_C2G_CreateCommentsReply), (obj) =>
                    {
                        WWW Data = obj as WWW;
                        Debug.Log("资源评价回复数据：" + Data.text);
                        if (Data.text == "200")
                        {
                            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("回复成功");
                            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
                        }
                        else
                        {
                            WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("回复失败");
                            WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
                        }
                    });
                }
            }
            keyboard = null;
            commentParent = null;
        }
        #endregion

        public void GetResourcesPictures(RawImage rawImage, string userLogo, int size, bool isProduct)
        {
            string Url = WTMonoSingleton<UserModuleController>.Instance.GetCompressedPicture(userLogo, size);
            if (isProduct)
            {
                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_Products + Url), (textureobj) =>
                {
                    WWW Texture = textureobj as WWW;
                    rawImage.texture = Texture.texture;
                    WTMonoSingleton<LoadedPicturesData>.Instance.SaveToLocal(Url, Texture.texture);
                });
            }
            else
            {
                ACoroutineManager.StartCoroutineTask(NetWorkManagerModuleController.Instance.get_image(Protocol.RPC_C2G_NewsPics + Url), (textureobj) =>
                {
                    WWW Texture = textureobj as WWW;
                    rawImage.texture = Texture.texture;
                    WTMonoSingleton<LoadedPicturesData>.Instance.SaveToLocal(Url, Texture.texture);
                });
            }
        }

        private void DeleteAllCreatedNews()
        {
            if (_newsPanel == null) return;
            likesIndex = 1;
            commentReplyIndex = 1;
            commentsList.Clear();
            commentsLikes = null;
            commentsData = null;
            commentsReplies = null;
            
            //销毁点赞引导界面
            if (LikesPanel != null)
                Destroy(LikesPanel);
            //销毁评论引导界面
            if (CommentReplyPanel != null)
                Destroy(CommentReplyPanel);
            //销毁公告界面
            if (NoticeEmptyItem != null)
                Destroy(NoticeEmptyItem);

            if (WTMonoSingleton<ScenesModuleController>.Instance.SceneTableBar.transform.Find("TableBarViewBG/Toggle_News").gameObject.activeInHierarchy)
            {
                if (TableBarRedPoint.activeInHierarchy)
                    TableBarRedPoint.SetActive(false);
            }

            if (CommentReply != null)
                if (CommentReply.transform.childCount > 3)
                    Destroy(CommentReply.transform.GetChild(3).gameObject);
            if (Like != null)
                if (Like.transform.childCount > 2)
                    Destroy(Like.transform.GetChild(2).gameObject);
            if (NoticeView != null)
                if (NoticeView.transform.childCount > 0)
                    for (int j = 0; j < NoticeView.transform.childCount; j++)
                        Destroy(NoticeView.transform.GetChild(j).gameObject);
        }

        public void ShowModule(bool isShow)
        {
            if (!isShow && _newsPanel != null && _newsPanel.activeInHierarchy)
            {
                if (GlobalData.CurrentState != "News")
                {
                    if (keyboard != null && keyboard.active == true)
                    {
                        keyboard.active = false;
                        keyboard = null;
                    }
                    _newsPanel.SetActive(false);
                    if (CommentReplyPanel != null && CommentReplyPanel.activeInHierarchy)
                        CommentReplyPanel.SetActive(false);
                    if (LikesPanel != null && LikesPanel.activeInHierarchy)
                        LikesPanel.SetActive(false);
                    ClientStartManager.panelListAnd.Remove(_newsPanel);
                }
            }
            else if (isShow)
            {
                if (GlobalData.UserId != "0")
                {
                    _newsPanel.SetActive(true);
                    ClientStartManager.panelListAnd.Add(_newsPanel);
                }
                else
                {
                    WTMonoSingleton<UserModuleController>.Instance.SigninInterface();
                }
            }
        }

        void Update()
        {
            if (this.keyboard != null && this.keyboard.status == TouchScreenKeyboard.Status.Done)
            {
                SendComment(commentParent,keyboard.text);
            }
            else if (this.keyboard != null && this.keyboard.status == TouchScreenKeyboard.Status.Canceled)
            {
                this.keyboard = null;
                commentParent = null;
            }

            if (LikesPanel != null && LikesPanel.activeInHierarchy)
            {
                if (isFinish)
                    timer += Time.deltaTime;
                if (timer > 1 && lastLikeImage != null && lastLikeImage.enabled)
                {
                    InstantiateLikes("1");
                    timer = 0;
                }
            }
            else if (CommentReplyPanel != null && CommentReplyPanel.activeInHierarchy)
            {
                if (isFinish)
                    timer += Time.deltaTime;
                if (timer > 1 && lastCommentReplyImage != null && lastCommentReplyImage.enabled)
                {
                    InstantiateComments("1");
                    timer = 0;
                }
            }

            if (oriUserId != GlobalData.UserId)
            {
                DeleteAllCreatedNews();
                if (GlobalData.CurrentState == "News")
                    _newsPanel.SetActive(true);
                GetNewsData();
                oriUserId = GlobalData.UserId;
            }

            if (CommentReply != null && Like != null && UnreadNoticeNum == 0 && CommentReply.transform.childCount == 3 && Like.transform.childCount == 2)
            {
                TableBarRedPoint.SetActive(false);
            }
        }
    }
}
