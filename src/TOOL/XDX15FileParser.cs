/*
 * Loads a version 1.5 or 1.7 XDX scene into the editor tree. The constructor parses the XML,
 * checks the version and calls BuildFrames. BuildFrames walks frames recursively and passes model
 * elements to BuildModels and light elements to BuildLights. BuildModels groups a model's passes
 * by vertex buffer, gathers material data through the Find helpers and fills Direct3D vertex and
 * index buffers. It also registers shaders, materials and textures in the static lists of the
 * Xml*Node classes, reusing entries by name with reference counts. All steps share the parsed
 * XmlDocument and the progress bar, and the current directory becomes the scene's folder so
 * relative asset paths resolve.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	public class XDX15FileParser
	{
		private string xdxFileName;
		/// <summary>
		/// Holds the whole parsed scene; BuildModels and FindTextures run further XPath queries on
		/// it to find the vertexBuffer, indexBuffer and texture elements referenced by id.
		/// </summary>
		private XmlDocument xmlReader = null;
		/// <summary>
		/// Set up with a range of 0 to 2 and a step of 1: one step after the XML loads, one after
		/// all frames are built.
		/// </summary>
		private ProgressBar progressBar = null;
		/// <summary>
		/// Tree root searched by mainView.CheckForDuplicateName, so frame, model and mesh names
		/// stay unique across the whole tree and not just under addNode.
		/// </summary>
		private TreeNode rootNode = null;

		/// <summary>
		/// New frames are added under addNode, while root is only used for the duplicate-name
		/// search.
		/// </summary>
		public XDX15FileParser( string fileName, TreeNode addNode, TreeNode root )
		{
			xdxFileName = fileName;
			// The shader and texture paths below are relative to the scene file's folder.
			Directory.SetCurrentDirectory( Path.GetDirectoryName( Path.GetFullPath( fileName ) ) );
			xmlReader = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while loading.
			xmlReader.XmlResolver = null;

			progressBar = new ProgressBar( "Loading XDX File", 0, 2, 1 );
			progressBar.Show();
			try
			{
				progressBar.labelText = "Loading XML...";
				xmlReader.Load( fileName );
				progressBar.PerformStep();
			}
			catch( Exception xe )
			{
				// Load failures are only reported; the document stays empty, so the queries below
				// match nothing and the constructor just closes the progress bar.
				MessageBox.Show( xe.Message );
			}

			rootNode = root;

			// A root element whose version is neither 1.7 nor 1.5 aborts before any frame is
			// built, leaving addNode unchanged.
			XmlNodeList xNodeList = xmlReader.SelectNodes( "/XDX" );
			foreach( XmlNode node in xNodeList )
			{
				XmlElement eNode = node as XmlElement;
				if( eNode != null )
				{
					string xdxversion = eNode.GetAttribute("version");
					if ((xdxversion != "1.7") && (xdxversion != "1.5"))
					{
						mainView.ErrorMessage("Could not load XDX file '" + fileName + "'\nScene Editor supports version 1.7 and 1.5 XDX files and\nthis file was version '" + xdxversion + "'", "Error");
						progressBar.Close();
						return;
					}
				}
			}

			// Only top-level frames are passed here; BuildFrames recurses into nested ones itself.
			XmlNodeList frames = xmlReader.SelectNodes( "/XDX/frame" );
			BuildFrames( addNode, frames );

			progressBar.PerformStep();

			progressBar.Close();
		}

		#region Utility Functions
		/// <summary>
		/// Depth-first, document-order search that returns the first element with the given local
		/// name. A matching element's own children are not searched, and null comes back when
		/// nothing matches.
		/// </summary>
		private XmlElement FindNode( XmlNodeList xmlNodes, string searchText )
		{
			foreach( XmlNode node in xmlNodes )
			{
				XmlElement eNode = node as XmlElement;
				if( eNode != null && eNode.LocalName == searchText )
				{
					return eNode;
				}
				else if ( node.HasChildNodes )
				{
					XmlElement temp = FindNode( node.ChildNodes, searchText );
					if( temp != null )
						return temp;
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike FindNode, collects every match, including matches nested inside other matches,
		/// appending them to results in document order; returns the same list it was given.
		/// </summary>
		private ArrayList FindNodes( ArrayList results, XmlNodeList xmlNodes, string searchText )
		{
			foreach( XmlNode node in xmlNodes )
			{
				XmlElement eNode = node as XmlElement;
				if( eNode != null && eNode.LocalName == searchText )
				{
					results.Add( eNode );
				}
				if( node.HasChildNodes )
				{
					FindNodes( results, node.ChildNodes, searchText );
				}
			}
			return results;
		}

		/// <summary>
		/// A stream element anywhere under the pass wins over streamPass; "NONE" is returned when
		/// neither exists, and an empty string when the found element lacks the vertexBuffer
		/// attribute.
		/// </summary>
		private string FindVBStream( XmlNodeList xmlNodes )
		{
			string VB = "NONE";
			XmlElement eNode = FindNode( xmlNodes, "stream" );
			if( eNode != null )
			{
				VB = eNode.GetAttribute("vertexBuffer");
			}
			else
			{
				eNode = FindNode( xmlNodes, "streamPass" );
				if( eNode != null )
				{
					VB = eNode.GetAttribute("vertexBuffer");
				}
			}

			return VB;
		}

		/// <summary>
		/// Returns the indexBuffer attribute of the first draw element, or "NONE" when the pass has
		/// none.
		/// </summary>
		private string FindIBStream( XmlNodeList xmlNodes )
		{
			string IB = "NONE";
			XmlElement eNode = FindNode( xmlNodes, "draw" );
			if( eNode != null )
			{
				IB = eNode.GetAttribute("indexBuffer");
			}

			return IB;
		}

		/// <summary>
		/// The defaults describe an empty triangle list with id "None". A draw element overwrites
		/// primitive type, start and count with its raw attribute strings, which become empty
		/// strings if those attributes are missing. BuildModels overwrites id, vb and ib
		/// afterwards.
		/// </summary>
		private IndexBufferSubset FindIBSubset( XmlNodeList xmlNodes )
		{
			IndexBufferSubset subset = new IndexBufferSubset();
			subset.countString = "0";
			subset.id = "None";
			subset.startString = "0";
			subset.primitiveTypeString = "TRIANGLELIST";
			XmlElement eNode = FindNode( xmlNodes, "material" );
			if( eNode != null )
			{
				subset.id = eNode.GetAttribute("id");
			}
			XmlElement nNode = FindNode( xmlNodes, "draw" );
			if( nNode != null )
			{
                subset.primitiveTypeString = nNode.GetAttribute("primitive");
                subset.startString = nNode.GetAttribute("start");
				subset.countString = nNode.GetAttribute("count");
			}

			return subset;
		}

		/// <summary>
		/// "NONE" when the pass has no material element; an empty string when the element has no
		/// id, which BuildModels replaces with a pass-based name.
		/// </summary>
		private string FindMaterialId( XmlNodeList xmlNodes )
		{
			string id = "NONE";
			XmlElement eNode = FindNode( xmlNodes, "material" );
			if( eNode != null )
			{ 
				id = eNode.GetAttribute("id"); 
			}
			return id;
		}

		/// <summary>
		/// Builds one TextureNode per textureState under the pass and looks up the referenced
		/// /XDX/texture element by id to get its source file. That file is copied into the media
		/// directory unless the target would fall outside the media folder or already exists. Every
		/// texture gets the same three sampler states.
		/// </summary>
		private ArrayList FindTextures( XmlNodeList xmlNodes )
		{
			string xPath = Path.GetDirectoryName( xdxFileName );
			ArrayList textures = new ArrayList();
			ArrayList results = new ArrayList();
			FindNodes( results, xmlNodes, "textureState" );
			foreach( XmlElement eNode in results )
			{
				TextureNode tNode = new TextureNode();
				tNode.TextureIdref = eNode.GetAttribute("texture");
				tNode.TextureMap = eNode.GetAttribute("map");
				// Searched again for each textureState; the first texture with a matching id ends
				// the search, whether or not a copy happened.
				XmlNodeList xNodeList = xmlReader.SelectNodes( "/XDX/texture" );
				foreach( XmlNode node in xNodeList )
				{
					XmlElement aNode = node as XmlElement;
					if( tNode.TextureIdref == aNode.GetAttribute("id") )
					{
						tNode.Filename = aNode.GetAttribute("source");
						string mediaTarget = mainView.MediaDirectory + Path.DirectorySeparatorChar + tNode.Filename;
						// Skips the copy for sources such as ..\other\a.dds whose full path leaves
						// the media folder; the texture node still keeps that filename.
						if( !IsInsideFolder( mainView.MediaDirectory + Path.DirectorySeparatorChar, mediaTarget ) )
							break;
						// Existing files in the media folder are never overwritten.
						if( File.Exists( mediaTarget ) )
							break;
						// The relative source path resolves against the scene file's folder,
						// which the constructor made the current directory.
						FileInfo tempFile = new FileInfo( tNode.Filename );
						tempFile.CopyTo( mediaTarget, true );
						break;
					}
				}
				tNode.samplerState = new ArrayList();

				SamplerStateNode sn;
				sn = new SamplerStateNode("MinFilter", "Anisotropic");
				tNode.samplerState.Add(sn);
				sn = new SamplerStateNode("MagFilter", "Anisotropic");
				tNode.samplerState.Add(sn);
				sn = new SamplerStateNode("MipFilter", "Linear");
				tNode.samplerState.Add(sn);

				textures.Add(tNode);
			}
			return textures;
		}

		/// <summary>
		/// Both paths are normalized with Path.GetFullPath, so . and .. segments are resolved
		/// before comparing. The base gets a trailing separator so a sibling such as media2 does
		/// not pass as inside media, and the length test rejects the folder itself. The comparison
		/// ignores case.
		/// </summary>
		private static bool IsInsideFolder( string baseFolder, string path )
		{
			string baseFull = Path.GetFullPath( baseFolder );
			if( !baseFull.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
				baseFull += Path.DirectorySeparatorChar;
			string full = Path.GetFullPath( path );
			return full.StartsWith( baseFull, StringComparison.OrdinalIgnoreCase ) && full.Length > baseFull.Length;
		}

		/// <summary>
		/// Every attribute of every renderState element becomes its own name/value pair, e.g. an
		/// element with CullMode and ZEnable attributes yields two RenderStateNodes; values stay
		/// strings.
		/// </summary>
		private ArrayList FindRenderStates( XmlNodeList xmlNodes )
		{
			ArrayList renderStates = new ArrayList();
			ArrayList results = new ArrayList();
			FindNodes( results, xmlNodes, "renderState" );
			foreach( XmlElement eNode in results )
			{
				for( int i = 0; i < eNode.Attributes.Count; i++ )
				{
					RenderStateNode rNode = new RenderStateNode();
					rNode.name = eNode.Attributes[i].Name;
					rNode.value = eNode.Attributes[i].Value;
					renderStates.Add( rNode );
				}
			}

			return renderStates;
		}

		/// <summary>
		/// Collects material colors from vertex shader constants first and pixel shader constants
		/// second, so when both name the same parameter both ColorNodes are added, the pixel one
		/// last. The Pass variants are searched only when no plain constant of that kind exists.
		/// specularExponent defaults to 16 and takes the alpha of the last Specular constant met.
		/// </summary>
		private ArrayList FindColors( XmlNodeList xmlNodes, out float specularExponent )
		{
			ArrayList colors = new ArrayList();
			ArrayList results = new ArrayList();
			FindNodes( results, xmlNodes, "constantVS" );
			if (results.Count == 0)
			{
				FindNodes( results, xmlNodes, "constantVSPass" );
			}
			ArrayList psresults = new ArrayList();
			FindNodes( psresults, xmlNodes, "constantPS" );
			if (psresults.Count == 0)
			{
				FindNodes( psresults, xmlNodes, "constantPSPass" );
			}
			specularExponent = 16.0f;
			foreach( XmlElement eNode in results )
			{
				// Constants without a parameter attribute, and parameters other than those listed,
				// are skipped.
				if( eNode.HasAttribute("parameter") )
				{
					switch( eNode.GetAttribute("parameter"))
					{
						case "Diffuse":
							ColorNode diffuse = new ColorNode();
							diffuse.ColorValue = eNode.InnerText;
							diffuse.Channel = "cDiffuseMaterial";
							colors.Add( diffuse );
							break;
						case "Specular":
							ColorNode specular = new ColorNode();
							specular.ColorValue = eNode.InnerText;
							specular.Channel = "cSpecularMaterial";
							// the D3D specExp is the alpha channel of the specular color
							specularExponent = specular.color.A;
							specular.ResetAlpha();
							colors.Add( specular );
							break;
						case "Ambient":
							ColorNode ambient = new ColorNode();
							ambient.ColorValue = eNode.InnerText;
							ambient.Channel = "cAmbientMaterial";
							colors.Add( ambient );
							break;
						default:
							break;
					}
				}
			}
			// Same mapping as for the vertex constants, plus Emissive, which only the pixel
			// constants supply.
			foreach( XmlElement eNode in psresults )
			{
				if( eNode.HasAttribute("parameter") )
				{
					switch( eNode.GetAttribute("parameter"))
					{
						case "Diffuse":
							ColorNode diffuse = new ColorNode();
							diffuse.ColorValue = eNode.InnerText;
							diffuse.Channel = "cDiffuseMaterial";
							colors.Add( diffuse );
							break;
						case "Specular":
							ColorNode specular = new ColorNode();
							specular.ColorValue = eNode.InnerText;
							specular.Channel = "cSpecularMaterial";
							// the D3D specExp is the alpha channel of the specular color
							specularExponent = specular.color.A;
							specular.ResetAlpha();
							colors.Add( specular );
							break;
						case "Ambient":
							ColorNode ambient = new ColorNode();
							ambient.ColorValue = eNode.InnerText;
							ambient.Channel = "cAmbientMaterial";
							colors.Add( ambient );
							break;
						case "Emissive":
							ColorNode emissive = new ColorNode();
							emissive.ColorValue = eNode.InnerText;
							emissive.Channel = "cEmissiveMaterial";
							colors.Add( emissive );
							break;
						default:
							break;
					}
				}
			}
			return colors;
		}
		#endregion Utility Functions

		#region Build Functions
		/// <summary>
		/// MeshData class used to store index/vertex buffers
		/// </summary>
		private class MeshData
		{
			/// <summary>
			/// Key under which BuildModels groups passes; also what ToString shows.
			/// </summary>
			private string VertexBufferId;
			/// <summary>
			/// Taken from the first pass seen for this vertex buffer; later passes sharing the
			/// vertex buffer do not change it.
			/// </summary>
			private string IndexBufferId;
            /// <summary>
            /// One IndexBufferSubset per pass that uses this vertex buffer, in pass order.
            /// </summary>
            private ArrayList MeshSubsets = null;

			public MeshData()
			{
				MeshSubsets = new ArrayList();
			}

			public override string ToString()
			{
				return VertexBufferId;
			}

			public string vertexBuffer
			{
				get { return VertexBufferId; }
				set { VertexBufferId = value; }
			}

			public string indexBuffer
			{
				get { return IndexBufferId; }
				set { IndexBufferId = value; }
			}

			public ArrayList meshSubsets
			{
				get { return MeshSubsets; }
			}
		}

		/// <summary>
		/// Material settings gathered from the first pass that names a given material id; later
		/// passes with the same id reuse them unchanged.
		/// </summary>
		private class MaterialData
		{
			private string MaterialId;
			private ArrayList Textures;
			private ArrayList Colors;
			private ArrayList RenderStates;
			private float SpecularExponent;
			/// <summary>
			/// Set while a mesh's subsets are processed so a material shared by several subsets is
			/// set up only once per mesh; BuildModels clears it after each mesh so the next mesh's
			/// model gets the material too.
			/// </summary>
			private bool MaterialAdded = false;

			public MaterialData( string id )
			{
				MaterialId = id;				
			}

			public override string ToString()
			{
				return MaterialId;
			}

			public ArrayList textures
			{
				get { return Textures; }
				set { Textures = value; }
			}

			public ArrayList colors
			{
				get { return Colors; }
				set { Colors = value; }
			}

			public ArrayList renderStates
			{
				get { return RenderStates; }
				set { RenderStates = value; }
			}

			public bool materialAdded
			{
				get { return MaterialAdded; }
				set { MaterialAdded = value; }
			}

			public float specularExponent
			{
				get { return SpecularExponent; }
				set { SpecularExponent = value; }
			}
		}

		/// <summary>
		/// Turns the passes of one model element into meshes. Passes are grouped by vertex buffer
		/// id, so each distinct vertex buffer yields one TOOLModel holding one GEMMesh whose
		/// subsets are those passes. For each group it reads the vertex declaration and data and
		/// then the index data. It then registers the shared uber shader and base material, plus
		/// one material instance per subset id with its textures and light selectors.
		/// </summary>
		private void BuildModels( TOOLFrame tFrame, XmlNodeList xmlNodes, TreeNode treeNode, string baseName )
		{
			// The name-to-case table is static and built once; the switch below relies on these
			// numbers, so a new vertex element needs both an entry here and a case there.
			if( XmlData.VertexElementList == null )
			{
				Hashtable htVType = new Hashtable(20, .5f);
				htVType.Add("POSITION", 0);
				htVType.Add("NORMAL", 1);
				htVType.Add("COLOR", 2);
				htVType.Add("TEXCOORD0", 3);
				htVType.Add("TANGENT", 4);
				htVType.Add("BINORMAL", 5);
				htVType.Add("SxT", 6);
				htVType.Add("BONEWEIGHTS", 7);
				htVType.Add("BONEINDICES", 8);
				XmlData.VertexElementList = htVType;
			}

			Hashtable ivbuffers = new Hashtable();
			Hashtable materialdata = new Hashtable();
			int passes = 0;
			foreach( XmlNode node in xmlNodes )
			{
				XmlElement eNode = node as XmlElement;
				if( eNode != null && eNode.LocalName == "pass" )
				{
					if( node.HasChildNodes )
					{
						string VB = FindVBStream( node.ChildNodes );
						string IB = FindIBStream( node.ChildNodes );
						string Id = FindMaterialId( node.ChildNodes );
						// Only reached when a material element has an empty id; e.g. the third
						// pass (passes = 2) becomes Material2. passes counts every pass element,
						// including ones without children.
						if (Id == "")
						{
							Id = "Material" + passes.ToString();
						}

						// the following if checks to see que IndexBuffer independent with same
						// vertex buffer to see what textures are associated with it
						// and creates only one index buffer per vertex buffer
						MeshData vbdata = null;
						if( !ivbuffers.ContainsKey(VB) )
						{
							vbdata = new MeshData();
							vbdata.vertexBuffer = VB;
							vbdata.indexBuffer = IB;

							ivbuffers.Add(VB, vbdata);
						}
						else
						{
							vbdata = ((MeshData)ivbuffers[VB]);
						}

						// The id found from the material element is replaced with Id so the
						// subset, its tree node and its material instance all share one name.
						IndexBufferSubset subsetData = FindIBSubset( node.ChildNodes );
						subsetData.vb = VB;
						subsetData.ib = IB;
						subsetData.id = Id;
						vbdata.meshSubsets.Add( subsetData );

						
						MaterialData materialData = null;
						if ( !materialdata.ContainsKey(Id) )
						{
							float specexp;
							materialData = new MaterialData( Id );
							materialData.textures = FindTextures( node.ChildNodes );
							materialData.colors = FindColors( node.ChildNodes, out specexp );
							materialData.specularExponent = specexp;
							materialData.renderStates = FindRenderStates( node.ChildNodes );
							materialdata.Add(Id, materialData);
						}
					}
					passes++;
				}

			}

			int meshCount = 0;
			// Hashtable order is not document order, so the numbering of meshes below need not
			// follow the order of passes.
			foreach( DictionaryEntry kvp in ivbuffers )
			{
				// Model and mesh names come from consecutive counters: for baseName box, the first
				// group gives model box0 and mesh box1, the second model box1 and mesh box2. Each
				// name is then extended with 1s until mainView.CheckForDuplicateName reports no
				// clash in the tree.
				string mBase = baseName + meshCount.ToString();
				meshCount++;
				string mesh = baseName + meshCount.ToString();
				TOOLModel tModel = new TOOLModel( mBase );
				GEMMesh gMesh = new GEMMesh( mesh, mesh);
				while( mainView.CheckForDuplicateName( mBase, tModel, rootNode) ) 
					mBase += "1";
				while( mainView.CheckForDuplicateName( mesh, gMesh, rootNode ) )
					mesh += "1";
				tModel.modelId = mBase;
				gMesh.meshId = mesh;
				gMesh.baseMeshId = mesh;
				// Mesh entries are shared by name: an existing one gets its reference count
				// raised, otherwise a new XmlMeshNode is created for that name and not kept here.
				if( XmlMeshNode.MeshList != null && XmlMeshNode.MeshList.Contains( mesh ) )
				{
					XmlMeshNode xmlMNode = (XmlMeshNode)XmlMeshNode.MeshList[mesh];
					xmlMNode.IncrementRefCount();
				}
				else
				{
					XmlMeshNode xMesh = new XmlMeshNode( mesh );
				}

				TreeNode modelTNode = new TreeNode();
				modelTNode.Tag = tModel;
				modelTNode.ForeColor = Color.Green;
				modelTNode.ImageIndex = 38;
				modelTNode.SelectedImageIndex = 38;
				modelTNode.Checked = true;
				modelTNode.Text = mBase;
				treeNode.Nodes.Add( modelTNode );

				MeshData vbData = (MeshData)kvp.Value;
				TreeNode meshTNode = new TreeNode();
				meshTNode.Tag = gMesh;
				meshTNode.ForeColor = Color.DarkOrange;
				meshTNode.ImageIndex = 47;
				meshTNode.SelectedImageIndex = 47;
				meshTNode.Checked = true;
				meshTNode.Text = mesh;
				modelTNode.Nodes.Add( meshTNode );

				tModel.meshes.Add( mesh, gMesh );

				// Both values outlive the vertex buffer loop: numVertices is stored on each
				// subset, and nullVF_ByteColor drives the vertex_color selector of every material
				// set up for this mesh.
				int numVertices = 0;
				bool nullVF_ByteColor = false;
				XmlNodeList vbuffers = xmlReader.SelectNodes( "/XDX/vertexBuffer");
				foreach( XmlNode node in vbuffers )
				{
					XmlElement eNode = node as XmlElement;
					string id = eNode.GetAttribute("id");
					if( id == vbData.vertexBuffer )
					{
						// j counts the values one vertex must supply (a float counts 1, a packed
						// color 4) and stride its size in bytes; e.g. POSITION, NORMAL and
						// TEXCOORD0 give j = 8 and stride = 32.
						int j = 0;
						short stride = 0;
						ArrayList vfData = new ArrayList();

						// Reads the declaration and the count comment, stopping at the first child
						// that is neither, so both must precede the v elements to be seen.
						foreach( XmlNode elements in node.ChildNodes )
						{
							XmlElement sElement = elements as XmlElement;
							XmlComment eNodec = elements as XmlComment;
							if( sElement != null && sElement.Name == "declVB" )
							{
								foreach( XmlNode subelements in elements.ChildNodes )
								{
									XmlElement ttNode = subelements as XmlElement;
									if( ttNode != null && ttNode.Name == "vregVB" )
									{
										string type = ttNode.GetAttribute("name");
										object typeIndex = XmlData.VertexElementList[type];
										VertexElement ve;
										// Names missing from the table map to -1 and reach the
										// default case, which throws.
										switch( typeIndex != null ? (int)typeIndex : -1 )
										{
											case 0: // POSITION
												ve = new VertexElement(0, (short)(stride), DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0);
												vfData.Add( ve );
												j += 3;
												stride += 12;
												break;
											case 1: // NORMAL
												ve = new VertexElement(0, (short)(stride), DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0);
												vfData.Add( ve );
												j += 3;
												stride += 12;
												break;
											case 2: // COLOR
												ve = new VertexElement( 0, (short)(stride), DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0);
												vfData.Add( ve );
												j += 4;
												stride += 4;
												nullVF_ByteColor = true;
												break;
											case 3: // TEXCOORD0
												ve = new VertexElement(0, (short)(stride), DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0);
												vfData.Add( ve );
												j += 2;
												stride += 8;
												break;
											case 4: // TANGENT
												ve = new VertexElement(0, (short)(stride), DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Tangent, 0);
												vfData.Add( ve );
												j += 3;
												stride += 12;
												break;
											case 5: // BINORMAL
												ve = new VertexElement(0, (short)(stride), DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.BiNormal, 0);
												vfData.Add( ve );
												j += 3;
												stride += 12;
												break;
											case 6: // SxT
												// SxT is stored as a second texture coordinate set
												// of three floats.
												ve = new VertexElement(0, (short)(stride), DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 1);
												vfData.Add( ve );
												j += 3;
												stride += 12;
												break;
											case 7: // BONEWEIGHTS
												// assumed float type
												ve = new VertexElement(0, (short)(stride), DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.BlendWeight, 0);
												vfData.Add( ve );
												j += 4;
												stride += 16;
												break;
											case 8: // BONEINDICES
												// assumed float type
												ve = new VertexElement(0, (short)(stride), DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.BlendIndices, 0);
												vfData.Add( ve );
												j += 4;
												stride += 16;
												break;
											default:
												throw( new FormatException( "Vertex data " + type + " not implemented"));
										}
									}
								}
							}
							else if( eNodec != null )
							{
								string coment = eNodec.Data;
								int startIndex = coment.IndexOf( "count=" );
								int endIndex = coment.IndexOf( "stride=" );
								// A comment such as count=24 stride=32 yields the text between
								// count= and stride=, here 24 plus a space, which Convert.ToInt32
								// accepts; the comment is expected to carry both keys.
								if( startIndex != -1 )
								{
									string number = coment.Substring( startIndex+6, endIndex-(startIndex+6) );
									numVertices = System.Convert.ToInt32(number);
								}
							}
							else
							{
								break;
							}
						}

						// Need to terminate the declarations
						vfData.Add( VertexElement.VertexDeclarationEnd );

						// Without a count comment the vertex count is the number of v elements.
						if( numVertices == 0 )
						{
							foreach (XmlNode elements in node.ChildNodes)
							{
								XmlElement eNodec = elements as XmlElement;
								if ( eNodec != null && eNodec.Name == "v" )
								{
									numVertices++;
								}
							}
						}
	
						// E.g. 24 vertices at stride 32 give a 768-byte buffer.
						int vbufferSize = numVertices * stride;
						VertexBuffer tempBuff = new VertexBuffer( DXWindow.d3dDevice, vbufferSize, Usage.None, VertexFormats.None, Pool.Managed );
						// Offset and size 0 lock the whole buffer; values are then written
						// sequentially in element order.
						GraphicsStream gBuff = tempBuff.Lock( 0, 0, LockFlags.NoSystemLock );

						foreach( XmlNode elements in node.ChildNodes )
						{
							XmlElement eNodec = elements as XmlElement;
						    if( eNodec != null && eNodec.Name == "v" ) // Vertex
							{
								// Tokens are split on whitespace and empty ones skipped. Tokens
								// containing x or X are packed colors in hex after a two-character
								// prefix; all others are floats.
								string[] verticies = eNodec.InnerText.Split(" \t\r\n".ToCharArray() );
								int total = 0;
								for( int i = 0; i < verticies.Length; i++ )
								{
									if( verticies[i].Length == 0 )
										continue;
									if( (verticies[i].IndexOf("x") == -1) && (verticies[i].IndexOf("X") == -1) )
									{
										float temp = (float)System.Convert.ToDouble(verticies[i]);
										gBuff.Write(temp);
										total++;
									}
									else
									{
										// E.g. 0xFF8040C0 is parsed as FF8040C0 and written as the
										// bytes C0, 40, 80, FF, lowest byte first.
										int aValue = int.Parse(verticies[i].Substring(2), System.Globalization.NumberStyles.HexNumber);
										byte temp1, temp2, temp3, temp4;

										temp1 = (byte)((aValue & 0xFF000000) >> 24);
										temp2 = (byte)((aValue & 0xFF0000) >> 16);
										temp3 = (byte)((aValue & 0xFF00) >> 8);
										temp4 = (byte)(aValue & 0xFF);

										// XDX ABGR but seems to be written from most significant
										// hence the format is different
										gBuff.Write(temp4);
										gBuff.Write(temp3);
										gBuff.Write(temp2);
										gBuff.Write(temp1);

										total += 4;
									}
								}
								// A vertex whose values don't add up to j, such as one missing a
								// normal component, aborts the load with a FormatException.
								if( total != j )
								{
									 throw( new System.FormatException() );
								}
							}
						}
						
						tempBuff.Unlock();

						// The vertex buffer id from the file names the stream inside the mesh;
						// AddIndexBuffer below uses the index buffer id the same way.
						gMesh.baseMesh.AddVertexBuffer( vbData.vertexBuffer, tempBuff, vfData, stride, numVertices );
						gMesh.baseMesh.ComputeBoundingSphere();
					}
				}
				
				XmlNodeList ibuffers = xmlReader.SelectNodes( "/XDX/indexBuffer" );
				foreach( XmlNode node in ibuffers )
				{
					XmlElement eNode = node as XmlElement;
					string id = eNode.GetAttribute("id");
					if( id == vbData.indexBuffer )
					{
						int numIndices = 0;
						foreach( XmlNode elements in node.ChildNodes )
						{
							XmlComment eNodec = elements as XmlComment;
							if( eNodec != null )
							{
								string coment = eNodec.Data;
								// A comment such as count=36 supplies the index count; everything
								// after count= is parsed, so the comment is expected to end with
								// the number.
								int startIndex = coment.IndexOf( "count=" );
								if( startIndex != -1 )
								{
									string number = coment.Substring( startIndex+6 );
									numIndices = System.Convert.ToInt32(number);
								}
							}
						}

						// InnerText joins the text of all children, so the split tokens are the
						// indices; empty tokens from repeated whitespace are skipped below.
						string[] indicies = node.InnerText.Split( " \t\r\n".ToCharArray() );
						int friccnt = 0;
						// Indices are 16-bit, so the buffer needs two bytes each: a count of 36
						// gives 72 bytes. Without a count comment the raw token count, empty
						// tokens included, sizes the buffer, so it can be larger than the data.
						if( numIndices == 0 ) // in this case find out the number of vertices
						{
							friccnt = indicies.Length*2;
						}
						else
						{
							friccnt = numIndices * 2;
						}
						IndexBuffer iBuff = new IndexBuffer( DXWindow.d3dDevice, friccnt, Usage.None, Pool.Managed, true );

						if( numIndices == 0 )
						{
							foreach( string index in indicies )
							{
								if( index.Length != 0 )
									numIndices++;
							}
						}
						ushort[] data = new ushort[numIndices];
						int friccnt2 = 0;
						// Each non-empty token is converted with Convert.ToUInt16, so a value
						// outside 0 to 65535 throws.
						for( int j = 0; j < indicies.Length; j++ )
						{
							if( indicies[j].Length != 0 )
							{
								UInt16 temp = System.Convert.ToUInt16(indicies[j]);
								data[friccnt2] = temp;
								friccnt2++;
							}
						}
						iBuff.SetData( data, 0, LockFlags.NoSystemLock );

						gMesh.baseMesh.AddIndexBuffer( vbData.indexBuffer, iBuff, numIndices );
					}
				}

				// check if the shader files are in the right location
				string filepath = Path.GetDirectoryName( xdxFileName );
				// The uber shader sources are copied from the media directory into the scene's
				// folder when absent there; existing copies are left alone.
				if( !File.Exists( filepath + "\\ubershader.vsh" ) )
				{
					FileInfo tempFile = new FileInfo( mainView.MediaDirectory + "\\ubershader.vsh" );
					tempFile.CopyTo( filepath + "\\ubershader.vsh", true );
				}
				if( !File.Exists( filepath + "\\ubershader.psh" ) )
				{
					FileInfo tempFile = new FileInfo( mainView.MediaDirectory + "\\ubershader.psh" );
					tempFile.CopyTo( filepath + "\\ubershader.psh", true );
				}
				// Shader, instance material and texture entries are shared by name through static
				// lists; existing ones get IncrementRefCount instead of a second object, while new
				// ones are only constructed and not stored here.
				if( XmlShaderNode.ShaderList == null || !XmlShaderNode.ShaderList.Contains("ubershader") )
				{
					XmlShaderNode xsNode = new XmlShaderNode("ubershader");
					xsNode.AddVertexShader( "ubershader.vsh", "vs_main" );
					xsNode.AddPixelShader( "ubershader.psh", "ps_main" );
				}
				else
				{
					XmlShaderNode xsNode = (XmlShaderNode)XmlShaderNode.ShaderList["ubershader"];
					xsNode.IncrementRefCount();
				}

				// The base material is created once with default render states and the uber
				// shader; later loads neither rebuild it nor count references to it.
				if( XmlMaterialNode.BaseMaterialList == null || !XmlMaterialNode.BaseMaterialList.Contains("UberMaterial") )
				{
					XmlMaterialNode _mNode = new XmlMaterialNode("UberMaterial", false);
					_mNode.AddDefaultRenderStates();
					_mNode.AddShader("ubershader");
				}
				foreach( IndexBufferSubset subset in vbData.meshSubsets )
				{
					subset.materialId = subset.id;
					subset.numVertices = numVertices;	// added this so selector/shaders know how many vertices the
														// towed vertex stream has in it
					gMesh.baseMesh.AddSubset( subset );

					TreeNode subTNode = new TreeNode();
					subTNode.Tag = subset;
					subTNode.ForeColor = Color.Firebrick;
					subTNode.ImageIndex = 43;
					subTNode.SelectedImageIndex = 43;
					subTNode.Checked = true;
					subTNode.Text = subset.id;
					meshTNode.Nodes.Add( subTNode );

					// Every pass stored its id in materialdata, so this finds the data gathered
					// from the first pass with that id.
					if( materialdata.ContainsKey(subset.id) == true )
					{
						MaterialData md = (MaterialData)materialdata[subset.id];
						if( !md.materialAdded )
						{
							XmlMaterialNode mNode = null;
							// A new instance starts from the uber shader's parameters, a white
							// diffuse and a black specular with alpha 1, and the file's colors and
							// render states are added after them. vertex_color is selected when
							// the declaration had a COLOR element, emissive_color when any
							// emissive RGB channel is nonzero.
							if( XmlMaterialNode.InstanceMaterialList == null || !XmlMaterialNode.InstanceMaterialList.Contains(subset.id) ) 
							{
								mNode = new XmlMaterialNode( subset.id, true );
								mNode.baseMaterialId = "UberMaterial";
								mNode.AddShader( "ubershader" );
								mNode.AddParametersFromShader();
								mNode.AddColor("cDiffuseMaterial", "1,1,1,1");
								mNode.AddColor("cSpecularMaterial", "0,0,0,1");
								mNode.AddColors( md.colors );
								mNode.AddRenderStates( md.renderStates );
								mNode.AddRenderState( "SpecularEnable", "true" );
								mNode.SetParameter( "cSpecularExponent", md.specularExponent );
								mNode.SetSelector( "vertex_color", nullVF_ByteColor );
								Color emc = mNode.GetColor("cEmissiveMaterial");
								if( emc.R + emc.G + emc.B != 0 )
									mNode.SetSelector( "emissive_color", true);
								else
									mNode.SetSelector( "emissive_color", false);
							}
							else
							{
								// An instance of the same name from an earlier load is reused and
								// its reference count raised; the texture and light selector calls
								// below still apply to it.
								mNode = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList[subset.id];
								mNode.IncrementRefCount();
							}

							foreach( TextureNode tn in md.textures )
							{
								// Texture entries are keyed by material id and texture id, e.g.
								// Metal:tex0, so the same image used by two materials gets two
								// entries.
								if( XmlTextureNode.TextureList == null || !XmlTextureNode.TextureList.Contains(subset.id + ":" + tn.TextureIdref) )
								{
									XmlTextureNode xtNode = new XmlTextureNode( subset.id + ":" + tn.TextureIdref );
									xtNode.AddTexture( tn, XmlTextureType.Texture2D );
								}
								else
								{
									XmlTextureNode xtNode = (XmlTextureNode)XmlTextureNode.TextureList[subset.id + ":" + tn.TextureIdref];
									xtNode.IncrementRefCount();
								}

								// Textures without a parameter mapping are registered but not
								// bound; mapped ones are bound to that sampler name and switch on
								// its b_ selector.
								string sampName = tn.ParameterMapping;
								if( sampName != null )
								{
									mNode.AddTexture( sampName, subset.id + ":" + tn.TextureIdref );
									mNode.SetSelector( "b_" + sampName, true);
								}

								// GLOSSINESS maps switch on the cube_map selector and BUMP maps
								// the normal_map selector.
								if( tn.TextureMap == "GLOSSINESS" )
									mNode.SetSelector( "cube_map", true );
								if( tn.TextureMap == "BUMP" )
									mNode.SetSelector( "normal_map", true );
							}

							// count number of lights, by type and whether they're shadowcasters or not
							int numberOf_DirectionalLights = 0;
							int numberOf_DirectionalLightsSC = 0;
							int numberOf_SpotLights = 0;
							int numberOf_SpotLightsSC = 0;
							int numberOf_PointLights = 0;
							int numberOf_PointLightsSC = 0;
							int numberOf_ProjectedLights = 0;
							int numberOf_ProjectedLightsSC = 0;
							// Only checked light nodes count. DXWindow.lights also holds lights
							// BuildLights added earlier in this load, so a light that appears
							// after a model in the file is not counted for that model's materials.
							foreach ( TreeNode t in DXWindow.lights )
							{
								GEMLight light = (GEMLight)t.Tag;

								if( t.Checked )
								{
									XmlLightNode xLight = light.baseLight;

									if( xLight.type == XmlLightType.Directional )
									{
										numberOf_DirectionalLights++;
										if( xLight.shadowcaster )
											numberOf_DirectionalLightsSC++;
									}

									if( xLight.type == XmlLightType.Point )
									{
										numberOf_PointLights++;
										if( xLight.shadowcaster )
											numberOf_PointLightsSC++;
									}

									if( xLight.type == XmlLightType.Spotlight )
									{
										numberOf_SpotLights++;
										if( xLight.shadowcaster )
											numberOf_SpotLightsSC++;
									}

									if( xLight.type == XmlLightType.Projected )
									{
										numberOf_ProjectedLights++;
										if( xLight.shadowcaster )
											numberOf_ProjectedLightsSC++;
									}
								}
							}
							mNode.SetSelector( "num_dir_lights", numberOf_DirectionalLights );
							mNode.SetSelector( "num_dir_light_shadow_casters", numberOf_DirectionalLightsSC );
							mNode.SetSelector( "num_spot_lights", numberOf_SpotLights );
							mNode.SetSelector( "num_spot_light_shadow_casters", numberOf_SpotLightsSC );
							mNode.SetSelector( "num_point_lights", numberOf_PointLights );
							mNode.SetSelector( "num_point_light_shadow_casters", numberOf_PointLightsSC );
							mNode.SetSelector( "num_projected_lights", numberOf_ProjectedLights );
							mNode.SetSelector( "num_projected_light_shadow_casters", numberOf_ProjectedLightsSC );
							if( numberOf_DirectionalLightsSC+numberOf_SpotLightsSC+numberOf_PointLightsSC+numberOf_ProjectedLightsSC > 0 )
							{
								mNode.SetSelector( "bool_shadow_casters", true);
							}
							else
							{
								mNode.SetSelector( "bool_shadow_casters", false);
							}

							tModel.AddMaterial( subset.id );
							// The shader is recompiled once all selectors for this material are
							// set.
							mNode.ForceShaderRecompile();
							md.materialAdded = true;
						}
					}
				}

				// Clears the per-mesh flags so the next vertex buffer group, which becomes its own
				// model, sets up and adds these materials again.
				foreach( IndexBufferSubset subset in vbData.meshSubsets )
				{
					MaterialData md = (MaterialData)materialdata[subset.id];
					if(md!=null) md.materialAdded = false;
				}
				tModel.ComputeBoundingSphere();
			}
		}

		/// <summary>
		/// Creates an XmlLightNode and a GEMLight for one light element and adds its tree node
		/// under the frame and to DXWindow.lights, which BuildModels reads for light counts. The
		/// name is the element id, extended with 1s while XmlLightNode.LightList already holds it.
		/// Only POINT, DIRECTIONAL and SPOT set a light type and its values; any other type keeps
		/// only the name and the frame's transform.
		/// </summary>
		private void BuildLights( XmlElement eNode, TreeNode treeNode, TOOLFrame tFrame )
		{
			char[] delimiter = { ' ', '\t', '\r', '\n' };

			TreeNode lightNode = new TreeNode( eNode.GetAttribute("id") );
			lightNode.ImageIndex = 33;
			lightNode.SelectedImageIndex = 33;
			lightNode.Checked = true;

			// if the same light exists, we need to rename it, or add to a suffix of a number to it
			if( XmlLightNode.LightList != null && XmlLightNode.LightList.Contains(lightNode.Text) )
			{
				while( XmlLightNode.LightList.Contains( lightNode.Text ) )
					lightNode.Text += "1";
			}

			XmlLightNode xlNode = new XmlLightNode( lightNode.Text );

			string diffuse = eNode.GetAttribute("diffuse");
			string[] ldiffuse = diffuse.Split(delimiter);
			// Diffuse components are scaled from 0..1 to bytes and truncated, e.g. "1 0.5 0" gives
			// (255, 127, 0) with alpha 255; at least three components are required.
			Color c = Color.FromArgb(255, (int)(255.0f*System.Convert.ToSingle(ldiffuse[0], CultureInfo.InvariantCulture)), (int)(255.0f*System.Convert.ToSingle(ldiffuse[1], CultureInfo.InvariantCulture)), (int)(255.0f*System.Convert.ToSingle(ldiffuse[2], CultureInfo.InvariantCulture)) );

			Vector3 vpos = new Vector3();
			if( eNode.HasAttribute("position") )
			{
				string positions = eNode.GetAttribute("position");
				string[] vposition = positions.Split(delimiter);
				vpos.X = System.Convert.ToSingle(vposition[0]);
				vpos.Y = System.Convert.ToSingle(vposition[1]);
				vpos.Z = System.Convert.ToSingle(vposition[2]);
			}

			Vector3 vdir = new Vector3();
			if( eNode.HasAttribute("direction") )
			{
				string directions = eNode.GetAttribute("direction");
				string[] vdirection = directions.Split(delimiter);
				vdir.X = System.Convert.ToSingle(vdirection[0]);
				vdir.Y = System.Convert.ToSingle(vdirection[1]);
				vdir.Z = System.Convert.ToSingle(vdirection[2]);
			}

			// Missing range and cone attributes default to 0; a missing position or direction
			// stays the zero vector.
			float range = 0;
			if( eNode.HasAttribute("range") )
			{
				range = System.Convert.ToSingle( eNode.GetAttribute("range") );
			}

			float innerCone = 0;
			if( eNode.HasAttribute("innerCone") )
			{
				innerCone = System.Convert.ToSingle( eNode.GetAttribute("innerCone") );
			}

			float outerCone = 0;
			if( eNode.HasAttribute("outerCone") )
			{
				outerCone = System.Convert.ToSingle( eNode.GetAttribute("outerCone") );
			}

			switch( eNode.GetAttribute("type") )
			{
				case "POINT":
					xlNode.type = XmlLightType.Point;
					xlNode.lightColor = c;
					xlNode.position = vpos;
					xlNode.range = range;
					break;
				case "DIRECTIONAL":
					xlNode.type = XmlLightType.Directional;
					xlNode.lightColor = c;
					xlNode.vDirection = vdir;
					break;
				case "SPOT":
					xlNode.type = XmlLightType.Spotlight;
					xlNode.lightColor = c;
					xlNode.vDirection = vdir;
					xlNode.position = vpos;
					xlNode.range = range;
					xlNode.innerConeAngle = innerCone;
					xlNode.outerConeAngle = outerCone;
					break;
				default:
					break;
			}
			// The light takes the local transform of the frame it sits in.
			xlNode.SetLocalTransform( tFrame.localTransform );
			GEMLight light = new GEMLight( lightNode.Text );
			lightNode.Tag = light;
			treeNode.Nodes.Add( lightNode );
			DXWindow.lights.Add( lightNode );
		}

		private void BuildCameras( XmlElement eNode, TreeNode treeNode, TOOLFrame tFrame )
		{
		}

		/// <summary>
		/// Walks one level of frame elements, skipping non-frame siblings and any frame with the id
		/// NoUpdate_Rest. For each frame it makes a uniquely named tree node and TOOLFrame and
		/// applies the value attribute as the local transform. It then builds the frame's models,
		/// lights and cameras in document order and recurses into its child frames before attaching
		/// the finished node to addNode.
		/// </summary>
		private void BuildFrames( TreeNode addNode, XmlNodeList xmlNodes )
		{
			TreeNode frameNode = null;
			foreach( XmlNode node in xmlNodes )
			{
				XmlElement eNode = node as XmlElement;
				if( eNode != null && eNode.LocalName == "frame" && eNode.GetAttribute("id") != "NoUpdate_Rest" )
				{
					frameNode = new TreeNode();
					frameNode.Text = eNode.GetAttribute("id");
					frameNode.ForeColor = Color.DarkCyan;
				    frameNode.ImageIndex = 35;
					frameNode.SelectedImageIndex = 35;
					frameNode.Checked = true;
					TOOLFrame tFrame = new TOOLFrame( frameNode );

					while( mainView.CheckForDuplicateName( frameNode.Text, tFrame, rootNode ) )
						frameNode.Text += "1";
					
					progressBar.labelText = "Loading frame " + frameNode.Text + "...";

					if( eNode.HasAttribute("value") )
					{
						// Set before the children are built so that BuildLights copies this
						// frame's transform.
						tFrame.SetLocalTransform( eNode.GetAttribute("value") );
					}

					if( node.HasChildNodes )
					{
						foreach( XmlNode nodes in node.ChildNodes )
						{
							XmlElement eNode2 = nodes as XmlElement;
							if( eNode2 != null && eNode2.LocalName == "model" )
							{
								progressBar.labelText = "Loading model " + eNode2.GetAttribute("id") + "...";
								BuildModels( tFrame, nodes.ChildNodes, frameNode, eNode2.GetAttribute("id") );
							}
							else if( eNode2 != null && eNode2.LocalName == "light" )
							{
								progressBar.labelText = "Loading lights...";
								BuildLights( eNode2, frameNode, tFrame );
							}
							else if( eNode2 != null && eNode2.LocalName == "camera" )
							{
								progressBar.labelText = "Loading cameras...";
								BuildCameras( eNode2, frameNode, tFrame );
							}
						}

						// Nested frames become children of this frame's node; the loop above
						// ignores frame children and this recursion ignores everything else.
						BuildFrames( frameNode, node.ChildNodes );
					}

					// The node is attached only after its whole subtree is built.
					frameNode.Tag = tFrame;
					addNode.Nodes.Add( frameNode );
				}
			}
		}		
		#endregion Build Functions
	}
}
