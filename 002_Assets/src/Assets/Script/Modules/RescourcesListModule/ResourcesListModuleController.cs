/*
 * Keeps the list of AR models the user has obtained. It builds the floating resource button with
 * its red-dot counter and the list panel. It downloads each model's asset bundle from the storage
 * server, or reads it from the persistent data cache, and creates a hidden physics object under
 * this controller. It then fetches that model's materials from the server and swaps them onto its
 * renderers. Scene restores start in LoadJson, which stores the scene JSON and the number of
 * models it expects, then calls DownListSceneAdd once per distinct model; ResetSceneGameObject
 * places every copy and groups them under a child named by the scene ID. All this state lives in
 * dictionaries keyed by pid or scene ID, and Init must have run before the list methods, though
 * the AssetPanel and ResourcesPanel getters call it when their field is still null.
 */
using Assets.Script.Core.Common;
using Assets.Script.Core.Helper;
using Assets.Script.Modules;
using Assets.Script.Modules.AssetStoreModule;
using Assets.Script.Modules.ClientStartManager;
using Assets.Script.Modules.CommonModule;
using Assets.Script.Modules.RescourcesDetailModule;
using Assets.Script.Modules.ScenesModule;
using Assets.Script.Modules.SLamModule;
using Assets.Script.Modules.UserModule;
using Assets.Script.NetWorkManagerModule;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UGUIEventModule;
using UnityEngine;
using UnityEngine.UI;
using WTFramework;
using Debug = Assets.Script.Core.Helper.Debug;
namespace Assets.Script.Modules.RescourcesListModule {
	/// <summary>
	/// Singleton through WTMonoSingleton, so other modules reach this controller as
	/// WTMonoSingleton&lt;ResourcesListModuleController&gt;.Instance; loaded models become children
	/// of its GameObject.
	/// </summary>
	public class ResourcesListModuleController: WTMonoSingleton<ResourcesListModuleController> {
		/// <summary>
		/// Called with a pid when a model's materials are finished, when a pooled model is listed
		/// again, and when a model is deleted in edit mode.
		/// </summary>
		public UIStateHandle uistateHandle;
		/// <summary>
		/// Called with the current ResourcesDownloadingCount as a string each time that count
		/// changes.
		/// </summary>
		public UIStateHandle ResourcesIconShow;
		public GameObject Btn_ResourcesIcon; // 从扫描界面跳转过来的按钮
		public GameObject resourcesPanel; // 资源列表界面
		public GameObject btn_Back; // 点击键
		public GameObject btn_Edit; // 进入编辑按钮
		public GameObject btn_AllSelect; // 全选按钮
		public GameObject btn_Delete; // 删除对应的按钮
		public GameObject btn_Add; // 头部的添加按钮
		public GameObject btn_Finish;
		public Transform assetPanel; // 资源Panel
		public GameObject BottomMenuPanel; // 底部的面板
		/// <summary>
		/// 列表中的红点提示
		/// </summary>
		public GameObject RedDotItem;
		/// <summary>
		/// The count text inside RedDotItem; it is written as long as the field is non-null.
		/// </summary>
		public Text RedDotItemText;
		/// <summary>
		/// Set only in Init's theme "3" branch, where it points at the same object as RedDotItem;
		/// the code touches it only while a GameObject exists at 2D_UI/Layer_1/BusinessStorePanel4.
		/// </summary>
		public GameObject RedDotItem4;
		public Text RedDotItemText4;
		/// <summary>
		/// Downloads in flight shown on the red dot: raised when a single download or a shared
		/// scene starts, lowered when it ends; below 1 the red dot is hidden.
		/// </summary>
		public int ResourcesDownloadingCount = 0;
		private bool is_EditResources = false;
		private List<Toggle> togList_Asset = new List<Toggle>();
		public bool ischange = true;

		/// <summary>
		/// Lazy accessor: if Init has not yet set assetPanel, it calls Init, which creates the
		/// whole panel, so the first access has that side effect.
		/// </summary>
		public Transform AssetPanel {
			get {
				if (this.assetPanel == null) {
					this.Init();
				}
				return this.assetPanel;
			}
		}
		public GameObject ResourcesPanel {
			get {
				if (this.resourcesPanel == null) {
					this.Init();
				}
				return this.resourcesPanel;
			}
		}
		/// <summary>
		/// Scene ID mapped to the number of model instances the scene JSON lists; a scene is
		/// complete when its container under this controller has that many children.
		/// </summary>
		public Dictionary<string, int> ResourcesDownLoadScene = new Dictionary<string, int>();
		// 资源数据
		public Dictionary<string, Texture> ResourcesDownLoadedDataList = new Dictionary<string, Texture>();
		// 资源被实例化的对象池
		public Dictionary<string, GameObject> ResourcesDownLoadedObjPool = new Dictionary<string, GameObject>();
		// 资源下载的详情
		public Dictionary<string, DownDetail> ResourcesDownLoadedObjDetail = new Dictionary<string, DownDetail>();
		// 材质已加载完成的模型
		public List<string> MaterialIsOK = new List<string>();
		// 每个模型尚未加载完成的材质数量
		public Dictionary<string, int> MaterialCount = new Dictionary<string, int>();
		//材质列表
		private Dictionary<string,Dictionary<string,Material>> modelMaterial = new Dictionary<string, Dictionary<string, Material>>();

		/// <summary>
		/// Raw scene JSON by scene ID, added in LoadJson and read by ResetSceneGameObject for each
		/// model's transform; it is removed once every model of the scene is placed.
		/// </summary>
		public Dictionary<string, string> SceneJsonInfo = new Dictionary<string, string>();
		/// <summary>
		/// Builds the UI objects this controller uses and wires their click handlers; the
		/// AssetPanel and ResourcesPanel getters call it, so each call instantiates a new panel.
		/// </summary>
		public void Init() {
			Debug.Log("资源列表开始Init:" + GlobalData.BusinessID);
			var mainUIPanel = GameObject.Find("2D_UI/Layer_3");
			// A non-zero business ID with any theme other than "3" or "6" gets its own floating
			// button prefab; theme "3" reuses the Business4 store's button; any other case leaves
			// Btn_ResourcesIcon as it was.
			if (GlobalData.BusinessID != "0" && WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.themeNum != "3"&& WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.themeNum != "6") {
				GameObject ResourcesIcon = Resources.Load("UI/0_CommonModule/Btn_ResourcesIcon") as GameObject;
				ResourcesIcon = GameObject.Instantiate(ResourcesIcon);
				ResourcesIcon.name = "Btn_ResourcesIcon";
				if (mainUIPanel != null) {
					ResourcesIcon.transform.SetParent(mainUIPanel.transform);
					ResourcesIcon.transform.SetSiblingIndex(0);
					UITools.FullParent(ResourcesIcon);
				}
				Btn_ResourcesIcon = ResourcesIcon.transform.Find("Btn_ResourcesIcon").gameObject;
				RedDotItem = Btn_ResourcesIcon.transform.Find("Image").gameObject;
				RedDotItemText = Btn_ResourcesIcon.transform.Find("Image/Text").GetComponent<Text>();
				RedDotItem.SetActive(false);
				UGUIEventListener.Get(Btn_ResourcesIcon).onClick = OnResourcesIconClick;
			}
			else if (WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.themeNum == "3") {
				Btn_ResourcesIcon = WTMonoSingleton<AssetStoreModuleControllerBusiness4>.Instance.Btn_ResourcesIcon.transform.Find("Btn_ResourcesIcon").gameObject;
				RedDotItem = Btn_ResourcesIcon.transform.Find("Image").gameObject;
				RedDotItemText = Btn_ResourcesIcon.transform.Find("Image/Text").GetComponent<Text>();
				// 主题3商店自己的资源按钮红点，详情页换掉浮动按钮后仍要更新
				RedDotItem4 = RedDotItem;
				RedDotItemText4 = RedDotItemText;
				RedDotItem.SetActive(false);
				UGUIEventListener.Get(Btn_ResourcesIcon).onClick = OnResourcesIconClick;
			}
			// When the business store exposes its own Btn_Resources, the floating button is hidden
			// and entry goes through the store.
			if (WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance && WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.Btn_Resources) {
				Btn_ResourcesIcon.SetActive(false);
			}
			GameObject scenePanel = Resources.Load("UI/5_ResourcesListModule/ResourcesPanel") as GameObject;
			scenePanel = GameObject.Instantiate(scenePanel);
			scenePanel.name = "ResourcesPanel";
			// Both lookups use the same path, so the null test on the first one also covers this
			// one.
			GameObject mainUIPanel2 = GameObject.Find("2D_UI/Layer_3");
			if (mainUIPanel != null) {
				scenePanel.transform.SetParent(mainUIPanel2.transform);
				scenePanel.transform.SetSiblingIndex(0);
				UITools.FullParent(scenePanel);
			}
			// Starts hidden; Show(true) opens it.
			scenePanel.SetActive(false);
			this.resourcesPanel = scenePanel;
			// A pending message of the form "SceneID=42" makes the share controller fetch scene
			// "42"; the message is then cleared so it runs once.
			if (!string.IsNullOrEmpty(GlobalData.Message) && GlobalData.Message.Split('=')[0] == "SceneID") {
				Debug.Log("资源列表中获取场景");
				WTMonoSingleton<ShareController>.Instance.GetShareScene(GlobalData.Message.Split('=')[1]);
				GlobalData.Message = string.Empty;
			}
			// These lookups go through the ResourcesPanel getter, which now returns the panel just
			// created above.
			this.btn_Back = this.ResourcesPanel.transform.Find("PanelNavigation/Btn_Back").gameObject;
			this.btn_Edit = this.ResourcesPanel.transform.Find("PanelNavigation/BtnEdit").gameObject;
			this.btn_Finish = this.ResourcesPanel.transform.Find("PanelNavigation/BtnFinish").gameObject;
			this.btn_Add = this.ResourcesPanel.transform.Find("ResourcesModelPanel/AssetPanel/AddAsset").gameObject;
			this.btn_Delete = this.ResourcesPanel.transform.Find("ResourcesModelPanel/BottomMenuPanel/BtnDelete").gameObject;
			this.btn_AllSelect = this.ResourcesPanel.transform.Find("ResourcesModelPanel/BottomMenuPanel/BtnTogAll").gameObject;
			this.assetPanel = this.ResourcesPanel.transform.Find("ResourcesModelPanel/AssetPanel");
			this.BottomMenuPanel = this.ResourcesPanel.transform.Find("ResourcesModelPanel/BottomMenuPanel").gameObject;
			UGUIEventListener.Get(this.btn_Add).onClick = OnItemAdd;
			UGUIEventListener.Get(this.btn_AllSelect).onClick = OnSelectAll;
			UGUIEventListener.Get(this.btn_Back).onClick = this.OnExitModule;
			UGUIEventListener.Get(this.btn_Delete).onClick = this.OnDelete;
			UGUIEventListener.Get(this.btn_Edit).onClick = this.OnEditEntry;
			UGUIEventListener.Get(this.btn_Finish).onClick = this.OnEditExit;

			// Initial state has no edit controls visible; Show(true) later turns on the Edit
			// button.
			this.btn_Finish.SetActive(false);
			this.BottomMenuPanel.SetActive(false);
			this.btn_Edit.SetActive(false);
		}

		/// <summary>
		/// The isBlack argument is not read; it only destroys the inner button of the current
		/// floating icon.
		/// </summary>
		public void ChangePublicTopBarStatus(bool isBlack)
		{
			Destroy(GameObject.Find("2D_UI/Layer_3/Btn_ResourcesIcon/Btn_ResourcesIcon"));
		}

		/// <summary>
		/// Switches the detail page's top bar between its two variants, then rebuilds the floating
		/// button in the matching style.
		/// </summary>
		public void ChangeResourceDetailTopbarStatus(bool isBlack) {
			WTMonoSingleton<RescourcesDetailModuleController>.Instance.TopBar.transform.Find("TopBar1").gameObject.SetActive(!isBlack);
			WTMonoSingleton<RescourcesDetailModuleController>.Instance.TopBar.transform.Find("TopBar2").gameObject.SetActive(isBlack);
			WTMonoSingleton<RescourcesDetailModuleController>.Instance.TopBar.transform.Find("BG").gameObject.SetActive(isBlack);
			// Removes every Layer_3 child named Btn_ResourcesIcon before adding a new one, so only
			// one floating button is left.
			for (int i = 0; i < GameObject.Find("2D_UI/Layer_3").transform.childCount; i++) {
				if (GameObject.Find("2D_UI/Layer_3").transform.GetChild(i).name == "Btn_ResourcesIcon") {
					UnityEngine.Object.Destroy(GameObject.Find("2D_UI/Layer_3").transform.GetChild(i).gameObject);
				}
			}
			GameObject ResourcesIcon = null;
			// A black bar takes the plain prefab; otherwise the shadowed variant is used.
			if (isBlack)
			{
				ResourcesIcon = Resources.Load("UI/0_CommonModule/Btn_ResourcesIcon") as GameObject;
			}
			else
			{
				ResourcesIcon = Resources.Load("UI/0_CommonModule/Btn_ResourcesIcon_WShadow") as GameObject;
			}
			ResourcesIcon = GameObject.Instantiate(ResourcesIcon);
			ResourcesIcon.name = "Btn_ResourcesIcon";
			GameObject mainUIPanel = GameObject.Find("2D_UI/Layer_3");
			if (mainUIPanel != null)
			{
				ResourcesIcon.transform.SetParent(mainUIPanel.transform);
				// Placed last among its siblings so it is drawn over the other Layer_3 panels.
				ResourcesIcon.transform.SetAsLastSibling();
				UITools.FullParent(ResourcesIcon);
			}
			Btn_ResourcesIcon = ResourcesIcon.transform.Find("Btn_ResourcesIcon").gameObject;
			// Fixed anchored offset for iPhone X screens.
			if (GlobalData.isIphoneX)
			{
				Btn_ResourcesIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-75.1f, -80.3f);
			}
			// The red dot is pointed at the new button and hidden; the count text is not restored
			// until the next count change.
			RedDotItem = Btn_ResourcesIcon.transform.Find("Image").gameObject;
			RedDotItemText = Btn_ResourcesIcon.transform.Find("Image/Text").GetComponent<Text>();
			RedDotItem.SetActive(false);
			UGUIEventListener.Get(Btn_ResourcesIcon).onClick = OnResourcesIconClick;
		}
		
		public void OnResourcesIconClick(GameObject go) {
			Debug.Log("打开下载面板");
			Show(true);
		}

		/// <summary>
		/// True once an icon texture has been recorded for this pid or scene ID.
		/// </summary>
		public bool IsObtain(string id) {
			return this.ResourcesDownLoadedDataList.ContainsKey(id);
		}
		// 这个函数是用来下载场景里面的AB模型的
		public void DownListSceneAdd(string downloadUrl, string dataSize, Texture iconImage, string pid, string scenesID, Vector3 position,Vector3 rotation,Vector3 scale,string state) {
			Debug.Log("DownListSceneAdd:"+downloadUrl+ "-dataSize:" +dataSize+"-iconImage:" +iconImage+"-pid:" +pid+"-scenesID:" +scenesID);
			GameObject toggleAsset = null;
			if (state== "share") {
				// 把这个资源的模型添加到AssetPanel里面
				if (AssetPanel.Find(scenesID) == null) {
					if (this.RedDotItem && !this.RedDotItem.activeInHierarchy) {
						this.RedDotItem.SetActive(true);
						if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4")) {
							this.RedDotItem4.SetActive(true);
						}
					}
					this.ResourcesDownloadingCount = this.ResourcesDownloadingCount + 1;
					if (ResourcesIconShow != null) {
						ResourcesIconShow(this.ResourcesDownloadingCount.ToString());
					}
					if (this.RedDotItemText) {
						this.RedDotItemText.text = this.ResourcesDownloadingCount.ToString();
					}
					if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4")) {
						this.RedDotItemText4.text = this.ResourcesDownloadingCount.ToString();
					}
					GameObject toggleAssetobj = Resources.Load("UI/5_ResourcesListModule/ResourcesModelItem") as GameObject;
					// The icon is set on the loaded prefab before cloning, so the clone starts
					// with that texture.
					toggleAssetobj.transform.Find("TogAsset/Image/RawImage").GetComponent<RawImage>().texture = iconImage;
					toggleAsset = GameObject.Instantiate(toggleAssetobj);
					toggleAsset.name = scenesID;
					toggleAsset.transform.Find("TogAsset/Background").gameObject.SetActive(false);
					GameObject slider = toggleAsset.transform.Find("TogAsset/Slider").gameObject;
					if (this.AssetPanel != null) {
						toggleAsset.transform.SetParent(AssetPanel);
						toggleAsset.transform.SetSiblingIndex(0);
						UITools.FullParent(toggleAsset);
					}
					UGUIEventListener.Get(toggleAsset.transform.Find("TogAsset/Image").gameObject).onClick = this.JumpTOSlam;
					slider.SetActive(true);
					slider.GetComponent<Slider>().value = 0;
					// 通过这个scenesID获取到这个场景里面的其中的一个图片
					WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("scene_id", scenesID);
					ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_Get_Scene_Img), delegate (object Obj2) {
						WWW www2 = Obj2 as WWW;
						Debug.Log("獲取場景圖標" + www2.text);
						SceneImgData[] DetailDataArray = JsonMapper.ToObject<SceneImgData[]>(www2.text);
						// The first image the server returns for the scene is used, asked for at
						// compressed size 150.
						string msg = WTMonoSingleton<UserModuleController>.Instance.GetCompressedPicture(DetailDataArray[0].scene_img, 150);
						ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_imageSever("/admin_panel/" + msg), delegate (object textureobj) {
							WWW iconObj = textureobj as WWW;
							toggleAsset.transform.Find("TogAsset/Image/RawImage").GetComponent<RawImage>().texture = iconObj.texture;
							// The scene's entry in the data list is added only when its icon
							// arrives, and only once.
							if (!ResourcesDownLoadedDataList.Keys.Contains(scenesID)) {
								ResourcesDownLoadedDataList.Add(scenesID, iconObj.texture);
							}
							else {
								Debug.Log("ResourcesDownLoadedDataList.Keys:" + scenesID);
							}
						});
					});
				}
				else {
					toggleAsset = AssetPanel.Find(scenesID).gameObject;
				}
			}
			// True when no cached file exists inside the persistent data path, so the bundle has
			// to be downloaded.
			if (CheakExitFile(downloadUrl)) {
				Debug.Log("开始下载任务：" + downloadUrl);
				GameObject tempslider = null;
				if (toggleAsset != null) {
					tempslider = toggleAsset.transform.Find("TogAsset/Slider").gameObject;
				}
				// Passing scenesID makes DownloadAndCache divide the progress by the scene's model
				// count.
				ACoroutineManager.StartCoroutineTask(this.DownloadAndCache(downloadUrl, tempslider, scenesID), delegate (object obj) {
					Debug.Log("下载任务结束+++++++++" + pid);
					WWW Load3DModel = obj as WWW;
					Debug.Log(Load3DModel.bytesDownloaded);
					// 下载出错时不缓存也不重新下载
					if (Load3DModel.error != null) {
						return;
					}
					// 这里下载下来的3D模型的大小和本地大小不一样，肯能是本地文件夹不够的导致文件没有下载完
					if (Load3DModel.bytes.Length != int.Parse(dataSize)) {
						// 删除掉这个文件，并且重新下载
						DeletAB(downloadUrl);
						this.DownListSceneAdd(downloadUrl, dataSize, iconImage, pid, scenesID, position, rotation,scale,state);
						Debug.LogWarning("重新下载的文件" + downloadUrl);
						return;
					}
					//根据已有的文件加载模型
					AssetBundleRequest request = Load3DModel.assetBundle.LoadAssetAsync(Load3DModel.assetBundle.name.Split('.')[0]);
					this.ResetSceneGameObject(request, pid, scenesID, state);
					// 如果场景模型都以及已经存在于SenceObjectList当中就加载场景
					if (state == "myscene" && this.ResourcesDownLoadedObjPool[scenesID].transform.childCount == ResourcesDownLoadScene[scenesID]) {
						StartCoroutine(WTMonoSingleton<UserModuleController>.Instance.WaitSceneLoad());
					}
					// Unload(false) frees the bundle but keeps the objects already instantiated
					// from it.
					Load3DModel.assetBundle.Unload(false);
				});
			}
			else {
				//根据已有的文件加载模型
				StartCoroutine(this.InitAB(downloadUrl, toggleAsset, pid, scenesID, position, rotation,scale, state));
			}
		}

		/// <summary>
		/// Click handler for a list item's image: closes the comments panel and this list if they
		/// are open, then turns AR on and enters the SLAM view.
		/// </summary>
		public void JumpTOSlam(GameObject go) {
			if (WTMonoSingleton<RescourcesDetailModuleController>.Instance.ResourcesDetailsCommentsPanel != null && WTMonoSingleton<RescourcesDetailModuleController>.Instance.ResourcesDetailsCommentsPanel.activeInHierarchy) {
				WTMonoSingleton<RescourcesDetailModuleController>.Instance.OnExit(null);
			}
			if (this.ResourcesPanel != null && this.ResourcesPanel.activeSelf) {
				Show(false);
			}
			WTMonoSingleton<ScenesModuleController>.Instance.ToggleARisOn = true;
			WTMonoSingleton<ScenesModuleController>.Instance.OnSlamClick(null);
		}
		//场景中的物体需要进行再次实例化
		public void ResetSceneGameObject(AssetBundleRequest go, string pid, string scenesID, string state) {
			// Path into the JSON: GameObjects[0].scenes[0].gameObject, the same shape LoadJson
			// reads.
			JsonData ji = JsonMapper.ToObject(SceneJsonInfo[scenesID]);
			JsonData gameObjectArray = ji["GameObjects"];
			JsonData senseArray = gameObjectArray[0]["scenes"];
			JsonData gameObjects = senseArray[0]["gameObject"];
			for (int i = 0; i < gameObjects.Count; i++) {
				JsonData name = gameObjects[i]["name"];
				if (name.ToString() == pid) {
					GameObject myAssetBundle = GameObject.Instantiate(go.asset) as GameObject;
					Vector3 pos = Vector3.zero;
					Vector3 rot = Vector3.zero;
					Vector3 sca = Vector3.zero;
					JsonData position = gameObjects[i]["position"];
					JsonData rotation = gameObjects[i]["rotation"];
					JsonData scale = gameObjects[i]["scale"];
					// The (string) casts need the coordinates stored as JSON strings, e.g. "1.5",
					// which float.Parse then converts.
					pos.x = float.Parse((string)position["x"]);
					pos.y = float.Parse((string)position["y"]);
					pos.z = float.Parse((string)position["z"]);
					rot.x = float.Parse((string)rotation["x"]);
					rot.y = float.Parse((string)rotation["y"]);
					rot.z = float.Parse((string)rotation["z"]);
					sca.x = float.Parse((string)scale["x"]);
					sca.y = float.Parse((string)scale["y"]);
					sca.z = float.Parse((string)scale["z"]);
					myAssetBundle.transform.SetParent(this.gameObject.transform);
					myAssetBundle.SetActive(false);
					myAssetBundle.name = pid;
					myAssetBundle.transform.localPosition = pos;
					myAssetBundle.transform.localEulerAngles = rot;
					myAssetBundle.transform.localScale = sca;
					// Each model gets a dynamic Rigidbody with gravity and frozen rotation and is
					// put on layer 11, the same setup the single-model paths use.
					myAssetBundle.AddComponent<Rigidbody>();
					myAssetBundle.GetComponent<Rigidbody>().isKinematic = false;
					myAssetBundle.GetComponent<Rigidbody>().useGravity = true;
					myAssetBundle.layer = 11;
					myAssetBundle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
					myAssetBundle.AddComponent<CubeScript>();
					// Passing the scene ID makes ResetMaterial skip MaterialCount and the ready
					// callbacks.
					ResetMaterial(myAssetBundle, pid, scenesID);
					GameObject SceneGameObj = null;
					// One inactive container per scene, named by the scene ID, holds all of its
					// models; LoadJson uses it to detect a scene already loaded.
					if (this.gameObject.transform.Find(scenesID) == null) {
						SceneGameObj = new GameObject();
						SceneGameObj.transform.SetParent(this.gameObject.transform);
						SceneGameObj.name = scenesID;
						SceneGameObj.transform.localPosition = Vector3.zero;
						SceneGameObj.SetActive(false);
					}
					else {
						SceneGameObj = this.gameObject.transform.Find(scenesID).gameObject;
					}
					myAssetBundle.transform.SetParent(SceneGameObj.transform);
					ResetShader(myAssetBundle);
					// The pool's scene entry always ends up pointing at this container.
					if (!this.ResourcesDownLoadedObjPool.Keys.Contains(scenesID)) {
						this.ResourcesDownLoadedObjPool.Add(scenesID, SceneGameObj);
						Debug.Log("ResourcesDownLoadedObjPool:" + pid);
					}
					else {
						ResourcesDownLoadedObjPool.Remove(scenesID);
						ResourcesDownLoadedObjPool.Add(scenesID, SceneGameObj);
					}
				}
			}
			// Completion test. Example: a scene listing A, B, A expects 3; A's load adds two
			// children and B's adds one, so the test passes after both loads. It looks the scene
			// ID up in both dictionaries, so both entries must exist.
			if (this.ResourcesDownLoadedObjPool[scenesID].transform.childCount == ResourcesDownLoadScene[scenesID]) {
				// Only shared scenes raised the counter in DownListSceneAdd, so only they lower it
				// here.
				if (state != null && state == "share") {
					this.ResourcesDownloadingCount = this.ResourcesDownloadingCount - 1;
					if (ResourcesIconShow != null) {
						ResourcesIconShow(this.ResourcesDownloadingCount.ToString());
					}
					if (this.RedDotItemText) {
						this.RedDotItemText.text = this.ResourcesDownloadingCount.ToString();
					}
					if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4")) {
						this.RedDotItemText4.text = this.ResourcesDownloadingCount.ToString();
					}
					if (this.ResourcesDownloadingCount < 1) {
						if (this.RedDotItem) {
							this.RedDotItem.SetActive(false);
						}
						if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4")) {
							this.RedDotItem4.SetActive(false);
						}
					}
				}
				// The JSON is no longer needed once every model is placed.
				this.SceneJsonInfo.Remove(scenesID);
				if (AssetPanel.Find(scenesID) != null) {
					((Slider)AssetPanel.transform.Find(scenesID + "/TogAsset/Slider").GetComponent("Slider")).value = 1;
					AssetPanel.transform.Find(scenesID + "/TogAsset/Slider").gameObject.SetActive(false);
				}
			}
		}
		//这个方法是将展示资源列表资源，以便查看状态
		/// <param name="downloadUrl">下载地址</param>
		/// <param name="dataSize">文件大小</param>
		/// <param name="iconImage">图片</param>
		/// <param name="pid">ai名字</param>
		/// <param name="scenesID">场景ID</param>
		/// <param name="pic_name">图片名字</param>
		public void DownListAdd(string downloadUrl, string dataSize, Texture iconImage, string pid, string scenesID,string pic_name = "") {
			// Continues unless a list item for pid exists and the pool holds a live object for it;
			// a destroyed pooled object compares equal to null in Unity, so it is loaded again.
			if (AssetPanel.transform.Find(pid) == null || !ResourcesDownLoadedObjPool.ContainsKey(pid) || ResourcesDownLoadedObjPool[pid] == null)
			{
				Debug.Log("downloadUrl:" + downloadUrl + "-dataSize:" + dataSize + "-iconImage:" + iconImage + "-pid:" + pid + "-scenesID:" + scenesID + "-pic_name:" + pic_name);
				// The preview is asked for at compressed size 190; the texture that arrives
				// replaces the iconImage argument before the list item is built.
				string msg = WTMonoSingleton<UserModuleController>.Instance.GetCompressedPicture(pic_name, 190);
				ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image (Protocol.RPC_C2G_Products + msg), came => {
					WWW iconObj = came as WWW;
					iconImage = iconObj.texture;
					DownloadSingleResource(downloadUrl, dataSize, iconImage, pid, scenesID, pic_name);
				} );
			}
			else
			{
				Debug.Log("存在该资源");
			}
		}
		/// <summary>
		/// 下载单个资源
		/// </summary>
		/// <param name="downurl">下载名</param>
		/// <param name="dataSize">文件大小</param>
		/// <param name="slider">用来更新下载进度的UI</param>
		public void DownLoad3DModel(string downurl ,string dataSize, GameObject slider,string pid,Action<string> load3Dback) {
			// Cleared first so that Laod3D only ever holds the coroutine of the current request.
			WTMonoSingleton<RescourcesDetailModuleController>.Instance.Laod3D = null;
			if (CheakExitFile(downurl))
			{
				WTMonoSingleton<RescourcesDetailModuleController>.Instance.Laod3D = DownloadAndCache(downurl, slider);
				ACoroutineManager.StartCoroutineTask(WTMonoSingleton<RescourcesDetailModuleController>.Instance.Laod3D, delegate (object obj) {
					WWW Load3DModel = obj as WWW;
					// 下载出错时不缓存也不重新下载
					if (Load3DModel.error != null) {
						return;
					}
					// Same size rule as in DownListSceneAdd: on a mismatch the cached file is
					// deleted and the method calls itself with the same arguments.
					if (Load3DModel.bytes.Length != int.Parse(dataSize)) {
						// 没下载完，重新下载
						DeletAB(downurl);
						DownLoad3DModel(downurl, dataSize, slider, pid, load3Dback);
						Debug.LogWarning("服务器文件大小" + dataSize + "下载的大小" + Load3DModel.bytes.Length);
						Debug.LogWarning("重新下载的文件" + downurl);
						return;
					}
					// 下载完成后隐藏进度显示
					if (slider != null) {
						slider.SetActive(false);
					}
					Debug.Log("地址" + downurl);
					Debug.Log("加载AB包" + Load3DModel.assetBundle.name.Split('.')[0]);
					//根据已有的文件加载模型
					AssetBundleRequest request = Load3DModel.assetBundle.LoadAssetAsync(Load3DModel.assetBundle.name.Split('.')[0]);
					GameObject myAssetBundle = GameObject.Instantiate(request.asset) as GameObject;
					myAssetBundle.transform.SetParent(this.gameObject.transform);
					myAssetBundle.SetActive(false);
					myAssetBundle.name = pid;
					ResetShader(myAssetBundle);
					myAssetBundle.AddComponent<Rigidbody>();
					myAssetBundle.GetComponent<Rigidbody>().isKinematic = false;
					myAssetBundle.GetComponent<Rigidbody>().useGravity = true;
					myAssetBundle.layer = 11;
					myAssetBundle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
					myAssetBundle.AddComponent<CubeScript>();
					// A null scene ID selects the counted material path, which calls load3Dback
					// when the last material is set.
					ResetMaterial(myAssetBundle, pid, null, load3Dback);
					// Only the first instance of a pid is pooled; a later one is still created
					// under this controller but is not stored.
					if (!this.ResourcesDownLoadedObjPool.Keys.Contains(pid)) {
						this.ResourcesDownLoadedObjPool.Add(pid, myAssetBundle);
						Debug.Log("ResourcesDownLoadedObjPool:" + pid);
					}
					else {
						Debug.Log("ResourcesDownLoadedObjPool.Keys:" + pid);
					}
					Load3DModel.assetBundle.Unload(false);
				});
			}
			else
			{
				// 加载模型
				WTMonoSingleton<RescourcesDetailModuleController>.Instance.Laod3D = InitAB(downurl, slider, pid,null,Vector3.zero,Vector3.zero,Vector3.zero,null,"3D",load3Dback);
				StartCoroutine(WTMonoSingleton<RescourcesDetailModuleController>.Instance.Laod3D);
			}
		}
		
		/// <summary>
		/// Asks the server for pid's materials and starts one ResetModuleMaterial coroutine per
		/// material. For a model loaded outside a scene (empty sceneid) it also sets MaterialCount,
		/// or with no materials reports the model ready at once.
		/// </summary>
		private void ResetMaterial(GameObject activeObject,string pid,string sceneid, Action<string> load3Dback = null){
			// pid must be written before WriteSend, which sends it.
			WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteData("pid", pid);
			ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.WriteSend(Protocol.RPC_C2G_GteMaterial), delegate(object Obj) 
			{
				WWW www = Obj as WWW;
				Debug.Log(www.text);
				// An empty body, "error" or "[]" means there are no custom materials, so the model
				// keeps those from its bundle.
				if (string.IsNullOrEmpty(www.text)||www.text == "error" || www.text == "[]") {
					if (string.IsNullOrEmpty(sceneid)) {
						if(load3Dback != null){
							load3Dback(pid);
						}
						if(this.uistateHandle != null && AssetPanel.transform.Find(pid) != null){
							this.uistateHandle(pid);
						}
						if (!MaterialIsOK.Contains(pid)) {
							MaterialIsOK.Add(pid);
						}
					}
					return;
				}
				Dictionary<string,MaterialData> dic = JsonMapper.ToObject<Dictionary<string,MaterialData>>(www.text);
				// Placeholder table with a null slot per material name; each coroutine fills its
				// own slot.
				Dictionary<string,Material> NewDic = new Dictionary<string, Material>();
				foreach(KeyValuePair<string,MaterialData> item in dic){
					if (!NewDic.ContainsKey(item.Key)) {
						NewDic.Add(item.Key, null);
					}
				}
				// An existing table for this pid is kept; the new table is used only when none is
				// registered.
				if(!modelMaterial.ContainsKey(pid)){
					modelMaterial.Add(pid, NewDic);
				}
				Debug.Log("材质数据的长度" + dic.Count + string.Empty + NewDic.Count);

				if (string.IsNullOrEmpty(sceneid)) {
					// Dictionary.Add throws if a count for this pid is still pending from an
					// earlier load; the entry is removed when it reaches zero.
					MaterialCount.Add(pid, dic.Count);
				}
				foreach (KeyValuePair<string,MaterialData> item in dic) {
					StartCoroutine(ResetModuleMaterial(activeObject,item, pid, sceneid, load3Dback));
				}
			});
		}

		/// <summary>
		/// Builds one material, waits for all of its downloads, stores it in modelMaterial, and
		/// when the model's set is complete swaps the materials onto the renderers.
		/// </summary>
		private IEnumerator ResetModuleMaterial(GameObject activeObject,KeyValuePair<string,MaterialData> item, string pid, string sceneid, Action<string> load3Dback = null) {
			// Waits one frame before doing any work.
			yield return null;
			string name = item.Key;
			Material material = null;
			// downcount counts requests started and askcount counts callbacks that have run; the
			// wait below ends when they are equal.
			int downcount = 0;
			int askcount = 0;
			Debug.Log(item.Value.ml_package);
			// "0" means the material is a prebuilt asset in its own bundle; the address is chosen
			// by platform.
			if (item.Value.ml_package == "0") {
				downcount =downcount+ 1;
				if (GlobalData.Platform == "ios") {
					ACoroutineManager.StartCoroutineTask (WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image (Protocol.RPC_C2G_Products + item.Value.iosAddr), delegate(object obj) {
						askcount = askcount+1;
						WWW bundleObj = obj as WWW;
						AssetBundleRequest request = bundleObj.assetBundle.LoadAssetAsync(bundleObj.assetBundle.name.Split('.')[0]);
						material = GameObject.Instantiate(request.asset) as Material;
						material.name = name;
						bundleObj.assetBundle.Unload(false);
					});
				}
				// 材质包只有 iOS 和安卓两种地址，其它平台（PC、编辑器）用安卓的
				else {
					ACoroutineManager.StartCoroutineTask (WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image (Protocol.RPC_C2G_Products + item.Value.andAddr), delegate(object obj) {
						askcount = askcount+1;
						WWW bundleObj = obj as WWW;
						AssetBundleRequest request = bundleObj.assetBundle.LoadAssetAsync(bundleObj.assetBundle.name.Split('.')[0]);
						material = GameObject.Instantiate(request.asset) as Material;
						material.name = name;
						bundleObj.assetBundle.Unload(false);
					});
				}
			}
			else if (item.Value.ml_package == "1") {
				material = new Material(Shader.Find(item.Value.shader));
				material.name = name;
				// Colours come as "r,g,b,a" text, e.g. "1,0.5,0,1" gives Color(1, 0.5, 0, 1); any
				// other number of parts leaves _Color unset.
				string[] color = item.Value.color.Split(',');
				if (color.Length == 4) {
					material.SetColor("_Color", new Color(float.Parse(color[0]), float.Parse(color[1]), float.Parse(color[2]), float.Parse(color[3])));
				}
				if (item.Value.emission_switch == "0") {
					material.SetColor("_EmissionColor", new Color(0f, 0f, 0f, 0f));
				}
				else if (item.Value.emission_switch == "1") {
					string[] emissioncolor = item.Value.emissioncolor.Split(',');
					material.SetColor("_EmissionColor", new Color(float.Parse(emissioncolor[0]), float.Parse(emissioncolor[1]), float.Parse(emissioncolor[2]), float.Parse(emissioncolor[3])));
				}
				// The emission keyword is enabled whatever emission_switch is; with "0" the colour
				// is black.
				material.EnableKeyword("_EMISSION");
				material.SetFloat("_Metallic", float.Parse(item.Value.metalness));
				material.SetFloat("_Glossiness", float.Parse(item.Value.roughness));
				material.SetFloat("_BumpScale", float.Parse(item.Value.normalScale));
				// Each non-empty texture name adds one request, whose callback sets the matching
				// texture slot.
				if (!string.IsNullOrEmpty(item.Value.albedoMap)) {
					downcount =downcount+ 1;
					ACoroutineManager.StartCoroutineTask (WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image (Protocol.RPC_C2G_Products + item.Value.albedoMap), delegate(object obj) {
						askcount = askcount+1;
						WWW Load3DImage = obj as WWW;
						material.SetTexture ("_MainTex", Load3DImage.texture);
					});
				}
				if (!string.IsNullOrEmpty(item.Value.metalnessMap)) {
					downcount =downcount+ 1;
					ACoroutineManager.StartCoroutineTask (WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image (Protocol.RPC_C2G_Products + item.Value.metalnessMap), delegate(object obj) {
						askcount = askcount+1;
						WWW Load3DImage = obj as WWW;
						material.SetTexture ("_MetallicGlossMap", Load3DImage.texture);
					});
				}
				if (!string.IsNullOrEmpty(item.Value.normalMap)) {
					downcount = downcount+1;
					ACoroutineManager.StartCoroutineTask (WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image (Protocol.RPC_C2G_Products + item.Value.normalMap), delegate(object obj) {
						askcount = askcount+1;
						WWW Load3DImage = obj as WWW;
						material.SetTexture ("_BumpMap", Load3DImage.texture);
					});
				}
			}
			// A material with no downloads has downcount 0 and passes at once.
			while(askcount != downcount){
				yield return null;
			}
			Debug.Log (material.name);
			modelMaterial [pid] [item.Key] = material;
			// 如果这个是场景模型的话不需要执行下面的操作
			if (string.IsNullOrEmpty (sceneid)) {
				// Only models loaded outside a scene are counted; scene models rely on the null
				// check below.
				MaterialCount [pid]--;
			}
			// 场景模型不计数：它的材质都已加载时替换
			if (string.IsNullOrEmpty (sceneid) ? MaterialCount[pid] == 0 : !modelMaterial [pid].ContainsValue (null)) {
				Renderer[] renderList = activeObject.GetComponentsInChildren<Renderer> ();
				for (int a = 0; a < renderList.Length; a++) {
					// Renderer material names have " (Instance)" appended, so the text before the
					// first space is matched, e.g. "Body (Instance)" gives "Body"; a table name
					// with a space never matches.
					if (modelMaterial [pid].ContainsKey( renderList [a].material.name.Split (' ') [0])) {
						renderList [a].material = modelMaterial [pid] [renderList [a].material.name.Split (' ') [0]];
					}
				}
				if (string.IsNullOrEmpty (sceneid)) {
					// Scene tables are kept, since several copies of the same pid may still need
					// them.
					modelMaterial.Remove (pid);
				}
			}
			// The ready callback, the uistateHandle update and the MaterialIsOK entry happen once,
			// when the count reaches zero.
			if (string.IsNullOrEmpty (sceneid)) {
				if (MaterialCount [pid] == 0) {
					if(load3Dback != null){
						load3Dback(pid);
					}
					if(this.uistateHandle != null && AssetPanel.transform.Find(pid) != null){
						this.uistateHandle(pid);
					}
					if (!MaterialIsOK.Contains(pid)) {
						MaterialIsOK.Add(pid);
					}
					MaterialCount.Remove (pid);
				}
			}
		}
		#region 下载AB模型
		/// <summary>
		/// Creates the list item for a single product, then fills the pool and data lists from the
		/// pool, a download or the cache.
		/// </summary>
		private void DownloadSingleResource(string downloadUrl, string dataSize, Texture iconImage, string pid, string scenesID,string pic_name = "") {
			if (iconImage != null) {
				WTMonoSingleton<ARKitSLamModuleController>.Instance.AddNewInco(pid, iconImage);
			}
			GameObject toggleAssetobj = Resources.Load("UI/5_ResourcesListModule/ResourcesModelItem") as GameObject;
			// The icon is set on the prefab before cloning, as in DownListSceneAdd.
			toggleAssetobj.transform.Find("TogAsset/Image/RawImage").GetComponent<RawImage>().texture = iconImage;
			GameObject toggleAsset = GameObject.Instantiate(toggleAssetobj);
			toggleAsset.name = pid;
			GameObject slider = toggleAsset.transform.Find("TogAsset/Slider").gameObject;
			toggleAsset.transform.Find("TogAsset/Background").gameObject.SetActive(false);
			slider.SetActive(true);
			Debug.Log("新增图标：");
			if (this.AssetPanel != null) {
				toggleAsset.transform.SetParent(AssetPanel);
				toggleAsset.transform.SetSiblingIndex(0);
				UITools.FullParent(toggleAsset);
			}
			UGUIEventListener.Get(toggleAsset.transform.Find("TogAsset/Image").gameObject).onClick = this.JumpTOSlam;
			Debug.Log("新增图标：" + CheakExitFile(downloadUrl));
			string msg = WTMonoSingleton<UserModuleController>.Instance.GetCompressedPicture(pic_name, 150);
			// This callback replaces the captured iconImage, so later reads of it in this method's
			// callbacks may see the new texture.
			ACoroutineManager.StartCoroutineTask(WTMonoSingleton<NetWorkManagerModuleController>.Instance.get_image(Protocol.RPC_C2G_Products + msg), delegate (object textureobj) {
				WWW iconObj = textureobj as WWW;
				iconImage = iconObj.texture;
			});
			// 通过判断这个pid是否存在
			if (this.ResourcesDownLoadedObjPool.Keys.Contains(pid) && this.ResourcesDownLoadedObjPool[pid] != null) {
				if (!this.ResourcesDownLoadedDataList.Keys.Contains(pid)) {
					this.ResourcesDownLoadedDataList.Add(pid, iconImage);
					DownDetail detail = new DownDetail(downloadUrl, dataSize, scenesID,pic_name);
					this.ResourcesDownLoadedObjDetail.Add(pid, detail);
				}
				else {
					Debug.Log("ResourcesDownLoadedDataList.Keys:" + downloadUrl.Split('.')[0]);
				}
				slider.SetActive(false);
				if(this.uistateHandle != null){
					this.uistateHandle(pid);
				}
				if (iconImage==null) {
					WTMonoSingleton<ARKitSLamModuleController>.Instance.AddNewInco(pid, iconImage);
				}
				return;
			}//检查AB包是否存在
			// 不存在的话就开始下载
			else if (CheakExitFile(downloadUrl)) {
				Debug.Log("开始下载任务：" + downloadUrl);
				// The red dot and counter go up before the download starts; the callback lowers
				// them before it looks at the result.
				if (this.RedDotItem && !this.RedDotItem.activeInHierarchy) {
					this.RedDotItem.SetActive(true);
					if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4")) {
						this.RedDotItem4.SetActive(true);
					}
				}
				this.ResourcesDownloadingCount = this.ResourcesDownloadingCount + 1;
				if (ResourcesIconShow != null) {
					ResourcesIconShow(this.ResourcesDownloadingCount.ToString());
				}
				if (this.RedDotItemText) {
					this.RedDotItemText.text = this.ResourcesDownloadingCount.ToString();
				}
				if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4")) {
					this.RedDotItemText4.text = this.ResourcesDownloadingCount.ToString();
				}
				ACoroutineManager.StartCoroutineTask(DownloadAndCache(downloadUrl, slider), delegate (object obj) {
					WWW Load3DModel = obj as WWW;
					Debug.Log(Load3DModel.bytesDownloaded);
					this.ResourcesDownloadingCount = this.ResourcesDownloadingCount - 1;
					if (ResourcesIconShow != null) {
						ResourcesIconShow(this.ResourcesDownloadingCount.ToString());
					}
					if (this.RedDotItemText) {
						this.RedDotItemText.text = this.ResourcesDownloadingCount.ToString();
					}
					if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4")) {
						this.RedDotItemText4.text = this.ResourcesDownloadingCount.ToString();
					}
					if (this.ResourcesDownloadingCount < 1) {
						if (this.RedDotItem) {
							this.RedDotItem.SetActive(false);
						}
						if (GameObject.Find("2D_UI/Layer_1/BusinessStorePanel4")) {
							this.RedDotItem4.SetActive(false);
						}
					}
					Debug.Log(pid);
					Debug.Log("模型大小" + Load3DModel.bytes.Length);
					// 下载出错时不缓存也不重新下载
					if (Load3DModel.error != null) {
						return;
					}
					// On a size mismatch the cached file is deleted, DownListAdd starts again (the
					// pool has no entry for pid, so it proceeds), and this item is destroyed
					// because the retry builds its own.
					if (Load3DModel.bytes.Length != int.Parse(dataSize)) {
						DeletAB(downloadUrl);
						DownListAdd(downloadUrl, dataSize, iconImage, pid, scenesID,pic_name);
						Debug.LogWarning("服务器文件大小" + dataSize + "下载的大小" + Load3DModel.bytes.Length);
						Debug.LogWarning("重新下载的文件" + downloadUrl);
						GameObject.Destroy(toggleAsset);
						return;
					}
					if (slider != null) {
						slider.SetActive(false);
					}
					Debug.Log("地址" + downloadUrl);
					Debug.Log("加载AB包" + Load3DModel.assetBundle.name.Split('.')[0]);
					//根据已有的文件加载模型
					AssetBundleRequest request = Load3DModel.assetBundle.LoadAssetAsync(Load3DModel.assetBundle.name.Split('.')[0]);
					GameObject myAssetBundle = GameObject.Instantiate(request.asset) as GameObject;
					myAssetBundle.transform.SetParent(this.gameObject.transform);
					myAssetBundle.SetActive(false);
					myAssetBundle.name = pid;
					ResetShader(myAssetBundle);
					myAssetBundle.AddComponent<Rigidbody>();
					myAssetBundle.GetComponent<Rigidbody>().isKinematic = false;
					myAssetBundle.GetComponent<Rigidbody>().useGravity = true;
					myAssetBundle.layer = 11;
					myAssetBundle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
					myAssetBundle.AddComponent<CubeScript>();

					// When scenesID is empty this takes the counted material path; a non-empty one
					// skips the ready callbacks.
					ResetMaterial(myAssetBundle, pid, scenesID);
					if (!this.ResourcesDownLoadedObjPool.Keys.Contains(pid)) {
						this.ResourcesDownLoadedObjPool.Add(pid, myAssetBundle);
						Debug.Log("ResourcesDownLoadedObjPool:" + pid);
					}
					else {
						Debug.Log("ResourcesDownLoadedObjPool.Keys:" + pid);
					}
					if (iconImage == null) {
						WTMonoSingleton<ARKitSLamModuleController>.Instance.AddNewInco(pid, iconImage);
					}
					Load3DModel.assetBundle.Unload(false);
				});
			}
			else
			{
				//根据已有的文件加载模型
				StartCoroutine(this.InitAB(downloadUrl, toggleAsset, pid,null,Vector3.zero,Vector3.zero,Vector3.zero, null, "AR"));
				if (iconImage == null) {
					WTMonoSingleton<ARKitSLamModuleController>.Instance.AddNewInco(pid, iconImage);
				}
			}
			// The icon and the download detail are recorded once per pid; the detail keeps the
			// URL, size, scene ID and picture name.
			if (!this.ResourcesDownLoadedDataList.Keys.Contains(pid)) {
				this.ResourcesDownLoadedDataList.Add(pid, iconImage);
				DownDetail detail = new DownDetail(downloadUrl, dataSize, scenesID,pic_name);
				this.ResourcesDownLoadedObjDetail.Add(pid, detail);
			}
			else {
				Debug.Log("ResourcesDownLoadedDataList.Keys:" + downloadUrl.Split('.')[0]);
			}
		}
		// 远程加载模型
		IEnumerator DownloadAndCache(string FileName, GameObject slider, string sceneID = null, string size = null) {
			Debug.Log("开始下载");
			string url = string.Empty;
			if (GlobalData.Platform == "pc") {
				url = GlobalData.StorageAddress + Protocol.RPC_C2G_Products + "/" + FileName;
			}
			else {
				url = GlobalData.StorageAddress + Protocol.RPC_C2G_Products + "/" + FileName;
			}
			Debug.Log("Download From:" + url);

			WWW w = new WWW(url);

			// Without a scene the slider shows raw progress; in a scene it is divided by the model
			// count, e.g. 60% of one model in a 3-model scene gives 0.2.
			if (sceneID == null) {
				if (slider != null) {
					Slider loadSlider = slider.GetComponent<Slider>();
					while (!w.isDone) {
						// 更新下载进度
						loadSlider.value = w.progress;
						// Yields one frame per progress update.
						yield return 1;
					}
				}
			}
			else {
				if (slider != null) {
					Slider loadSlider = slider.GetComponent<Slider>();
					while (!w.isDone) {
						loadSlider.value = w.progress / ResourcesDownLoadScene[sceneID];
						Debug.Log(string.Empty);
						yield return 1;
					}
				}
			}

			if (w.error != null) {
				Debug.LogWarning("下载出错：" + w.error + ":" + FileName);
			}
			yield return w;
			// 把AB包下载下来缓存
			if (w.isDone && w.error == null && IsInsidePersistentPath(Application.persistentDataPath + "//" + FileName)) {
				byte[] bytes = w.bytes;
				int bytesLength = bytes.Length;

				Stream sw;
				FileInfo t = new FileInfo(Application.persistentDataPath + "//" + FileName);
				Debug.Log(Application.persistentDataPath + "/" + FileName);
				// A new file is created; an existing one is opened for writing.
				if (!t.Exists) {
					sw = t.Create();
				}
				else {
					sw = t.OpenWrite();
				}
				sw.Write(bytes, 0, bytesLength);
				Debug.Log("下載sw.Length：" + sw.Length);
				sw.Close();
				sw.Dispose();
			}
			yield return w;
		}
		// 删除下载下来的AB包
		void DeletAB(string FileName) {
			string filepath = Application.persistentDataPath + "//" + FileName;
			if (!IsInsidePersistentPath(filepath)) {
				return;
			}
			FileInfo t = new FileInfo(filepath);
			if (t.Exists) {
				t.Delete();
			}
		}

		// 判断路径是否位于本地缓存目录之内
		private static bool IsInsidePersistentPath(string filePath) {
			string basePath = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(filePath).StartsWith(basePath, StringComparison.Ordinal);
		}

		// 根据本地的文件来读取模型
		IEnumerator InitAB(string FileName, GameObject sliderObj, string pid, string sceneID, Vector3 position, Vector3 rotation,Vector3 scale, string state = null, string type = "AR", Action<string> load3Dback= null) {
			// Starts work at the end of the current frame.
			yield return new WaitForEndOfFrame();
			Debug.Log("实例化AB包模型:" + FileName);
			string URL = Application.persistentDataPath + "/" + FileName;
			Debug.Log("LoadPath:" + URL);
			AssetBundleCreateRequest bundleLoadRequest =  AssetBundle.LoadFromFileAsync(URL);
			yield return bundleLoadRequest;
			// Asset name is the bundle name up to its first dot.
			AssetBundleRequest request = bundleLoadRequest.assetBundle.LoadAssetAsync(bundleLoadRequest.assetBundle.name.Split('.')[0]);
			yield return request;
			// The request was already yielded above, so isDone is true here and the loop body does
			// not run; the slider is then hidden.
			if (type == "3D" && sliderObj != null) {
				Slider progressBar = sliderObj.GetComponent<Slider>();
				progressBar.value = 0;
				while (!request.isDone) {
					progressBar.value = request.progress;
				}
				sliderObj.SetActive(false);
			}

			Debug.Log("加载本地请求" + request);
			if (sceneID != null) {
				ResetSceneGameObject(request, pid, sceneID, state);
				// Notifies the user module that this scene's model has been placed, if a listener
				// is set.
				if(WTMonoSingleton<UserModuleController>.Instance.WaitSCeneLoad != null){
                    WTMonoSingleton<UserModuleController>.Instance.WaitSCeneLoad(sceneID);
				}
			}
			else {
				GameObject myAssetBundle = GameObject.Instantiate(request.asset) as GameObject;
				Debug.Log("异步加载完成");
				myAssetBundle.name = pid;
				ResetShader(myAssetBundle);
				myAssetBundle.AddComponent<Rigidbody>();
				myAssetBundle.GetComponent<Rigidbody>().isKinematic = false;
				myAssetBundle.GetComponent<Rigidbody>().useGravity = true;
				myAssetBundle.layer = 11;
				myAssetBundle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
				myAssetBundle.AddComponent<CubeScript>();
				myAssetBundle.transform.SetParent(this.gameObject.transform);
				myAssetBundle.SetActive(false);
				ResetMaterial(myAssetBundle, pid, sceneID, load3Dback);
				if (!this.ResourcesDownLoadedObjPool.Keys.Contains(pid)) {
					this.ResourcesDownLoadedObjPool.Add(pid, myAssetBundle);
					Debug.Log("ResourcesDownLoadedObjPool---------------------:" + pid);
				}
				else {
					Debug.Log("ResourcesDownLoadedObjPool.Keys.Contains:" + pid);
				}
			}
			// For "AR" the object passed is the list item, so its slider and checkbox background
			// are hidden.
			if(type =="AR" && sliderObj!= null){
				sliderObj.transform.Find ("TogAsset/Slider").gameObject.SetActive (false);
				sliderObj.transform.Find ("TogAsset/Background").gameObject.SetActive (false);
			}
			bundleLoadRequest.assetBundle.Unload (false);
		}
		
		public static void ResetShader(UnityEngine.Object obj){
		}

		#endregion
		#region 调整场景状态
		#region 解析场景JSON文件
		/// <summary>
		/// Parses a scene JSON and, one model entry at a time, asks the server for that product and
		/// starts its download. The count and JSON stored here are what ResetSceneGameObject uses
		/// to place copies and detect completion.
		/// </summary>
		public IEnumerator LoadJson(string Jsonfile, string scenesID, string state) {
			Debug.Log("开始解析场景数据");
			// A container named by this scene ID already exists, so the scene is treated as
			// loaded.
			if (this.gameObject.transform.Find(scenesID) != null) {
				Debug.Log("場景重複：" + scenesID);
				yield break;
			}
			Debug.Log("Jsonfile:" + Jsonfile);
			JsonData jd = JsonMapper.ToObject(Jsonfile);
			JsonData gameObjectArray = jd["GameObjects"];
			JsonData senseArray = gameObjectArray[0]["scenes"];
			JsonData gameObjects = senseArray[0]["gameObject"];
			// Expected count is every entry, duplicates included, e.g. entries A, B, A give 3.
			if (!ResourcesDownLoadScene.ContainsKey(scenesID)) {
				ResourcesDownLoadScene.Add(scenesID, gameObjects.Count);
			}
			List<string> scenesmodule = new List<string>();
			// Dictionary.Add throws if this scene ID is still stored from an earlier call whose
			// container was not yet created.
			this.SceneJsonInfo.Add(scenesID, Jsonfile);
			// 还原场景的顺序
			for (int k = 0; k < gameObjects.Count; k++) {
				Vector3 pos = Vector3.zero;
				Vector3 rot = Vector3.zero;
				Vector3 sca = Vector3.zero;
				JsonData name = gameObjects[k]["name"];
				JsonData position = gameObjects[k]["position"];
				JsonData rotation = gameObjects[k]["rotation"];
				JsonData scale = gameObjects[k]["scale"];
				// These parsed values are passed on, but ResetSceneGameObject reads each transform
				// again from the stored JSON.
				pos.x = float.Parse((string)position["x"]);
				pos.y = float.Parse((string)position["y"]);
				pos.z = float.Parse((string)position["z"]);
				rot.x = float.Parse((string)rotation["x"]);
				rot.y = float.Parse((string)rotation["y"]);
				rot.z = float.Parse((string)rotation["z"]);
				sca.x = float.Parse((string)scale["x"]);
				sca.y = float.Parse((string)scale["y"]);
				sca.z = float.Parse((string)scale["z"]);
				Debug.Log("还原模型名字:" + name);
				//通过模型的名字来查找是否存在
				WWWForm form = new WWWForm();
				form.AddField("pid", name.ToString());
				form.AddField("user_id", GlobalData.UserId);
				form.AddField("platform", GlobalData.Platform);
				WWW textObj = new WWW(GlobalData.SeverAddress + Protocol.RPC_C2G_Scene_Product, form);
				// Requests are sent one after another; each waits for the previous reply.
				yield return textObj;
				Debug.Log("還原場景textObj.text：" + textObj.text);
				// "402" means the product no longer exists: the expected count drops by one, and
				// at zero the user is told, the scene's entries are removed and the loading view
				// is hidden.
				if (textObj.text == "402") {
					ResourcesDownLoadScene[scenesID]--;
					if (ResourcesDownLoadScene[scenesID] == 0) {
						WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("该场景下的模型全部被删除，无法加载场景");
						WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
						ResourcesDownLoadScene.Remove(scenesID);
						SceneJsonInfo.Remove(scenesID);
						WTMonoSingleton<ARKitSLamModuleController>.Instance.ScenesLoading.SetActive(false);
					}
				}
				else {
					//转换成数组
					DetailData[] DetailDataArray = JsonMapper.ToObject<DetailData[]>(textObj.text);
					//下载模型
					if (GlobalData.Platform == "ios") {
						// scenesmodule holds pids already started, so each distinct model is
						// downloaded once; ResetSceneGameObject creates its extra copies.
						if (scenesmodule.Count() == 0 || !scenesmodule.Contains(name.ToString())) {
							DownListSceneAdd(DetailDataArray[0].iosAddr, DetailDataArray[0].iosSize, null, name.ToString(), scenesID, pos, rot, sca, state);
						}
					}
					if (GlobalData.Platform == "and") {
						if (scenesmodule.Count() == 0 || !scenesmodule.Contains(name.ToString())) {
							DownListSceneAdd(DetailDataArray[0].andAddr, DetailDataArray[0].andSize, null, name.ToString(), scenesID, pos, rot, sca, state);
						}
					}
					if (GlobalData.Platform == "pc") {
						if (scenesmodule.Count() == 0 || !scenesmodule.Contains(name.ToString())) {
							DownListSceneAdd(DetailDataArray[0].winAddr, DetailDataArray[0].winSize, null, name.ToString(), scenesID, pos, rot, sca, state);
						}
					}
					if (scenesmodule.Count() == 0 || !scenesmodule.Contains(name.ToString())) {
						scenesmodule.Add(name.ToString());
					}

				}
			}
		}

		#endregion
		// 检查模型是否下载过
		bool CheakExitFile(string FileName) {
			bool state;
			string filepath = Application.persistentDataPath + "//" + FileName;
			Debug.Log("检查本地资源ing：" + Application.persistentDataPath + "//" + FileName);
			FileInfo t = new FileInfo(filepath);
			state = (t.Exists && IsInsidePersistentPath(filepath)) ? false : true;
			Debug.Log("本地资源状态+++++++++" + t.Exists);
			return state;
		}
		#endregion
		#region UI点击事件
		/// <summary>
		/// 注册资源列表
		/// </summary>
		/// <param name="isShow"></param>
		public void Show(bool isShow) {
			this.ResourcesPanel.SetActive(isShow);
			if (isShow)
			{
                //加入返回界面链栈
				ClientStartManager.ClientStartManager.panelListAnd.Add(this.ResourcesPanel);
			}
			else {
				ClientStartManager.ClientStartManager.panelListAnd.Remove(this.ResourcesPanel);
			}
			// Moved last among its siblings so it is drawn over the other panels.
			this.ResourcesPanel.transform.SetAsLastSibling();
			if (isShow) {
				this.btn_Finish.SetActive(false);
				this.btn_Edit.SetActive(true);
				this.BottomMenuPanel.SetActive(false);
				// With business ID "0" the asset store is hidden while the list is open.
				if (GlobalData.BusinessID == "0") {
					WTMonoSingleton<AssetStoreModuleController>.Instance.ShowModule(false);
				}
			}
			else {
				this.btn_Finish.SetActive(false);
				this.btn_Edit.SetActive(false);
				this.BottomMenuPanel.SetActive(false);
			}
			// The floating button is hidden while the panel is open and shown again when it
			// closes.
			if (this.Btn_ResourcesIcon != null) {
				this.Btn_ResourcesIcon.SetActive(!isShow);
			}
		}

		/// <summary>
		/// Shows or hides the floating entry button without touching the panel.
		/// </summary>
		public void ShowEntry(bool isShow) {
			if (this.Btn_ResourcesIcon != null) {
				this.Btn_ResourcesIcon.SetActive(isShow);
			}
		}

		/// <summary>
		/// Leaves edit mode, closes any open store subpanels, then goes to the asset store,
		/// depending on GlobalData.CurrentState and the business ID, and closes the list.
		/// </summary>
		public void OnItemAdd(GameObject go) {
			OnEditExit(go);
			Debug.Log("点击添加资源按钮");
			if (GlobalData.BusinessID == "0") {
				if (WTMonoSingleton<AssetStoreModuleController>.Instance.CompilationDetailsPanel != null && WTMonoSingleton<AssetStoreModuleController>.Instance.CompilationDetailsPanel.activeInHierarchy) {
					WTMonoSingleton<AssetStoreModuleController>.Instance.OnCompilationDetailsBack(null);
				}
				if (WTMonoSingleton<AssetStoreModuleController>.Instance._searchModule != null && WTMonoSingleton<AssetStoreModuleController>.Instance._searchModule.activeInHierarchy) {
					WTMonoSingleton<AssetStoreModuleController>.Instance.OnSearchBack(null);
				}
				if (WTMonoSingleton<RescourcesDetailModuleController>.Instance.ResourcesDetailsCommentsPanel != null && WTMonoSingleton<RescourcesDetailModuleController>.Instance.ResourcesDetailsCommentsPanel.activeInHierarchy) {
					WTMonoSingleton<RescourcesDetailModuleController>.Instance.OnExit(null);
				}
				if (WTMonoSingleton<AssetStoreModuleController>.Instance._classPanel != null && WTMonoSingleton<AssetStoreModuleController>.Instance._classPanel.activeInHierarchy) {
					WTMonoSingleton<AssetStoreModuleController>.Instance.OnExitClass(null);
				}
				if (GlobalData.CurrentState == "UserModule" || GlobalData.CurrentState == "News") {
					WTMonoSingleton<ScenesModuleController>.Instance.GoToAssetStore();
				}
				else if (GlobalData.CurrentState == "AssetStore") {
					WTMonoSingleton<AssetStoreModuleController>.Instance.ShowModule(true);
				}
			}
			else {
				if (WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.CompilationDetailsPanel != null && WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.CompilationDetailsPanel.activeInHierarchy) {
					WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnCompilationDetailsBack(null);
				}
				if (WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance._searchModule != null && WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance._searchModule.activeInHierarchy) {
					WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.OnSearchBack(null);
				}
				if (WTMonoSingleton<RescourcesDetailModuleController>.Instance.ResourcesDetailsCommentsPanel != null && WTMonoSingleton<RescourcesDetailModuleController>.Instance.ResourcesDetailsCommentsPanel.activeInHierarchy) {
					WTMonoSingleton<RescourcesDetailModuleController>.Instance.OnExit(null);
				}
				if (GlobalData.CurrentState == "UserModule") {
					WTMonoSingleton<ScenesModuleController>.Instance.GoToAssetStore();
				}
			}
			Show(false);
		}

		/// <summary>
		/// Back button: leaves edit mode, shows the matching asset store, closes the list, then
		/// runs the store's themeResourceBtnState callback if one is set.
		/// </summary>
		public void OnExitModule(GameObject go) {
			OnEditExit(go);
			if (GlobalData.BusinessID == "0") {
				WTMonoSingleton<AssetStoreModuleController>.Instance.ShowModule(true);
			}
			else {
				WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.ShowModule(true);
			}
			Show(false);
			// A business store instance must exist before its callback field is read.
			if (WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance && WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.themeResourceBtnState != null) {
				WTMonoSingleton<AssetStoreModuleControllerBusiness>.Instance.themeResourceBtnState();
			}
		}

		/// <summary>
		/// Deletes each checked item that has a pooled model: dictionary entries, the model under
		/// this controller and the list item.
		/// </summary>
		public void OnDelete(GameObject go) {
			// 删除资源
			for (int i = 0; i < AssetPanel.childCount - 1; i++) {
				GameObject toggleAsset = AssetPanel.GetChild(i).gameObject;
				if (toggleAsset.transform.Find("TogAsset/Background").GetComponent<Toggle>().isOn && this.ResourcesDownLoadedObjPool.ContainsKey(toggleAsset.name)) {
					this.ResourcesDownLoadedObjPool.Remove(toggleAsset.name);
					this.ResourcesDownLoadedDataList.Remove(toggleAsset.name);
					this.ResourcesDownLoadedObjDetail.Remove(toggleAsset.name);
					if(this.uistateHandle != null){
						this.uistateHandle(toggleAsset.name);
					}
					// Destroy takes effect at the end of the frame, so indices and childCount stay
					// fixed during this loop.
					Destroy(this.transform.Find(toggleAsset.name).gameObject);
					Destroy(toggleAsset.gameObject);
				}
			}
			// Destroyed items are still present and checked here, so edit mode is left only if
			// every remaining item was checked; with no items it is left at once.
			for (int i = 0; i < AssetPanel.childCount - 1; i++) {
				if (!AssetPanel.GetChild(i).transform.Find("TogAsset/Background").GetComponent<Toggle>().isOn) {
					return;
				}
			}
			OnEditExit(go);
		}

		/// <summary>
		/// Enters edit mode only when something has been obtained and at least one model is pooled.
		/// </summary>
		private void OnEditEntry(GameObject go) {
			if (this.ResourcesDownLoadedDataList.Count <= 0) {
				WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("赶快去获取你的资源吧");
				WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
				return;
			}
			if (this.ResourcesDownLoadedObjPool.Count <= 0) {
				WTMonoSingleton<PromptModuleController>.Instance.PromptMessage.Enqueue("下载状态禁止编辑");
				WTMonoSingleton<PromptModuleController>.Instance.ShowPromptMethod(Vector3.zero, 2);
				return;
			}
			this.btn_Finish.SetActive(true);
			this.btn_Edit.SetActive(false);
			BottomMenuPanel.SetActive(true);
			Debug.Log(AssetPanel.childCount + "编辑模式+++++++++++++++++++");
			// Checkboxes appear only on items whose model is pooled, so items still downloading
			// cannot be selected.
			for (int i = 0; i < AssetPanel.childCount - 1; i++) {
				GameObject toggleAsset = AssetPanel.GetChild(i).gameObject;
				if (this.ResourcesDownLoadedObjPool.ContainsKey(toggleAsset.name)) {
					toggleAsset.transform.Find("TogAsset/Background").gameObject.SetActive(true);
				}
			}
			for (int i = 0; i < togList_Asset.Count; i++) {
				togList_Asset[i].gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Hides the edit controls and clears every item's checkbox, skipping the last child, the
		/// AddAsset button.
		/// </summary>
		private void OnEditExit(GameObject go) {
			this.btn_Finish.SetActive(false);
			this.btn_Edit.SetActive(true);
			this.BottomMenuPanel.SetActive(false);
			for (int i = 0; i < togList_Asset.Count; i++) {
				togList_Asset[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < AssetPanel.childCount - 1; i++) {
				AssetPanel.GetChild(i).transform.Find("TogAsset/Background").gameObject.SetActive(false);
				AssetPanel.GetChild(i).transform.Find("TogAsset/Background").GetComponent<Toggle>().isOn = false;
			}
		}

		/// <summary>
		/// Checks only visible checkboxes of pooled items, i.e. those shown by OnEditEntry.
		/// </summary>
		private void OnSelectAll(GameObject go) {
			for (int i = 0; i < AssetPanel.childCount - 1; i++) {
				GameObject toggleAsset = AssetPanel.GetChild(i).gameObject;
				if (this.ResourcesDownLoadedObjPool.ContainsKey(toggleAsset.name) && toggleAsset.transform.Find("TogAsset/Background").gameObject.activeInHierarchy) {
					toggleAsset.transform.Find("TogAsset/Background").GetComponent<Toggle>().isOn = true;
				}
			}
		}
		#endregion

		public class SceneInfoData {
			public SceneInfoData(string _id, Vector3 _pos, Vector3 _rot, Vector3 _scal) {
				id = _id;
				pos = _pos;
				rot = _rot;
				scal = _scal;
			}
			public string id { get; set; }
			public Vector3 pos { get; set; }
			public Vector3 rot { get; set; }
			public Vector3 scal { get; set; }
		}

		public class ResourcesDownLoadedData {
			private string ABFileName;
			public ResourcesDownLoadedData() {
			}
		}

		/// <summary>
		/// Per-pid record of where a model was downloaded from, its expected size, scene ID and
		/// picture name, filled when the model is first recorded.
		/// </summary>
		public class DownDetail {
			public string downloadUrl;
			public string dataSize;
			public string scenesID;
			public string pic_name;
			public DownDetail(string _downloadUrl, string _dataSize, string _scenesID, string _pic_name) {
				downloadUrl = _downloadUrl;
				dataSize = _dataSize;
				scenesID = _scenesID;
				pic_name = _pic_name;
			}
		}

		/// <summary>
		/// Shape of the scene image reply; LitJson fills scene_img by matching the JSON key name.
		/// </summary>
		public class SceneImgData {
			public string scene_img { get; set; }
			public override string ToString() {
				return string.Format("scene_img:{0}", scene_img);
			}
		}

		public delegate void onCompleteLoad(AssetBundle bundle);
	}
}
