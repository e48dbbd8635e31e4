/*
 * Custom Unity inspector for Trigger components. It loads the server and client trigger message
 * lists from their config files into static caches and reloads them whenever an inspector is
 * enabled. Other editor code reads the client list and its names through msgList, msgNameList and
 * GetOptionIndex; the inspector itself draws only the default fields.
 */
using System;
using UnityEditor;
using UnityEngine;
using SceneEditor.Proxy;
using SceneEditor.Proxy.Editor.Utils;

namespace SceneEditor.Proxy.Editor
{
    [CustomEditor(typeof(Trigger))]
    public class TriggerEditor : UnityEditor.Editor
    {
        static TriggerMessageList m_messageListForServer = null;
        static string[] m_messageNameListForServer = null;
        static TriggerMessageList m_messageListForClient = null;
        static string[] m_messageNameListForClient = null;

        static TriggerEditor()
        {
            ReloadCfg();

        }

        /// <summary>
        /// Builds name arrays parallel to each m_messageIdDefine, so index i of a name array
        /// matches entry i of its list.
        /// </summary>
        public static void ReloadCfg()
        {
            m_messageListForServer = TriggerMessageGen.LoadFromFile(TriggerMessageGen.serverFilePathName);
            m_messageNameListForServer = new string[m_messageListForServer.m_messageIdDefine.Count];
            for (int i = 0; i < m_messageListForServer.m_messageIdDefine.Count; i++)
            {
                m_messageNameListForServer[i] = m_messageListForServer.m_messageIdDefine[i].Name;
            }

            m_messageListForClient = TriggerMessageGen.LoadFromFile(TriggerMessageGen.clientFilePathName);
            m_messageNameListForClient = new string[m_messageListForClient.m_messageIdDefine.Count];
            for (int i = 0; i < m_messageListForClient.m_messageIdDefine.Count; i++)
            {
                m_messageNameListForClient[i] = m_messageListForClient.m_messageIdDefine[i].Name;
            }
        }

        public static TriggerMessageList msgList
        {
            get { return m_messageListForClient; }
        }

        public static string[] msgNameList
        {
            get { return m_messageNameListForClient; }
        }

        /// <summary>
        /// Returns -1 when the name is absent, as Array.IndexOf does.
        /// </summary>
        public static int GetOptionIndex(string name)
        {
            return System.Array.IndexOf(msgNameList, name);
        }

        /// <summary>
        /// Rereading on each enable picks up edits to the config files without restarting the
        /// editor.
        /// </summary>
        void OnEnable()
        {
            ReloadCfg();
        }

        public override void OnInspectorGUI()
        {
            base.OnInspectorGUI();
        }
    }
}
