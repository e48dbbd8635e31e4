/*
 * Provides the shared base for editor scene markers, plus trigger-volume support. SceneObject
 * holds the debug flag, name and id, and swaps a Resources prefab in as its only child. It also
 * samples terrain height with a downward raycast and writes a fixed binary record of position,
 * rotation, name and id, with helpers for length-prefixed and fixed-size strings. Trigger extends
 * that record with message fields and collider shape, and keeps a TriggerBox or TriggerSphere
 * wrapper in step with the chosen VolumeType on every edit-mode Update. TriggerPlanData rebuilds
 * Trigger, DynamicBlocker and SoundStub objects from loaded data lists, creating each one only
 * when no object of that name is found.
 */
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;
using System;
using System.IO;
using System.Text;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        /// <summary>
        /// Base for the scene markers. Derived classes add setters and drawing, and may override
        /// Serialize to append fields after the common 64-byte record.
        /// </summary>
        [Serializable]
        public abstract class SceneObject : MonoBehaviour
        {

            /// <summary>
            /// Read by the OnDrawGizmos methods of the derived markers; false hides their gizmos.
            /// </summary>
            public bool m_debugDraw = true;

            /// <summary>
            /// Written into the record as exactly 32 bytes, and must be non-empty for LoadPrefab to
            /// do anything.
            /// </summary>
            public string m_name = string.Empty;

            /// <summary>
            /// Stays -1 until a setter or loader assigns an id. WayPoint records refer to their
            /// neighbours by this value.
            /// </summary>
            public int m_id = -1;

            /// <summary>
            /// This is not a Unity message, so OnInitilaize runs only when some caller invokes this
            /// method.
            /// </summary>
            public void Initlaize()
            {
                OnInitilaize();
            }

            /// <summary>
            /// Unity calls this when the component is destroyed, which gives derived classes the
            /// OnUninitialize hook.
            /// </summary>
            protected void OnDestroy()
            {
                OnUninitialize();
            }

            protected virtual void OnUninitialize()
            {
            }

            protected virtual void OnInitilaize()
            {
            }

            /// <summary>
            /// Replaces all children with one instance of the prefab at the Resources path. It
            /// returns false and leaves the hierarchy untouched when path or m_name is empty or the
            /// prefab is missing. Neither may be null, because their Length is read.
            /// </summary>
            public bool LoadPrefab(string path)
            {
                bool result = false;
                if (path.Length == 0 || m_name.Length == 0)
                {
                    return result;
                }
                GameObject @object = Resources.Load(path) as GameObject;
                if (@object == null)
                {
                    Debug.LogError("Prefab not found: " + path);
                }
                else
                {
                    // Counts down so that each removal leaves the lower indices valid while
                    // DestroyImmediate shrinks the child list at once.
                    for (int i = base.transform.childCount - 1; i >= 0; --i)
                    {                        
                        DestroyImmediate(transform.GetChild(i).gameObject);
                    }
                    base.transform.DetachChildren();
                    // The copy is parented after creation and then zeroed locally, so it sits
                    // exactly on this marker whatever the marker's position and rotation.
                    GameObject gameObject = (GameObject)Instantiate(@object);
                    gameObject.transform.parent = transform;
                    gameObject.transform.localPosition = Vector3.zero;
                    gameObject.transform.localRotation = Quaternion.identity;
                    result = true;
                }
                return result;
            }

            /// <summary>
            /// Builds a bit mask with one bit per layer index. Example: layers at indices 8 and 9
            /// give 256 | 512 = 768. An unknown name yields -1 from NameToLayer, and C# keeps only
            /// the low five bits of the shift count, so that name sets bit 31.
            /// </summary>
            static public int GetLayerMask(params string[] layers)
            {
                int num = 0;
                for (int i = 0; i < layers.Length; i++)
                {
                    string layer = layers[i];
                    num |= 1 << LayerMask.NameToLayer(layer);
                }
                return num;
            }


            /// <summary>
            /// Casts a ray straight down from y = 200 for 1000 units against the three terrain
            /// layers, so it finds surfaces between y = 200 and y = -800. On a hit the height is
            /// the hit y plus 0.1, so a hit at 12.0 gives 12.1. With no hit it outputs 0 and
            /// returns false.
            /// </summary>
            static public bool GetHeightOnTerrain(float aX, float aZ, out float aHeight)
            {
                Ray ray = new Ray();
                ray.origin = new Vector3(aX, 200f, aZ);
                ray.direction = Vector3.down;
                RaycastHit hit;
                LayerMask mask = GetLayerMask("Terrain", "TerrainObj", "TerrainMesh");
                Physics.Raycast(ray, out hit, 1000f, mask);
                // The Raycast return value is not kept. A hit is recognised by the collider, which
                // stays null when nothing is struck.
                if (hit.collider != null)
                {
                    aHeight = hit.point.y + 0.1f;
                    return true;
                }
                aHeight = 0f;
                return false;
            }

            public int getId()
            {
                return m_id;
            }

            public string getName()
            {
                return m_name;
            }

            /// <summary>
            /// Writes 64 bytes in this order: position (12), rotation axis (12), angle (4), the
            /// name padded or cut to 32 bytes, and the id (4). The rotation is stored as an angle
            /// and an axis, with axis.y kept at or above zero.
            /// </summary>
            public virtual void Serialize(BinaryWriter w)
            {
                Write_Vector3(w, transform.position);
                Vector3 axis;
                float angle;
                transform.rotation.ToAngleAxis(out angle, out axis);
                // Flipping the axis and replacing the angle with 360 minus it describes the same
                // rotation; for example, 90 degrees about (0,-1,0) becomes 270 degrees about
                // (0,1,0). The rebuilt rotation is also assigned back to the transform.
                if (axis.y < 0)
                {
                    axis *= -1f;
                    angle = 360.0f - angle;
                    transform.rotation = Quaternion.AngleAxis(angle, axis);
                }
                Write_Vector3(w, axis);
                w.Write(angle);
                Write_StringFixSize(w, m_name, 32);
                w.Write(m_id);
                return;
            }

            /// <summary>
            /// Reads three floats in x, y, z order, the same order Write_Vector3 uses.
            /// </summary>
            public Vector3 Read_Vector3(BinaryReader reader)
            {
                return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            }

            public void Write_Vector3(BinaryWriter writer, Vector3 value)
            {
                writer.Write(value.x);
                writer.Write(value.y);
                writer.Write(value.z);
            }

            public Vector2 Read_Vector2(BinaryReader reader)
            {
                return new Vector2(reader.ReadSingle(), reader.ReadSingle()); ;
            }

            /// <summary>
            /// Reads a 16-bit length, then that many UTF-8 bytes. A length of zero or below gives
            /// an empty string without reading further.
            /// </summary>
            public string Read_String(BinaryReader reader)
            {
                short len = reader.ReadInt16();
                if (len > 0)
                {
                    byte[] data = reader.ReadBytes(len);
                    return Encoding.UTF8.GetString(data);
                }
                return string.Empty;
            }

            /// <summary>
            /// Reads a 16-bit count followed by that many length-prefixed strings. A count of zero
            /// or below returns null rather than an empty list, so an empty list written by
            /// WriteList_String comes back as null.
            /// </summary>
            public List<string> ReadList_String(BinaryReader reader)
            {
                short count = reader.ReadInt16();
                if (count <= 0)
                {
                    return null;
                }

                List<string> list = new List<string>(count);
                for (int i = 0; i < count; i++)
                {
                    list.Add(Read_String(reader));
                }
                return list;
            }
            /// <summary>
            /// Writes an unsigned 16-bit UTF-8 byte count, then the bytes; value must not be null.
            /// For example, a 6-byte string produces the count 6 followed by those 6 bytes.
            /// </summary>
            public void Write_String(BinaryWriter writer, string value)
            {
                if (value.Length > 0)
                {
                    byte[] data = Encoding.UTF8.GetBytes(value);
                    writer.Write((UInt16)data.Length);
                    writer.Write(data);
                }
                else
                {
                    writer.Write((UInt16)0);
                }
            }

            public void Write_Vector2(BinaryWriter writer, Vector2 value)
            {
                writer.Write(value.x);
                writer.Write(value.y);
            }

            /// <summary>
            /// Null and empty lists both write a count of 0.
            /// </summary>
            public void WriteList_String(BinaryWriter writer, List<string> value)
            {
                if (value == null || value.Count == 0)
                {
                    writer.Write((Int16)0);
                    return;
                }

                writer.Write((Int16)value.Count);
                for (int i = 0; i < value.Count; i++)
                {
                    Write_String(writer, value[i]);
                }
            }
            /// <summary>
            /// Writes the UTF-8 bytes of value into exactly length bytes: shorter text is padded
            /// with zeros and longer text is cut at length bytes. Example with length 32: a 3-byte
            /// string gives its 3 bytes followed by 29 zero bytes. The default ushort.MaxValue
            /// means no fixed size, so all bytes are written unpadded. A length of 0 writes
            /// nothing.
            /// </summary>
            public void Write_StringFixSize(BinaryWriter writer, string value, ushort length = ushort.MaxValue)
            {
                if (length > 0)
                {
                    byte[] data = Encoding.UTF8.GetBytes(value);
                    if (length == ushort.MaxValue)
                    {
                        length = (ushort)data.Length;
                    }
                    writer.Write(data, 0, System.Math.Min((int)length, data.Length));
                    // Starts at the data length, so no padding is written when the text filled or
                    // exceeded the field.
                    for (int i = data.Length; i < length; i++)
                    {
                        writer.Write((byte)0);
                    }
                }
            }

            /// <summary>
            /// Moves the object to the terrain height found below it plus a further 0.01, so
            /// terrain at 12.0 leaves it at 12.11. x and z are kept, and nothing moves when no
            /// terrain is hit.
            /// </summary>
            public void AdjustPosOnTerrain(MonoBehaviour aObject)
            {
                float terrainHeight = 0.0f;

                if (GetHeightOnTerrain(aObject.transform.position.x, aObject.transform.position.z, out terrainHeight))
                {
                    terrainHeight += 0.01f;
                    aObject.transform.position =
                        new Vector3(aObject.transform.position.x, terrainHeight, aObject.transform.position.z);
                }
            }

        }

        /// <summary>
        /// Editable trigger region that keeps one trigger collider matching m_volumeType, along
        /// with the messages and arguments for entering and leaving. It extends the base record
        /// with these fields and the collider shape.
        /// </summary>
        [ExecuteInEditMode]
        public class Trigger : SceneObject, IBaseInterface
        {
            /// <summary>
            /// Chosen in the inspector. Update rebuilds the collider wrapper whenever this value
            /// and the wrapper's type differ.
            /// </summary>
            public TriggerVolume.VolumeType m_volumeType = TriggerVolume.VolumeType.Box;

            /// <summary>
            /// Wraps the collider currently in use. It is null when the type is None, and before
            /// Start runs.
            /// </summary>
            TriggerVolume m_triggerVolume = null;

            [TriggerMessageIdAttribute(true)]
            public string m_inMessageId = string.Empty;
            [TriggerMessageFormat(true)]
            public string m_inArgFormat = string.Empty;
            public List<string> m_inArgs = null;
            public float m_inDelayTime = 0f;

            [TriggerMessageIdAttribute(false)]
            public string m_outMessageId = string.Empty;
            [TriggerMessageFormat(false)]
            public string m_outArgFormat = string.Empty;
            public List<string> m_outArgs = null;
            public float m_outDelayTime = 0f;

            public int m_totalTriggerCount = 0;

            /// <summary>
            /// Puts the object on the Trigger layer and builds the collider wrapper. Serialize also
            /// calls this so that a collider exists before anything is written.
            /// </summary>
            void Start()
            {
                gameObject.layer = LayerMask.NameToLayer("Trigger");

                InitCollider();
                InitParams();
            }

            /// <summary>
            /// Normalizes the type so that None becomes Box and any value other than Box becomes
            /// Sphere. It then reuses the first collider of that shape with isTrigger set, adding a
            /// new trigger collider only when none exists, so repeated calls do not stack
            /// colliders. A non-trigger collider of the same shape is ignored.
            /// </summary>
            void InitCollider()
            {
                if (m_volumeType == TriggerVolume.VolumeType.None)
                {
                    m_volumeType = TriggerVolume.VolumeType.Box;
                }
                if (m_volumeType != TriggerVolume.VolumeType.Box)
                {
                    m_volumeType = TriggerVolume.VolumeType.Sphere;
                    SphereCollider[] colliders = GetComponents<SphereCollider>();
                    SphereCollider collider = Array.Find<SphereCollider>(colliders, (c) => { return c.isTrigger; });
                    if (collider == null)
                    {
                        collider = gameObject.AddComponent<SphereCollider>();
                        collider.isTrigger = true;
                    }
                    m_triggerVolume = new TriggerSphere(collider);
                }
                else
                {
                    m_volumeType = TriggerVolume.VolumeType.Box;
                    BoxCollider[] colliders = GetComponents<BoxCollider>();
                    BoxCollider collider = Array.Find<BoxCollider>(colliders, (c) => { return c.isTrigger; });
                    if (collider == null)
                    {
                        collider = gameObject.AddComponent<BoxCollider>();
                        collider.isTrigger = true;
                    }
                    m_triggerVolume = new TriggerBox(collider);
                }
            }

            void InitParams()
            {
            }

            /// <summary>
            /// Immediately destroys the collider held by the current wrapper and clears the
            /// wrapper. It does nothing when there is no wrapper.
            /// </summary>
            void DeleteTriggerCollider()
            {
                if (m_triggerVolume != null)
                {
                    GameObject.DestroyImmediate(m_triggerVolume.GetCollider());
                    m_triggerVolume = null;
                }
            }

            /// <summary>
            /// Also runs in edit mode. When the wrapper is missing or its type no longer matches,
            /// it finds or adds a trigger collider of the new shape, destroys the old wrapper's
            /// collider and wraps the new one. Example: switching Box to Sphere removes the old box
            /// collider. Choosing None removes the collider and leaves the wrapper null, so this
            /// branch runs again every frame with nothing left to delete.
            /// </summary>
            void Update()
            {
                if (m_triggerVolume == null || m_triggerVolume.m_volumeType != m_volumeType)
                {
                    switch (m_volumeType)
                    {
                        case TriggerVolume.VolumeType.Box:
                            BoxCollider[] boxColliders = GetComponents<BoxCollider>();
                            BoxCollider boxCollider = Array.Find<BoxCollider>(boxColliders, (c) => { return c.isTrigger; });
                            if (boxCollider == null)
                            {
                                boxCollider = gameObject.AddComponent<BoxCollider>();
                                boxCollider.isTrigger = true;
                            }
                            // Deletion comes after the lookup, and the old wrapper holds the other
                            // shape, so the collider just found is not the one destroyed.
                            DeleteTriggerCollider();
                            m_triggerVolume = new TriggerBox(boxCollider);
                            break;
                        case TriggerVolume.VolumeType.Sphere:
                            SphereCollider[] sphereColliders = GetComponents<SphereCollider>();
                            SphereCollider sphereCollider = Array.Find<SphereCollider>(sphereColliders, (c) => { return c.isTrigger; });
                            if (sphereCollider == null)
                            {
                                sphereCollider = gameObject.AddComponent<SphereCollider>();
                                sphereCollider.isTrigger = true;
                            }
                            DeleteTriggerCollider();
                            m_triggerVolume = new TriggerSphere(sphereCollider);
                            break;
                        default:
                            {
                                DeleteTriggerCollider();
                                break;
                            }
                    }
                }
                

            }

            void OnDrawGizmos()
            {
                if (!m_debugDraw)
                {
                    return;
                }

                if (m_triggerVolume != null)
                {
                    m_triggerVolume.DrawGizmos(transform);
                }
            }

            void OnTriggerEnter(Collider collider)
            {
                return;
            }

            void OnTriggerExit(Collider collider)
            {
                return;
            }

            public virtual void DoTriggerIn()
            {
                return;
            }

            public virtual void DoTriggerOut()
            {
                return;
            }

            /// <summary>
            /// Returns true only when the wrapper exists, has the selected type and holds a
            /// collider of the matching shape. For None the method falls through to the final
            /// return, so it returns false whether or not a wrapper exists.
            /// </summary>
            bool CheckCollider()
            {
                switch (m_volumeType)
                {
                    case TriggerVolume.VolumeType.None:
                        if (m_triggerVolume != null)
                        {
                            return false;
                        }
                        break;
                    case TriggerVolume.VolumeType.Box:
                        {
                            if (m_triggerVolume == null || m_triggerVolume.volumeType != m_volumeType)
                            {
                                return false;
                            }
                            BoxCollider collider = m_triggerVolume.GetCollider() as BoxCollider;
                            return collider != null;
                        }
                    case TriggerVolume.VolumeType.Sphere:
                        {
                            if (m_triggerVolume == null || m_triggerVolume.volumeType != m_volumeType)
                            {
                                return false;
                            }
                            SphereCollider collider = m_triggerVolume.GetCollider() as SphereCollider;
                            return collider != null;
                        }
                }
                return false;
            }

            public void setName(string name)
            {
                Debug.Log("====trigger set name===="+name);
                this.m_name = name;
            }

            public void setId(int id)
            {
                Debug.Log("====trigger set id====" + id);
                this.m_id = id;
            }

            /// <summary>
            /// Calls Start first so that the layer and a matching trigger collider exist. If the
            /// check still fails, the type is written as None and no shape data follows. After the
            /// 64-byte base record come the type as an int, four 32-byte message strings, both
            /// delays, the trigger count and both argument lists. Then comes center and size (24
            /// bytes) for a box, or center and radius (16 bytes) for a sphere.
            /// </summary>
            public override void Serialize(BinaryWriter w)
            {
                Start();

                base.Serialize(w);
                if (!CheckCollider())
                {
                    // Changes the field itself, not only the value that is written.
                    m_volumeType = TriggerVolume.VolumeType.None;
                }
                // The enum numbers 0, 1 and 2 are the stored values, so reordering VolumeType
                // changes the file format.
                w.Write((Int32)m_volumeType);
                Write_StringFixSize(w, m_inMessageId, 32);
                Write_StringFixSize(w, m_inArgFormat, 32);
                Write_StringFixSize(w, m_outMessageId, 32);
                Write_StringFixSize(w, m_outArgFormat, 32);
                w.Write(m_inDelayTime);
                w.Write(m_outDelayTime);
                w.Write(m_totalTriggerCount);
                WriteList_String(w, m_inArgs);
                WriteList_String(w, m_outArgs);
                switch (m_volumeType)
                {
                    case TriggerVolume.VolumeType.Box:
                        {
                            if (m_triggerVolume != null)
                            {
                                BoxCollider collider = m_triggerVolume.GetCollider() as BoxCollider;
                                Write_Vector3(w, collider.center);
                                Write_Vector3(w, collider.size);
                            }
                        }
                        break;
                    case TriggerVolume.VolumeType.Sphere:
                        {
                            if (m_triggerVolume != null)
                            {
                                SphereCollider collider = m_triggerVolume.GetCollider() as SphereCollider;
                                Write_Vector3(w, collider.center);
                                w.Write(collider.radius);
                            }
                        }
                        break;
                }
                return;
            }
        }

        public class TriggerPlanData
        {
            /// <summary>
            /// Creates a Trigger for each entry whose name matches no object GameObject.Find
            /// returns, copies every field into it and sets up a trigger collider for Box or
            /// Sphere. Every entry, new or found, is then parented under pointParent with identity
            /// rotation, unit scale and the stored world position. An object that already existed
            /// keeps its own fields and colliders.
            /// </summary>
            static public void LoadTriggerData(GameObject pointParent, List<TriggerData> triggerDatas)
            {
                int cnt = triggerDatas.Count;
                for (int i = 0; i < cnt; i++)
                {
                    TriggerData data = triggerDatas[i];
                    GameObject point = GameObject.Find(data.m_name);
                    if (point == null)
                    {
                        point = new GameObject(data.m_name);
                        Trigger tp = point.AddComponent<Trigger>();
                        tp.m_id = data.m_id;
                        tp.m_volumeType = data.m_volumeType;
                        tp.m_inMessageId = data.m_inMessageId;
                        tp.m_inArgFormat = data.m_inArgFormat;
                        tp.m_outMessageId = data.m_outMessageId;
                        tp.m_outArgFormat = data.m_outArgFormat;
                        tp.m_inDelayTime = data.m_inDelayTime;
                        tp.m_outDelayTime = data.m_outDelayTime;
                        tp.m_totalTriggerCount = data.m_totalTriggerCount;
                        tp.m_inArgs = data.m_inArgs;
                        tp.m_outArgs = data.m_outArgs;
                        // None adds no collider here. Trigger's Start later turns None into Box
                        // and adds one.
                        switch (data.m_volumeType)
                        {
                            case TriggerVolume.VolumeType.Box:
                                {
                                    BoxCollider collider = point.GetComponent<BoxCollider>();
                                    if (collider == null) collider = point.AddComponent<BoxCollider>();
                                    // Setting isTrigger lets Trigger's Start find and wrap this
                                    // collider instead of adding another.
                                    collider.isTrigger = true;
                                    collider.center = data.center;
                                    collider.size = data.size;
                                }
                                break;
                            case TriggerVolume.VolumeType.Sphere:
                                {
                                    SphereCollider collider = point.GetComponent<SphereCollider>();
                                    if (collider == null) collider = point.AddComponent<SphereCollider>();
                                    collider.isTrigger = true;
                                    collider.center = data.center;
                                    // The sphere radius comes from sizeValue; size is used only
                                    // for boxes.
                                    collider.radius = data.sizeValue;
                                }
                                break;
                        }
                    }
                    point.transform.parent = pointParent.transform;
                    point.transform.rotation = Quaternion.identity;
                    point.transform.localScale = Vector3.one;
                    // The position is set after parenting and in world space, so pointParent's
                    // transform does not shift the stored point.
                    point.transform.position = new Vector3(data.m_pos.x, data.m_pos.y, data.m_pos.z);
                }
            }

            /// <summary>
            /// Uses the same find-or-create pattern for DynamicBlocker: only a newly created object
            /// receives the stored fields. Every entry is reparented, rotated by its angle and
            /// axis, given unit scale and placed at its world position. No collider is added here.
            /// </summary>
            static public void LoadDynamicBlockerData(GameObject pointParent, List<DynamicBlockerData> dynamicBlockerDatas)
            {
                int cnt = dynamicBlockerDatas.Count;
                for (int i = 0; i < cnt; i++)
                {
                    DynamicBlockerData data = dynamicBlockerDatas[i];
                    GameObject point = GameObject.Find(data.m_name);
                    if (point == null)
                    {
                        point = new GameObject(data.m_name);
                        DynamicBlocker tp = point.AddComponent<DynamicBlocker>();
                        tp.m_id = data.m_id;
                        tp.m_modeType = data.m_modeType;
                        tp.m_modelResourcePath = data.m_modelResourcePath;
                        tp.m_modelOffset = data.m_modelOffset;
                        tp.m_modelRotation = data.m_modelRotation;
                        tp.m_modelScale = data.m_modelScale;
                        tp.m_type = data.m_type;
                        tp.m_radius = data.m_radius;
                        tp.m_size = data.m_size;
                        tp.m_openMessageId = data.m_openMessageId;
                        tp.m_openArgFormat = data.m_openArgFormat;
                        tp.m_openArgs = data.m_openArgs;
                        tp.m_openDelayTime = data.m_openDelayTime;
                        tp.m_closeMessageId = data.m_closeMessageId;
                        tp.m_closeArgFormat = data.m_closeArgFormat;
                        tp.m_closeArgs = data.m_closeArgs;
                        tp.m_closeDelayTime = data.m_closeDelayTime;
                        tp.openCondition = data.openCondition;
                        tp.OpenConditionParam = data.OpenConditionParam;
                    }
                    point.transform.parent = pointParent.transform;
                    point.transform.rotation = Quaternion.AngleAxis(data.angle, data.axis);
                    point.transform.localScale = Vector3.one;
                    point.transform.position = new Vector3(data.m_pos.x, data.m_pos.y, data.m_pos.z);
                }
            }

            /// <summary>
            /// Works like LoadTriggerData but creates a SoundStub carrying the sound name, and uses
            /// the stored angle and axis for rotation instead of identity.
            /// </summary>
            static public void LoadSoundData(GameObject pointParent, List<SoundData> soundDatas)
            {
                int cnt = soundDatas.Count;
                for (int i = 0; i < cnt; i++)
                {
                    SoundData data = soundDatas[i];
                    GameObject point = GameObject.Find(data.m_name);
                    if (point == null)
                    {
                        point = new GameObject(data.m_name);
                        SoundStub tp = point.AddComponent<SoundStub>();
                        tp.m_id = data.m_id;
                        tp.m_volumeType = data.m_volumeType;
                        tp.soundName = data.soundName;
                        switch (data.m_volumeType)
                        {
                            case TriggerVolume.VolumeType.Box:
                                {
                                    BoxCollider collider = point.GetComponent<BoxCollider>();
                                    if (collider == null) collider = point.AddComponent<BoxCollider>();
                                    collider.isTrigger = true;
                                    collider.center = data.center;
                                    collider.size = data.size;
                                }
                                break;
                            case TriggerVolume.VolumeType.Sphere:
                                {
                                    SphereCollider collider = point.GetComponent<SphereCollider>();
                                    if (collider == null) collider = point.AddComponent<SphereCollider>();
                                    collider.isTrigger = true;
                                    collider.center = data.center;
                                    collider.radius = data.sizeValue;
                                }
                                break;
                        }
                    }
                    point.transform.parent = pointParent.transform;
                    point.transform.rotation = Quaternion.AngleAxis(data.angle, data.axis);
                    point.transform.localScale = Vector3.one;
                    point.transform.position = new Vector3(data.m_pos.x, data.m_pos.y, data.m_pos.z);
                }
            }
        }

        /// <summary>
        /// Wrapper around a trigger collider that records its shape and offers point tests, bounds
        /// tests and gizmo drawing. Trigger compares its type with the selected one to decide when
        /// to rebuild.
        /// </summary>
        [Serializable]
        public abstract class TriggerVolume
        {
            public enum VolumeType
            {
                None = 0,
                Box = 1,
                Sphere = 2,
            }

            public TriggerVolume.VolumeType m_volumeType = TriggerVolume.VolumeType.None;

            public TriggerVolume(TriggerVolume.VolumeType type)
            {
                m_volumeType = type;
            }

            public abstract bool Intersect(Vector3 point);

            public abstract bool Intersect(Bounds bounds);

            public VolumeType volumeType
            {
                get { return m_volumeType; }
            }

            /// <summary>
            /// Trigger destroys this collider when it switches shape, and reads its dimensions when
            /// serializing.
            /// </summary>
            public abstract Collider GetCollider();

            public virtual void DrawGizmos(Transform transform)
            {
                return;
            }
        }

        [Serializable]
        public class TriggerBox : TriggerVolume
        {
            BoxCollider m_collider = null;

            /// <summary>
            /// Collider.bounds is the world-space box Unity keeps for the collider, so it follows
            /// the object's position, rotation and scale.
            /// </summary>
            public Bounds bounds
            {
                get
                {
                    return m_collider.bounds;
                }
            }

            public TriggerBox(BoxCollider collider)
                : base(TriggerVolume.VolumeType.Box)
            {
                m_collider = collider;
            }

            public override Collider GetCollider()
            {
                return m_collider;
            }

            /// <summary>
            /// Inclusive test against the world bounds: with min (0,0,0) and max (2,2,2), the point
            /// (2,1,1) is inside and (2.1,1,1) is outside.
            /// </summary>
            public override bool Intersect(Vector3 point)
            {
                Bounds bounds = this.bounds;
                if (point.x < bounds.min.x)
                {
                    return false;
                }
                if (point.y < bounds.min.y)
                {
                    return false;
                }
                if (point.z < bounds.min.z)
                {
                    return false;
                }
                if (point.x > bounds.max.x)
                {
                    return false;
                }
                if (point.y > bounds.max.y)
                {
                    return false;
                }
                if (point.z > bounds.max.z)
                {
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Axis-aligned overlap test between two world-space boxes.
            /// </summary>
            public override bool Intersect(Bounds bounds)
            {
                return this.bounds.Intersects(bounds);
            }

            /// <summary>
            /// Only the center is moved to world space; the size is drawn as stored, without
            /// rotation or scale.
            /// </summary>
            public override void DrawGizmos(Transform transform)
            {
                if (m_collider != null)
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawWireCube(transform.TransformPoint(m_collider.center), m_collider.size);
                }
            }
        }

        [Serializable]
        public class TriggerSphere : TriggerVolume
        {
            /// <summary>
            /// The center is in the collider's local space. The radius is the stored value, not
            /// multiplied by the transform's scale, and both intersection tests use it that way.
            /// </summary>
            public Vector3 center { get { return m_collider.center; } }

            public float radius { get { return m_collider.radius; } }

            SphereCollider m_collider = null;

            public TriggerSphere(SphereCollider collider)
                : base(TriggerVolume.VolumeType.Sphere)
            {
                m_collider = collider;
            }

            public override Collider GetCollider()
            {
                return m_collider;
            }

            public override bool Intersect(Vector3 point)
            {
                // Compares the point with the collider's center converted to world space.
                Vector3 worldCenter = m_collider.transform.TransformPoint(this.center);
                float sqrLength = (point - worldCenter).sqrMagnitude;
                // Comparing squared lengths avoids a square root: a radius of 2 admits points
                // whose squared distance is at most 4.
                return (sqrLength <= (radius * radius));
            }

            /// <summary>
            /// Approximate test: the unit direction between the centers is scaled so its largest
            /// absolute component is 1 and multiplied by the box extents, and the result is used as
            /// the box's reach. Coinciding centers count as overlapping.
            /// </summary>
            public override bool Intersect(Bounds bounds)
            {
                Vector3 centerOffset = m_collider.transform.TransformPoint(center) - bounds.center;
                float k = centerOffset.magnitude;
                if (k == 0f)
                {
                    return true;
                }
                centerOffset.Normalize();
                Vector3 absOffset = new Vector3(Math.Abs(centerOffset.x), Math.Abs(centerOffset.y), Math.Abs(centerOffset.z));
                if (absOffset.x >= absOffset.y && absOffset.x >= absOffset.z)
                {
                    centerOffset /= absOffset.x;
                }
                else if (absOffset.y >= absOffset.x && absOffset.y >= absOffset.z)
                {
                    centerOffset /= absOffset.y;
                }
                else
                {
                    centerOffset /= absOffset.z;
                }
                Vector3 extents = bounds.extents;
                centerOffset.x *= extents.x;
                centerOffset.y *= extents.y;
                centerOffset.z *= extents.z;
                // Example: a world center offset of (3,3,0) from bounds with extents (2,2,2) gives
                // k ≈ 4.24. The unit direction (0.71,0.71,0) scales to (1,1,0) and then to
                // (2,2,0), whose length is ≈ 2.83, so with radius 1 the test is 4.24 <= 3.83,
                // which is false.
                return (k <= (radius + centerOffset.magnitude));
            }

            /// <summary>
            /// As with the box gizmo, only the center is transformed; the radius is drawn as
            /// stored.
            /// </summary>
            public override void DrawGizmos(Transform transform)
            {
                if (m_collider != null)
                {
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawWireSphere(transform.TransformPoint(m_collider.center), m_collider.radius);
                }
            }
        }
    }
}
