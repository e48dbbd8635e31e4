using System;
using System.Windows.Forms;
using Microsoft.DirectX;

namespace TOOL
{
	/// <summary>
	/// The root of a game instance.
	/// </summary>
	public class Scene
	{
		#region Members

		/// Updates the scene based on our 2d position.
		public static bool SelectThisFrame = false;

        /// <summary>
        /// World * View matrix.
        /// </summary>
        public static Matrix matWorldView;

		/// <summary>
		/// World * View * Projection matrix.
		/// </summary>
		public static Matrix matWorldViewProj;
        public static Matrix matInverseWVP;

		public static Vector3 SelectMousePos;

		private TreeView SceneGraph = null;
		private TreeNode SceneGraphNode = null;

		#endregion

		#region Methods
	
		/// <summary>
		/// Constructor
		/// </summary>
		public Scene(TreeView sceneGraph)
		{
			// Save off the editor handle so that we know where
			// to add new TOOLFrames and GEMLights too.
			SceneGraph = sceneGraph;
			// Assumes the tree already has at least one root node; it receives a fresh frame as
			// its tag.
			SceneGraphNode = sceneGraph.Nodes[0];
            
			TOOLFrame frame = new TOOLFrame();
			SceneGraphNode.Tag = frame;
		}

		/// <summary>
		/// Clean up Scene
		/// </summary>
		public void Reset()
		{
			SceneGraph = null;
		}

		public static void SetSelectPosition(Vector3 MousePos)
		{
			SelectThisFrame = true;
			SelectMousePos = MousePos;
			// Picking compares only screen X and Y, so depth is zeroed.
			SelectMousePos.Z = 0;
		}
        /// <summary>
        /// This is called when we're gonna add an object to our scene graph
        /// </summary>
        /// <param name="meshPath">The path of the mesh that we want to load in.</param>
        public void AddObject(string meshPath, TreeNode selectedNode)
		{
			TreeNode node = new TreeNode();
			TreeNode parent = selectedNode.Parent;
			if (parent == null)
				parent = selectedNode;

            // Walks up to the root node, which is passed to the new frame regardless of how deep
            // selectedNode is.
            while (parent.Parent != null)
                parent = parent.Parent;
            
            new TOOLFrame(node, meshPath, parent);
            node.ImageIndex = 35;
            node.SelectedImageIndex = 35;
            node.Checked = true;

            selectedNode.Nodes.Add(node);
            node.EnsureVisible();

            return;
        }

        public void AddNode(TreeNode selectedNode)
		{
			// Set the node for rendering purposes so that we will know
			// where to attach models to the SceneGraph.
			SceneGraphNode = selectedNode;
		}

		/// <summary>
		/// Rescales the vector's X, Z and Y components by the lengths of the matrix's first, second
		/// and third columns, only when the vector is not already unit length within 0.001.
		/// </summary>
		private void RemoveScale(Matrix mat, ref Vector3 vec)
		{
			float d = vec.Length();
			if (d < 0.999f || d > 1.001f)
			{
				Vector3 v = new Vector3(mat.M11, mat.M21, mat.M31);
                float v2 = v.Length();
                vec.X = vec.X * v2;
				
				// The second column's length scales Z and the third's scales Y, so the
				// column-to-axis pairing is not in order.
				v = new Vector3(mat.M12, mat.M22, mat.M32);
				v2 = v.Length();
				vec.Z = vec.Z * v2;
				
				v = new Vector3(mat.M13, mat.M23, mat.M33);
				v2 = v.Length();
				vec.Y = vec.Y * v2;
			}
		}

		public void SetWVP()
		{
			matWorldView = DXWindow.d3dDevice.Transform.World * DXWindow.d3dDevice.Transform.View;
			matWorldViewProj = matWorldView * DXWindow.d3dDevice.Transform.Projection;

			// Copied before inverting because Invert works in place and matWorldViewProj must stay
			// uninverted for the shader constant below.
			matInverseWVP = matWorldViewProj;
            matInverseWVP.Invert();
            DXWindow.d3dDevice.SetVertexShaderConstant(0, matWorldViewProj);
		}

		public void SetConstants(XmlMaterialNode xmlMaterial)
		{
			SetWVP();
			
			// set constants
			if (DXWindow.currentRenderMode == DXWindow.RenderMode.FixedFunctionPipeline)
			{
				// The inverse world matrix carries world-space camera and light values into the
				// model space of the object being drawn.
				Matrix wi = DXWindow.d3dDevice.Transform.World;
				wi.Invert();

				// FFP eye direction in model space
				Vector4 vd = new Vector4(DXWindow.ffpCameraDirection.X, DXWindow.ffpCameraDirection.Y, DXWindow.ffpCameraDirection.Z, 0f);
				vd.Transform(wi);
				vd.Normalize();
				DXWindow.d3dDevice.SetPixelShaderConstant(1, vd);
				
				// FFP eye position in model space
				Vector4 vp = new Vector4(DXWindow.ffpCameraPosition.X, DXWindow.ffpCameraPosition.Y, DXWindow.ffpCameraPosition.Z, 1f);
				vp.Transform(wi);
				DXWindow.d3dDevice.SetPixelShaderConstant(2, vp);

				if (DXWindow.ffpDirLightActive)
				{
					// FFP directional light
					Vector4 dir = new Vector4();
					dir.X = DXWindow.ffpDirLightDirection.X;
					dir.Y = DXWindow.ffpDirLightDirection.Y;
					dir.Z = DXWindow.ffpDirLightDirection.Z;
					// W = 0 leaves out the translation of the inverse world matrix, so only the
					// rotation and scale are applied to the direction.
					dir.W = 0f;
					dir.Transform(wi);
					DXWindow.d3dDevice.SetPixelShaderConstant(3, dir);
				}
				if (DXWindow.ffpPointLightActive)
				{
					// FFP point light
					Vector4 pos = new Vector4();
					pos.X = DXWindow.ffpPointLightPosition.X;
					pos.Y = DXWindow.ffpPointLightPosition.Y;
					pos.Z = DXWindow.ffpPointLightPosition.Z;
					pos.W = 1f;
					pos.Transform(wi);
					// After the transform, W is reused to hold the reciprocal of the range; a
					// range of zero gives infinity here.
					pos.W = 1f / DXWindow.ffpPointLightRange;
					DXWindow.d3dDevice.SetPixelShaderConstant(5, pos);
				}
				if (DXWindow.ffpSpotLightActive)
				{
					// FFP spot light
					Vector4 pos = new Vector4();
					Vector4 dir = new Vector4();
					pos.X = DXWindow.ffpSpotLightPosition.X;
					pos.Y = DXWindow.ffpSpotLightPosition.Y;
					pos.Z = DXWindow.ffpSpotLightPosition.Z;
					pos.W = 1f;
					dir.X = DXWindow.ffpSpotLightDirection.X;
					dir.Y = DXWindow.ffpSpotLightDirection.Y;
					dir.Z = DXWindow.ffpSpotLightDirection.Z;
					dir.W = 0f;
					pos.Transform(wi);
					dir.Transform(wi);
					// Cones are full angles in radians and are halved before the cosine. With
					// inner 0.5 and outer 1.0, ci is about 0.969, co is about 0.878, and the
					// factor is about 11.0; equal cones divide by zero.
					pos.W = 1f / DXWindow.ffpSpotLightRange;
					float ci = (float)Math.Cos(DXWindow.ffpSpotLightInnerCone / 2f);
					float co = (float)Math.Cos(DXWindow.ffpSpotLightOuterCone / 2f);
					Vector4 conv = new Vector4(co, ci, 1f / (ci - co), 0f);
					DXWindow.d3dDevice.SetPixelShaderConstant(7, pos);
					DXWindow.d3dDevice.SetPixelShaderConstant(8, dir);
					DXWindow.d3dDevice.SetPixelShaderConstant(10, conv);
				}
			}
		}

		// Recursively Render the objects.
		private void RenderNodes(TreeNodeCollection Nodes)
		{
			// Set up once per call with the world matrix reset to identity, so selection projects
			// through view and projection alone, and each frame's world transform is multiplied in
			// later.
			Matrix selectionProjection = Matrix.Identity;

			// this makes it so we will render normally
			// once we've found out the selected node
			if (SelectThisFrame == true)
			{
				DXWindow.d3dDevice.Transform.World = Matrix.Identity;
                SetWVP();
				selectionProjection = matWorldViewProj;
			}

			foreach (TreeNode childNode in Nodes)
			{
                TOOLFrame childFrame = childNode.Tag as TOOLFrame;
                if (childFrame != null && childNode.Checked == true)
				{
					// go from the childs parent back 'up' in the scene graph
					// to try and find a frame.
                    TOOLFrame nodeFrame = null;
					if (childNode.Parent != null)
                        nodeFrame = (TOOLFrame)childNode.Parent.Tag;

					// A child with no parent frame uses its local transform as its world
					// transform.
					Matrix transition = Matrix.Identity;
					if (nodeFrame != null)
						transition = nodeFrame.worldTransform;

					// The parent's world transform must already be up to date from this pass,
					// which holds because parents are visited before their children.
					childFrame.worldTransform = childFrame.localTransform * transition; 
					DXWindow.d3dDevice.Transform.World = childFrame.worldTransform; 

					foreach (TreeNode childsChildNode in childNode.Nodes)
					{
						TOOLModel childsChildModel = childsChildNode.Tag as TOOLModel;
                        GEMLight childsChildLight = childsChildNode.Tag as GEMLight;

                        if (childsChildModel != null && childsChildNode.Checked == true)
						{
                            childsChildModel.Render(this, childsChildNode, ref SceneGraph);

							if (SelectThisFrame == true)
							{
								Matrix transform = childFrame.worldTransform * selectionProjection;
								Vector3 oc = childsChildModel.objectCenter;
								oc.TransformCoordinate(transform);
								// radj is a vector crafted from the second point and our 
								// approximation of the model's radius
								Vector3 right = new Vector3(DXWindow.d3dDevice.Transform.View.M11, 
															DXWindow.d3dDevice.Transform.View.M12, 
															DXWindow.d3dDevice.Transform.View.M13);
								// A point offset by the radius along the camera's right axis; its
								// projected distance from the projected center gives the on-screen
								// pick radius.
								Vector3 radj = childsChildModel.objectCenter + right * childsChildModel.objectRadius;
								radj.TransformCoordinate(transform);

								// Z is dropped so that both distances are measured in the screen
								// plane, matching SelectMousePos, whose Z is forced to zero.
								oc.Z = 0;
								radj.Z = 0;
								float objectRadiusInCamera = (oc - radj).Length(); 
								float mouseDistanceFromPoint = (oc - SelectMousePos).Length(); 
								if (mouseDistanceFromPoint < objectRadiusInCamera) 
								{
									DXWindow.SetSelectedNode(childsChildNode);
									// Clearing the flag ends picking for the rest of the pass, so
									// the first model hit wins and the rest render normally.
									SelectThisFrame = false;
								}
							}	
						}
                        else if (childsChildLight != null && childsChildNode.Checked == true)
						{
							childsChildLight.baseLight.SetLocalTransform(childFrame.localTransform);
						}
					}
					// Recursive madness
					if (childNode.Nodes.Count != 0)  
						RenderNodes(childNode.Nodes);
				}
			}
		}
	
		/// <summary>
		/// This is called within the frame only when we need to update
		/// scene stuff
		/// </summary>
		public void Render()
		{
			RenderNodes(SceneGraph.Nodes);
		}

        #endregion
    }
}
