using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// Reads and writes the editor's own scene files (.xedx): the shared shaders, textures,
	/// materials and meshes, then the frame tree with its models, meshes, subsets, lights and
	/// cameras. Also reads base material files for the material editor.
	/// </summary>
	public class XDX20FileParser
	{
		/// <summary>
		/// Shared meshes and instance materials created by this load. The first node that uses one
		/// takes the reference it was created with; every other user adds one.
		/// </summary>
		private Hashtable freshResources = new Hashtable();
		/// <summary>
		/// Mesh ids of the file that were renamed because the scene already had them.
		/// </summary>
		private Hashtable meshIds = new Hashtable();

		public XDX20FileParser()
		{
		}

		/// <summary>
		/// A path inside the current directory (the scene folder during a save) loses that folder,
		/// e.g. "C:\scenes\a.vsh" gives "a.vsh" in C:\scenes. Other paths come back unchanged.
		/// </summary>
		public static string MakeRelativePath(string path)
		{
			string folder = Directory.GetCurrentDirectory();
			if(!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
				folder += Path.DirectorySeparatorChar;
			if(path.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
				return path.Substring(folder.Length);
			return path;
		}

		/// <summary>
		/// Copies the shader files and texture sources that the scene names relative to its folder,
		/// the current directory, into folder when they are missing there, as the .xdx import puts
		/// its shaders next to the scene file. Save As calls it before it moves to the new folder.
		/// </summary>
		public static void CopySceneFiles(string folder)
		{
			ArrayList files = new ArrayList();
			if(XmlShaderNode.ShaderList != null)
				foreach(XmlShaderNode shader in XmlShaderNode.ShaderList.Values)
					files.AddRange(new string[] { shader.vertexShaderFile, shader.pixelShaderFile });
			if(XmlTextureNode.TextureList != null)
				foreach(XmlTextureNode texture in XmlTextureNode.TextureList.Values)
					files.Add(texture.source);
			foreach(string file in files)
			{
				if(file == null || file.Length == 0 || Path.IsPathRooted(file))
					continue;
				string target = Path.Combine(folder, file);
				if(File.Exists(file) && !File.Exists(target))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					File.Copy(file, target);
				}
			}
		}

		#region Save
		public void Save(string file, TreeNode root)
		{
			XmlTextWriter w = new XmlTextWriter(file, System.Text.Encoding.UTF8);
			w.Formatting = Formatting.Indented;
			w.WriteStartDocument();
			w.WriteStartElement("XEDX");
			w.WriteAttributeString("version", "2.0");

			if(XmlShaderNode.ShaderList != null)
				foreach(DictionaryEntry entry in XmlShaderNode.ShaderList)
					WriteShader(w, (XmlShaderNode)entry.Value);
			if(XmlTextureNode.TextureList != null)
				foreach(DictionaryEntry entry in XmlTextureNode.TextureList)
					WriteTexture(w, (XmlTextureNode)entry.Value);
			if(XmlMaterialNode.BaseMaterialList != null)
				foreach(DictionaryEntry entry in XmlMaterialNode.BaseMaterialList)
					WriteMaterial(w, (XmlMaterialNode)entry.Value, false);
			if(XmlMaterialNode.InstanceMaterialList != null)
				foreach(DictionaryEntry entry in XmlMaterialNode.InstanceMaterialList)
					WriteMaterial(w, (XmlMaterialNode)entry.Value, true);
			if(XmlMeshNode.MeshList != null)
				foreach(DictionaryEntry entry in XmlMeshNode.MeshList)
					WriteMesh(w, (XmlMeshNode)entry.Value);

			WriteNode(w, root);

			w.WriteEndElement();
			w.WriteEndDocument();
			w.Close();
		}

		private static string FromFloat(float value)
		{
			return value.ToString("R");
		}

		private static string FromVector(Vector3 v)
		{
			return FromFloat(v.X) + "," + FromFloat(v.Y) + "," + FromFloat(v.Z);
		}

		private void WriteShader(XmlTextWriter w, XmlShaderNode shader)
		{
			w.WriteStartElement("shader");
			w.WriteAttributeString("id", shader.shaderId);
			w.WriteStartElement("vertexShader");
			w.WriteAttributeString("file", shader.vertexShaderFile);
			w.WriteAttributeString("entry", shader.vertexShaderEntryFunction);
			w.WriteAttributeString("target", shader.targetVertexShader);
			w.WriteAttributeString("type", shader.vertexShaderType.ToString());
			w.WriteEndElement();
			w.WriteStartElement("pixelShader");
			w.WriteAttributeString("file", shader.pixelShaderFile);
			w.WriteAttributeString("entry", shader.pixelShaderEntryFunction);
			w.WriteAttributeString("target", shader.targetPixelShader);
			w.WriteAttributeString("type", shader.pixelShaderType.ToString());
			w.WriteEndElement();
			w.WriteEndElement();
		}

		private void WriteTexture(XmlTextWriter w, XmlTextureNode texture)
		{
			w.WriteStartElement("texture");
			w.WriteAttributeString("id", texture.textureId);
			w.WriteAttributeString("source", texture.source == null ? "" : MakeRelativePath(texture.source));
			w.WriteAttributeString("type", texture.textureType.ToString());
			// AddAlpha reads a colour starting with '0' as black, so black is written "0,0,0".
			if(texture.useAlpha)
			{
				w.WriteAttributeString("alphaSource", texture.alphaSource);
				Color c = texture.transparentColor;
				w.WriteAttributeString("alphaColor", c.R + "," + c.G + "," + c.B);
			}
			foreach(DictionaryEntry entry in texture.samplerState)
			{
				SamplerState state = (SamplerState)entry.Value;
				w.WriteStartElement("samplerState");
				w.WriteAttributeString("name", state.Name);
				w.WriteAttributeString("value", state.Value);
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		private void WriteMaterial(XmlTextWriter w, XmlMaterialNode material, bool instanced)
		{
			w.WriteStartElement("material");
			w.WriteAttributeString("id", material.materialId);
			w.WriteAttributeString("instanced", instanced.ToString());
			if(material.baseMaterialId != null)
				w.WriteAttributeString("base", material.baseMaterialId);
			w.WriteAttributeString("shader", material.materialShaderId);

			foreach(DictionaryEntry entry in material.materialParameters)
				WriteParameter(w, "parameter", (Parameter)entry.Value, null);
			foreach(DictionaryEntry entry in material.materialColors)
				WriteParameter(w, "color", (Parameter)entry.Value, null);
			// Texture keys are "parameter:textureId", and texture ids hold colons themselves.
			foreach(DictionaryEntry entry in material.materialTextures)
			{
				string key = (string)entry.Key;
				WriteParameter(w, "texture", (Parameter)entry.Value, key.Substring(key.IndexOf(":") + 1));
			}
			foreach(DictionaryEntry entry in material.materialShader.selectors)
			{
				XmlSelectorData data = (XmlSelectorData)entry.Value;
				w.WriteStartElement("selector");
				w.WriteAttributeString("name", data.macro.Name);
				w.WriteAttributeString("value", data.macro.Definition);
				w.WriteAttributeString("comment", data.comment);
				w.WriteEndElement();
			}
			foreach(DictionaryEntry entry in material.materialRenderStates)
			{
				MaterialRenderState state = (MaterialRenderState)entry.Value;
				w.WriteStartElement("renderState");
				w.WriteAttributeString("name", state.XmlStateName);
				w.WriteAttributeString("value", state.XmlValueName);
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// The description is written for every entry so the reader can parse the value before the
		/// shader is compiled. Vectors are "x,y,z,w", colours "r,g,b,a" in 0..1.
		/// </summary>
		private void WriteParameter(XmlTextWriter w, string element, Parameter p, string textureId)
		{
			w.WriteStartElement(element);
			w.WriteAttributeString("name", p.name);
			w.WriteAttributeString("class", p.constDescription.Class.ToString());
			w.WriteAttributeString("type", p.constDescription.ParameterType.ToString());
			w.WriteAttributeString("rows", p.constDescription.Rows.ToString());
			w.WriteAttributeString("columns", p.constDescription.Columns.ToString());
			w.WriteAttributeString("comment", p.comment);
			if(element == "color")
			{
				Color c = p.color[0];
				w.WriteAttributeString("color", FromFloat(c.R / 255f) + "," + FromFloat(c.G / 255f) + "," + FromFloat(c.B / 255f) + "," + FromFloat(c.A / 255f));
			}
			else if(element == "texture")
			{
				XmlTextureNode texture = (XmlTextureNode)XmlTextureNode.TextureList[textureId];
				w.WriteAttributeString("texture", textureId);
				w.WriteAttributeString("source", p.textureSource);
				w.WriteAttributeString("textureType", (texture != null ? texture.textureType : XmlTextureType.Texture2D).ToString());
			}
			else if(p.Class == ParameterClass.Vector || p.Class == ParameterClass.Scalar)
			{
				Vector4 v = p.vValue[0];
				if(p.Class == ParameterClass.Vector)
					w.WriteAttributeString("value", FromFloat(v.X) + "," + FromFloat(v.Y) + "," + FromFloat(v.Z) + "," + FromFloat(v.W));
				else if(p.type == ParameterType.Bool)
					w.WriteAttributeString("value", p.bValue[0].ToString());
				else
					w.WriteAttributeString("value", FromFloat(p.fValue));
				w.WriteAttributeString("minClamp", FromFloat(p.MinClamp));
				w.WriteAttributeString("maxClamp", FromFloat(p.MaxClamp));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Each vertex is one "v" element holding the values of every declared element in
		/// declaration order: floats, and packed colours as 0x hex as in the .xdx format.
		/// </summary>
		private void WriteMesh(XmlTextWriter w, XmlMeshNode mesh)
		{
			w.WriteStartElement("mesh");
			w.WriteAttributeString("id", mesh.meshId);
			foreach(DictionaryEntry entry in mesh.vertexBuffers)
			{
				VertexBufferData vbData = (VertexBufferData)entry.Value;
				w.WriteStartElement("vertexBuffer");
				w.WriteAttributeString("id", (string)entry.Key);
				w.WriteAttributeString("stride", vbData.stride.ToString());
				w.WriteAttributeString("count", vbData.count.ToString());
				foreach(VertexElement element in vbData.vbDeclaration)
				{
					// Stream 255 is the end marker; the reader appends it again.
					if(element.Stream == 255) continue;
					w.WriteStartElement("element");
					w.WriteAttributeString("stream", element.Stream.ToString());
					w.WriteAttributeString("offset", element.Offset.ToString());
					w.WriteAttributeString("type", element.DeclarationType.ToString());
					w.WriteAttributeString("method", element.DeclarationMethod.ToString());
					w.WriteAttributeString("usage", element.DeclarationUsage.ToString());
					w.WriteAttributeString("usageIndex", element.UsageIndex.ToString());
					w.WriteEndElement();
				}
				GraphicsStream gs = vbData.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);
				for(int i = 0; i < vbData.count; i++)
				{
					System.Text.StringBuilder values = new System.Text.StringBuilder();
					foreach(VertexElement element in vbData.vbDeclaration)
					{
						if(element.Stream == 255) continue;
						gs.Seek(i * vbData.stride + element.Offset, SeekOrigin.Begin);
						if(element.DeclarationType == DeclarationType.Color)
							values.Append("0x" + ((uint)gs.Read(typeof(uint))).ToString("X8") + " ");
						for(int j = 0; j < FloatCount(element.DeclarationType); j++)
							values.Append(FromFloat((float)gs.Read(typeof(float))) + " ");
					}
					w.WriteElementString("v", values.ToString().Trim());
				}
				vbData.vertexBuffer.Unlock();
				w.WriteEndElement();
			}
			foreach(DictionaryEntry entry in mesh.indexBuffers)
			{
				IndexBufferData ibData = (IndexBufferData)entry.Value;
				w.WriteStartElement("indexBuffer");
				w.WriteAttributeString("id", (string)entry.Key);
				w.WriteAttributeString("count", ibData.count.ToString());
				System.Text.StringBuilder indices = new System.Text.StringBuilder();
				GraphicsStream gs = ibData.indexBuffer.Lock(0, 0, LockFlags.NoSystemLock);
				for(int i = 0; i < ibData.count; i++)
					indices.Append(((ushort)gs.Read(typeof(ushort))).ToString() + " ");
				ibData.indexBuffer.Unlock();
				w.WriteString(indices.ToString().Trim());
				w.WriteEndElement();
			}
			foreach(DictionaryEntry entry in mesh.meshSubsets)
			{
				IndexBufferSubset subset = (IndexBufferSubset)entry.Value;
				w.WriteStartElement("subset");
				w.WriteAttributeString("id", subset.id);
				w.WriteAttributeString("material", subset.materialId);
				w.WriteAttributeString("vertexBuffer", subset.vb);
				w.WriteAttributeString("indexBuffer", subset.ib);
				w.WriteAttributeString("primitive", subset.primitiveTypeString);
				w.WriteAttributeString("start", subset.startString);
				w.WriteAttributeString("count", subset.countString);
				w.WriteAttributeString("numVertices", subset.numVertices.ToString());
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		private static int FloatCount(DeclarationType type)
		{
			switch(type)
			{
				case DeclarationType.Float1: return 1;
				case DeclarationType.Float2: return 2;
				case DeclarationType.Float3: return 3;
				case DeclarationType.Float4: return 4;
			}
			return 0;
		}

		/// <summary>
		/// Writes one scene node and its children by the type of its tag. A node's text is its
		/// id; nodes with any other tag are left out.
		/// </summary>
		private void WriteNode(XmlTextWriter w, TreeNode node)
		{
			if(node.Tag is TOOLFrame)
			{
				TOOLFrame frame = (TOOLFrame)node.Tag;
				w.WriteStartElement("frame");
				WriteNodeAttributes(w, node);
				w.WriteAttributeString("position", FromVector(frame.position));
				// SetRotation reads the angles in Z, X, Y order.
				Vector3 r = frame.rotation;
				w.WriteAttributeString("rotation", FromFloat(r.Z) + "," + FromFloat(r.X) + "," + FromFloat(r.Y));
				w.WriteAttributeString("scale", FromVector(frame.scale));
				w.WriteAttributeString("center", FromVector(frame.center));
			}
			else if(node.Tag is TOOLModel)
			{
				TOOLModel model = (TOOLModel)node.Tag;
				w.WriteStartElement("model");
				WriteNodeAttributes(w, node);
				w.WriteAttributeString("bounds", model.boundingVolume.ToString());
				foreach(DictionaryEntry entry in model.meshMaterials)
				{
					w.WriteStartElement("material");
					w.WriteAttributeString("id", (string)entry.Key);
					w.WriteEndElement();
				}
			}
			else if(node.Tag is GEMMesh)
			{
				GEMMesh mesh = (GEMMesh)node.Tag;
				w.WriteStartElement("mesh");
				WriteNodeAttributes(w, node);
				w.WriteAttributeString("base", mesh.baseMeshId);
				w.WriteAttributeString("type", mesh.meshType.ToString());
				w.WriteAttributeString("normals", mesh.normalsRequested.ToString());
				w.WriteAttributeString("tangents", mesh.tangentsRequested.ToString());
				w.WriteAttributeString("binormals", mesh.binormalsRequested.ToString());
			}
			else if(node.Tag is IndexBufferSubset)
			{
				w.WriteStartElement("subset");
				WriteNodeAttributes(w, node);
			}
			else if(node.Tag is GEMLight)
			{
				XmlLightNode light = ((GEMLight)node.Tag).baseLight;
				w.WriteStartElement("light");
				WriteNodeAttributes(w, node);
				w.WriteAttributeString("type", light.type.ToString());
				w.WriteAttributeString("color", light.lightColor.ToArgb().ToString("X8"));
				w.WriteAttributeString("direction", FromVector(light.direction));
				w.WriteAttributeString("position", FromVector(light.position));
				w.WriteAttributeString("range", FromFloat(light.range));
				w.WriteAttributeString("innerCone", FromFloat(light.innerConeAngle));
				w.WriteAttributeString("outerCone", FromFloat(light.outerConeAngle));
				w.WriteAttributeString("falloff", light.falloff.ToString());
				w.WriteAttributeString("spotlightFalloff", light.spotlightFalloff.ToString());
				w.WriteAttributeString("shadowcaster", light.shadowcaster.ToString());
				w.WriteAttributeString("projection", light.projection.ToString());
				w.WriteAttributeString("width", FromFloat(light.width));
				w.WriteAttributeString("height", FromFloat(light.height));
				w.WriteAttributeString("horizFOV", FromFloat(light.horizFOV));
				w.WriteAttributeString("verticalFOV", FromFloat(light.verticalFOV));
				if(light.textureNode != null)
					w.WriteAttributeString("texture", light.textureNode.textureId);
			}
			else if(node.Tag is GEMCamera)
			{
				XmlCameraNode camera = ((GEMCamera)node.Tag).baseCamera;
				w.WriteStartElement("camera");
				WriteNodeAttributes(w, node);
				w.WriteAttributeString("projection", camera.projection.ToString());
				w.WriteAttributeString("horizFOV", FromFloat(camera.horizFOV));
				w.WriteAttributeString("verticalFOV", FromFloat(camera.verticalFOV));
				w.WriteAttributeString("width", FromFloat(camera.width));
				w.WriteAttributeString("height", FromFloat(camera.height));
				w.WriteAttributeString("zNear", FromFloat(camera.zNear));
				w.WriteAttributeString("zFar", FromFloat(camera.zFar));
				w.WriteAttributeString("from", FromVector(camera.vFrom));
				w.WriteAttributeString("at", FromVector(camera.vAt));
				w.WriteAttributeString("up", FromVector(camera.vUp));
			}
			else
			{
				return;
			}

			foreach(TreeNode child in node.Nodes)
				WriteNode(w, child);
			w.WriteEndElement();
		}

		private void WriteNodeAttributes(XmlTextWriter w, TreeNode node)
		{
			w.WriteAttributeString("id", node.Text);
			w.WriteAttributeString("checked", node.Checked.ToString());
		}
		#endregion Save

		#region Load
		/// <summary>
		/// Builds the saved tree under parent. Returns false, changing nothing, for a file that is
		/// not a readable scene file. The scene's folder becomes the current directory, so the
		/// relative shader and texture paths resolve against it.
		/// </summary>
		public bool Load(string file, TreeNode parent)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.Load(file);
			}
			catch(Exception)
			{
				return false;
			}
			XmlElement root = doc.DocumentElement;
			if(root.LocalName != "XEDX" || root.GetAttribute("version") != "2.0")
				return false;

			string folder = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.SetCurrentDirectory(folder);

			// Materials need their shaders and textures, instances their base material.
			foreach(XmlElement e in root.SelectNodes("shader"))
				ReadShader(e, folder);
			foreach(XmlElement e in root.SelectNodes("texture"))
				ReadTexture(e);
			foreach(XmlElement e in root.SelectNodes("material[@instanced='False']"))
				ReadMaterial(e, false);
			foreach(XmlElement e in root.SelectNodes("material[@instanced='True']"))
				ReadMaterial(e, true);
			foreach(XmlElement e in root.SelectNodes("mesh"))
				ReadMesh(e);
			foreach(XmlElement e in root.SelectNodes("frame"))
				ReadFrame(e, parent, false);
			return true;
		}

		/// <summary>
		/// Returns the materials of a material file, outside the material lists, with the shaders
		/// they use registered. A file that cannot be read gives an empty list.
		/// </summary>
		public ArrayList LoadMaterial(string xmlFile)
		{
			ArrayList materials = new ArrayList();
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.Load(xmlFile);
			}
			catch(Exception)
			{
				return materials;
			}

			string folder = Path.GetDirectoryName(Path.GetFullPath(xmlFile));
			foreach(XmlElement e in doc.DocumentElement.SelectNodes("shader"))
				ReadShader(e, folder);
			foreach(XmlElement e in doc.DocumentElement.SelectNodes("material"))
			{
				XmlMaterialNode material = new XmlMaterialNode(e.GetAttribute("id"));
				ReadMaterialData(e, material);
				materials.Add(material);
			}
			return materials;
		}

		private static Vector3 ToVector(string value)
		{
			string[] parts = value.Split(',');
			return new Vector3(Convert.ToSingle(parts[0]), Convert.ToSingle(parts[1]), Convert.ToSingle(parts[2]));
		}

		private static float ToFloat(XmlElement e, string name)
		{
			return Convert.ToSingle(e.GetAttribute(name));
		}

		private static object ToEnum(Type type, string value)
		{
			return Enum.Parse(type, value);
		}

		/// <summary>
		/// Shader files are taken relative to the file's folder; AddVertexShader stores them
		/// relative to the current directory. An id the scene has already is kept as it is.
		/// </summary>
		private void ReadShader(XmlElement e, string folder)
		{
			string id = e.GetAttribute("id");
			if(XmlShaderNode.ShaderList != null && XmlShaderNode.ShaderList.Contains(id))
			{
				((XmlShaderNode)XmlShaderNode.ShaderList[id]).IncrementRefCount();
				return;
			}
			XmlShaderNode shader = new XmlShaderNode(id);
			XmlElement vs = (XmlElement)e.SelectSingleNode("vertexShader");
			shader.AddVertexShader(Path.Combine(folder, vs.GetAttribute("file")), vs.GetAttribute("entry"),
				vs.GetAttribute("target"), vs.GetAttribute("type"));
			XmlElement ps = (XmlElement)e.SelectSingleNode("pixelShader");
			shader.AddPixelShader(Path.Combine(folder, ps.GetAttribute("file")), ps.GetAttribute("entry"),
				ps.GetAttribute("target"), ps.GetAttribute("type"));
		}

		private void ReadTexture(XmlElement e)
		{
			string id = e.GetAttribute("id");
			if(XmlTextureNode.TextureList != null && XmlTextureNode.TextureList.Contains(id))
				return;
			XmlTextureNode texture = new XmlTextureNode(id);
			TextureNode tn = new TextureNode();
			tn.Filename = e.GetAttribute("source");
			tn.samplerState = new ArrayList();
			foreach(XmlElement s in e.SelectNodes("samplerState"))
				tn.samplerState.Add(new SamplerStateNode(s.GetAttribute("name"), s.GetAttribute("value")));
			texture.AddTexture(tn, (XmlTextureType)ToEnum(typeof(XmlTextureType), e.GetAttribute("type")));
			if(e.HasAttribute("alphaSource"))
				texture.AddAlpha(e.GetAttribute("alphaSource"), e.GetAttribute("alphaColor"));
		}

		private void ReadMaterial(XmlElement e, bool instanced)
		{
			string id = e.GetAttribute("id");
			SortedList list = instanced ? XmlMaterialNode.InstanceMaterialList : XmlMaterialNode.BaseMaterialList;
			if(list != null && list.Contains(id))
				return;
			XmlMaterialNode material = new XmlMaterialNode(id, instanced);
			if(instanced)
				freshResources["material:" + id] = true;
			ReadMaterialData(e, material);
		}

		/// <summary>
		/// Starts from the shader's parameters, applies the saved descriptions, values, colours,
		/// textures, selectors and states, then recompiles to attach the constant table.
		/// </summary>
		private void ReadMaterialData(XmlElement e, XmlMaterialNode material)
		{
			if(e.HasAttribute("base"))
				material.baseMaterialId = e.GetAttribute("base");
			material.AddShader(e.GetAttribute("shader"));
			material.AddParametersFromShader();

			foreach(XmlNode node in e.ChildNodes)
			{
				XmlElement p = node as XmlElement;
				if(p == null) continue;
				string name = p.GetAttribute("name");
				switch(p.LocalName)
				{
					case "parameter":
					case "color":
					case "texture":
						material.SetParameterDesc(name, (ParameterClass)ToEnum(typeof(ParameterClass), p.GetAttribute("class")),
							(ParameterType)ToEnum(typeof(ParameterType), p.GetAttribute("type")),
							Convert.ToInt32(p.GetAttribute("rows")), Convert.ToInt32(p.GetAttribute("columns")));
						if(p.HasAttribute("comment"))
							material.AddComment(name, p.GetAttribute("comment"));
						if(p.HasAttribute("value"))
							material.SetParameter(name, p.GetAttribute("value"));
						if(p.HasAttribute("minClamp"))
							material.SetParameterClamp(name, p.GetAttribute("maxClamp"), p.GetAttribute("minClamp"));
						if(p.LocalName == "color")
							material.AddColor(name, p.GetAttribute("color"));
						if(p.LocalName == "texture")
						{
							material.SetParameterTextureData(name, p.GetAttribute("source"), p.GetAttribute("texture"),
								(XmlTextureType)ToEnum(typeof(XmlTextureType), p.GetAttribute("textureType")));
							material.AddTexture(name, p.GetAttribute("texture"));
						}
						break;
					case "selector":
						material.SetSelector(name, p.GetAttribute("value"));
						if(p.HasAttribute("comment"))
							material.AddComment(name, p.GetAttribute("comment"));
						break;
					case "samplerState":
						material.AddSamplerState(name, p.GetAttribute("state"), p.GetAttribute("value"));
						break;
					case "renderState":
						material.AddRenderState(name, p.GetAttribute("value"));
						break;
				}
			}
			material.LoadShaderRecompile();
		}

		/// <summary>
		/// A mesh id the scene already has gets "1" appended until it is free, and the mesh nodes
		/// of this file follow the new id.
		/// </summary>
		private void ReadMesh(XmlElement e)
		{
			string id = e.GetAttribute("id");
			string newId = id;
			while(XmlMeshNode.MeshList != null && XmlMeshNode.MeshList.Contains(newId))
				newId += "1";
			meshIds[id] = newId;
			XmlMeshNode mesh = new XmlMeshNode(newId);
			freshResources["mesh:" + newId] = true;

			foreach(XmlElement vbElement in e.SelectNodes("vertexBuffer"))
			{
				short stride = Convert.ToInt16(vbElement.GetAttribute("stride"));
				int count = Convert.ToInt32(vbElement.GetAttribute("count"));
				ArrayList declaration = new ArrayList();
				foreach(XmlElement el in vbElement.SelectNodes("element"))
				{
					VertexElement ve = new VertexElement();
					ve.Stream = Convert.ToInt16(el.GetAttribute("stream"));
					ve.Offset = Convert.ToInt16(el.GetAttribute("offset"));
					ve.DeclarationType = (DeclarationType)ToEnum(typeof(DeclarationType), el.GetAttribute("type"));
					ve.DeclarationMethod = (DeclarationMethod)ToEnum(typeof(DeclarationMethod), el.GetAttribute("method"));
					ve.DeclarationUsage = (DeclarationUsage)ToEnum(typeof(DeclarationUsage), el.GetAttribute("usage"));
					ve.UsageIndex = Convert.ToByte(el.GetAttribute("usageIndex"));
					declaration.Add(ve);
				}

				VertexBuffer vb = new VertexBuffer(DXWindow.d3dDevice, count * stride, Usage.None, VertexFormats.None, Pool.Managed);
				GraphicsStream gs = vb.Lock(0, 0, LockFlags.NoSystemLock);
				int vertex = 0;
				foreach(XmlElement v in vbElement.SelectNodes("v"))
				{
					string[] values = v.InnerText.Split(" \t\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					int next = 0;
					foreach(VertexElement ve in declaration)
					{
						gs.Seek(vertex * stride + ve.Offset, SeekOrigin.Begin);
						if(ve.DeclarationType == DeclarationType.Color)
							gs.Write(uint.Parse(values[next++].Substring(2), System.Globalization.NumberStyles.HexNumber));
						for(int j = 0; j < FloatCount(ve.DeclarationType); j++)
							gs.Write(Convert.ToSingle(values[next++]));
					}
					vertex++;
				}
				vb.Unlock();
				declaration.Add(VertexElement.VertexDeclarationEnd);
				mesh.AddVertexBuffer(vbElement.GetAttribute("id"), vb, declaration, stride, count);
			}

			foreach(XmlElement ibElement in e.SelectNodes("indexBuffer"))
			{
				string[] values = ibElement.InnerText.Split(" \t\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				ushort[] data = new ushort[values.Length];
				for(int i = 0; i < values.Length; i++)
					data[i] = Convert.ToUInt16(values[i]);
				IndexBuffer ib = new IndexBuffer(DXWindow.d3dDevice, data.Length * 2, Usage.None, Pool.Managed, true);
				ib.SetData(data, 0, LockFlags.NoSystemLock);
				mesh.AddIndexBuffer(ibElement.GetAttribute("id"), ib, data.Length);
			}

			foreach(XmlElement s in e.SelectNodes("subset"))
			{
				IndexBufferSubset subset = new IndexBufferSubset();
				subset.id = s.GetAttribute("id");
				subset.materialId = s.GetAttribute("material");
				subset.vb = s.GetAttribute("vertexBuffer");
				subset.ib = s.GetAttribute("indexBuffer");
				subset.primitiveTypeString = s.GetAttribute("primitive");
				subset.startString = s.GetAttribute("start");
				subset.countString = s.GetAttribute("count");
				subset.numVertices = Convert.ToInt32(s.GetAttribute("numVertices"));
				mesh.AddSubset(subset);
			}
			mesh.ComputeBoundingSphere();
		}

		/// <summary>
		/// Gives a shared mesh or instance material one more reference unless this is the first
		/// user of one this load created.
		/// </summary>
		private void Reference(string key, IRefCounted resource)
		{
			if(freshResources.Contains(key))
				freshResources.Remove(key);
			else if(resource != null)
				resource.IncrementRefCount();
		}

		private TreeNode NewNode(XmlElement e, TreeNode parent, int image, object tag)
		{
			TreeNode node = new TreeNode(e.GetAttribute("id"));
			node.ImageIndex = image;
			node.SelectedImageIndex = image;
			node.Checked = e.GetAttribute("checked") != "False";
			node.Tag = tag;
			parent.Nodes.Add(node);
			return node;
		}

		private void ReadFrame(XmlElement e, TreeNode parent, bool nested)
		{
			TOOLFrame frame = new TOOLFrame();
			TreeNode node = NewNode(e, parent, 35, frame);
			if(nested)
				node.ForeColor = Color.DarkCyan;
			frame.SetPosition(e.GetAttribute("position"));
			frame.SetRotation(e.GetAttribute("rotation"));
			frame.SetScale(e.GetAttribute("scale"));
			frame.SetCenter(e.GetAttribute("center"));

			foreach(XmlNode child in e.ChildNodes)
			{
				XmlElement c = child as XmlElement;
				if(c == null) continue;
				switch(c.LocalName)
				{
					case "frame": ReadFrame(c, node, true); break;
					case "model": ReadModel(c, node); break;
					case "light": ReadLight(c, node, frame); break;
					case "camera": ReadCamera(c, node); break;
				}
			}
		}

		private void ReadModel(XmlElement e, TreeNode parent)
		{
			TOOLModel model = new TOOLModel(e.GetAttribute("id"));
			model.boundingVolume = (XmlBoundsType)ToEnum(typeof(XmlBoundsType), e.GetAttribute("bounds"));
			TreeNode node = NewNode(e, parent, 38, model);
			node.ForeColor = Color.Green;

			foreach(XmlElement m in e.SelectNodes("material"))
			{
				string id = m.GetAttribute("id");
				model.AddMaterial(id);
				Reference("material:" + id, (IRefCounted)XmlMaterialNode.InstanceMaterialList[id]);
			}
			foreach(XmlElement m in e.SelectNodes("mesh"))
			{
				string baseId = (string)meshIds[m.GetAttribute("base")];
				// A mesh node named after its renamed mesh follows the new id.
				if(m.GetAttribute("id") == m.GetAttribute("base"))
					m.SetAttribute("id", baseId);
				GEMMesh mesh = new GEMMesh(m.GetAttribute("id"), baseId);
				mesh.meshType = (XmlMeshType)ToEnum(typeof(XmlMeshType), m.GetAttribute("type"));
				mesh.normalsRequested = m.GetAttribute("normals") == "True";
				mesh.tangentsRequested = m.GetAttribute("tangents") == "True";
				mesh.binormalsRequested = m.GetAttribute("binormals") == "True";
				Reference("mesh:" + baseId, mesh.baseMesh);
				TreeNode meshNode = NewNode(m, node, 47, mesh);
				meshNode.ForeColor = Color.DarkOrange;
				model.meshes.Add(mesh.meshId, mesh);

				// Subset nodes share the subset objects of the shared mesh, as the importer's do.
				foreach(XmlElement s in m.SelectNodes("subset"))
				{
					TreeNode subsetNode = NewNode(s, meshNode, 43, mesh.baseMesh.meshSubsets[s.GetAttribute("id")]);
					subsetNode.ForeColor = Color.Firebrick;
				}
			}
			model.ComputeBoundingSphere();
		}

		/// <summary>
		/// A light id the scene already has gets "1" appended until it is free, as the .xdx import
		/// does. The light is placed with its frame's local transform.
		/// </summary>
		private void ReadLight(XmlElement e, TreeNode parent, TOOLFrame frame)
		{
			string id = e.GetAttribute("id");
			while(XmlLightNode.LightList != null && XmlLightNode.LightList.Contains(id))
				id += "1";
			XmlLightNode light = new XmlLightNode(id);
			light.type = (XmlLightType)ToEnum(typeof(XmlLightType), e.GetAttribute("type"));
			light.lightColor = Color.FromArgb(int.Parse(e.GetAttribute("color"), System.Globalization.NumberStyles.HexNumber));
			light.direction = ToVector(e.GetAttribute("direction"));
			light.position = ToVector(e.GetAttribute("position"));
			light.range = ToFloat(e, "range");
			light.innerConeAngle = ToFloat(e, "innerCone");
			light.outerConeAngle = ToFloat(e, "outerCone");
			light.falloff = (XmlFalloffType)ToEnum(typeof(XmlFalloffType), e.GetAttribute("falloff"));
			light.spotlightFalloff = (XmlFalloffType)ToEnum(typeof(XmlFalloffType), e.GetAttribute("spotlightFalloff"));
			light.shadowcaster = e.GetAttribute("shadowcaster") == "True";
			light.projection = (XmlProjectionType)ToEnum(typeof(XmlProjectionType), e.GetAttribute("projection"));
			light.width = ToFloat(e, "width");
			light.height = ToFloat(e, "height");
			light.horizFOV = ToFloat(e, "horizFOV");
			light.verticalFOV = ToFloat(e, "verticalFOV");
			if(e.HasAttribute("texture"))
				light.textureNode = (XmlTextureNode)XmlTextureNode.TextureList[e.GetAttribute("texture")];
			light.SetLocalTransform(frame.localTransform);

			TreeNode node = NewNode(e, parent, 33, new GEMLight(id));
			node.Text = id;
			DXWindow.lights.Add(node);
		}

		private void ReadCamera(XmlElement e, TreeNode parent)
		{
			string id = e.GetAttribute("id");
			while(XmlCameraNode.CameraList != null && XmlCameraNode.CameraList.Contains(id))
				id += "1";
			XmlCameraNode camera = new XmlCameraNode(id);
			camera.projection = (XmlProjectionType)ToEnum(typeof(XmlProjectionType), e.GetAttribute("projection"));
			camera.horizFOV = ToFloat(e, "horizFOV");
			camera.verticalFOV = ToFloat(e, "verticalFOV");
			camera.width = ToFloat(e, "width");
			camera.height = ToFloat(e, "height");
			camera.zNear = ToFloat(e, "zNear");
			camera.zFar = ToFloat(e, "zFar");
			camera.SetCameraDirection(ToVector(e.GetAttribute("from")), ToVector(e.GetAttribute("at")), ToVector(e.GetAttribute("up")));

			TreeNode node = NewNode(e, parent, 36, new GEMCamera(id));
			node.Text = id;
			DXWindow.cameras.Add(node);
		}
		#endregion Load
	}
}
