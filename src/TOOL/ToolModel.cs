/*
 * Draws a model made of keyed meshes and materials, and computes bounding volumes from the vertex
 * positions of all its meshes. The bounding methods flatten every mesh's positions into one list
 * and pass it to a sphere, axis-aligned box or oriented box helper. Render draws only Basic meshes
 * whose matching tree node is checked, and makes one pass per material. Each pass sets device
 * states, then either fixed-function constants and texture stages or shader constants, and then
 * draws the subset keyed by that material. ComputeBoundingSphere must run before Render, or the
 * debug spheres use a zero center and radius.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.Win32;


namespace TOOL
{
	/// <summary>
	/// Contains information about a model associated with an object in the x3 file.
	/// A model describes the actual mesh that exists on the object.
	/// </summary>
	public class TOOLModel
	{
		public TOOLModel(string meshPath, TreeNode treeNode)
		{}

		/// <summary>
		/// Initializes a new instance of the TOOLModel class.
		/// </summary>
		/// <param name="modelId">
		/// The id of this model.
		/// </param>
		public TOOLModel(string modelId)
		{
			// Meshes has no setter, so meshes are added to the list that the meshes getter
			// returns.
			Meshes							= new SortedList();
			MeshMaterials					= new SortedList();

			ModelId							= modelId;
			// Sphere is only the starting value; this class reads BoundingVolume nowhere except
			// through its property.
			BoundingVolume					= XmlBoundsType.Sphere;
		}	

		/// <summary>
		/// ObjectCenter and ObjectRadius are written only by ComputeBoundingSphere, so until it
		/// runs they hold a zero vector and 0.
		/// </summary>
		private Vector3						ObjectCenter;
		private float						ObjectRadius;
		private string						ModelId;
		/// <summary>
		/// Values are cast to GEMMesh wherever they are read; a SortedList enumerates in key order,
		/// so meshes are drawn in sorted key order.
		/// </summary>
		private SortedList					Meshes			= null;
		/// <summary>
		/// Keys are material ids and values are GEMMaterial; Render pairs GetByIndex(i) with
		/// GetKey(i), so both refer to the same entry.
		/// </summary>
		private SortedList					MeshMaterials	= null;

		private	XmlBoundsType				BoundingVolume;


		/// <summary>
		/// Gets the meshes that exist for this model.
		/// </summary>
		public SortedList meshes
		{
			get { return Meshes; }
		}

		/// <summary>
		/// Gets and sets the id of the model.
		/// </summary>
		public string modelId
		{
			set { ModelId = value; }
			get { return ModelId; }
		}

		/// <summary>
		/// Adds a material to the list of materials used to render this object.
		/// </summary>
		/// <param name="materialId">
		/// The Id of the material to add.
		/// </param>
		public void AddMaterial(string materialId)
		{
			// SortedList.Add throws an ArgumentException on a duplicate key, so the same material
			// id cannot be added twice.
			GEMMaterial material = new GEMMaterial(materialId);
			MeshMaterials.Add(materialId,material);
		}

		/// <summary>
		/// This function calculates the bounding sphere for these meshes.
		/// </summary>
		public void ComputeBoundingSphere()
		{
			// Positions from every mesh go into one list so the sphere encloses the whole model;
			// for example, meshes with 8 and 24 positions give one list of 32.
			ArrayList verts			= new ArrayList();
			GEMMesh aMesh			= null;
			ArrayList vertexList	= null;

			foreach ( DictionaryEntry mesh in Meshes )
			{
				aMesh = (GEMMesh)mesh.Value; 
				vertexList = aMesh.baseMesh.GetPositions();

				foreach ( Vector3 aVert in vertexList)
				{
					verts.Add(aVert);
				}
			}

			// Unlike the box methods, the sphere is cached in fields rather than returned, because
			// Render reads those fields.
			BoundingSphere bSphere = BoundingSphere.ComputeBoundingSphere(verts);
			ObjectCenter = bSphere.center;
			ObjectRadius = bSphere.radius;
		}

		/// <summary>
		/// Gathers positions the same way as ComputeBoundingSphere, but returns the box without
		/// storing it.
		/// </summary>
		public AxisAlignedBoundingBox ComputeAABB()
		{
			ArrayList verts			= new ArrayList();
			GEMMesh aMesh			= null;
			ArrayList vertexList	= null;

			foreach ( DictionaryEntry mesh in Meshes )
			{
				aMesh = (GEMMesh)mesh.Value; 
				vertexList = aMesh.baseMesh.GetPositions();

				foreach ( Vector3 aVert in vertexList)
				{
					verts.Add(aVert);
				}
			}

			AxisAlignedBoundingBox boundingBox = AxisAlignedBoundingBox.ComputeAABB(verts);
			return boundingBox;
		}

		/// <summary>
		/// Same gathering as above; the oriented box is returned and not kept.
		/// </summary>
		public OrientedBoundingBox ComputeOBB()
		{
			ArrayList verts			= new ArrayList();
			GEMMesh aMesh			= null;
			ArrayList vertexList	= null;

			foreach ( DictionaryEntry mesh in Meshes )
			{
				aMesh = (GEMMesh)mesh.Value; 
				vertexList = aMesh.baseMesh.GetPositions();

				foreach ( Vector3 aVert in vertexList)
				{
					verts.Add(aVert);
				}
			}

			OrientedBoundingBox boundingBox = OrientedBoundingBox.ComputeOBB(verts);
			return boundingBox;
		}

		/// <summary>
		/// Gets and Sets the MeshMaterial List.
		/// </summary>
		/// <remarks>
		/// The Material list represents which materials to use for rendering the mesh.
		/// </remarks>
		public SortedList meshMaterials
		{
			get { return MeshMaterials; }
			// Replacing the list changes what Render and CleanupResources iterate over.
			set	{ MeshMaterials = value; }
		}

		/// <summary>
		/// Gets  the Center of the ObjectCenter.
		/// This is calculated based on the BoundsType.
		/// </summary>
		public Vector3 objectCenter
		{
			get { return ObjectCenter; }
		}

		/// <summary>
		/// Gets the Radius of the ObjectCenter.
		/// This is calculated based on the BoundsType.
		/// </summary>
		public float objectRadius
		{
			get { return ObjectRadius; }
		}

		/// <summary>
		///	Gets and sets the BoundsType of this model.
		/// </summary>
		public XmlBoundsType boundingVolume
		{
			set { BoundingVolume = value; }
			get { return BoundingVolume; }
		}

		/// <summary>
		/// This function allows the model to be rendered in 3 seperate modes.
		/// Fixed Function, Vertex Shader, and Pixel and Vertex Shader.
		/// </summary>
		/// <param name="scene">
		/// The scene this model is apart of.
		/// </param>
		/// <param name="tModelNode">
		/// The node of the treeview describing this model.
		/// </param>
		/// <param name="treeView">
		/// The treeview control describing the scene heirarchy.
		/// </param>
		public void Render(Scene scene, TreeNode tModelNode, ref TreeView treeView)
		{
			// The global flag draws a white sphere for every model, using the cached center and
			// radius.
			if (DebugDraw.drawBoundingSpheres == true)
			{
				BoundingSphere sphere = new BoundingSphere();
				sphere.radius = ObjectRadius;
				sphere.center = ObjectCenter;
				DebugDraw.DebugDrawSphere(sphere,Color.White);
			}

			// IsDisposed is checked before SelectedNode is read, so a disposed tree view is not
			// touched while rendering continues.
			if (treeView.IsDisposed == false)
			{
				if (tModelNode == treeView.SelectedNode)
				{
					BoundingSphere sphere = new BoundingSphere();
					sphere.radius = ObjectRadius;
					sphere.center = ObjectCenter;
					DebugDraw.DebugDrawSphere(sphere,Color.Yellow);
				}
			}

			foreach(DictionaryEntry meshEntry in Meshes) 
			{
				GEMMesh gemMesh	= (GEMMesh)meshEntry.Value;

				// Only meshes of the Basic type are drawn; other mesh types in the list are
				// skipped.
				if (gemMesh.meshType == XmlMeshType.Basic)
				{
					bool show			= false;
					TreeNode meshNode	= null;

					// Visibility comes from the first child node whose Text equals the mesh id; if
					// none matches, show stays false and the mesh is skipped.
					foreach(TreeNode gemNode in tModelNode.Nodes)
					{
						if (gemNode.Text == gemMesh.meshId)
						{
							show					= gemNode.Checked;
							meshNode				= gemNode;
							break;
						}
					}

					
					if (show == true)
					{
						if (DebugDraw.drawNormals == true || DebugDraw.drawBinormals == true || DebugDraw.drawTangents == true)
						{
							DebugDraw.DebugDrawNormals(gemMesh);
						}


						if (treeView.IsDisposed == false)
						{
							if (meshNode == treeView.SelectedNode)
							{
								BoundingSphere sphere = new BoundingSphere();
								sphere.radius = ObjectRadius;
								sphere.center = ObjectCenter;
								DebugDraw.DebugDrawSphere(sphere,Color.Yellow);
							}
						}


						// Each material renders its own subset of this mesh, so a mesh with three
						// materials gets three passes.
						for ( int i = 0; i < meshMaterials.Count; i++)
						{
							GEMMaterial gMat = (GEMMaterial)MeshMaterials.GetByIndex(i);

							// These states are reset before each material, so one material's
							// culling, blending or specular state does not carry over to the next;
							// the material's own render states applied below can override them.
							DXWindow.d3dDevice.RenderState.CullMode				= Cull.Clockwise;
							DXWindow.d3dDevice.RenderState.AlphaBlendEnable		= false;
							DXWindow.d3dDevice.RenderState.SpecularEnable		= false;

							foreach ( DictionaryEntry renderEntry in gMat.baseMaterial.materialRenderStates )
							{
								MaterialRenderState aState = (MaterialRenderState)renderEntry.Value;

								aState.SetRenderState();
							}

							if (DXWindow.currentRenderMode == DXWindow.RenderMode.FixedFunctionPipeline)
							{
								scene.SetConstants(gMat.baseMaterial);
								DXWindow.d3dDevice.VertexShader			= DXWindow.ffpVertexShader;
								DXWindow.d3dDevice.PixelShader			= DXWindow.ffpPixelShader;

								foreach ( DictionaryEntry colorEntry in gMat.baseMaterial.materialColors )
								{
									Parameter param = (Parameter)colorEntry.Value;
									if (param.isColor == true)
									{
										string theName = ((string)colorEntry.Key).ToLower();
								
										// Matching is a lowercase substring test, so
										// "MatDiffuseColor" matches; diffuse is tested first, so a
										// name holding both words goes to register 4.
										if (theName.IndexOf("diffuse") != -1)
										{
											Vector4 val = new Vector4();
											// Only the first color entry is used, scaled from
											// bytes to 0..1; R 255 and G 128 become 1.0 and about
											// 0.502.
											val.X = param.color[0].R / 255.0f;
											val.Y = param.color[0].G / 255.0f;
											val.Z = param.color[0].B / 255.0f;
											val.W = param.color[0].A / 255.0f;

											DXWindow.d3dDevice.SetVertexShaderConstant(4,val);

										}
										else if (theName.IndexOf("specular") != -1)
										{
											Vector4 val = new Vector4();
											val.X = param.color[0].R / 255.0f;
											val.Y = param.color[0].G / 255.0f;
											val.Z = param.color[0].B / 255.0f;
											val.W = param.color[0].A / 255.0f;

											DXWindow.d3dDevice.SetVertexShaderConstant(5,val);
										}
									}
								}

								// Stages 0 and 1 default to white and the rest are cleared, so a
								// material without a diffuse or specular texture samples white
								// instead of the previous material's texture.
								DXWindow.d3dDevice.SetTexture(0, DXWindow.white);
								DXWindow.d3dDevice.SetTexture(1, DXWindow.white);
								DXWindow.d3dDevice.SetTexture(2, null);
								DXWindow.d3dDevice.SetTexture(3, null);
								DXWindow.d3dDevice.SetTexture(4, null);
								DXWindow.d3dDevice.SetTexture(5, null);

								foreach ( DictionaryEntry texEntry in gMat.baseMaterial.materialTextures )
								{
									Parameter param = (Parameter)texEntry.Value;
									string stageName = param.name.ToLower();
									string commentName = param.comment.ToLower();

									// A texture is matched by its parameter name or its comment,
									// case-insensitively.
									if (stageName.IndexOf("diffuse") != -1 || commentName.IndexOf("diffuse") != -1)
									{
										string	texName			= (string)texEntry.Key;
										// The lookup name is the part after the first colon;
										// "tex:brick" gives "brick", and a key without a colon
										// gives IndexOf -1 plus 1, which keeps the whole key.
										texName = texName.Substring(texName.IndexOf(":") + 1);
										BaseTexture tex			= null;

										if (texName != null)
										{
											XmlTextureNode aTexture = (XmlTextureNode)XmlTextureNode.TextureList[texName];
											tex						= aTexture.d3dTexture;
											
											DXWindow.d3dDevice.SetTexture(0,tex);
											aTexture.SetSamplerState(0);
											
											// In perf mode the loop stops after the first diffuse
											// texture, so only stage 0 is bound.
											if (DXWindow.ffpPerfMode == true)
											{
												break;
											}
										}
									}

									// Stage mapping is specular 1, reflect 2, cube 3, emissive 4;
									// the else-if chain means the first matching keyword wins, and
									// because this test is separate from the diffuse test, one
									// texture can fill stage 0 and another stage.
									if (DXWindow.ffpPerfMode == false)
									{
										if (stageName.IndexOf("specular") != -1 || commentName.IndexOf("specular") != -1)
										{
											string	texName			= (string)texEntry.Key;
											texName = texName.Substring(texName.IndexOf(":") + 1);
											BaseTexture tex			= null;

											if (texName != null)
											{
												XmlTextureNode aTexture = (XmlTextureNode)XmlTextureNode.TextureList[texName];
												tex						= aTexture.d3dTexture;

												DXWindow.d3dDevice.SetTexture(1,tex);
												aTexture.SetSamplerState(1);
											}
										}
										else if (stageName.IndexOf("reflect") != -1 || commentName.IndexOf("reflect") != -1)
										{
											string	texName			= (string)texEntry.Key;
											texName = texName.Substring(texName.IndexOf(":") + 1);
											BaseTexture tex			= null;

											if (texName != null)
											{
												XmlTextureNode aTexture = (XmlTextureNode)XmlTextureNode.TextureList[texName];
												tex						= aTexture.d3dTexture;

												DXWindow.d3dDevice.SetTexture(2,tex);
												aTexture.SetSamplerState(2);
											}
										} 
										else if (stageName.IndexOf("cube") != -1 || commentName.IndexOf("cube") != -1)
										{
											string	texName			= (string)texEntry.Key;
											texName = texName.Substring(texName.IndexOf(":") + 1);
											BaseTexture tex			= null;

											if (texName != null)
											{
												XmlTextureNode aTexture = (XmlTextureNode)XmlTextureNode.TextureList[texName];
												tex						= aTexture.d3dTexture;

												DXWindow.d3dDevice.SetTexture(3,tex);
												aTexture.SetSamplerState(3);
											}
										}
										else if (stageName.IndexOf("emissive") != -1 || commentName.IndexOf("emissive") != -1)
										{
											string	texName			= (string)texEntry.Key;
											texName = texName.Substring(texName.IndexOf(":") + 1);
											BaseTexture tex			= null;

											if (texName != null)
											{
												XmlTextureNode aTexture = (XmlTextureNode)XmlTextureNode.TextureList[texName];
												tex						= aTexture.d3dTexture;

												DXWindow.d3dDevice.SetTexture(4,tex);
												aTexture.SetSamplerState(4);
											}
										}
									}
								}
							}
							else 
							{
								XmlShaderNode aShader = gMat.baseMaterial.GetShader();

								// The material's vertex shader is always bound; its pixel shader
								// is bound only in PixelAndVertexShader mode, and otherwise the
								// pixel shader is set to null.
								DXWindow.d3dDevice.VertexShader	= aShader.vShader;

								if (DXWindow.currentRenderMode == DXWindow.RenderMode.PixelAndVertexShader)
								{	
									DXWindow.d3dDevice.PixelShader	= aShader.pShader;
								}
								else
								{
									DXWindow.d3dDevice.PixelShader	= null;
								}

								DXWindow.d3dDevice.SetTexture(0,null);

								// Constants are reset before the scene, texture, parameter and
								// color values are written, so this material starts from a cleared
								// set rather than the previous one's values.
								aShader.ResetConstants();

								scene.SetConstants(gMat.baseMaterial);

								foreach ( DictionaryEntry texEntry in gMat.baseMaterial.materialTextures )
								{
									string	name			= (string)texEntry.Key;
									name = name.Substring(name.IndexOf(":") + 1);
									Parameter param			= (Parameter)texEntry.Value;

									// Only textures with isCompiledIn set are bound, under the
									// parameter name, first the texture and then its sampler
									// state.
									if (param.isCompiledIn == true)
									{
										BaseTexture tex			= null;
										SortedList sampState	= null;

										XmlTextureNode aTexture = (XmlTextureNode)XmlTextureNode.TextureList[name];
										tex						= aTexture.d3dTexture;
										sampState				= aTexture.samplerState;
										string pName			= param.name;

										aShader.SetPSConstant(pName,tex);
										aShader.SetPSConstant(pName,sampState);
									}
								}

								foreach ( DictionaryEntry paramEntry in gMat.baseMaterial.materialParameters )
								{
									Parameter param = (Parameter)paramEntry.Value;
									param.SetConstants(aShader);
								}

								foreach ( DictionaryEntry colorEntry in gMat.baseMaterial.materialColors )
								{
									Parameter param			= (Parameter)colorEntry.Value;
									param.SetConstants(aShader);
								}
							}

							// The key at index i is the material id that selects which subset of
							// the mesh this pass draws.
							gemMesh.RenderSubset((string)MeshMaterials.GetKey(i),meshNode, this, ref treeView);
						}
					}
				}
			}		
		}
		
		/// <summary>
		/// This function cleans up any resources that the Model created.
		/// </summary>
		public void CleanupResources()
		{
			// Materials are released first, then meshes; both loops visit every entry in their
			// list.
			for ( int i = 0; i < meshMaterials.Count; i++)
			{
				GEMMaterial gMat = (GEMMaterial)MeshMaterials.GetByIndex(i);
				gMat.CleanupResources();
			}


			foreach(DictionaryEntry meshEntry in Meshes) 
			{
				GEMMesh gemMesh	= (GEMMesh)meshEntry.Value;

				gemMesh.CleanupResources();
			}
		}	
	}
}
