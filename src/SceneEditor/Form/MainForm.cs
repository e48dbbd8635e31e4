/*
 * An editor window that acts as the control panel for the scene editor singleton. Each OnGUI pass
 * rebuilds the file list if asked, shows the active scene, the map-file suffix choice and the map
 * info path, and draws buttons for load, export, commit and object creation. The window keeps no
 * state of its own: it reads and sets fields on SceneEditorSystem.instance and calls its methods.
 * Each Create helper asks the system for a GameObject that carries the given component and selects
 * it, so the inspector shows the new object at once.
 */
using UnityEngine;
using UnityEditor;
using SceneEditor.Define;
using SceneEditor.Proxy.Editor;
using Telnefen.SceneEditor.Logic;

namespace SceneEditor.Form
{
    [ExecuteInEditMode]
    public class MainForm : EditorWindow
    {
        void OnGUI()
        {
            // The flag is cleared after the rebuild, so one request triggers one rebuild rather
            // than one on every repaint.
            if (SceneEditorSystem.instance.m_reflushFileList)
            {
                SceneEditorSystem.instance.ReflushFileList();
                SceneEditorSystem.instance.m_reflushFileList = false;
            }

			// Server mode is set on every repaint, before anything below reads the flag.
			SceneEditorSystem.instance.m_forServer = true;

            EditorGUILayout.BeginVertical();


            EditorGUILayout.BeginHorizontal();

            string currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            EditorGUILayout.LabelField(currentScene);

            // The suffix popup appears only when there is more than one suffix to choose from;
            // with one or none, m_suffixIndex keeps its current value.
            if (SceneEditorSystem.instance.m_suffixList.Count > 1)
            {
                SceneEditorSystem.instance.m_suffixIndex = EditorGUILayout.Popup(SceneEditorSystem.instance.m_suffixIndex, SceneEditorSystem.instance.m_suffixList.ToArray(), GUILayout.Width(80f));
            }

            if (GUILayout.Button("Reflush", GUILayout.Width(80f)))
            {
                SceneEditorSystem.instance.ReflushFileList();
            }
            EditorGUILayout.EndHorizontal();

            string mapInfoFile = SceneEditorSystem.instance.GetCurrentMapInfoFilePath();

            // The map info row is drawn only when the system reports a path for the current map;
            // this row also holds the new-suffix field and the Browse button.
            if (!string.IsNullOrEmpty(mapInfoFile))
            {
                EditorGUILayout.BeginHorizontal();
                string strcontext = string.Format("Current map info: {0}", mapInfoFile);
                EditorGUILayout.LabelField(strcontext);
                // Whatever is typed is stored straight into the system on each pass; the field is
                // 40 pixels wide.
                SceneEditorSystem.instance.m_newSuffix = EditorGUILayout.TextField(SceneEditorSystem.instance.m_newSuffix, GUILayout.Width(40f));

                if (GUILayout.Button("Browse...", GUILayout.Width(80f)))
                {
                    SceneEditorSystem.instance.BrowseFolder(Defines.OutputClientPathName);
                }
                EditorGUILayout.EndHorizontal();
            }

            bool forServerOld = SceneEditorSystem.instance.m_forServer;
			SceneEditorSystem.instance.m_forServer = true;          
            // When the flag changes, the server root and the client root are switched to opposite
            // active states, and the system is told that the edit target changed.
            if (forServerOld != SceneEditorSystem.instance.m_forServer)
            {
                SceneEditorSystem.instance.ServerRoot.SetActive(SceneEditorSystem.instance.m_forServer);
                SceneEditorSystem.instance.Root.SetActive(!SceneEditorSystem.instance.m_forServer);

                SceneEditorSystem.instance.EditTargetChanged();
            }

            EditorGUILayout.BeginHorizontal();
            if (GUILayout.Button("Load"))
            {
                SceneEditorSystem.instance.LoadScene();
            }

            if (GUILayout.Button("Export"))
            {
                SceneEditorSystem.instance.ExportScene();
            }
            
            if (GUILayout.Button("ExportAll"))
            {
                // Choosing No returns from OnGUI at once, so the rest of the window is not drawn
                // on that pass.
                if (!UnityEditor.EditorUtility.DisplayDialog("SceneEditor", "Export all scenes will spend a period of time, continue?", "Yes", "No"))
                {
                    return;
                }
                SceneEditorSystem.instance.ExportAllScenes();
            }

            if (GUILayout.Button("Commit"))
            {
                SceneEditorSystem.instance.CommitAllToSvn();
            }

            EditorGUILayout.EndHorizontal();

            // Two button columns side by side: triggers, collection, usable object and spawn point
            // on the left; waypoint, monster, NPC, sound, camera bounder and dynamic blocker on
            // the right.
            GUILayout.BeginHorizontal();
            {
                GUILayout.BeginVertical();
                if (GUILayout.Button("BoxTrigger"))
                {
                    CreateBoxTrigger();
                }
                if (GUILayout.Button("SphereTrigger"))
                {
                    CreateSphereTrigger();
                }
                if (GUILayout.Button("ContinuousTrigger"))
                {
                    CreateContinuousTrigger();
                }
                if (GUILayout.Button("CollectionStub"))
                {
                    CreateCollection();
                }
                if (GUILayout.Button("UseableObjStub"))
                {
                    CreateUseableObj();
                }
                if (GUILayout.Button("SpawnPoint"))
                {
                    CreateSpawnPoint();
                }
                GUILayout.EndVertical();

                GUILayout.BeginVertical();
                if (GUILayout.Button("WayPoint"))
                {
                    CreateWayPoint();
                }
                if (GUILayout.Button("MonsterStub"))
                {
                    CreateMonsterStub();
                }
                if (GUILayout.Button("NpcStub"))
                {
                    CreateNpcStub();
                }
                if (GUILayout.Button("SoundStub"))
                {
                    CreateSoundStub();
                }
                if (GUILayout.Button("CameraBounder"))
                {
                    CreateCameraBounder();
                }
                if (GUILayout.Button("DynamicBlocker"))
                {
                    CreateDynamicBlocker();
                }
                GUILayout.EndVertical();
            }
            GUILayout.EndHorizontal();

            EditorGUILayout.EndVertical();
        }

        /// <summary>
        /// Creates and selects a trigger, then sets its volume to Box; the null check skips that
        /// step if the created object carries no Trigger component.
        /// </summary>
        private static void CreateBoxTrigger()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<Trigger>();
            Trigger trigger = Selection.activeGameObject.GetComponent<Trigger>();
            if (trigger != null)
            {
                trigger.m_volumeType = TriggerVolume.VolumeType.Box;
            }
        }

        /// <summary>
        /// Same as the box trigger, but the volume type is set to Sphere.
        /// </summary>
        private static void CreateSphereTrigger()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<Trigger>();
            Trigger trigger = Selection.activeGameObject.GetComponent<Trigger>();
            if (trigger != null)
            {
                trigger.m_volumeType = TriggerVolume.VolumeType.Sphere;
            }
        }

        /// <summary>
        /// Builds the same Box-volume trigger as CreateBoxTrigger; nothing in this method sets it
        /// apart.
        /// </summary>
        private static void CreateContinuousTrigger()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<Trigger>();
            Trigger trigger = Selection.activeGameObject.GetComponent<Trigger>();
            if (trigger != null)
            {
                trigger.m_volumeType = TriggerVolume.VolumeType.Box;
            }
        }

        /// <summary>
        /// This helper and the ones after it only create the object and select it; they set no
        /// extra fields.
        /// </summary>
        private static void CreateSpawnPoint()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<SpawnPoint>();
        }

        private static void CreateWayPoint()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<WayPoint>();
        }

        private static void CreateMonsterStub()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<MonsterStub>();
        }

        private static void CreateNpcStub()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<NpcStub>();
        }

        private static void CreateSoundStub()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<SoundStub>();
        }

        private static void CreateCollection()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<CollectionStub>();
        }

        private static void CreateUseableObj()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<UseableObjStub>();
            UseableObjStub stub = Selection.activeGameObject.GetComponent<UseableObjStub>();
        }

        private static void CreateCameraBounder()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<CameraBounder>();
        }

        private static void CreateDynamicBlocker()
        {
            Selection.activeGameObject = SceneEditorSystem.instance.CreateGenericObject<DynamicBlocker>();
        }

        /// <summary>
        /// Closing the window passes the close on to the system's OnDestroy.
        /// </summary>
        void OnDestroy()
        {
            SceneEditorSystem.instance.OnDestroy();
        }
    }
}
