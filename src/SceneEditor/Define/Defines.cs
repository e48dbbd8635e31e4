/*
 * Holds the shared string settings for the scene tools: asset and output paths, scene file
 * locations, scene node names, file prefixes and postfixes, and grass and minimap folders. Every
 * member is static, so callers read them through the class name. The const members are copied into
 * calling code when it is compiled. The four static fields at the end are ordinary fields that can
 * be reassigned at run time.
 */
namespace SceneEditor.Define
{
    public class Defines
    {
        /// <summary>
        /// These four code paths start with a slash, unlike the project-relative Assets paths
        /// below, so on their own they are not Unity asset paths.
        /// </summary>
        public const string CN_EXPORT_PROXY_CODE_PATH = "/Assets/Plugins/Code/SelrifenEditor/SceneEditor/Proxy";
        public const string CN_EXPORT_EDITOR_CODE_PATH = "/Assets/Editor/DIY/Code/SelrifenEditor/SceneEditor/Proxy";

        public const string PROXY_CODE_PATH = "/Core/Editor/SceneEditor/Proxy/Share";
        public const string EDITOR_CODE_PATH = "/Core/Editor/SceneEditor/Proxy/Editor";
        #region 场景导出相关路径
        public const string SceneFileRootPathName = "Assets/GameAssets/RawResources/scene";
        public const string ToolOutputPath = "Assets/GameAssets/ExportResources";
        public const string SceneFileOutPathName = "Assets/GameAssets/ExportResources/Scene";
        /// <summary>
        /// FilePrefix and the two bracketed node names are plain names, not paths. The square
        /// brackets are part of the name, so a lookup by name must include them.
        /// </summary>
        public const string FilePrefix = "map";
        public const string SceneNodeName = "[SceneEditor]";
        public const string ServerSceneNodeName = "[ServerSceneEditor]";
        public const string SceneRootName = "SceneRoot";
        #endregion

        #region 场景相关常量
        public const string MainScenePathName = "Assets/GameAssets/Resources/Default/Scene/Main.unity";
        public const string EntryScenePathName = "Assets/GameAssets/Resources/Default/Scene/Start.unity";
        public const string BlackholeScenePathName = "Assets/GameAssets/Resources/Default/Scene/Off.unity";
        public const string LoginScenePathName = "Assets/GameAssets/Resources/Default/Scene/Login.unity";
        public const string EmptyScenePathName = "Assets/GameAssets/Resources/Default/Scene/Empty.unity";
        public const string MapLoadingScenePathName_CH = "Assets/Launcher/Scene/maploding_CH.unity";
        public const string MapLoadingScenePathName_TH = "Assets/Launcher/Scene/maploding_TH.unity";
        public const string MapLoadingScenePathName_VIE = "Assets/Launcher/Scene/maploding_VIE.unity";
        public const string OldSceneParentName = "CombineOldScene";
        #endregion 场景相关常量

        #region Shader Property
        public const string RGBShaderPostfix = "_RGB";
        public const string RGBShaderAlphaPropertyName = "_AlphaTex";
        #endregion

        #region 合并贴图后缀名定义
        public const string ARGBTexturePostfix = "_argb";
        public const string RGBTexturePostfix = "_rgb";

        /// <summary>
        /// Both merged-texture kinds use the same .png extension, so only the _argb or _rgb postfix
        /// tells the two files apart.
        /// </summary>
        public const string ARGBFileExt = ".png";
        public const string RGBFileExt = ".png";

        #endregion 合并贴图后缀名定义

        #region 合并mesh后缀名
        public const string AlphaFilePostfix = "_a";
        public const string RGBFilePostfix = "_m";
        #endregion 合并mesh后缀名

        #region 合并贴图相关常量
        public const string TargetTextureFolder = "comTexture";//地图背后包所有的贴图均放这个文件夹
        public const string TargetMeshFolder = "comMesh";//地图背后包所有的mesh均放这个文件夹
        public const string InfoAssetPostfix = "_Index.asset";
        public const string MeshFileExt = ".asset";
        /// <summary>
        /// Given in wildcard form rather than as a bare extension, so it works directly as a search
        /// pattern when listing files in a directory.
        /// </summary>
        public const string MaterialFileExtForFind = "*.mat";
        #endregion 合并贴图相关常量

        #region 草地相关
        public const string GrassScenePath = "GameAssets/ExportResources/Scene";
        /// <summary>
        /// GrassAssetPath and GrassFilePath contain a {0} placeholder that must be filled by string
        /// formatting before use. GrassAssetPath ends with a slash; GrassFilePath does not.
        /// </summary>
        public const string GrassAssetPath = "Assets/GameAssets/ExportResources/scene/{0}/";
        public const string GrassFilePath = "GameAssets/ExportResources/scene/{0}";
        #endregion

        /// <summary>
        /// Unlike the constants above, these four are mutable static fields, so a change made at
        /// run time is seen by every later reader.
        /// </summary>
        public static string WorkDir = "Client/Main/";
        public static string OutputClientPathName = "Assets/GameAssets/Resources/MapInfo";
        public static string OutputClientMinimapPathName = "Assets/GameAssets/Resources/Minimap";
        public static string MiniMapOutPath = "Assets/GameAssets/Resources/Texture/Map";
    }
}
