/*
 * Describes one scene light: its type, color, position, orientation, cone angles, falloff modes,
 * shadow flag, projection sizes and an optional texture, plus a local transform used for
 * world-space placement. Each constructed node is kept in a static list keyed by its id, and an id
 * already present keeps its earlier node. Orientation is held as angles in Direction, with X read
 * as pitch and Y as yaw, and vDirection converts between those angles and a direction vector.
 * UpdateEvent hands the node to the OnLightChanged handler with no tree node attached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using System.Collections;

namespace TOOL {
    /// <summary>
    /// Event data for a light change; the tree node field is null when the arguments come from
    /// UpdateEvent.
    /// </summary>
    public class LightInfoEventArgs : EventArgs {
        public XmlLightNode LightNode; //Node with changed values
        public TreeNode LNode;

        public LightInfoEventArgs( TreeNode node, XmlLightNode lightNode ) {
            LightNode = lightNode;
            LNode = node;
        }
    }
    public class XmlLightNode : IRefCounted {
        /// <summary>
        /// Shared by all lights and created by the first constructor call. Renaming a light through
        /// lightId later does not move its key.
        /// </summary>
        public static SortedList LightList = null;
        #region "Member Variables"
        private string                LightId;
        private Color                 LightColor;
        private XmlLightType          Type;
        private Vector3               Direction;
        private Vector3               Position;
        private float                 Range = 25.0f;
        /// <summary>
        /// Cone angles start at pi/4 and pi/3 radians, so by default the outer cone is wider than
        /// the inner one.
        /// </summary>
        private float                 InnerConeAngle = (float)(System.Math.PI/4.0f);
        private float                 OuterConeAngle = (float)(System.Math.PI/3.0f);
        private XmlFalloffType        Falloff = XmlFalloffType.None;
        private XmlFalloffType        SpotlightFalloff = XmlFalloffType.None;
        private bool                  Shadowcaster = false;
        private XmlTextureNode        TextureNode;
        private XmlProjectionType     Projection = XmlProjectionType.Perspective;
        private float                 Height=0.0f;
        private float                 Width=0.0f;
        private float                 HFOV = 45.0f;
        private float                 VFOV = 45.0f;
        private Matrix                LocalTransform;
        #endregion // Member Variables        

        #region "Compiler Generated Template"
        public delegate void LightChangedHandler( object lightNode, LightInfoEventArgs lightInfo );
        public LightChangedHandler   OnLightChanged;                
        #endregion

        public XmlLightNode( string lightId ) {
            LightId = lightId;
            RefCount = 1;
            if ( LightList == null )
                LightList = new SortedList();
            // A null id throws from SortedList here. With a duplicate id, the earlier node stays
            // listed while this one is still constructed but not listed.
            if ( !LightList.Contains( lightId ) )
                LightList.Add( lightId, this );
            // Goes through the textureNode property; the light has no texture until one is
            // assigned.
            textureNode = null;
            LocalTransform = Matrix.Identity;
        }

        #region "SetFunctionColl"

        /// <summary>
        /// Marks the light as directional and stores the given vector and color as they are.
        /// Position, range, cone and falloff settings keep their current values.
        /// </summary>
        public void SetDirectionalLight(Vector3 direction, Color lightColor) {
            this.Type = XmlLightType.Directional;
            this.Direction = direction;
            this.LightColor = lightColor;
        }

        public void SetLocalTransform( Matrix localTransform ) {
            this.LocalTransform = localTransform;
        }
        #endregion //SetFunctions
        public void UpdateEvent() {
            // No tree node is known here, so handlers receive null in LNode.
            LightInfoEventArgs newLight = new LightInfoEventArgs( null, this );
            if ( OnLightChanged != null )
                OnLightChanged( this, newLight );
        }

        #region "Properties"
        public Color lightColor { 
            get { return LightColor; } 
            set { LightColor = value; }
        }
        public XmlLightType type { 
            get { return Type; } 
            set { Type = value; }
        }
        public Vector3 direction { 
            get { return Direction; } 
            set { Direction = value; }
        }
        /// <summary>
        /// Builds a unit direction by rotating +Y. The pitch, Direction.X, turns it toward +Z about
        /// the X axis, then the yaw, Direction.Y, turns it toward -X about the Z axis, with both
        /// angles in radians; Direction.Z is ignored. The default zero Direction gives (0,1,0), and
        /// Direction (pi/2,0,0) gives (0,0,1).
        /// </summary>
        public Vector3 vDirection {
            get {
                Vector3 newVector = new Vector3(0.0f, 1.0f, 0.0f);
                Matrix yaw = Matrix.RotationZ( Direction.Y );
                Matrix pitch = Matrix.RotationX( Direction.X );
                // Pitch is applied first, then yaw, so the setter reads the yaw from x and y.
                Matrix yawpitch = pitch * yaw;
                newVector.TransformCoordinate(yawpitch);
                return newVector;
            }
            // Turns a vector back into yaw and pitch angles. Roll is always 0. Atan2 keeps the sign
            // of each angle and needs no unit-length input.
            set {
                //assence of a roll, with x=0 and z=0 (yaw is measured from +Y, as the getter turns it)
                Vector3 testVector = new Vector3(0.0f, 1.0f, 0.0f);
                Vector3 inVector = value;
                inVector.Z = 0; //this constrains rotation around z axis (roll)

                // Yaw turns +Y towards -X. For example, input (-1,0,0) gives a yaw of pi/2.
                float cosine = Vector3.Dot(testVector, inVector);
                // Because Z was zeroed, this is the angle of the input's XY projection. A vector
                // along Z alone, such as (0,0,1), gives Atan2(0,0) = 0.
                Direction.Y = (float)System.Math.Atan2(-inVector.X, cosine);
                // Rotating by the negative yaw undoes the getter's yaw step and leaves a vector in
                // the YZ plane, from which the pitch is read. The full input value is used here,
                // not the Z-zeroed copy, because the pitch lies in Z.
                Matrix yaw   = Matrix.RotationZ( -Direction.Y );
                Vector3 xz = Vector3.TransformCoordinate( value, yaw );
                xz.X = 0.0f;

                testVector = new Vector3(0.0f, 1.0f, 0.0f);
                cosine = Vector3.Dot(testVector, xz);
                // Pitch is the angle from +Y toward +Z. For input (0,0,1), yaw is 0 and this gives
                // pi/2, which the getter turns back into (0,0,1).
                Direction.X = (float)System.Math.Atan2(xz.Z, cosine);
                Direction.Z = 0.0f;
            }
        }

        public Vector3 position { 
            get { return Position; } 
            set { Position = value; }
        }
        public Vector3 worldPosition {
            // The stored position is copied, since Vector3 is a struct, and moved through
            // LocalTransform including its translation, so the field itself stays in local space.
            get { Vector3 rtnVal = Position; rtnVal.TransformCoordinate( LocalTransform ); return rtnVal; }
        }
        public float range { 
            get { return Range; } 
            set { Range = value; }
        }
        public float innerConeAngle { 
            get { return InnerConeAngle; } 
            set { InnerConeAngle = value; }
        }
        public float outerConeAngle { 
            get { return OuterConeAngle; } 
            set { OuterConeAngle = value; }
        }
        public XmlFalloffType falloff { 
            get { return Falloff; } 
            set { Falloff = value; }
        }
        public XmlFalloffType spotlightFalloff { 
            get { return SpotlightFalloff; } 
            set { SpotlightFalloff = value; }
        }
        public bool shadowcaster { 
            get { return Shadowcaster; } 
            set { Shadowcaster = value; }
        }
        public string lightId { 
            get { return LightId; } 
            // Only the stored id changes; LightList keeps the node under the id it was built with.
            set { LightId = value; }
        }
        public XmlProjectionType projection { 
            get { return Projection; } 
            set { Projection = value; }
        }
        public float height { 
            get { return Height; } 
            set { Height = value; }
        }
        public float width { 
            get { return Width; } 
            set { Width = value; }
        }
        public float horizFOV { 
            get { return HFOV; } 
            set { HFOV = value; }
        }
        public float verticalFOV { 
            get { return VFOV; } 
            set { VFOV = value; }
        }
        public XmlTextureNode textureNode { 
            get { return this.TextureNode; } 
            // The setter stores the reference without loading or disposing any texture.
            set { this.TextureNode = value; }
        }
        #endregion // Properties
    }
}
