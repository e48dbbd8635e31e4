using UnityEngine;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        /// <summary>
        /// Marks where the game camera is bounded; the SceneEditor window's CameraBounder button places it.
        /// </summary>
        [ExecuteInEditMode]
        public class CameraBounder : SceneObject
        {
        }
    }
}
