/*
 * Parses a binary scene map-info file into lists of records, one list per object kind.
 * MapInfoHeader reads a fixed header that starts with a tag and a version. For each object kind,
 * the header then gives a count, an absolute byte offset and a byte length. MapInfoBody takes that
 * header, seeks to each offset and calls the matching record class's FillData once per counted
 * record. Every record class derives from MapBaseData, whose helpers read little-endian floats,
 * Int16-prefixed UTF-8 strings and string lists. Header.Read must succeed before Body.Read, since
 * the body trusts the header's offsets and counts.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using SceneEditor.Proxy;


namespace SceneEditor.Proxy.Editor
{
    /// <summary>
    /// Shared fields and read helpers for every record kind. Each FillData must consume exactly one
    /// record's bytes so that the next record starts aligned.
    /// </summary>
    public class MapBaseData
    {
        public string m_name = string.Empty;
        public int m_id = -1;
        public Vector3 m_pos = Vector3.zero;
        /// <summary>
        /// Set from a stored quaternion's y component alone, so it is a raw quaternion component,
        /// not a converted angle.
        /// </summary>
        public float m_direction = 0.0f;
	    public string m_appendMsg = string.Empty;

        /// <summary>
        /// Reads three 4-byte floats in x, y, z order, 12 bytes in all.
        /// </summary>
        public Vector3 Read_Vector3(BinaryReader reader)
        {
            return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }
        /// <summary>
        /// Reads four floats in x, y, z, w order, 16 bytes; the constructor does not normalize
        /// them.
        /// </summary>
        public Quaternion Read_Quaternion(BinaryReader reader)
        {
            return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }
        /// <summary>
        /// The prefix is a signed Int16 byte count, not a character count, so a multi-byte UTF-8
        /// character uses more than one of it. Zero or a negative prefix reads nothing more and
        /// gives an empty string. Example: prefix 5 followed by the bytes of "Gate1" gives "Gate1".
        /// </summary>
        public string Read_String(BinaryReader reader)
        {
            var len = reader.ReadInt16();
            if (len > 0)
            {
                var bytes = reader.ReadBytes(len);
                return System.Text.Encoding.UTF8.GetString(bytes);
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns null, not an empty list, when the count is zero or negative, so callers must
        /// null-check m_inArgs, m_openArgs and the like. Example: count 2 followed by two prefixed
        /// strings gives a list of two.
        /// </summary>
        public List<string> ReadList_String(BinaryReader reader)
        {
            var arrLen = reader.ReadInt16();
            if (arrLen <= 0)
                return null;
            var arr = new List<string>(arrLen);
            for (int i = 0; i < arrLen; i++)
            {
                arr.Add(this.Read_String(reader));
            }
            return arr;
        }
        public Vector2 Read_Vector2(BinaryReader reader)
        {
            return new Vector2(reader.ReadSingle(), reader.ReadSingle());
        }
    }

    /// <summary>
    /// Trigger volume record: pose, name, id, in and out message ids with argument formats and
    /// delays, a trigger count, two argument lists, then shape data that depends on the volume
    /// type.
    /// </summary>
    public class TriggerData : MapBaseData
    {
        public List<string> m_inArgs;
        public List<string> m_outArgs;

        public TriggerVolume.VolumeType m_volumeType;
        public string m_inMessageId;
        public string m_inArgFormat;
        public string m_outMessageId;
        public string m_outArgFormat;

        public float m_inDelayTime;
        public float m_outDelayTime;

        public int m_totalTriggerCount;

        public Vector3 center;

        public Vector3 size;

        public float sizeValue;

        /// <summary>
        /// The read order below is the on-disk layout and must match the writer byte for byte. A
        /// false return only means the name was empty; the record's bytes are still consumed.
        /// </summary>
        public bool FillData(BinaryReader r
                            )
        {
            m_pos = Read_Vector3(r);
            var quat = Read_Quaternion(r);

            // x, z and w are read only to advance past the 16-byte rotation.
            m_direction = quat.y;
            // The name is a fixed 32-byte field. new char[1] holds a single '\0', so Trim strips
            // NUL padding at both ends. Example: "Door" followed by 28 zero bytes becomes "Door".
            // An all-zero field becomes empty and makes FillData return false.
            m_name = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_id = r.ReadInt32();
            // The volume type is a 4-byte int in this record.
            m_volumeType = (TriggerVolume.VolumeType)r.ReadInt32();
            m_inMessageId = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_inArgFormat = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_outMessageId = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_outArgFormat = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_inDelayTime = r.ReadSingle();
            m_outDelayTime = r.ReadSingle();
            m_totalTriggerCount = r.ReadInt32();


            //字符串数组
            m_inArgs = this.ReadList_String(r);

            m_outArgs = this.ReadList_String(r);

            // Box stores a center and a size (24 bytes); Sphere stores a center and one float (16
            // bytes). Any other type stores no shape bytes, and center, size and sizeValue keep
            // their defaults.
            switch(m_volumeType)
            {
                case TriggerVolume.VolumeType.Box:
                    center = Read_Vector3(r);
                    size = Read_Vector3(r);
                    break;
                case TriggerVolume.VolumeType.Sphere:
                    center = Read_Vector3(r);
                    sizeValue = r.ReadSingle();
                    break;

            }

            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Fixed layout: 12-byte position, 16-byte rotation, 32-byte name and 4-byte id, 64 bytes per
    /// record.
    /// </summary>
    public class NpcStubData : MapBaseData
    {
        public bool FillData(BinaryReader r)
        {
            m_pos = Read_Vector3(r);
            var quat = Read_Quaternion(r);

            m_direction = quat.y;

            m_name = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_id = r.ReadInt32();

            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Same 64-byte layout as NpcStubData.
    /// </summary>
    public class SpawnPointData : MapBaseData
    {
        public bool FillData(BinaryReader r
                            )
        {
            m_pos = Read_Vector3(r);
            var quat = Read_Quaternion(r);

            m_direction = quat.y;

            m_name = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_id = r.ReadInt32();

            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Same 64-byte layout as NpcStubData.
    /// </summary>
    public class MonsterStubData : MapBaseData
    {
        public bool FillData(BinaryReader r
                            )
        {
            m_pos = Read_Vector3(r);
            var quat = Read_Quaternion(r);

            m_direction = quat.y;

            m_name = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_id = r.ReadInt32();

            return !string.IsNullOrEmpty(m_name);
        }
    }

    public class WayPointData : MapBaseData
    {
        /// <summary>
        /// The count as read from the stream; neightbors then holds that many ids.
        /// </summary>
        public int neightborNum = 0;
        public List<int> neightbors = new List<int>();

        /// <summary>
        /// Variable-length record: the common 64 bytes, then a 4-byte neighbor count and that many
        /// 4-byte ids. Example: a count of 3 gives 64 + 4 + 12 = 80 bytes.
        /// </summary>
        public bool FillData(BinaryReader r
                            )
        {
            m_pos = Read_Vector3(r);
            var quat = Read_Quaternion(r);

            m_direction = quat.y;

            m_name = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_id = r.ReadInt32();
            neightborNum = r.ReadInt32();
			// Clearing stops a reused instance from appending to its previous neighbors. A count
			// of zero or less leaves the list empty.
			neightbors.Clear ();
            for(int i = 0; i < neightborNum; i++)
            {
                neightbors.Add(r.ReadInt32());
            }

            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Same 64-byte layout as NpcStubData.
    /// </summary>
    public class CollectionData : MapBaseData
    {
        public bool FillData(BinaryReader r)
        {
            m_pos = Read_Vector3(r);
            var quat = Read_Quaternion(r);

            m_direction = quat.y;

            m_name = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_id = r.ReadInt32();

            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Same 64-byte layout as NpcStubData.
    /// </summary>
    public class UseableObjData : MapBaseData
    {
        public bool FillData(BinaryReader r
                            )
        {
            m_pos = Read_Vector3(r);
            var quat = Read_Quaternion(r);

            m_direction = quat.y;

            m_name = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_id = r.ReadInt32();

            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// Blocker record: an optional model, a shape (radius or 2D size), open and close messages with
    /// arguments and delays, and an open condition with a string parameter.
    /// </summary>
    public class DynamicBlockerData : MapBaseData
    {
		public DynamicBlocker.ModelType m_modeType = DynamicBlocker.ModelType.None;
		public string m_modelResourcePath = string.Empty;
		public Vector3 m_modelOffset = Vector3.zero;
		public Vector3 m_modelRotation = Vector3.zero;
		public Vector3 m_modelScale = Vector3.one;
		public Vector2 m_dir = Vector2.zero;
        public Vector3 axis;
        public float angle;
        public Vector2 dir = Vector2.zero;

		public DynamicBlocker.DyBlockType m_type = DynamicBlocker.DyBlockType.AABB;
		public float m_radius = 1;
		public Vector2 m_size = Vector2.one;

		public string m_openMessageId = string.Empty;
		public string m_openArgFormat = string.Empty;
		public List<string> m_openArgs = null;

		public float m_openDelayTime = 0;

		public string m_closeMessageId = string.Empty;
		public string m_closeArgFormat = string.Empty;
		public List<string> m_closeArgs = null;
        
		public float m_closeDelayTime = 0;

		public DynamicBlocker.OpenCondition openCondition = DynamicBlocker.OpenCondition.None;
		public string OpenConditionParam = string.Empty;
        


		
        /// <summary>
        /// Rotation is stored as an axis vector plus a float angle (16 bytes), not as a quaternion,
        /// and m_direction is not set. Apart from the fixed 32-byte name, the strings here are
        /// Int16-prefixed.
        /// </summary>
        public bool FillData( BinaryReader r
                            )
        {
            m_pos = Read_Vector3(r);
            this.axis = this.Read_Vector3(r);
            this.angle = r.ReadSingle();
            m_name = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_id = r.ReadInt32();


			// The enums in this record are stored as 2-byte Int16 values.
			this.m_modeType = (DynamicBlocker.ModelType)r.ReadInt16();
            this.m_modelResourcePath = this.Read_String(r);
            this.m_modelOffset = Read_Vector3(r);
            this.m_modelRotation = Read_Vector3(r);
            this.m_modelScale = Read_Vector3(r);
            this.m_dir = this.Read_Vector2(r);
            this.m_type = (DynamicBlocker.DyBlockType)r.ReadInt16();
            this.m_radius = r.ReadSingle();
            this.m_size = Read_Vector2(r);                                
                                  
            this.m_openMessageId = this.Read_String(r);
            this.m_openArgFormat = this.Read_String(r);                    
            
            // Null when the stored count is zero or less; m_closeArgs behaves the same way.
            this.m_openArgs = this.ReadList_String(r);                     

            this.m_openDelayTime = r.ReadSingle();
                            
            this.m_closeMessageId = Read_String(r);                   
            this.m_closeArgFormat = Read_String(r);                   
                                       
            this.m_closeArgs = ReadList_String(r);                    

            this.m_closeDelayTime = r.ReadSingle();
            

            this.openCondition = (DynamicBlocker.OpenCondition)r.ReadInt16();

            this.OpenConditionParam = this.Read_String(r);

            return !string.IsNullOrEmpty(m_name);

        }
    }

    /// <summary>
    /// Sound region record: axis-angle rotation as in DynamicBlockerData, a prefixed sound name,
    /// then Box or Sphere shape data as in TriggerData.
    /// </summary>
    public class SoundData : MapBaseData
    {
        public Vector3 axis;
        public float angle;

        public TriggerVolume.VolumeType m_volumeType;
        public string soundName;

        public Vector3 center;
        public Vector3 size;
        public float sizeValue;

        public bool FillData(BinaryReader r)
        {
            m_pos = Read_Vector3(r);
            this.axis = this.Read_Vector3(r);
            this.angle = r.ReadSingle();
            m_name = System.Text.Encoding.UTF8.GetString(r.ReadBytes(32)).Trim(new char[1]);
            m_id = r.ReadInt32();
            // The volume type is 2 bytes here, unlike the 4-byte field in TriggerData, so the two
            // layouts differ from this point on.
            m_volumeType = (TriggerVolume.VolumeType)r.ReadInt16();
            this.soundName = this.Read_String(r);

            switch (m_volumeType)
            {
                case TriggerVolume.VolumeType.Box:
                    center = Read_Vector3(r);
                    size = Read_Vector3(r);
                    break;
                case TriggerVolume.VolumeType.Sphere:
                    center = Read_Vector3(r);
                    sizeValue = r.ReadSingle();
                    break;
            }

            return !string.IsNullOrEmpty(m_name);
        }
    }

    /// <summary>
    /// A plain container with no read or write code here. MiniMapDict maps a string key to each
    /// mini-map's size and camera position.
    /// </summary>
    public class WorldMapInfoData
    {
        public Vector2 Size = Vector2.zero;
        public float WorldMapScale = 1.0f;
        public float TempData = 0;       
        public Dictionary<string, MiniMapInfoData> MiniMapDict = new Dictionary<string, MiniMapInfoData>();
    }

    public class MiniMapInfoData
    {
        public string MapName = string.Empty;
        public Vector2 Size = Vector2.zero;
        public Vector2 CameraPosition = Vector2.zero;

    }

    /// <summary>
    /// Fixed-size header: 4-byte tag, version, header size and file size, then fourteen
    /// count/offset/length triplets of Int32. That makes 16 + 14 × 12 = 184 bytes. Offsets are
    /// absolute positions from the start of the stream, and -1 is the default offset.
    /// </summary>
    public class MapInfoHeader
    {
        public static byte[] Tag = { 83, 67, 69, 78 };//"SCEN";
        public const int Version = 1;

        /// <summary>
        /// Read fills this with the bytes found in the stream; Save writes the static Tag instead.
        /// </summary>
        public byte[] tag = new byte[4];
        public int version = Version;
        public int headerSize = 0;
        public int fileSize = 0;
        public int numTrigger = 0;
        public int triggerDataOffset = -1;
        public int triggerDataLength = 0;

        public int numNpcStub = 0;
        public int npcDataOffset = -1;
        public int npcDataLength = 0;

        public int numMonsterStub = 0;
        public int monsterDataOffset = -1;
        public int monsterDataLength = 0;

        public int numSpawnPoint = 0;
        public int spawnPointDataOffset = -1;
        public int spawnPointDataLength = 0;

        public int numWaypoint = 0;
        public int wayPointDataOffset = -1;
        public int wayPointDataLength = 0;

        public int numCollectionStub = 0;
        public int collectionDataOffset = -1;
        public int collectionLength = 0;

        public int numUseableObjStub = 0;
        public int useableObjDataOffset = -1;
        public int useableObjLength = 0;

        public int numDynamicBlocker = 0;
        public int dynamicBlockerOffset = -1;
        public int dynamicBlockerLength = 0;

        public int numSound = 0;
        public int SoundOffset = -1;
        public int SoundLength = 0;                

        public int numReservedObj_1 = 0;
        public int reservedObjDataOffset_1 = -1;
        public int reservedObjDataLength_1 = 0;

        public int numReservedObj_2 = 0;
        public int reservedObjDataOffset_2 = -1;
        public int reservedObjDataLength_2 = 0;

        public int numReservedObj_3 = 0;
        public int reservedObjDataOffset_3 = -1;
        public int reservedObjDataLength_3 = 0;

        public int numReservedObj_4 = 0;
        public int reservedObjDataOffset_4 = -1;
        public int reservedObjDataLength_4 = 0;

        public int numReservedObj_5 = 0;
        public int reservedObjDataOffset_5 = -1;
        public int reservedObjDataLength_5 = 0;

        /// <summary>
        /// Writes the fields in exactly the order Read consumes them. Nothing here computes
        /// headerSize, fileSize or the offsets; they must be set before calling.
        /// </summary>
        public void Save(BinaryWriter w)
        {
            w.Write(Tag, 0, Math.Min(ushort.MaxValue, Tag.Length));
            for (int i = Tag.Length; i < Tag.Length; ++i)
                w.Write((byte)0x00);

            // Writes 1, the same value as Version, so Read's version check accepts the output.
            w.Write((int)1);

            w.Write(headerSize);
            w.Write(fileSize);

            w.Write(numTrigger);
            w.Write(triggerDataOffset);
            w.Write(triggerDataLength);

            w.Write(numNpcStub);
            w.Write(npcDataOffset);
            w.Write(npcDataLength);

            w.Write(numMonsterStub);
            w.Write(monsterDataOffset);
            w.Write(monsterDataLength);

            w.Write(numSpawnPoint);
            w.Write(spawnPointDataOffset);
            w.Write(spawnPointDataLength);

            w.Write(numWaypoint);
            w.Write(wayPointDataOffset);
            w.Write(wayPointDataLength);

            w.Write(numCollectionStub);
            w.Write(collectionDataOffset);
            w.Write(collectionLength);

            w.Write(numUseableObjStub);
            w.Write(useableObjDataOffset);
            w.Write(useableObjLength);

            w.Write(numDynamicBlocker);
            w.Write(dynamicBlockerOffset);
            w.Write(dynamicBlockerLength);

            w.Write(numSound);
            w.Write(SoundOffset);
            w.Write(SoundLength);


            w.Write(numReservedObj_1);
            w.Write(reservedObjDataOffset_1);
            w.Write(reservedObjDataLength_1);

            w.Write(numReservedObj_2);
            w.Write(reservedObjDataOffset_2);
            w.Write(reservedObjDataLength_2);

            w.Write(numReservedObj_3);
            w.Write(reservedObjDataOffset_3);
            w.Write(reservedObjDataLength_3);

            w.Write(numReservedObj_4);
            w.Write(reservedObjDataOffset_4);
            w.Write(reservedObjDataLength_4);

            w.Write(numReservedObj_5);
            w.Write(reservedObjDataOffset_5);
            w.Write(reservedObjDataLength_5);
        }

        /// <summary>
        /// Returns false on a tag or version mismatch and stops there, leaving later fields at
        /// their previous values. A stream shorter than the header makes BinaryReader throw
        /// EndOfStreamException instead.
        /// </summary>
        public bool Read(BinaryReader r)
        {
            tag = r.ReadBytes(4);
            // At end of stream ReadBytes returns fewer than 4 bytes, which fails SequenceEqual's
            // length check.
            if (!SequenceEqual(tag, Tag, Tag.Length))
                return false;

            version = r.ReadInt32();
            if (version != Version)
                return false;

            headerSize = r.ReadInt32();
            fileSize = r.ReadInt32();

            numTrigger = r.ReadInt32();
            triggerDataOffset = r.ReadInt32();
            triggerDataLength = r.ReadInt32();

            numNpcStub = r.ReadInt32();
            npcDataOffset = r.ReadInt32();
            npcDataLength = r.ReadInt32();

            numMonsterStub = r.ReadInt32();
            monsterDataOffset = r.ReadInt32();
            monsterDataLength = r.ReadInt32();

            numSpawnPoint = r.ReadInt32();
            spawnPointDataOffset = r.ReadInt32();
            spawnPointDataLength = r.ReadInt32();

            numWaypoint = r.ReadInt32();
            wayPointDataOffset = r.ReadInt32();
            wayPointDataLength = r.ReadInt32();

            numCollectionStub = r.ReadInt32();
            collectionDataOffset = r.ReadInt32();
            collectionLength = r.ReadInt32();

            numUseableObjStub = r.ReadInt32();
            useableObjDataOffset = r.ReadInt32();
            useableObjLength = r.ReadInt32();

            numDynamicBlocker = r.ReadInt32();
            dynamicBlockerOffset = r.ReadInt32();
            dynamicBlockerLength = r.ReadInt32();

            numSound = r.ReadInt32();
            SoundOffset = r.ReadInt32();
            SoundLength = r.ReadInt32();

            numReservedObj_1 = r.ReadInt32();
            reservedObjDataOffset_1 = r.ReadInt32();
            reservedObjDataLength_1 = r.ReadInt32();

            numReservedObj_2 = r.ReadInt32();
            reservedObjDataOffset_2 = r.ReadInt32();
            reservedObjDataLength_2 = r.ReadInt32();

            numReservedObj_3 = r.ReadInt32();
            reservedObjDataOffset_3 = r.ReadInt32();
            reservedObjDataLength_3 = r.ReadInt32();

            numReservedObj_4 = r.ReadInt32();
            reservedObjDataOffset_4 = r.ReadInt32();
            reservedObjDataLength_4 = r.ReadInt32();

            numReservedObj_5 = r.ReadInt32();
            reservedObjDataOffset_5 = r.ReadInt32();
            reservedObjDataLength_5 = r.ReadInt32();

            return true;
        }

        /// <summary>
        /// Returns false when either array is null or the lengths differ. Otherwise it compares the
        /// first count bytes, with count clamped to the array length.
        /// </summary>
        private bool SequenceEqual(byte[] b1, byte[] b2, int count)
        {
            if (b1 == null || b2 == null)
                return false;

            if (b1.Length != b2.Length)
                return false;
            if (b1.Length < count)
                count = b1.Length;

            for (int i = 0; i < count; i++)
            {
                if (b1[i] != b2[i])
                    return false;
            }
            return true;
        }
    }


    /// <summary>
    /// Name pieces for building map-info file and folder paths; FileExtName is FileSuffixName with
    /// ".bytes" appended.
    /// </summary>
    public class MapInfoConstDefine
    {
        public const string FileSuffixName = "_MapInfo";
        public const string FileExtName = "_MapInfo.bytes";
        public const string XmlExtName = "_MapInfo_Subs.xml";
        public const string MapInfoFolderName = "MapInfo";
        public const string WayPointByteName = "_WayPoint.bytes";
        public const string SceneObjectsRootName = "[SceneObjects]";

        /// <summary>
        /// 世界地图数据文件
        /// 主要记录世界地图个小地图信息
        /// </summary>
        public const string WorldMapDataFileName = "MiniMapInWorldMapInfo.xml";
    }
    
    /// <summary>
    /// Holds the parsed records of one file. Each property returns its list directly, so callers
    /// share the same list and can change it.
    /// </summary>
    public class MapInfoBody
    {
        List<TriggerData> triggers = new List<TriggerData>();
        List<NpcStubData> npcStubs = new List<NpcStubData>();
        List<SpawnPointData> spawnPoints = new List<SpawnPointData>();
        List<MonsterStubData> monsterStubs = new List<MonsterStubData>();
        List<WayPointData> wayPoints = new List<WayPointData>();
        List<CollectionData> collections = new List<CollectionData>();
        List<UseableObjData> useableObjs = new List<UseableObjData>();
        List<DynamicBlockerData> dynamicBlockerDatas = new List<DynamicBlockerData>();
        List<SoundData> soundDatas = new List<SoundData>();

        public List<TriggerData> mapTriggers
        {
            get { return triggers; }
        }

        public List<NpcStubData> mapNpcStubs
        {
            get { return npcStubs; }
        }

        public List<SpawnPointData> mapSpawnPoints
        {
            get { return spawnPoints; }
        }

        public List<MonsterStubData> mapMonsterStubs
        {
            get { return monsterStubs; }
        }

        public List<WayPointData> mapWayPoints
        {
            get { return wayPoints; }
        }

        public List<CollectionData> mapCollections
        {
            get { return collections; }
        }

        public List<UseableObjData> mapUseableObjs
        {
            get { return useableObjs; }
        }

        public List<DynamicBlockerData> mapDynamicBlockers
        {
            get { return dynamicBlockerDatas; }
        }

        public List<SoundData> mapSounds
        {
            get { return soundDatas; }
        }

        /// <summary>
        /// Source of the counts and offsets used by Read; it must be the header already read from
        /// the same stream.
        /// </summary>
        MapInfoHeader myHeader;
        public MapInfoBody(MapInfoHeader header)
        {
            this.myHeader = header;
        }

        /// <summary>
        /// For each kind with a positive count, seeks to that kind's header offset and reads that
        /// many records back to back. Every section seeks first, so the order of sections here does
        /// not matter. Records with an empty name are dropped, so a list can be shorter than its
        /// header count. Lists are never cleared, so each call appends. Only the counts and offsets
        /// are used, not the lengths.
        /// </summary>
        public bool Read(BinaryReader r)
        {
            try
            {
                // A zero count skips the seek, so the default -1 offset is never sought for an
                // empty section.
                if (myHeader.numTrigger > 0)
                {
                    r.BaseStream.Seek(myHeader.triggerDataOffset, SeekOrigin.Begin);

                    for (int i = 0; i < myHeader.numTrigger; i++)
                    {
                        var data = new TriggerData();
                        if (data.FillData(r))
                            triggers.Add(data);
                    }
                }
                                
                if (myHeader.numNpcStub > 0)
                {
                    r.BaseStream.Seek(myHeader.npcDataOffset, SeekOrigin.Begin);
                    for (int i = 0; i < myHeader.numNpcStub; i++)
                    {
                        var data = new NpcStubData();
                        if (data.FillData(r))
                            npcStubs.Add(data);
                    }
                }

                if (myHeader.numSpawnPoint > 0)
                {
                    r.BaseStream.Seek(myHeader.spawnPointDataOffset, SeekOrigin.Begin);
                    for (int i = 0; i < myHeader.numSpawnPoint; i++)
                    {
                        var data = new SpawnPointData();
                        if (data.FillData(r))
                            spawnPoints.Add(data);
                    }
                }

                if (myHeader.numMonsterStub > 0)
                {
                    r.BaseStream.Seek(myHeader.monsterDataOffset, SeekOrigin.Begin);
                    for (int i = 0; i < myHeader.numMonsterStub; i++)
                    {
                        var data = new MonsterStubData();
                        if (data.FillData(r))
                            monsterStubs.Add(data);
                    }
                }

                if (myHeader.numWaypoint > 0)
                {
                    r.BaseStream.Seek(myHeader.wayPointDataOffset, SeekOrigin.Begin);
                    for (int i = 0; i < myHeader.numWaypoint; i++)
                    {
                        var data = new WayPointData();
                        if (data.FillData(r))
                            wayPoints.Add(data);
                    }
                }

                if (myHeader.numCollectionStub > 0)
                {
                    r.BaseStream.Seek(myHeader.collectionDataOffset, SeekOrigin.Begin);
                    for (int i = 0; i < myHeader.numCollectionStub; i++)
                    {
                        CollectionData data = new CollectionData();
                        if (data.FillData(r))
                            collections.Add(data);
                    }
                }

                if (myHeader.numUseableObjStub > 0)
                {
                    r.BaseStream.Seek(myHeader.useableObjDataOffset, SeekOrigin.Begin);
                    for (int i = 0; i < myHeader.numUseableObjStub; i++)
                    {
                        var data = new UseableObjData();
                        if (data.FillData(r))
                            useableObjs.Add(data);
                    }
                }

                if (myHeader.numDynamicBlocker > 0)
                {
                    r.BaseStream.Seek(myHeader.dynamicBlockerOffset, SeekOrigin.Begin);

                    for (int i = 0; i < myHeader.numDynamicBlocker; i++)
                    {
                        var data = new DynamicBlockerData();
                        if (data.FillData(r))
                            dynamicBlockerDatas.Add(data);
                    }
                }

                if (myHeader.numSound > 0)
                {
                    r.BaseStream.Seek(myHeader.SoundOffset, SeekOrigin.Begin);

                    for (int i = 0; i < myHeader.numSound; i++)
                    {
                        var data = new SoundData();
                        if (data.FillData(r))
                            soundDatas.Add(data);
                    }
                }
            }
            catch (IOException e)
            {
                // Only IOException is caught, and that includes EndOfStreamException from a
                // truncated section. Records read before the failure stay in the lists.
                Debug.LogFormat("Save MapInfo data failed! {0}", e);
                return false;
            }

            return true;
        }
    }


}
