/*
 * Writes a scene's placed editor objects into one binary "MapInfo" file. `SaveScene` collects
 * components of nine types under a root object, looking each type up by name and including
 * inactive children. It opens the output file and writes a placeholder header to reserve its
 * bytes. It then writes one section per kind and records each section's count, start offset and
 * byte length in the header. Finally it appends a four-byte end marker, seeks back to the start
 * and writes the completed header over the placeholder. `Write_StringFixSize` writes UTF-8 text
 * padded to a fixed byte width and produces that end marker.
 */
using UnityEngine;
using System.Text;
using System.IO;
using SceneEditor.Proxy.Editor;
using System;
using SceneEditor.Utils;
using SceneEditor.EditorProxy;

namespace Telnefen.SceneEditor.Logic
{
    public class MapInfoDataWriter  {
        /// <summary>
        /// Writes the UTF-8 bytes of value with no length prefix and no terminator, except the zero
        /// padding. A length of 0 writes nothing. The default 65535 means "exactly as many bytes as
        /// the string has". Any other length is a fixed field width measured in bytes, not
        /// characters: longer text is cut at that byte count and shorter text is padded with zero
        /// bytes.
        /// </summary>
        public static void Write_StringFixSize(BinaryWriter writer, string value, System.UInt16 length = 65535)
        {
            if (length > 0)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                if (length == 65535)
                {
                    // Sentinel case: the field width becomes the encoded size, so the loop below
                    // adds no padding. For example, "abc" writes exactly 3 bytes.
                    length = (UInt16)bytes.Length;
                }
                // Writes at most length bytes. With length 2, "abc" writes "ab" and nothing more.
                writer.Write(bytes, 0, Math.Min(length, (int)bytes.Length));

                // Pads from the end of the real bytes up to the field width. For example, "EOF"
                // with length 4 writes 3 text bytes plus one 0 byte. When the text is as long as
                // the field or longer, the loop body never runs.
                for (var i = bytes.Length; i < length; i++)
                {
                    writer.Write((byte)0);
                }
            }
        }


        /// <summary>
        /// Builds the output name from the last '/'-separated segment of sceneName, writes the file
        /// into the pathName directory and reports success as a bool. It returns false on any
        /// exception after logging it and never rethrows. A missing kind of object is only logged,
        /// and its section is written with a count of 0 and length 0.
        /// </summary>
        public static bool SaveScene(string pathName, string sceneName, GameObject root, string suffix = null)
        {
                // 寻找所有的*MapInfo.bytes
                string[] names = sceneName.Split('/');
                if (names.Length == 0)
                {
                    return false;
                }
                // 去除.unity
                int dotIndex = names[names.Length - 1].IndexOf('.');
                string fileName;
                // Cuts at the first dot, not the last. For example, "Assets/Maps/Town.v2.unity"
                // gives "Town".
                if (dotIndex != -1)
                {
                    fileName = names[names.Length - 1].Substring(0, dotIndex);
                }
                else
                {
                    fileName = names[names.Length - 1];
                }

                if (!string.IsNullOrEmpty(suffix))
                {
                    fileName = fileName + "_" + suffix;
                }

                // For example, sceneName "Assets/Maps/Town.unity" with suffix "night" gives
                // "Town_night_MapInfo.bytes". A null or empty suffix gives "Town_MapInfo.bytes".
                fileName += "_MapInfo.bytes";

                // Write File
                FileStream fileStream = null;
                Debug.Log("======fileName====="+fileName);
                try
                {
                    // 获取WayPoint
                    Type waypointType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.WayPoint");
                    // The true argument includes inactive children, so disabled objects are also
                    // exported. Every kind below is gathered the same way before anything is
                    // written.
                    Component[] waypoints = root.GetComponentsInChildren(waypointType, true);
                    if (waypoints.Length == 0)
                    {
                        Debug.Log("No WayPoint for this scene! Please add WayPoint");
                    }


                    // 获取Trigger
                    Type triggerType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.Trigger");
                    Component[] triggers = root.GetComponentsInChildren(triggerType, true);
                    if (triggers.Length == 0)
                    {
                        Debug.Log("No trigger for this scene! Please add trigger");
                    }                    

                    // 获取NpcStub
                    Type npcStubType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.NpcStub");
                    Component[] npcStubs = root.GetComponentsInChildren(npcStubType, true);
                    if (npcStubs.Length == 0)
                    {
                        Debug.Log("No npcStub for this scene! Please add npcStub");
                    }

                    // 获取SpawnPoint
                    Type spawnPointType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.SpawnPoint");
                    Component[] spawnPoints = root.GetComponentsInChildren(spawnPointType, true);
                    if (spawnPoints.Length == 0)
                    {
                        Debug.Log("No spawnPoint for this scene! Please add spawnPoint");
                    }

                    // 获取monsterStub
                    Type monsterStubType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.MonsterStub");
                    Component[] monsterStubs = root.GetComponentsInChildren(monsterStubType, true);
                    if (monsterStubs.Length == 0)
                    {
                        Debug.Log("No monsterStub for this scene! Please add monsterStub");
                    }

                    // 获取collectionStub
                    Type collectionStubType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.CollectionStub");
                    Component[] collectionStubs = root.GetComponentsInChildren(collectionStubType, true);
                    if (collectionStubs.Length == 0)
                    {
                        Debug.Log("No collectionStub for this scene! Please add collectionStub");
                    }

                    // 获取useableObjStub
                    Type useableObjStubType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.UseableObjStub");
                    Component[] useableObjStubs = root.GetComponentsInChildren(useableObjStubType, true);
                    if (useableObjStubs.Length == 0)
                    {
                        Debug.Log("No useableObjStub for this scene! Please add useableObjStub");
                    }


                    // 获取DynamicBlocker
                    Type dynamicBlockerType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.DynamicBlocker");
                    Component[] dynamicBlockers = root.GetComponentsInChildren(dynamicBlockerType, true);
                    if (dynamicBlockers.Length == 0)
                    {
                        Debug.Log("No dynamicBlocker for this scene! Please add dynamicBlocker");
                    }


                    // 获取Sound
                    Type soundType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.SoundStub");
                    Component[] sounds = root.GetComponentsInChildren(soundType, true);
                    if (sounds.Length == 0)
                    {
                        Debug.Log("No sound for this scene! Please add sound");
                    }



                    // 写入文件
                    fileStream = new FileStream(pathName + "/" + fileName, FileMode.Create, FileAccess.ReadWrite);
                    // FileMode.Create truncates an existing file of the same name, so a failure
                    // after this point leaves only what was written so far.
                    BinaryWriter writer = new BinaryWriter(fileStream);

                    // 写入头
                    MapInfoHeader infoHeader = new MapInfoHeader();
                    // This first Save only reserves space. Its fields are still defaults and get
                    // overwritten at the end, so Save must write the same number of bytes both
                    // times or the section offsets recorded below will be wrong.
                    infoHeader.Save(writer);
                    // The stream position after the placeholder equals the header's byte size,
                    // because the header is the first thing in the file.
                    infoHeader.headerSize = (int)writer.BaseStream.Position;

                    // 写入trigger
                    infoHeader.numTrigger = triggers.Length;
                    // Each section follows the same pattern: record the stream position as the
                    // offset, serialize the records, then take the length as the new position
                    // minus that offset. For example, if the header ends at byte 200 and three
                    // triggers take 90 bytes, the offset is 200, the length is 90 and the spawn
                    // point section starts at 290.
                    infoHeader.triggerDataOffset = (int)writer.BaseStream.Position;
                    for (int i = 0; i < triggers.Length; ++i)
                    {
                        Component trigger = triggers[i];
                        SceneObjectProxy triggerProxy = new SceneObjectProxy(trigger);
                        // Trigger and spawn point ids start at 1, in the order
                        // GetComponentsInChildren returned them. Waypoints, dynamic blockers and
                        // sounds start at 0 instead.
                        triggerProxy.setId(i + 1);
                        triggerProxy.setName(trigger.name);
                        triggerProxy.Serialize(writer);
                    }
                    infoHeader.triggerDataLength = (int)writer.BaseStream.Position - infoHeader.triggerDataOffset;

                    // 写入SpawnPoint
                    infoHeader.numSpawnPoint = spawnPoints.Length;
                    infoHeader.spawnPointDataOffset = (int)writer.BaseStream.Position;
                    for (int i = 0; i < spawnPoints.Length; ++i)
                    {
                        Component spawnPoint = spawnPoints[i];
                        SceneObjectProxy spawnPointProxy = new SceneObjectProxy(spawnPoint);
                        spawnPointProxy.setId(i + 1);
                        spawnPointProxy.Serialize(writer);
                    }
                    infoHeader.spawnPointDataLength = (int)writer.BaseStream.Position - infoHeader.spawnPointDataOffset;


                    // 写入npcStub
                    infoHeader.numNpcStub = npcStubs.Length;
                    infoHeader.npcDataOffset = (int)writer.BaseStream.Position;
                    for (int i = 0; i < npcStubs.Length; ++i)
                    {
                        Component npcStub = npcStubs[i];
                        SceneObjectProxy npcStubProxy = new SceneObjectProxy(npcStub);
                        // NPC, monster, collection and usable-object records are serialized
                        // without a setId or setName call here, so they carry whatever the proxy
                        // already holds.
                        npcStubProxy.Serialize(writer);
                    }
                    infoHeader.npcDataLength = (int)writer.BaseStream.Position - infoHeader.npcDataOffset;

                    // 写入monsterStub
                    infoHeader.numMonsterStub = monsterStubs.Length;
                    infoHeader.monsterDataOffset = (int)writer.BaseStream.Position;
                    for (int i = 0; i < monsterStubs.Length; ++i)
                    {
                        Component monsterStub = monsterStubs[i];
                        SceneObjectProxy monsterStubProxy = new SceneObjectProxy(monsterStub);
                        monsterStubProxy.Serialize(writer);
                    }
                    infoHeader.monsterDataLength = (int)writer.BaseStream.Position - infoHeader.monsterDataOffset;

                    // 写入collectionStub
                    infoHeader.numCollectionStub = collectionStubs.Length;
                    infoHeader.collectionDataOffset = (int)writer.BaseStream.Position;
                    for (int i = 0; i < collectionStubs.Length; ++i)
                    {
                        Component collectionStub = collectionStubs[i];
                        SceneObjectProxy collectionStubProxy = new SceneObjectProxy(collectionStub);
                        collectionStubProxy.Serialize(writer);
                    }
                    infoHeader.collectionLength = (int)writer.BaseStream.Position - infoHeader.collectionDataOffset;


                    // 写入useableObjStub
                    infoHeader.numUseableObjStub = useableObjStubs.Length;
                    infoHeader.useableObjDataOffset = (int)writer.BaseStream.Position;
                    for (int i = 0; i < useableObjStubs.Length; ++i)
                    {
                        Component useableObjStub = useableObjStubs[i];
                        SceneObjectProxy useableObjStubProxy = new SceneObjectProxy(useableObjStub);
                        useableObjStubProxy.Serialize(writer);

                    }
                    infoHeader.useableObjLength = (int)writer.BaseStream.Position - infoHeader.useableObjDataOffset;


                    // 写入wayPoint
                    infoHeader.numWaypoint = waypoints.Length;
                    infoHeader.wayPointDataOffset = (int)writer.BaseStream.Position;
                    // Ids first: each record holds its neighbours' ids.
                    for (int i = 0; i < waypoints.Length; ++i)
                        new SceneObjectProxy(waypoints[i]).setId(i);
                    // This second pass assigns the same 0-based index again, so each waypoint's id
                    // matches its position in the section. Only waypoints get the separate id pass
                    // that comes before serializing.
                    for (int i = 0; i < waypoints.Length; ++i)
                    {
                        Component waypoint = waypoints[i];
                        SceneObjectProxy waypointProxy = new SceneObjectProxy(waypoint);
                        waypointProxy.setId(i);
                        waypointProxy.setName(waypoint.name);
                        waypointProxy.Serialize(writer);
                    }
                    infoHeader.wayPointDataLength = (int)writer.BaseStream.Position - infoHeader.wayPointDataOffset;

                    // 写入dynamicBlocker
                    infoHeader.numDynamicBlocker = dynamicBlockers.Length;
                    infoHeader.dynamicBlockerOffset = (int)writer.BaseStream.Position;
                    for (int i = 0; i < dynamicBlockers.Length; ++i)
                    {
                        Component dynamicBlocker = dynamicBlockers[i];
                        SceneObjectProxy dynamicBlockerProxy = new SceneObjectProxy(dynamicBlocker);
                        // Dynamic blocker ids are 0-based and local to this section, so they can
                        // repeat ids used in other sections.
                        dynamicBlockerProxy.setId(i);
                        dynamicBlockerProxy.setName(dynamicBlocker.name);
                        dynamicBlockerProxy.Serialize(writer);
                    }
                    infoHeader.dynamicBlockerLength = (int)writer.BaseStream.Position - infoHeader.dynamicBlockerOffset;

                    // 写入Sound
                    infoHeader.numSound = sounds.Length;
                    infoHeader.SoundOffset = (int)writer.BaseStream.Position;
                    for (int i = 0; i < sounds.Length; ++i)
                    {
                        Component sound = sounds[i];
                        SceneObjectProxy soundProxy = new SceneObjectProxy(sound);
                        soundProxy.setId(i);
                        soundProxy.setName(sound.name);
                        soundProxy.Serialize(writer);
                    }
                    // The "EOF" end marker written after the sound section is padded to 4 bytes,
                    // and fileSize is taken after it, so fileSize counts those 4 bytes.
                    infoHeader.SoundLength = (int)writer.BaseStream.Position - infoHeader.SoundOffset;

                    // 写入文件
                    Write_StringFixSize(writer, "EOF", 4);

                    // 写入文件头
                    infoHeader.fileSize = (int)writer.BaseStream.Position;
                    // The rewrite must happen after every section, because only then are all
                    // counts, offsets, lengths and fileSize known.
                    writer.Seek(0, SeekOrigin.Begin);
                    infoHeader.Save(writer);

                    // The finally block still runs after this return, so the stream is closed
                    // before the caller sees true.
                    return true;
                }
                catch (Exception e)
                {
                    // The partially written file is not deleted. Callers only learn of the failure
                    // through the false return value and the log.
                    Debug.LogError("Save MapInfo data failed! ");
                    Debug.LogException(e);
                    return false;
                }
                finally
                {
                    if (fileStream != null)
                    {
                        // Closing the FileStream flushes its buffered bytes, including the header
                        // rewritten at offset 0. The BinaryWriter is not closed separately.
                        fileStream.Close();
                    }
                }
                
        }
    }
}
