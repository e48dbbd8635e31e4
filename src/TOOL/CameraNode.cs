/*
 * Holds a camera's projection settings, view vectors and local transform, and keeps every
 * constructed camera in a static list keyed by its id. The constructor registers the node and sets
 * a perspective projection, an identity transform and a default view, while the field-of-view
 * angles and clip distances stay at zero until SetCameraParameters runs. The world* properties
 * pass the stored view vectors through the local transform, so they reflect a moved camera only
 * after SetLocalTransform has been called. UpdateEvent passes the node, wrapped in a
 * CameraInfoEventArgs, to whatever handler is attached to OnCameraChanged.
 */
using System;
using Microsoft.DirectX;
using System.Collections;


namespace TOOL {
    /// <summary>
    /// Event data carrying the camera node whose values changed; UpdateEvent builds a fresh one for
    /// each notification.
    /// </summary>
    public class CameraInfoEventArgs : EventArgs {
        public XmlCameraNode CameraNode; 
        public CameraInfoEventArgs( XmlCameraNode cameraNode ) {
            CameraNode = cameraNode;
        }
    }
    public class XmlCameraNode : IRefCounted {
        /// <summary>
        /// Shared by all cameras and created by the first constructor call. Keys are the ids given
        /// at construction, so renaming a camera later leaves it under its old key.
        /// </summary>
        public static SortedList CameraList = null;
        #region "Member Variables"
        private string                CameraId;
        private XmlProjectionType     Projection;
        private float                 HorizontalFOV;
        private float                 VerticalFOV;
        private float                 Width;
        private float                 Height;
        private float                 ZNear;
        private float                 ZFar;
        private Vector3               ViewFrom;
        private Vector3               ViewAt;
        private Vector3               ViewUp;
        private Matrix                LocalTransform;
        #endregion // Member Variables
        #region "Compiler Generated Template"
        public delegate void CameraChangedHandler( object cameraNode, CameraInfoEventArgs cameraInfo );
        public CameraChangedHandler   OnCameraChanged;                
        #endregion

        /// <summary>
        /// Registers the camera under its id, as XmlLightNode does; an id already listed keeps
        /// its earlier node.
        /// </summary>
        public XmlCameraNode( string cameraId ) {
            CameraId = cameraId;
            RefCount = 1;
            if ( CameraList == null )
                CameraList = new SortedList();
            // SortedList throws on a null key, so a null id fails here before the node is fully
            // set up.
            if ( !CameraList.Contains( cameraId ) )
                CameraList.Add( cameraId, this );
            Projection = XmlProjectionType.Perspective;
            LocalTransform = Matrix.Identity;
            // The orthographic size starts at 1, the camera panel's smallest width and height.
            Width = Height = 1.0f;
            // The default view, as View > Zoom > Zoom Default sets it: eye at the origin looking along +Z, up along -Y.
            SetCameraDirection( new Vector3( 0.0f, 0.0f, 0.0f ), new Vector3( 0.0f, 0.0f, 1.0f ), new Vector3( 0.0f, -1.0f, 0.0f ) );
        }

        #region "SetFunctionColl"
        public void SetCameraParameters( float fov, float aspect, float znear, float zfar ) {
            // Stores fov as the vertical angle and fov times aspect as the horizontal one. For
            // example, fov 0.8 and aspect 1.5 give a horizontal value of 1.2, and aspectRatio
            // later divides these back to 1.5.
            HorizontalFOV = fov*aspect;
            VerticalFOV = fov;
            ZNear = znear;
            ZFar = zfar;
        }
        public void SetCameraDirection(Vector3 from, Vector3 at, Vector3 up) {
            ViewFrom = from;
            ViewAt = at;
            ViewUp = up;
        }
        public void SetLocalTransform( Matrix xform ) {
            LocalTransform = xform;
        }
        #endregion //SetFunctions

        public void UpdateEvent() {
            CameraInfoEventArgs newCamera = new CameraInfoEventArgs( this );
            // OnCameraChanged is a public delegate field, so callers assign or combine handlers on
            // it directly. With no handler attached, nothing is raised.
            if ( OnCameraChanged != null )
                OnCameraChanged( this, newCamera );
        }

        #region "Properties"
        public string cameraId { 
            get { return CameraId; } 
            // Only the stored id changes; the CameraList entry stays under the id the node was
            // built with.
            set { CameraId = value; }
        }
        public XmlProjectionType projection { 
            get { return Projection; } 
            set { Projection = value; }
        }
        public float horizFOV { 
            get { return HorizontalFOV; } 
            set { HorizontalFOV = value; }
        }
        public float verticalFOV { 
            get { return VerticalFOV; } 
            set { VerticalFOV = value; }
        }
        public float width { 
            get { return Width; } 
            set { Width = value; }
        }
        public float height { 
            get { return Height; } 
            set { Height = value; }
        }
        public float fieldOfView { 
            // Returns the horizontal angle, which SetCameraParameters derives as fov times aspect,
            // and not the fov that was passed in.
            get { return HorizontalFOV; }
        }

        /// <summary>
        /// Until SetCameraParameters runs, both angles are zero, so this division gives NaN. A zero
        /// vertical angle with a nonzero horizontal one gives infinity.
        /// </summary>
        public float aspectRatio { get { return HorizontalFOV / VerticalFOV; } }

        public float zNear { 
            get { return ZNear; } 
            set { ZNear = value; }
        }
        public float zFar { 
            get { return ZFar; } 
            set { ZFar = value; }
        }
        /// <summary>
        /// The raw view vectors in local space, before LocalTransform is applied; the world*
        /// properties below give the transformed values.
        /// </summary>
        public Vector3 vFrom {
            get { return ViewFrom; }            
        }
        public Vector3 vAt {
            get { return ViewAt; }            
        }
        public Vector3 vUp {
            get { return ViewUp; }            
        }
        public Vector3 worldViewFrom {
            // Vector3 is a struct, so only the local copy is transformed and the stored vector
            // stays in local space. TransformCoordinate applies the translation as well as the
            // rotation.
            get { Vector3 rtnVal = ViewFrom; rtnVal.TransformCoordinate( LocalTransform ); return rtnVal; }
        }
        public Vector3 worldViewAt {
            get { Vector3 rtnVal = ViewAt; rtnVal.TransformCoordinate( LocalTransform ); return rtnVal; }
        }
        public Vector3 worldViewUp {
            // TransformNormal ignores the translation, so moving the camera leaves its up
            // direction unchanged, while a rotation in the transform still turns it.
            get { Vector3 rtnVal = ViewUp; rtnVal.TransformNormal( LocalTransform ); return rtnVal; }
        }
        #endregion // Properties
    }
}
