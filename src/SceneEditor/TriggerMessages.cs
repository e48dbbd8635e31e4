/*
 * A static registry of trigger message definitions, keyed by the name of each message id's enum
 * value and filled once by the static constructor. Each definition holds the id, that name, a
 * comma-separated list of argument type codes and a description. GetDef looks a definition up by
 * string or by enum and returns null when none is registered. TriggerMessageList only groups a
 * server flag, a name-keyed dictionary and a list of definitions.
 */
using UnityEngine;
using System.Collections.Generic;
using SceneEditor.Proxy.Editor.Utils;

namespace SceneEditor
{
    namespace Proxy
    {


        namespace Editor
        {
            public class TriggerMessageDef
            {
                /// <summary>
                /// Keys are def.Name, which the id constructor takes from the enum's ToString, so
                /// lookups by string and by enum reach the same entry.
                /// </summary>
                static private Dictionary<string, TriggerMessageDef> _msgDefines = new Dictionary<string, TriggerMessageDef>();

                public string Name = string.Empty;
                public string Format = string.Empty;
                public string Description = string.Empty;
                public TriggerMessageId ID = TriggerMessageId.UnDefine;

                /// <summary>
                /// Trigger消息相关的静态数据结构
                /// 消息名称（和TriggerMessageId列表中的名称相同）
                /// 消息类型，即所需要的参数类型
                /// 消息描述
                /// </summary>
                public TriggerMessageDef() { }

                /// <summary>
                /// Name is always taken from the id, so the two cannot disagree for definitions
                /// built this way.
                /// </summary>
                public TriggerMessageDef(TriggerMessageId _id, string _format, string _desc)
                {
                    ID = _id;
                    Name = _id.ToString();
                    Format = _format;
                    Description = _desc;
                }

                /// <summary>
                /// Runs once, before the type is first used, so the table is full before any GetDef
                /// call; if a name repeats, the first definition stays.
                /// </summary>
                static TriggerMessageDef()
                {
                    AddDef(new TriggerMessageDef(TriggerMessageId.UnDefine, "", "invalid trigger message id"));

                    //动作执行消息
                    AddDef(new TriggerMessageDef(TriggerMessageId.LaunchScript, "s,...", "Run a script from file"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.DeleteObject, "i", ""));
                    AddDef(new TriggerMessageDef(TriggerMessageId.RefleshObject, "", "Reflesh object's state"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.EnterScene, "", "Notify enter scene"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.ExitScene, "", "Notify exit scene"));

                    // The format lists one type code per argument, comma-separated: Teleport takes
                    // three, and an empty format means the message takes no arguments.
                    AddDef(new TriggerMessageDef(TriggerMessageId.Teleport, "i,f,f", "Teleport a person to a destination position"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.PickNPC, "i", "NPC picked"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.PickPlayer, "i", "Player picked"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.MissionStatusChanged, "", "Notify mission status changed"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.PlayAnimation, "s,s", "Play animation on GameObject with path and name"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.RequestRevive, "s", "Send RequestRevive to server"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.ShowObject, "s", "ShowObject在哪里定义"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.HideObject, "s", "HideObject"));
                    AddDef(new TriggerMessageDef(TriggerMessageId.SwitchLine, "i", ""));
                    AddDef(new TriggerMessageDef(TriggerMessageId.FlyTeleport, "i", ""));
                    AddDef(new TriggerMessageDef(TriggerMessageId.ChangeCamera, "s,s", "Change Camera"));
                }

                /// <summary>
                /// Returns null for unregistered names; the match is exact and case-sensitive, so
                /// the string must spell the enum name exactly.
                /// </summary>
                public static TriggerMessageDef GetDef(string id)
                {
                    TriggerMessageDef def = null;
                    _msgDefines.TryGetValue(id, out def);
                    return def;
                }

                /// <summary>
                /// The enum is turned into its name; an undefined numeric value turns into digits,
                /// matches no key and yields null.
                /// </summary>
                public static TriggerMessageDef GetDef(TriggerMessageId id)
                {
                    TriggerMessageDef def = null;
                    _msgDefines.TryGetValue(id.ToString(), out def);
                    return def;
                }

                private static bool IsDefined(string id)
                {
                    TriggerMessageDef def = null;
                    return _msgDefines.TryGetValue(id, out def);
                }

                /// <summary>
                /// On a duplicate name this returns false and keeps the existing entry, where
                /// Dictionary.Add on its own would throw.
                /// </summary>
                private static bool AddDef(TriggerMessageDef def)
                {
                    if (IsDefined(def.Name))
                    {
                        return false;
                    }

                    _msgDefines.Add(def.Name, def);
                    return true;
                }
            }
            /// <summary>
            /// Holds a server flag and two collections, one keyed by name and one in list order;
            /// this type has no logic of its own.
            /// </summary>
            public class TriggerMessageList
            {
                public bool m_forServer = false;
                public Dictionary<string, TriggerMessageDef> m_messageDefine = new Dictionary<string, TriggerMessageDef>();
                public List<TriggerMessageDef> m_messageIdDefine = new List<TriggerMessageDef>();
            }
        }
    }
}
