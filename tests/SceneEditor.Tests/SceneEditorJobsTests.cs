/*
 * Drives the scene editor end to end through Program.Run, which takes a project directory and a
 * list of textual steps and returns an exit code. The steps create or open scenes, run menu items,
 * click window buttons, type into fields, select objects and answer prompts. Console output is
 * captured and handed back so tests can look for logged lines. Each test starts from a fresh map1
 * scene with the SceneEditor window open, then checks the global SceneEditorSystem instance,
 * GameObjects found by name and the files written under a temporary Client folder. Because that
 * state is global, the tests share one collection with parallelization turned off, and Dispose
 * deletes the whole temporary tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SceneEditor.Form;
using SceneEditor.Proxy.Editor;
using Telnefen.SceneEditor.Logic;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The editor's state is global, so these run alone, one after another.
[CollectionDefinition("SceneEditorJobs", DisableParallelization = true)]
public class SceneEditorJobsCollection { }

// Each job as the example host drives it: menu items, the SceneEditor window's buttons and the inspectors.
[Collection("SceneEditorJobs")]
public class SceneEditorJobsTests : IDisposable
{
    /// <summary>
    /// Prefix for steps that create a scene; the folder and file name follow it.
    /// </summary>
    const string Scenes = "new:Assets/GameAssets/RawResources/scene/";
    const string MapInfo = "Assets/GameAssets/Resources/MapInfo/";
    /// <summary>
    /// Each test instance gets its own random parent folder, with Client as the project directory;
    /// the shared code and the svn repo are placed beside Client through "../".
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "sejobs_" + Guid.NewGuid().ToString("N"), "Client");

    // A fresh scene map1 with the SceneEditor window open, then the steps; returns what the host printed.
    string Run(params string[] steps)
    {
        return Host(new[] { Scenes + "map1/map1.unity", "menu:Selrifen/SceneEditor/OpenEditor" }.Concat(steps).ToArray());
    }

    string Host(params string[] steps)
    {
        StringWriter output = new StringWriter();
        TextWriter stdout = Console.Out, stderr = Console.Error;
        // Both streams go to one writer so that messages from either appear in the returned text
        // in the order they were printed; the finally block puts the original writers back even
        // when the exit-code assertion fails.
        Console.SetOut(output);
        Console.SetError(output);
        try
        {
            // A non-zero exit code fails the test before any output is returned.
            Assert.Equal(0, Program.Run(dir, steps));
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }
        return output.ToString();
    }

    string File_(string path) { return Path.Combine(dir, path); }

    public void Dispose()
    {
        // Deletes the random parent, not just Client, so the repo and shared code created beside
        // it go too; when Client was never created, nothing is deleted.
        if (Directory.Exists(dir)) Directory.Delete(Path.GetDirectoryName(dir), true);
    }

    [Fact]
    public void OpenEditor_OpensWindowFindsRootsAndLoadsConfig()
    {
        // Opening the editor a second time, after a WayPoint exists, must find the existing roots
        // instead of creating another [ServerSceneEditor] object.
        Run("click:WayPoint", "menu:Selrifen/SceneEditor/OpenEditor");
        Assert.True(EditorWindow.HasOpenInstances<MainForm>());
        Assert.Equal("[SceneEditor]", SceneEditorSystem.instance.Root.name);
        Assert.Equal(SceneEditorSystem.instance.ServerRoot, GameObject.Find("WayPoint1").transform.parent.gameObject);
        Assert.Single((GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)), g => g.name == "[ServerSceneEditor]");
        // The collection names and the map settings are in place after the editor opens:
        // collection 2 is Ore_2 and map2 has a default yaw of 45.
        Assert.Equal("Ore_2", CollectionStub.collectionInfos[2]);
        Assert.Equal(45f, Telnefen.Cfg.Data.DeclareMapsetting.CacheData.Values.Single(m => m.LevelName == "map2").CamDefaultYaw);
    }

    [Fact]
    public void CopyProxyCode_CopiesTheSharedCodeIntoAssets()
    {
        // The shared source lives under ../Core beside Client; CopyProxyCode must copy each file
        // into the Assets plugin folder unchanged.
        string share = Path.Combine(dir, "../Core/Editor/SceneEditor/Proxy/Share");
        Directory.CreateDirectory(share);
        File.WriteAllText(Path.Combine(share, "A.cs"), "class A {}");
        Run("menu:Selrifen/SceneEditor/CopyProxyCode");
        Assert.Equal("class A {}", File.ReadAllText(File_("Assets/Plugins/Code/SelrifenEditor/SceneEditor/Proxy/A.cs")));
    }

    [Fact]
    public void Export_ThenLoadInAFreshScene_GivesTheTriggerAndLinkedWayPointsBack()
    {
        // Each create click leaves the new object selected, so the rename, move and set steps act
        // on it; select:WayPoint1 goes back to the first waypoint so it can be linked to the
        // second.
        Run("click:BoxTrigger", "rename:Door", "move:1,0,2", "set:BoxCollider.size=4,2,4",
            "click:WayPoint", "move:5,0,0", "click:WayPoint", "move:10,0,0",
            "select:WayPoint1", "set:WayPoint.m_neighbors=WayPoint2", "click:Export");
        Assert.True(File.Exists(File_(MapInfo + "map1_WayPoint.bytes")));
        // The second Run builds a fresh map1 scene, so everything found below can only have come
        // from the exported file through Load.
        Run("gui", "click:Load");
        GameObject door = GameObject.Find("Door");
        Assert.Equal(SceneEditorSystem.instance.ServerRoot.transform, door.transform.parent);
        Assert.Equal(new Vector3(1, 0, 2), door.transform.position);
        Assert.Equal(new Vector3(4, 2, 4), door.GetComponent<BoxCollider>().size);
        Assert.Equal(TriggerVolume.VolumeType.Box, door.GetComponent<Trigger>().m_volumeType);
        Assert.Equal(10f, GameObject.Find("WayPoint2").transform.position.x);
        Assert.Equal("WayPoint2", GameObject.Find("WayPoint1").GetComponent<WayPoint>().m_neighbors.Single().name);
        // Deleting the file first shows that ExportOneScene writes it anew rather than leaving the
        // earlier export in place.
        File.Delete(File_(MapInfo + "map1_MapInfo.bytes"));
        Host("menu:Selrifen/SceneEditor/ExportOneScene");
        byte[] data = File.ReadAllBytes(File_(MapInfo + "map1_MapInfo.bytes"));
        Assert.Equal("SCEN", System.Text.Encoding.ASCII.GetString(data, 0, 4));
        Assert.Equal(1, BitConverter.ToInt32(data, 16));
    }

    [Fact]
    public void Load_WithoutMapInfoFile_OrACutOffOne_LogsAndBuildsNothing()
    {
        // With nothing exported yet, Load must log that no file exists and leave ServerRoot
        // without children.
        Assert.Contains("No map info file to load", Run("click:Load"));
        Assert.Equal(0, SceneEditorSystem.instance.ServerRoot.transform.childCount);
        Run("click:BoxTrigger", "click:WayPoint", "click:Export");
        byte[] data = File.ReadAllBytes(File_(MapInfo + "map1_MapInfo.bytes"));
        // Cutting off the last 8 bytes gives a truncated file; Load must log it as bad and build
        // no objects from the part that still reads.
        File.WriteAllBytes(File_(MapInfo + "map1_MapInfo.bytes"), data.Take(data.Length - 8).ToArray());
        Assert.Contains("Bad map info file", Run("gui", "click:Load"));
        Assert.Equal(0, SceneEditorSystem.instance.ServerRoot.transform.childCount);
    }

    [Fact]
    public void NewSuffixPopupAndReflush_ChooseTheMapInfoVariant()
    {
        // The first Export writes the file with no suffix; typing night and exporting again adds a
        // second variant, so the suffix list holds both and night becomes the current one.
        Run("click:BoxTrigger", "click:Export", "type:TextField=night", "click:Export", "gui");
        Assert.Equal(new[] { "", "night" }, SceneEditorSystem.instance.m_suffixList);
        Assert.EndsWith("map1_night_MapInfo.bytes", SceneEditorSystem.instance.GetCurrentMapInfoFilePath());
        // With the night file gone, choosing entry 0 and pressing Reflush leaves only the empty
        // suffix, so the list follows the files on disk.
        File.Delete(File_(MapInfo + "map1_night_MapInfo.bytes"));
        Host("type:Popup=0", "gui", "click:Reflush");
        Assert.Equal(new[] { "" }, SceneEditorSystem.instance.m_suffixList);
        Assert.EndsWith("map1_MapInfo.bytes", SceneEditorSystem.instance.GetCurrentMapInfoFilePath());
    }

    [Fact]
    public void ExportAll_NoDoesNothing_YesExportsEveryMapSceneAndReturns()
    {
        // Five scenes exist, but only map1 and map2 are expected below; town, test in map3 and
        // map9 in the other folder are skipped. The first answer is no, so nothing is exported and
        // no MapInfo folder is even created.
        Run(Scenes + "map2/map2.unity", Scenes + "town/town.unity", Scenes + "map3/test.unity",
            Scenes + "other/map9.unity", "open:Assets/GameAssets/RawResources/scene/map1/map1.unity",
            "answer:no", "click:ExportAll");
        Assert.False(Directory.Exists(File_(MapInfo)));
        Host("answer:yes", "click:ExportAll");
        Assert.Equal(new[] { "map1_MapInfo.bytes", "map2_MapInfo.bytes" },
            Directory.GetFiles(File_(MapInfo)).Select(Path.GetFileName).OrderBy(f => f));
        // After exporting every scene, ExportAll must leave map1, the scene that was open before,
        // as the active one.
        Assert.Equal("map1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MiniMap_FramesTheTerrainInTheJpgAndTheWorldMapXml()
    {
        // The terrain is a 200 by 100 collider centred at x 50; the 512 menu item gives a 1024 by
        // 512 image, which keeps the terrain's 2:1 ratio.
        Run("object:Ground", "add:BoxCollider", "set:BoxCollider.size=200,1,100", "move:50,0,0", "layer:Terrain",
            "menu:Selrifen/SceneEditor/MiniMap/512");
        using (System.Drawing.Image jpg = System.Drawing.Image.FromFile(File_("Assets/GameAssets/Resources/Texture/Map/map1.jpg")))
            Assert.Equal(new[] { 1024, 512 }, new[] { jpg.Width, jpg.Height });
        MiniMapInfoData map = MinimapGen.ReadWorldMap(File_(MapInfo + "Minimap/MiniMapInWorldMapInfo.xml")).MiniMapDict["map1"];
        Assert.Equal(new Vector2(200, 100), map.Size);
        // The camera position is the terrain's centre on x and z: the collider centred at (50, 0,
        // 0) gives (50, 0).
        Assert.Equal(new Vector2(50, 0), map.CameraPosition);
    }

    [Fact]
    public void BrowseAndMiniMapBrowse_RevealTheFolders()
    {
        string output = Run("click:BoxTrigger", "click:Export", "click:Browse...", "menu:Selrifen/SceneEditor/MiniMap/Browse");
        // Both Browse actions are checked through the RevealInFinder line the host prints for each
        // folder.
        Assert.Contains("editor: RevealInFinder Assets/GameAssets/Resources/MapInfo", output);
        Assert.Contains("editor: RevealInFinder Assets/GameAssets/Resources/Texture/Map", output);
    }

    [Fact]
    public void Commit_AddsAndCommitsTheExportedFiles()
    {
        string repo = "file://" + Path.GetFullPath(Path.Combine(dir, "../repo"));
        Directory.CreateDirectory(repo.Substring(7));
        Svn("svnadmin", "create " + repo.Substring(7));
        Svn("svn", "mkdir -q --parents -m init " + repo + "/" + MapInfo);
        // The MapInfo folder must exist in the repo and Client must be a working copy before
        // Commit can add and commit the exported file.
        Svn("svn", "checkout -q " + repo + " " + dir);
        Run("click:BoxTrigger", "click:Export", "click:Commit");
        Assert.Contains("map1_MapInfo.bytes", Svn("svn", "list " + repo + "/" + MapInfo));
    }

    static string Svn(string tool, string args)
    {
        // Output is read to the end before WaitForExit, so a full pipe cannot stall the child; any
        // non-zero exit code fails the test.
        ProcessStartInfo info = new ProcessStartInfo(tool, args) { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process p = Process.Start(info))
        {
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            return output;
        }
    }

    [Fact]
    public void CreateButtons_PutEachObjectUnderTheRootAndSelectIt()
    {
        string[] buttons = { "BoxTrigger", "SphereTrigger", "ContinuousTrigger", "CollectionStub", "UseableObjStub", "SpawnPoint",
            "WayPoint", "MonsterStub", "NpcStub", "SoundStub", "CameraBounder", "DynamicBlocker" };
        // A ground collider on the Terrain layer is made first, then one create click per button;
        // with the ground in place the WayPoint ends up at height 0.61, checked below.
        Run(new[] { "object:Ground", "add:BoxCollider", "layer:Terrain" }.Concat(buttons.Select(b => "click:" + b)).ToArray());
        Transform root = SceneEditorSystem.instance.ServerRoot.transform;
        Assert.Equal(12, root.childCount);
        // Names are numbered per kind, and all three trigger buttons share the Trigger counter,
        // which gives Trigger1 to Trigger3.
        Assert.Equal(new[] { "Trigger1", "Trigger2", "Trigger3", "CollectionStub1", "UseableObjStub1", "SpawnPoint1",
            "WayPoint1", "MonsterStub1", "NpcStub1", "SoundStub1", "CameraBounder1", "DynamicBlocker1" },
            Enumerable.Range(0, 12).Select(i => root.GetChild(i).name));
        Assert.Equal(TriggerVolume.VolumeType.Sphere, root.GetChild(1).GetComponent<Trigger>().m_volumeType);
        Assert.Equal(0.61f, GameObject.Find("WayPoint1").transform.position.y, 3);
        // The last object created, the DynamicBlocker, is the one left selected.
        Assert.NotNull(Selection.activeGameObject.GetComponent<DynamicBlocker>());
    }

    [Fact]
    public void TriggerInspector_LoadsTheClientMessageList()
    {
        string output = Run("click:BoxTrigger", "type:m_inMessageId=Teleport", "inspect");
        // The inspector's message list begins UnDefine, LaunchScript, EnterScene, and PlayMusic
        // sits at option index 9.
        Assert.Contains("TriggerEditor.msgNameList: UnDefine, LaunchScript, EnterScene", output);
        Assert.Equal(9, TriggerEditor.GetOptionIndex("PlayMusic"));
        Assert.Equal("Teleport", GameObject.Find("Trigger1").GetComponent<Trigger>().m_inMessageId);
    }

    [Fact]
    public void CollectionInspector_IdFieldAndButtonsPickTheCollection()
    {
        // With the m_002 prefab available, typing ID 2 picks the Ore collection and places a clone
        // of that prefab as the stub's first child.
        Run("prefab:Prefab/Monster/m_002", "click:CollectionStub", "type:ID=2", "inspect");
        CollectionStub stub = GameObject.Find("CollectionStub1").GetComponent<CollectionStub>();
        Assert.Equal("Ore", stub.m_name);
        Assert.Equal("m_002(Clone)", stub.transform.GetChild(0).name);
        // Typing ID 7 and then pressing the "1 : Herb" button leaves collection 1, so the button's
        // pick replaces the typed ID.
        Host("select:CollectionStub1", "type:ID=7", "inspect:1 : Herb");
        Assert.Equal(1, stub.m_id);
        Assert.Equal("Herb", stub.m_name);
    }
}
