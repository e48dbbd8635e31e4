/*
 * Builds a small scene hierarchy in memory and writes it with MapInfoDataWriter.SaveScene into a
 * fresh temporary folder. It then reads the written bytes back through MapInfoHeader and
 * MapInfoBody and checks each record kind field by field: triggers, waypoints, blockers, sounds,
 * NPC stubs and spawn points. The header must be read first, because the body is constructed from
 * it. A second test checks that TriggerMessageGen.LoadFromFile gives an empty message list for a
 * path that does not exist.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SceneEditor.Proxy.Editor;
using SceneEditor.Proxy.Editor.Utils;
using Telnefen.SceneEditor.Logic;
using UnityEngine;
using Xunit;

public class MapInfoTests
{
    /// <summary>
    /// Creates a named child of root at pos and returns the added component, so every object sits
    /// under the same root object that SaveScene is handed.
    /// </summary>
    static T Make<T>(GameObject root, string name, Vector3 pos) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = root.transform;
        go.transform.position = pos;
        return go.AddComponent<T>();
    }

    [Fact]
    public void SaveScene_ReadsBackTriggerWayPointsBlockerAndSound()
    {
        GameObject root = new GameObject("[SceneEditor]");
        Trigger trigger = Make<Trigger>(root, "door", new Vector3(1, 2, 3));
        BoxCollider box = trigger.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 5, 6);
        trigger.m_inMessageId = "Teleport";
        trigger.m_inArgs = new List<string> { "7", "1.5", "2" };
        WayPoint wp0 = Make<WayPoint>(root, "wp0", new Vector3(0, 0, 0));
        WayPoint wp1 = Make<WayPoint>(root, "wp1", new Vector3(5, 0, 0));
        // Only wp0 links to wp1, so the read-back neighbour list of wp0 is a single 1, which
        // matches wp1's position in mapWayPoints rather than its name.
        wp0.m_neighbors.Add(wp1.transform);
        DynamicBlocker blocker = Make<DynamicBlocker>(root, "gate", new Vector3(9, 0, 9));
        // A 90 degree turn about +Y reads back as angle 90 with axis y 1, and m_dir.x is 1, which
        // is where forward (0,0,1) lands after that turn.
        blocker.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        blocker.m_type = DynamicBlocker.DyBlockType.Circle;
        blocker.m_radius = 2.5f;
        // Only the open args are set; the close args read back as null, not as an empty list.
        blocker.m_openArgs = new List<string> { "a", "b" };
        blocker.OpenConditionParam = "m12";
        SoundStub sound = Make<SoundStub>(root, "rain", new Vector3(3, 0, 3));
        sound.m_volumeType = TriggerVolume.VolumeType.Sphere;
        sound.soundName = "rain.ogg";
        Make<NpcStub>(root, "guard", Vector3.zero).setName("m_007");
        Make<SpawnPoint>(root, "blank", Vector3.zero);

        // A unique folder per run keeps runs apart; the file read below is named from the scene
        // file name map01 and the suffix "a" given to SaveScene.
        string dir = Path.Combine(Path.GetTempPath(), "mapinfo_" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Assert.True(MapInfoDataWriter.SaveScene(dir, "Assets/scene/map01.unity", root, "a"));

        MapInfoBody body;
        using (BinaryReader r = new BinaryReader(File.OpenRead(Path.Combine(dir, "map01_a_MapInfo.bytes"))))
        {
            MapInfoHeader header = new MapInfoHeader();
            Assert.True(header.Read(r));
            // The body is built from the header that was just read, so the two reads must stay in
            // this order on the same reader.
            body = new MapInfoBody(header);
            body.Read(r);
        }
        TriggerData t = body.mapTriggers[0];
        Assert.Equal("door", t.m_name);
        // No id was set on the trigger, yet the first trigger reads back with id 1.
        Assert.Equal(1, t.m_id);
        Assert.Equal(TriggerVolume.VolumeType.Box, t.m_volumeType);
        Assert.Equal(new Vector3(4, 5, 6), t.size);
        Assert.Equal("Teleport", t.m_inMessageId);
        Assert.Equal(new[] { "7", "1.5", "2" }, t.m_inArgs);

        Assert.Equal(new[] { "wp0", "wp1" }, body.mapWayPoints.ConvertAll(w => w.m_name));
        Assert.Equal(new List<int> { 1 }, body.mapWayPoints[0].neightbors);

        DynamicBlockerData b = body.mapDynamicBlockers[0];
        Assert.Equal("gate", b.m_name);
        Assert.Equal(new Vector3(9, 0, 9), b.m_pos);
        Assert.Equal(90f, b.angle, 3);
        Assert.Equal(1f, b.axis.y, 3);
        Assert.Equal(1f, b.m_dir.x, 3);
        Assert.Equal(DynamicBlocker.DyBlockType.Circle, b.m_type);
        Assert.Equal(2.5f, b.m_radius);
        Assert.Equal(new[] { "a", "b" }, b.m_openArgs);
        Assert.Null(b.m_closeArgs);
        Assert.Equal("m12", b.OpenConditionParam);

        SoundData s = body.mapSounds[0];
        Assert.Equal("rain", s.m_name);
        Assert.Equal("rain.ogg", s.soundName);
        Assert.Equal(TriggerVolume.VolumeType.Sphere, s.m_volumeType);
        // No size was set on the sound, and 0.5 is the value it reads back with.
        Assert.Equal(0.5f, s.sizeValue);
        // Zero padding is trimmed from stub names, and a blank name drops its record.
        Assert.Equal("m_007", body.mapNpcStubs.Single().m_name);
        Assert.Empty(body.mapSpawnPoints);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void LoadFromFile_MissingFileGivesEmptyList()
    {
        // The path does not exist, so the loader must return an object whose message list is empty
        // instead of throwing.
        Assert.Empty(TriggerMessageGen.LoadFromFile("no_such_file.xml").m_messageIdDefine);
    }
}
