/*
 * An inspector for CollectionStub objects that lets the user choose a collection entry, either by
 * typing its ID or by clicking one of a list of buttons. The entries come from a shared table that
 * maps an ID to a string. OnEnable takes the static table from CollectionStub and finds the
 * serialized debug-draw property, OnInspectorGUI draws the controls and writes the chosen entry
 * into the stub, and OnDisable clears both. Each table value is split on '_': the text before the
 * first underscore becomes the stub's name and the text after it is parsed as its model id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEditor;
using System;

namespace SceneEditor
{
    namespace Proxy
    {
        namespace Editor
        {
            [CustomEditor(typeof(Editor.CollectionStub))]
            [CanEditMultipleObjects]
            internal class CollectionStubEditor : UnityEditor.Editor
            {
                SerializedProperty m_debugShow = null;
                SerializedObject m_stub = null;
                static Vector2 m_buttonListScrollPos = new Vector2(0, 0);
                /// <summary>
                /// Static, so every open inspector of this type shares one table; OnDisable sets it
                /// to null, and OnInspectorGUI draws nothing while it stays null.
                /// </summary>
                static Dictionary<int, string> m_info = null;

                void OnDisable()
                {
                    m_debugShow = null;
                    m_info = null;
                }

                void OnEnable()
                {
                    m_info = Editor.CollectionStub.collectionInfos;
                    m_stub = new SerializedObject(target);
                    m_debugShow = m_stub.FindProperty("m_debugDraw");
                }

                public override void OnInspectorGUI()
                {         
                    Editor.CollectionStub stub = target as Editor.CollectionStub;
                    if (stub == null || m_info == null)
                        return;
                    // Update pulls in the current serialized values before the field is drawn, and
                    // ApplyModifiedProperties writes any edit back; this wraps only the primary
                    // target, so the debug toggle affects that object alone.
                    m_stub.Update();
                    EditorGUILayout.PropertyField(m_debugShow);
                    m_stub.ApplyModifiedProperties();

                    int id = EditorGUILayout.IntField("ID", stub.m_id);
                    // The name field is display only, because its return value is dropped.
                    if (stub.m_id > 0)
                    {
                        EditorGUILayout.TextField("Name", stub.name);
                    }
                    // A typed ID is applied only if the table contains it; otherwise stub.m_id
                    // keeps its old value and the field shows that value again on the next
                    // repaint. Example: an entry "Herb_1203" sets m_name to "Herb" and modelId to
                    // 1203.
                    if (id != stub.m_id)
                    {
                        string res;
                        if (m_info.TryGetValue(id, out res))
                        {
                            stub.m_id = id;
                            stub.modelId = int.Parse(res.Split('_')[1]);
                            stub.m_name = res.Split('_')[0];
                            stub.LoadModel();
                        }
                    }

                    m_buttonListScrollPos = EditorGUILayout.BeginScrollView(m_buttonListScrollPos);
                    foreach(KeyValuePair<int, string> pair in m_info)
                    {
                        if (GUILayout.Button(string.Format("{0} : {1}", pair.Key, pair.Value.Split('_')[0])))
                        {
                            // A button click, unlike the typed ID, writes the entry into every
                            // selected stub and reloads each model.
                            for (int i = 0; i < targets.Length; ++i)
                            {
                                Editor.CollectionStub targetStub = targets[i] as Editor.CollectionStub;
                                targetStub.m_id = pair.Key;
                                targetStub.modelId = int.Parse(pair.Value.Split('_')[1]);
                                targetStub.m_name = pair.Value.Split('_')[0];
                                targetStub.LoadModel();
                            }
                        }
                    }
                    EditorGUILayout.EndScrollView();
                    // Runs on every inspector repaint, so the primary stub is re-snapped to the
                    // terrain even when nothing changed.
                    stub.AdjustPosOnTerrain(stub);
                }
            }
        }

    }
}
