// 以下命名空间只被 using 引用，其中没有用到的类型
namespace Assets.Script.Modules.SceneConstModule { internal static class NamespaceMarker { } }
namespace Assets.Script.Modules.JSSDKModule { internal static class NamespaceMarker { } }
namespace Assets.Script.Configuration { internal static class NamespaceMarker { } }
namespace Assets.Script.Modules.ResourcesActiveModule { internal static class NamespaceMarker { } }
namespace Assets.Script.Modules.PromptModule { internal static class NamespaceMarker { } }
namespace Assets.Script.Modules.ProCaseUpModule { internal static class NamespaceMarker { } }
namespace Assets.Script.NetWorkModule { internal static class NamespaceMarker { } }
namespace Assets.Script.FolderCache { internal static class NamespaceMarker { } }
namespace Assets.Script.VuforiaARController.Scripts.GuideFrame { internal static class NamespaceMarker { } }
namespace Assets.Script.Modules.CommonModuleBusiness { internal static class NamespaceMarker { } }
