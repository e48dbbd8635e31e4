using System;
using System.IO;
using System.Security;
using UnityEngine;
using Telnefen.Cfg.Data;

namespace SceneEditor.Proxy.Editor.Utils
{
    /// <summary>
    /// Reads the trigger message lists of the server and the client from their definition files
    /// (TriggerMessage/*.xml, copied beside the program that loads the editor).
    /// </summary>
    public class TriggerMessageGen
    {
        static readonly string cfgPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TriggerMessage");
        public static string serverFilePathName = Path.Combine(cfgPath, "TriggerMessage_Server.xml");
        public static string clientFilePathName = Path.Combine(cfgPath, "TriggerMessage_Client.xml");

        /// <summary>
        /// File form: &lt;TriggerMessages ForServer="true"&gt; with one &lt;Message Name Format
        /// Desc/&gt; per message, in list order. A missing file gives an empty list, never null.
        /// </summary>
        public static TriggerMessageList LoadFromFile(string path)
        {
            TriggerMessageList list = new TriggerMessageList();
            if (!File.Exists(path))
            {
                Debug.LogError("Trigger message file not found: " + path);
                return list;
            }
            SecurityParser sp = new SecurityParser();
            sp.LoadXml(File.ReadAllText(path));
            SecurityElement root = sp.ToXml();
            list.m_forServer = root.Attribute("ForServer") == "true";
            if (root.Children == null)
            {
                return list;
            }
            foreach (SecurityElement e in root.Children)
            {
                TriggerMessageDef def = new TriggerMessageDef();
                def.Name = e.Attribute("Name");
                def.Format = e.Attribute("Format") ?? string.Empty;
                def.Description = e.Attribute("Desc") ?? string.Empty;
                TriggerMessageId id;
                def.ID = Enum.TryParse(def.Name, out id) ? id : TriggerMessageId.UnDefine;
                list.m_messageDefine[def.Name] = def;
                list.m_messageIdDefine.Add(def);
            }
            return list;
        }
    }
}
