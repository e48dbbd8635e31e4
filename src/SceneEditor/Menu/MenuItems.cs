/*
 * Adds scene editor commands to the Unity menu bar. Most of them call straight into
 * SceneEditorSystem.instance. One copies proxy source folders from outside the project into its
 * Assets folder and forces a reimport.
 */
using UnityEngine;
using UnityEditor;
using SceneEditor.Define;
using System.IO;
using Telnefen.SceneEditor.Logic;

namespace SceneEditor.Menu
{
    public static class MenuItems
    {
        [MenuItem("Selrifen/SceneEditor/CopyProxyCode")]
        public static void CreationProxyCode()
        {
            // Shared proxy code goes under Assets/Plugins, which Unity compiles into
            // Assembly-CSharp-firstpass, the assembly that ProxyUtils.GetType searches; the editor
            // part goes under an Editor folder instead.
            CopyCode("/Core/Editor/SceneEditor/Proxy/Share", "/Assets/Plugins/Code/SelrifenEditor/SceneEditor/Proxy");
            CopyCode("/Core/Editor/SceneEditor/Proxy/Editor", "/Assets/Editor/DIY/Code/SelrifenEditor/SceneEditor/Proxy");
            // ForceUpdate makes Unity reimport the copied files so they compile right away.
            AssetDatabase.Refresh(ImportAssetOptions.ForceUpdate);
        }

        private static void CopyCode(string codePath, string exportPath)
        {
            // The source root is the parent of the working directory. Separators are first made
            // '/', the relative path is appended, and then all separators are converted to the
            // platform one. Example: on Windows, working directory C:\Game\Client and
            // "/Core/Editor/SceneEditor/Proxy/Share" give
            // C:\Game\Core\Editor\SceneEditor\Proxy\Share.
            string sourcePath = Directory.GetParent(Directory.GetCurrentDirectory()).FullName;
            sourcePath = sourcePath.Replace('\\', '/');
            sourcePath += codePath;
            sourcePath = sourcePath.Replace('/', Path.DirectorySeparatorChar);
            Debug.Log("=====sourcePath====="+sourcePath);

            string targetPath = Directory.GetCurrentDirectory();
            targetPath = targetPath.Replace('\\', '/');
            targetPath += exportPath;
            targetPath = targetPath.Replace('/', Path.DirectorySeparatorChar);
            Debug.Log("=====targetPath=====" + targetPath);
            // The target folder is created first if it is missing, so the copy always has a
            // destination.
            if (!Directory.Exists(targetPath))
                Directory.CreateDirectory(targetPath);

            MapFileUtils.CopyDir(sourcePath, targetPath);
            Debug.Log("====copy suc======");
        }

        [MenuItem("Selrifen/SceneEditor/OpenEditor")]
        public static void CreateGameObject()
        {
            SceneEditorSystem.instance.Init();
        }

        [MenuItem("Selrifen/SceneEditor/ExportOneScene")]
        public static void ExportOneScene()
        {
            SceneEditorSystem.instance.ExportOneScene();
        }
        
        [MenuItem("Selrifen/SceneEditor/ExportAllScenes")]
        public static void ExportAllScenes()
        {
            SceneEditorSystem.instance.ExportAllScenes();
        }
        
		/// <summary>
		/// The menu entries differ only in the size they pass to GenerateMiniMap.
		/// </summary>
		[MenuItem("Selrifen/SceneEditor/MiniMap/1024")]
        private static void GenerateMiniMap_1024()
        {
            SceneEditorSystem.instance.GenerateMiniMap(1024);
        }
        
		[MenuItem("Selrifen/SceneEditor/MiniMap/512")]
        private static void GenerateMiniMap_512()
        {
            SceneEditorSystem.instance.GenerateMiniMap(512);
        }
		
		[MenuItem("Selrifen/SceneEditor/MiniMap/Browse")]
        private static void BrowseMiniMapFolder()
        {
            SceneEditorSystem.instance.BrowseMiniMapFolder();
        }
    }
}
