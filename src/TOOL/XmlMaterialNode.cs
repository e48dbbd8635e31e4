/*
 * Holds one material's shader parameters, colors, textures, render states and sampler states in
 * SortedLists and keeps them in step with the shader it draws with. A material is registered by
 * id, given a shader with AddShader, and has the shader's constant list turned into parameters by
 * AddParametersFromShader. Values, colors, textures and states are set after that. GetShader
 * compiles on demand and rebuilds the lists from the compiled constant tables. Parameters move
 * between lists as they are classified: sampler constants go to MaterialTextures and colored ones
 * to MaterialColors. Static registries let a material find its base material by id, from which it
 * inherits parameter values, sampler states and transparency.
 */
using System;
using System.Collections;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Windows.Forms;
using System.Drawing;


namespace TOOL
{
	public class XmlMaterialNode: IRefCounted
	{
		/// <summary>
		/// Keyed by parameter name. An entry leaves this list when AddColor, AddColors or
		/// AddTexture reclassifies it.
		/// </summary>
		private SortedList MaterialParameters;
		private SortedList MaterialRenderStates;
		/// <summary>
		/// Keyed as "sampler:state", for example "diffuseMap:MinFilter", so AddTexture can pick out
		/// the states of one sampler by prefix.
		/// </summary>
		private SortedList MaterialSamplerStates;
		/// <summary>
		/// Holds Parameter values under "parameterName:textureId", so a lookup by plain name has to
		/// scan the values rather than use the key.
		/// </summary>
		private SortedList MaterialTextures;
		/// <summary>
		/// Parameters that were given a color, keyed by the same key they had in
		/// MaterialParameters.
		/// </summary>
		private SortedList MaterialColors;
		/// <summary>
		/// Null until AddShader finds the id; members that dereference it need it set.
		/// </summary>
		private XmlShaderNode MaterialShader;
		private string MaterialId;
		private string BaseMaterialId;

		/// <summary>
		/// The light count is kept as text, defaulting to "4", next to a comma-separated list of
		/// supported light kinds.
		/// </summary>
		private string PassNumLights;
		private string PassSupportedLights;

		/// <summary>
		/// False until GetShader or ForceShaderRecompile compiles and rebuilds the lists;
		/// MarkForShaderRecompile clears it.
		/// </summary>
		private bool ShadersCompiled = false;

		/// <summary>
		/// Registers the material in the static instance or base registry under its id. The first
		/// material registered under an id keeps the slot, and a later one with the same id is
		/// built but not registered.
		/// </summary>
		public XmlMaterialNode(string materialId, bool instanced)
		{
			MaterialParameters = new SortedList();
			MaterialRenderStates = new SortedList();
			MaterialColors = new SortedList();
			MaterialTextures = new SortedList();
			MaterialSamplerStates = new SortedList();

			MaterialId = materialId;
			BaseMaterialId = null;
			RefCount = 1;

			MaterialShader = null;

			PassNumLights = "4";
			PassSupportedLights = "AMBIENT_LIGHT, DIRECTIONAL_LIGHT, POINT_LIGHT, SPOT_LIGHT, PROJECTED_LIGHT";

			// Whichever registering constructor runs first creates the static lists.
			if (InstanceMaterialList == null)
				InstanceMaterialList = new SortedList();

			if (BaseMaterialList == null)
				BaseMaterialList = new SortedList();

			//Add new material to the list
			if (instanced && !InstanceMaterialList.Contains(materialId))
				InstanceMaterialList.Add(materialId, this);

			if (!instanced && !BaseMaterialList.Contains(materialId))
				BaseMaterialList.Add(materialId, this);
		}

		/// <summary>
		/// Builds a material that is never registered, so it can't be found through either static
		/// list, and leaves numLights and supportedLights null.
		/// </summary>
		public XmlMaterialNode(string materialId)
		{
			MaterialParameters = new SortedList();
			MaterialRenderStates = new SortedList();
			MaterialColors = new SortedList();
			MaterialTextures = new SortedList();
			MaterialSamplerStates = new SortedList();

			MaterialId = materialId;
			BaseMaterialId = null;
			RefCount = 1;

			MaterialShader = null;
		}

		/// <summary>
		/// A later entry replaces an earlier one with the same name, whether in this list or
		/// already set, because each name is removed before it is added.
		/// </summary>
		public void AddRenderStates(ArrayList renderStates)
		{
			foreach (RenderStateNode node in renderStates)
			{
				if (MaterialRenderStates.Contains(node.name))
					MaterialRenderStates.Remove(node.name);

				MaterialRenderState state = new MaterialRenderState(node.name, node.value);
				MaterialRenderStates.Add(node.name, state);
			}
		}

		public void AddRenderState(string name, string value)
		{
			if (MaterialRenderStates.Contains(name))
				MaterialRenderStates.Remove(name);

			MaterialRenderState state = new MaterialRenderState(name, value);
			MaterialRenderStates.Add(name, state);
		}

		/// <summary>
		/// Unlike render states, a repeated sampler and state pair is not replaced, because
		/// SortedList.Add throws on the duplicate key.
		/// </summary>
		public void AddSamplerState(string name, string state, string value)
		{
			SamplerState samplerState = new SamplerState(state, value);
			MaterialSamplerStates.Add(name+":"+state, samplerState);
		}
		/// <summary>
		/// A later AddRenderState with "CullMode" replaces this default.
		/// </summary>
		public void AddDefaultRenderStates()
		{
			AddRenderState("CullMode", "Clockwise");
		}
		/// <summary>
		/// Copies values from the base material named by baseMaterialId, but only into parameters
		/// this material already has; parameters found only in the base are not added. The base
		/// parameter's constant class decides what is copied: the vector, the float or bool scalar,
		/// or the texture source and resource id for objects. isArray is copied in every case. The
		/// base id must be registered in BaseMaterialList.
		/// </summary>
		public void AddParametersFromBaseMaterial()
		{
			XmlMaterialNode baseMaterial = (XmlMaterialNode)BaseMaterialList[BaseMaterialId];

			foreach (DictionaryEntry param in baseMaterial.MaterialParameters)
			{
				Parameter parameter = (Parameter)param.Value;

				if (MaterialParameters.Contains(parameter.name))
				{
					Parameter newParameter = (Parameter)MaterialParameters[parameter.name];

					newParameter.isArray = parameter.isArray;

					if (parameter.constDescription.Class == ParameterClass.Vector)
						newParameter.vValue = parameter.vValue;
					else if (parameter.constDescription.Class == ParameterClass.Scalar)
					{
						if (parameter.constDescription.ParameterType == ParameterType.Float)
							newParameter.fValue = parameter.fValue;
						else if (parameter.constDescription.ParameterType == ParameterType.Bool)
							newParameter.bValue = parameter.bValue;
					}
					else if (parameter.constDescription.Class == ParameterClass.Object)
					{
						newParameter.textureSource = parameter.textureSource;
						newParameter.TextureResourceId = parameter.TextureResourceId;
					}

					// Remove then Add writes the updated entry back under the same key, and the
					// same pattern recurs throughout this class.
					MaterialParameters.Remove(parameter.name);
					MaterialParameters.Add(parameter.name, newParameter);
				}
			}
		}
		/// <summary>
		/// Turns each shader constant entry into a parameter, marked as a vertex constant for the
		/// vertex list and a pixel constant for the pixel list. An entry may carry a comment after
		/// its first colon, so "specPower:shininess" yields parameter "specPower" with comment
		/// "shininess". The plain name goes back into the shader's list, because
		/// FindTexturesFromTable and AddParametersFromTable use list entries as constant-table
		/// handles and parameter keys.
		/// </summary>
		public void AddParametersFromShader()
		{
			XmlShaderNode shader = MaterialShader;

			if (shader != null)
			{
				for (int i=0;i<shader.vsConstantList.Count;i++)
				{
					string param = (string)shader.vsConstantList[i];
					string comment="";
					int commentIndex = param.IndexOf(":");
					if (commentIndex != -1)
					{
						comment = param.Substring(commentIndex+1);
						param = param.Substring(0, param.IndexOf(":"));
					}
					
					// AddParameter hands back the name it stored, and the list keeps that returned
					// name.
					AddParameter(ref param, true, comment);
					shader.vsConstantList[i] = param;
				}

				for (int i=0;i<shader.psConstantList.Count;i++)
				{
					string param = (string)shader.psConstantList[i];
					string comment="";
					int commentIndex = param.IndexOf(":");
					if (commentIndex != -1)
					{
						comment = param.Substring(commentIndex+1);
						param = param.Substring(0, param.IndexOf(":"));
					}
					
					AddParameter(ref param, false, comment);
					shader.psConstantList[i] = param;

				}
			}
		}
		/// <summary>
		/// For each constant still in MaterialParameters whose table entry is a sampler object, it
		/// creates an XmlTextureNode with id "materialId:parameterName" and moves the parameter
		/// into MaterialTextures via AddTexture. With material "Stone" and sampler "diffuseMap",
		/// the texture id is "Stone:diffuseMap" and the key becomes "diffuseMap:Stone:diffuseMap".
		/// </summary>
		public void FindTexturesFromTable()
		{
			XmlShaderNode shader = MaterialShader;

			if (shader != null)
			{
				foreach (string param in shader.vsConstantList)
				{
					EffectHandle handle = EffectHandle.FromString(param);
					ConstantDescription[] paramDesc = null;
					try
					{
						paramDesc = shader.vsConstantTable.GetConstantDescription(handle, 1);
					}
					catch (DirectXException e)
					{
						if (mainView.bVerbose)
							MessageBox.Show(e.Message + "\nCould not shader constant \"" + param + "\" in constant table");

						// A constant the table can't describe is skipped, and the message box
						// appears only in verbose mode.
						continue;
					}

					if (paramDesc != null)
					{
						if (MaterialParameters.Contains(param))
						{
							Parameter temp = (Parameter)MaterialParameters[param];
							if (paramDesc[0].Class == ParameterClass.Object)
							{
								switch (paramDesc[0].ParameterType)
								{
									// A plain sampler is treated as a 2D texture.
									case ParameterType.Sampler:
										XmlTextureNode textureNode = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureNode.AddTexture(temp.textureSource, XmlTextureType.Texture2D);
										else
											textureNode.AddTexture("", XmlTextureType.Texture2D);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;

									case ParameterType.Sampler1D:
										XmlTextureNode textureNode1D = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureNode1D.AddTexture(temp.textureSource, XmlTextureType.Texture1D);
										else
											textureNode1D.AddTexture("", XmlTextureType.Texture1D);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;
									case ParameterType.Sampler2D:
										XmlTextureNode textureNode2D = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureNode2D.AddTexture(temp.textureSource, XmlTextureType.Texture2D);
										else
											textureNode2D.AddTexture("", XmlTextureType.Texture2D);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;
									case ParameterType.Sampler3D:
										XmlTextureNode textureNode3D = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureNode3D.AddTexture(temp.textureSource, XmlTextureType.Texture3D);
										else
											textureNode3D.AddTexture("", XmlTextureType.Texture3D);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;
									// A cube sampler with no source falls back to "cubemap.dds",
									// while the other kinds get an empty source.
									case ParameterType.SamplerCube:
										XmlTextureNode textureCubeNode = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureCubeNode.AddTexture(temp.textureSource, XmlTextureType.TextureCube);
										else
											textureCubeNode.AddTexture("cubemap.dds", XmlTextureType.TextureCube);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;
								}
							}
						}
					}
				}

				// Repeats the classification for pixel constants. A name already moved during the
				// vertex pass is no longer in MaterialParameters, so it is not moved twice.
				foreach (string param in shader.psConstantList)
				{
					EffectHandle handle = EffectHandle.FromString(param);
					ConstantDescription[] paramDesc = null;
					try
					{
						paramDesc = shader.psConstantTable.GetConstantDescription(handle, 1);
					}
					catch (DirectXException e)
					{
						if (mainView.bVerbose)
							MessageBox.Show(e.Message + "\nCould not shader constant \"" + param + "\" in constant table");

						continue;
					}

					if (paramDesc != null)
					{
						if (MaterialParameters.Contains(param))
						{
							Parameter temp = (Parameter)MaterialParameters[param];
							if (paramDesc[0].Class == ParameterClass.Object)
							{
								switch (paramDesc[0].ParameterType)
								{
									case ParameterType.Sampler:
										XmlTextureNode textureNode = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureNode.AddTexture(temp.textureSource, XmlTextureType.Texture2D);
										else
											textureNode.AddTexture("", XmlTextureType.Texture2D);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;
									case ParameterType.Sampler1D:
										XmlTextureNode textureNode1D = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureNode1D.AddTexture(temp.textureSource, XmlTextureType.Texture1D);
										else
											textureNode1D.AddTexture("", XmlTextureType.Texture1D);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;
									case ParameterType.Sampler2D:
										XmlTextureNode textureNode2D = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureNode2D.AddTexture(temp.textureSource, XmlTextureType.Texture2D);
										else
											textureNode2D.AddTexture("", XmlTextureType.Texture2D);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;
									case ParameterType.Sampler3D:
										XmlTextureNode textureNode3D = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureNode3D.AddTexture(temp.textureSource, XmlTextureType.Texture3D);
										else
											textureNode3D.AddTexture("", XmlTextureType.Texture3D);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;
									case ParameterType.SamplerCube:
										XmlTextureNode textureCubeNode = new XmlTextureNode(materialId+":"+temp.name);
										if (temp.textureSource != "")
											textureCubeNode.AddTexture(temp.textureSource, XmlTextureType.TextureCube);
										else
											textureCubeNode.AddTexture("cubemap.dds", XmlTextureType.TextureCube);

										AddTexture(temp.name, materialId+":"+temp.name);
										break;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Stores each constant's table description on the parameter wherever it now lives, whether
		/// in MaterialParameters, MaterialColors or MaterialTextures, and records whether it came
		/// from the vertex or the pixel table. A constant that the compiled table lacks is marked
		/// isCompiledIn = false instead. Pixel constants run second, so a name in both tables ends
		/// with the pixel description and vsConstant false.
		/// </summary>
		public void AddParametersFromTable()
		{
			XmlShaderNode shader = MaterialShader;

			if (shader != null)
			{
				foreach (string param in shader.vsConstantList)
				{
					EffectHandle handle = EffectHandle.FromString(param);
					ConstantDescription[] paramDesc = null;
					try
					{
						paramDesc = shader.vsConstantTable.GetConstantDescription(handle, 1);
					}
					catch (DirectXException e)
					{
						if (mainView.bVerbose)
							MessageBox.Show(e.Message + "\nCould not shader constant \"" + param + "\" in constant table");
					}

					if (paramDesc != null)
					{
						if (MaterialParameters.Contains(param))
						{
							Parameter temp = (Parameter)MaterialParameters[param];
							temp.constDescription = paramDesc[0];
							temp.vsConstant = true;
							MaterialParameters.Remove(param);
							MaterialParameters.Add(param, temp);
						}
						else if (MaterialColors.Contains(param))
						{
							Parameter temp = (Parameter)MaterialColors[param];
							temp.constDescription = paramDesc[0];
							temp.vsConstant = true;
							MaterialColors.Remove(param);
							MaterialColors.Add(param, temp);
						}
						else
						{
							// Texture keys are "name:textureId", so the match uses the stored
							// name. The loop breaks right after replacing the entry, before the
							// enumerator is used again.
							foreach (DictionaryEntry entry in MaterialTextures)
							{
								Parameter temp = (Parameter)entry.Value;
								if (temp.name == param)
								{
									temp.constDescription = paramDesc[0];
									temp.vsConstant = true;
									MaterialTextures.Remove(entry.Key);
									MaterialTextures.Add(entry.Key, temp);
									break;
								}
							}
						}
					}
					else
					{
						if (MaterialParameters.Contains(param))
						{
							Parameter temp = (Parameter)MaterialParameters[param];
							temp.isCompiledIn = false;
							MaterialParameters.Remove(param);
							MaterialParameters.Add(param, temp);
						}
						else if (MaterialColors.Contains(param))
						{
							Parameter temp = (Parameter)MaterialColors[param];
							temp.isCompiledIn = false;
							MaterialColors.Remove(param);
							MaterialColors.Add(param, temp);
						}
						else
						{
							foreach (DictionaryEntry entry in MaterialTextures)
							{
								Parameter temp = (Parameter)entry.Value;
								if (temp.name == param)
								{
									temp.isCompiledIn = false;
									MaterialTextures.Remove(entry.Key);
									MaterialTextures.Add(entry.Key, temp);
									break;
								}
							}
						}
					}
				}

				foreach (string param in shader.psConstantList)
				{
					EffectHandle handle = EffectHandle.FromString(param);
					ConstantDescription[] paramDesc = null;
					try
					{
						paramDesc = shader.psConstantTable.GetConstantDescription(handle, 1);
					}
					catch (DirectXException e)
					{
						if (mainView.bVerbose)
							MessageBox.Show(e.Message + "\nCould not shader constant \"" + param + "\" in constant table");
					}

					if (paramDesc != null)
					{
						if (MaterialParameters.Contains(param))
						{
							Parameter temp = (Parameter)MaterialParameters[param];
							temp.constDescription = paramDesc[0];
							temp.vsConstant = false;
							MaterialParameters.Remove(param);
							MaterialParameters.Add(param, temp);
						}
						else if (MaterialColors.Contains(param))
						{
							Parameter temp = (Parameter)MaterialColors[param];
							temp.constDescription = paramDesc[0];
							temp.vsConstant = false;
							MaterialColors.Remove(param);
							MaterialColors.Add(param, temp);
						}
						else
						{
							foreach (DictionaryEntry entry in MaterialTextures)
							{
								Parameter temp = (Parameter)entry.Value;
								if (temp.name == param)
								{
									temp.constDescription = paramDesc[0];
									temp.vsConstant = false;
									MaterialTextures.Remove(entry.Key);
									MaterialTextures.Add(entry.Key, temp);
									break;
								}
							}
						}
					}
					else
					{
						if (MaterialParameters.Contains(param))
						{
							Parameter temp = (Parameter)MaterialParameters[param];
							temp.isCompiledIn = false;
							MaterialParameters.Remove(param);
							MaterialParameters.Add(param, temp);
						}
						else if (MaterialColors.Contains(param))
						{
							Parameter temp = (Parameter)MaterialColors[param];
							temp.isCompiledIn = false;
							MaterialColors.Remove(param);
							MaterialColors.Add(param, temp);
						}
						else
						{
							foreach (DictionaryEntry entry in MaterialTextures)
							{
								Parameter temp = (Parameter)entry.Value;
								if (temp.name == param)
								{
									temp.isCompiledIn = false;
									MaterialTextures.Remove(entry.Key);
									MaterialTextures.Add(entry.Key, temp);
									break;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Registers a new Parameter and returns its name through shaderConstant; a name already in
		/// MaterialParameters makes SortedList.Add throw.
		/// </summary>
		public void AddParameter(ref string shaderConstant, bool vsconst, string pComment)
		{
			Parameter temp = new Parameter(shaderConstant, vsconst);
			temp.comment = pComment;
			MaterialParameters.Add(temp.name, temp);
			shaderConstant = temp.name;
		}
		/// <summary>
		/// Both limits are parsed with Convert.ToSingle, so they follow the current culture's
		/// number format; an unknown constant is ignored.
		/// </summary>
		public void SetParameterClamp(string shaderConstant, string maxClamp, string minClamp)
		{
			if (MaterialParameters.Contains(shaderConstant))
			{
				Parameter param = (Parameter)MaterialParameters[shaderConstant];
				param.MaxClamp = Convert.ToSingle(maxClamp);
				param.MinClamp = Convert.ToSingle(minClamp);
				MaterialParameters.Remove(shaderConstant);
				MaterialParameters.Add(shaderConstant, param);
			}
		}
		/// <summary>
		/// Takes effect only when the parameter is already described as a scalar, which needs a
		/// constant-table description or SetParameterDesc first; otherwise the call does nothing.
		/// </summary>
		public void SetParameter(string shaderConstant, float floatValue)
		{
			if (MaterialParameters.Contains(shaderConstant))
			{
				Parameter param = (Parameter)MaterialParameters[shaderConstant];
				if (param.constDescription.Class == ParameterClass.Scalar)
				{
					param.fValue = floatValue;
					MaterialParameters.Remove(shaderConstant);
					MaterialParameters.Add(shaderConstant, param);
				}
			}
		}
		/// <summary>
		/// Writes only the first element of bValue, and only for scalar bool parameters.
		/// </summary>
		public void SetParameter(string shaderConstant, bool boolValue)
		{
			if (MaterialParameters.Contains(shaderConstant))
			{
				Parameter param = (Parameter)MaterialParameters[shaderConstant];
				if (param.constDescription.Class == ParameterClass.Scalar)
				{
					if (param.constDescription.ParameterType == ParameterType.Bool)
					{
						param.bValue[0] = boolValue;
						MaterialParameters.Remove(shaderConstant);
						MaterialParameters.Add(shaderConstant, param);
					}
				}
			}
		}
		/// <summary>
		/// Fills the first vector with X, Y and Z and sets W to 0, so (1, 2, 3) is stored as (1, 2,
		/// 3, 0).
		/// </summary>
		public void SetParameter(string shaderConstant, Vector3 vectorValue)
		{
			if (MaterialParameters.Contains(shaderConstant))
			{
				Parameter param = (Parameter)MaterialParameters[shaderConstant];
				if (param.constDescription.Class == ParameterClass.Vector)
				{
					param.vValue[0].X = vectorValue.X;
					param.vValue[0].Y = vectorValue.Y;
					param.vValue[0].Z = vectorValue.Z;
					param.vValue[0].W = 0.0f;
					MaterialParameters.Remove(shaderConstant);
					MaterialParameters.Add(shaderConstant, param);
				}
			}
		}
		/// <summary>
		/// Replaces the whole first vector, W included.
		/// </summary>
		public void SetParameter(string shaderConstant, Vector4 vectorValue)
		{
			if (MaterialParameters.Contains(shaderConstant))
			{
				Parameter param = (Parameter)MaterialParameters[shaderConstant];
				if (param.constDescription.Class == ParameterClass.Vector)
				{
					param.vValue[0] = vectorValue;
					MaterialParameters.Remove(shaderConstant);
					MaterialParameters.Add(shaderConstant, param);
				}
			}
		}
		/// <summary>
		/// Sets class, type, rows and columns by hand, so the setters that check the class work
		/// before a compiled constant table supplies them.
		/// </summary>
		public void SetParameterDesc(string shaderConstant, ParameterClass pClass, ParameterType pType, int rows, int columns)
		{
			if (MaterialParameters.Contains(shaderConstant))
			{
				Parameter param = (Parameter)MaterialParameters[shaderConstant];
				ConstantDescription constDesc = param.constDescription;
				constDesc.Class = pClass;
				constDesc.ParameterType = pType;
				constDesc.Rows = rows;
				constDesc.Columns = columns;
				param.constDescription = constDesc;
				MaterialParameters.Remove(shaderConstant);
				MaterialParameters.Add(shaderConstant, param);
			}
		}
		/// <summary>
		/// Marks the parameter as a texture object and maps the XmlTextureType to the matching
		/// texture ParameterType; a type not listed keeps the previous ParameterType.
		/// </summary>
		public void SetParameterTextureData(string shaderConstant, string source, string resourceId, XmlTextureType type)
		{
			if (MaterialParameters.Contains(shaderConstant))
			{
				Parameter param = (Parameter)MaterialParameters[shaderConstant];
				param.TextureResourceId = resourceId;
				param.textureSource = source;
				ConstantDescription constDesc = param.constDescription;
				constDesc.Class = ParameterClass.Object;
				switch (type)
				{
					case XmlTextureType.Texture1D:
						constDesc.ParameterType = ParameterType.Texture1D;
						break;
					case XmlTextureType.Texture2D:
						constDesc.ParameterType = ParameterType.Texture2D;
						break;
					case XmlTextureType.Texture3D:
						constDesc.ParameterType = ParameterType.Texture3D;
						break;
					case XmlTextureType.TextureCube:
						constDesc.ParameterType = ParameterType.TextureCube;
						break;
				}
				param.constDescription = constDesc;
				MaterialParameters.Remove(shaderConstant);
				MaterialParameters.Add(shaderConstant, param);
			}
		}
		/// <summary>
		/// Parses the text by the parameter's current class. For vectors it splits on commas: four
		/// parts set X, Y, Z and W, three parts set X, Y and Z with W at 0, and any other count
		/// changes nothing. A bool scalar is true when the text starts with 't', 'T' or '1', so
		/// "True" gives true and "false" gives false; any other scalar is parsed as a float.
		/// </summary>
		public void SetParameter(string shaderConstant, string sValue)
		{
			if (MaterialParameters.Contains(shaderConstant))
			{
				Parameter param = (Parameter)MaterialParameters[shaderConstant];
				if (param.constDescription.Class == ParameterClass.Vector)
				{
					char[] charSeperators = new char[]{','};
					string[] result = sValue.Split(charSeperators);
					
					if (result.Length == 4)
					{
						Vector4 vectorValue = new Vector4();
						vectorValue.X = Convert.ToSingle(result[0]);
						vectorValue.Y = Convert.ToSingle(result[1]);
						vectorValue.Z = Convert.ToSingle(result[2]);
						vectorValue.W = Convert.ToSingle(result[3]);
						SetParameter(shaderConstant, vectorValue);
					}
					else if (result.Length == 3)
					{
						Vector3 vectorValue = new Vector3();
						vectorValue.X = Convert.ToSingle(result[0]);
						vectorValue.Y = Convert.ToSingle(result[1]);
						vectorValue.Z = Convert.ToSingle(result[2]);
						SetParameter(shaderConstant, vectorValue);
					}
				}
				else if (param.constDescription.Class == ParameterClass.Scalar)
				{
					if (param.constDescription.ParameterType == ParameterType.Bool)
					{
						bool boolValue = (char.ToLower(sValue[0]) == 't' || sValue[0] == '1');
						SetParameter(shaderConstant, boolValue);
					}
					else
					{
						float floatValue = Convert.ToSingle(sValue);
						SetParameter(shaderConstant, floatValue);
					}
				}
			}
		}
		/// <summary>
		/// Flags the selectors as changed before the lookup, so even an unknown selector name makes
		/// the next GetShader recompile. A bool selector's macro becomes "1" or "0".
		/// </summary>
		public void SetSelector(string selector, bool bValue)
		{
			MaterialShader.selectorsChanged = true;
			if (MaterialShader.selectors.Contains(selector))
			{
				XmlSelectorData data = (XmlSelectorData)MaterialShader.selectors[selector];
				if (data.isBool)
				{
					data.macro.Definition = (bValue ? "1" : "0");
					MaterialShader.selectors.Remove(selector);
					MaterialShader.selectors.Add(selector, data);
				}
			}
		}
		/// <summary>
		/// Counterpart for numeric selectors, where 3 sets the macro definition to "3"; bool
		/// selectors are left unchanged.
		/// </summary>
		public void SetSelector(string selector, int iValue)
		{
			MaterialShader.selectorsChanged = true;
			if (MaterialShader.selectors.Contains(selector))
			{
				XmlSelectorData data = (XmlSelectorData)MaterialShader.selectors[selector];
				if (!data.isBool)
				{
					data.macro.Definition = iValue.ToString();
					MaterialShader.selectors.Remove(selector);
					MaterialShader.selectors.Add(selector, data);
				}
			}
		}
		/// <summary>
		/// Dispatches on the selector's kind: numeric selectors parse the text as Int32, and bool
		/// selectors use the same 't' or '1' test as SetParameter.
		/// </summary>
		public void SetSelector(string selector, string sValue)
		{
			MaterialShader.selectorsChanged = true;
			if (MaterialShader.selectors.Contains(selector))
			{
				XmlSelectorData data = (XmlSelectorData)MaterialShader.selectors[selector];
				if (!data.isBool)
					SetSelector(selector, Convert.ToInt32(sValue));
				else
					SetSelector(selector, (char.ToLower(sValue[0]) == 't' || sValue[0] == '1'));
			}
		}
		/// <summary>
		/// Sets the shader only once. When none is set and the id is in XmlShaderNode.ShaderList, a
		/// new XmlShaderNode is built from the registered entry. An unknown id leaves
		/// MaterialShader null, and calls made after a shader is set are ignored.
		/// </summary>
		public void AddShader(string id)
		{
			//Get Shader from list
			if (MaterialShader == null && XmlShaderNode.ShaderList.Contains(id))
				MaterialShader = new XmlShaderNode((XmlShaderNode)XmlShaderNode.ShaderList[id]);
		}
		/// <summary>
		/// Searches parameters, then colors, then textures, then shader selectors, and stops at the
		/// first list that holds the key. Texture keys are "name:textureId", so a texture matches
		/// only when that full key is passed.
		/// </summary>
		public void AddComment(string pName, string pComment)
		{
			//Parameters
			if (MaterialParameters.Contains(pName))
			{
				Parameter param = (Parameter)MaterialParameters[pName];
				param.comment = pComment;
				MaterialParameters.Remove(pName);
				MaterialParameters.Add(pName, param);
				return;
			}
			//Colors
			if (MaterialColors.Contains(pName))
			{
				Parameter param = (Parameter)MaterialColors[pName];
				param.comment = pComment;
				MaterialColors.Remove(pName);
				MaterialColors.Add(pName, param);
				return;
			}
			//Textures
			if (MaterialTextures.Contains(pName))
			{
				Parameter param = (Parameter)MaterialTextures[pName];
				param.comment = pComment;
				MaterialTextures.Remove(pName);
				MaterialTextures.Add(pName, param);
				return;
			}
			//Selectors
			if (MaterialShader.selectors.Contains(pName))
			{
				XmlSelectorData data = (XmlSelectorData)MaterialShader.selectors[pName];
				data.comment = pComment;
				MaterialShader.selectors.Remove(pName);
				MaterialShader.selectors.Add(pName, data);
			}
		}
		/// <summary>
		/// For each color node, it moves a parameter whose name matches the channel out of
		/// MaterialParameters into MaterialColors, then sets the color on its entry in
		/// MaterialColors. A parameter that is already a color goes only through the second loop.
		/// Each loop breaks right after changing its list, so the enumeration is never resumed.
		/// </summary>
		public void AddColors(ArrayList colors)
		{
			foreach (ColorNode node in colors)
			{
				foreach (DictionaryEntry entry in MaterialParameters)
				{
					Parameter param = (Parameter)entry.Value;
					if (param.name == node.Channel)
					{
						MaterialParameters.Remove(entry.Key);
						param.color[0] = node.color;
						param.isColor = true;
						MaterialColors.Add(entry.Key, param);
						break;
					}
				}

				foreach (DictionaryEntry entry in MaterialColors)
				{
					Parameter param = (Parameter)entry.Value;
					if (param.name == node.Channel)
					{
						MaterialColors.Remove(entry.Key);
						param.color[0] = node.color;
						MaterialColors.Add(entry.Key, param);
						break;
					}
				}
			}
		}
		/// <summary>
		/// Reads four numbers in red, green, blue, alpha order, each scaled by 255, so each is
		/// expected in 0 to 1. For example "1, 0.5, 0, 1" gives A 255, R 255, G 127 (127.5
		/// truncated) and B 0. The parameter moves from MaterialParameters to MaterialColors, and a
		/// name not found there does nothing.
		/// </summary>
		public void AddColor(string pName, string cValue)
		{
			//Get a float array from cValue
			foreach (DictionaryEntry entry in MaterialParameters)
			{
				Parameter param = (Parameter)entry.Value;
				if (param.name == pName)
				{
					MaterialParameters.Remove(entry.Key);
					char[] delimiterChars = {' ', ',', '\t','\r', '\n' };
					// Consecutive delimiters such as ", " would produce empty entries, so those
					// are dropped.
					string[] result = cValue.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
					param.color[0] = System.Drawing.Color.FromArgb((int)(Convert.ToSingle(result[3])*255), (int)(Convert.ToSingle(result[0])*255), (int)(Convert.ToSingle(result[1])*255), (int)(Convert.ToSingle(result[2])*255));
					param.isColor = true;
					MaterialColors.Add(entry.Key, param);
					break;
				}
			}
		}
		/// <summary>
		/// Moves the parameter named parameterMap into MaterialTextures under "name:textureId". If
		/// textureId is registered in XmlTextureNode.TextureList, that texture gets the parameter's
		/// comment and the sampler states keyed for this sampler name; for an unregistered id only
		/// the move happens.
		/// </summary>
		public void AddTexture(string parameterMap,string textureId)
		{
			foreach (DictionaryEntry entry in MaterialParameters)
			{
				Parameter param = (Parameter)entry.Value;
				if (param.name == parameterMap)
				{
					//Remove the param from the list and add it to the texture list
					MaterialParameters.Remove(entry.Key);
					MaterialTextures.Add(param.name+":"+textureId, param);
					XmlTextureNode tex = (XmlTextureNode)XmlTextureNode.TextureList[textureId];
					if (tex != null)
					{
						tex.comment = param.comment;
						//Add sampler states from the base material
						XmlMaterialNode baseMaterial = (this.baseMaterialId != null) ? (XmlMaterialNode)BaseMaterialList[this.baseMaterialId] : null;
						if (baseMaterial != null)
						{
							foreach (DictionaryEntry sampState in baseMaterial.MaterialSamplerStates)
							{
								SamplerState samplerState = (SamplerState)sampState.Value;
								string key = (string)sampState.Key;
								// The sampler name before ':' in the "name:state" key must equal the
								// parameter name. Base material states are applied first and this
								// material's own states after, so the material's values come last.
								if (key.StartsWith(param.name + ":"))
									tex.AddSamplerState(samplerState.Name, samplerState.Value);
							}
						}

						foreach (DictionaryEntry sampState in MaterialSamplerStates)
						{
							SamplerState samplerState = (SamplerState)sampState.Value;
							string key = (string)sampState.Key;
							if (key.StartsWith(param.name + ":"))
								tex.AddSamplerState(samplerState.Name, samplerState.Value);
						}
					}
					break;
				}
			}
		}

		//Trivial Accessors
		public string materialId
		{get{return MaterialId;}}

		/// <summary>
		/// Used as the key into BaseMaterialList whenever parameters, sampler states or
		/// transparency are inherited.
		/// </summary>
		public string baseMaterialId
		{
			get{return BaseMaterialId;}
			set{BaseMaterialId = value;}
		}

		/// <summary>
		/// Kept as text, as it was set.
		/// </summary>
		public string numLights
		{
			get{return PassNumLights;}
			set{PassNumLights = value;}
		}
		public string supportedLights
		{
			get{return PassSupportedLights;}
			set{PassSupportedLights = value;}
		}

		/// <summary>
		/// True when any render state whose lowercased name contains "alphablendenable" has a value
		/// containing 't'. This material is checked first and then its base, so "TRUE" and "true"
		/// count while "false" and "0" do not.
		/// </summary>
		public bool isTransparent
		{
			get
			{
				foreach (DictionaryEntry entry in MaterialRenderStates)
				{
					MaterialRenderState state = (MaterialRenderState)entry.Value;
					string name = state.Name.ToLower();
					string value = state.Value.ToLower();
					if ((name.IndexOf("alphablendenable") != -1) && (value.IndexOf("t") != -1))
						return true;
				}

				// Without a registered base material only this material's states are checked.
				XmlMaterialNode baseMaterial = (this.baseMaterialId != null) ? (XmlMaterialNode)BaseMaterialList[this.baseMaterialId] : null;
				if (baseMaterial == null)
					return false;
				foreach (DictionaryEntry entry in baseMaterial.materialRenderStates)
				{
					MaterialRenderState state = (MaterialRenderState)entry.Value;
					string name = state.Name.ToLower();
					string value = state.Value.ToLower();
					if ((name.IndexOf("alphablendenable") != -1) && (value.IndexOf("t") != -1))
						return true;
				}

				return false;
			}
		}
		/// <summary>
		/// An id that is not a color gives opaque black.
		/// </summary>
		public System.Drawing.Color GetColor(string colorId)
		{
			object param = MaterialColors[colorId];
			if (param != null)
			{
				Parameter parameter = (Parameter)param;
				return parameter.color[0];
			}
			return System.Drawing.Color.FromArgb(255, 0, 0, 0);
		}

		public BaseTexture GetTexture(string textureId)
		{
			// MaterialTextures stores Parameter values under "name:textureId", so the texture
			// key is the part after the parameter name. A missing key returns null.
			object entry = MaterialTextures[textureId];
			// With key "diffuseMap:Stone:diffuseMap" and parameter name "diffuseMap", the
			// substring from index 11 is "Stone:diffuseMap", the id FindTexturesFromTable
			// registered.
			string key = (entry != null) ? textureId.Substring(((Parameter)entry).name.Length + 1) : null;
			if (key != null)
			{
                XmlTextureNode textureNode = (XmlTextureNode)XmlTextureNode.TextureList[key];
				return textureNode.d3dTexture;
			}

			return null;
		}

		/// <summary>
		/// Compiles on demand: it recompiles when the material was never compiled, when selectors
		/// changed, or when either compiled shader is missing. FindTexturesFromTable runs before
		/// AddParametersFromTable, so samplers are already in MaterialTextures when descriptions
		/// are stored and are found there by name. AddShader must have set a shader first.
		/// </summary>
		public XmlShaderNode GetShader()
		{
			if (ShadersCompiled == false || MaterialShader.selectorsChanged || MaterialShader.pShader == null || MaterialShader.vShader == null)
			{
				MaterialShader.CompileShader();

				//Now build the material lists
				FindTexturesFromTable();
				AddParametersFromTable();

				ShadersCompiled = true;
			}
			return MaterialShader;
		}

		/// <summary>
		/// Does the same rebuild as GetShader without the checks.
		/// </summary>
		public void ForceShaderRecompile()
		{
			MaterialShader.CompileShader();

			//Now build the material lists
			FindTexturesFromTable();
			AddParametersFromTable();

			ShadersCompiled = true;
		}

		/// <summary>
		/// Only clears the flag, and the next GetShader does the work.
		/// </summary>
		public void MarkForShaderRecompile()
		{
			ShadersCompiled = false;
		}

		/// <summary>
		/// Recompiles and refreshes descriptions but skips texture discovery and leaves
		/// ShadersCompiled unchanged, so a material not yet compiled through GetShader or
		/// ForceShaderRecompile gets compiled and rebuilt again by the next GetShader.
		/// </summary>
		public void LoadShaderRecompile()
		{
			MaterialShader.CompileShader();
			//Update parameter/texture lists from constant table
			AddParametersFromTable();
		}

		/// <summary>
		/// These accessors return the live lists, so changes made through them act on this
		/// material.
		/// </summary>
		public SortedList materialTextures
		{
			get{return MaterialTextures;}
		}
		public SortedList materialParameters
		{
			get{return MaterialParameters;}
		}
		public SortedList materialColors
		{
			get{return MaterialColors;}
		}
		public SortedList materialRenderStates
		{
			get{return MaterialRenderStates;}
		}
		/// <summary>
		/// Needs a shader set by AddShader.
		/// </summary>
		public string materialShaderId
		{
			get{return MaterialShader.shaderId;}
		}
		public XmlShaderNode materialShader
		{
			get{return MaterialShader;}
		}

		//STATIC PARTS
		public static SortedList InstanceMaterialList = null;
		/// <summary>
		/// Both registries are shared by every XmlMaterialNode and filled only by the two-argument
		/// constructor, keyed by material id. Instanced materials go to InstanceMaterialList and
		/// base materials go here.
		/// </summary>
		public static SortedList BaseMaterialList = null;

	}
}
