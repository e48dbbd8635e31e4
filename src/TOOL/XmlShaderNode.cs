/*
 * Loads a vertex and pixel shader pair for the editor and lets callers set their constants. The
 * Add methods record each shader file and scan it for top-level constant declarations and "//>"
 * property lines. CompileShader then writes copies of both sources with the selector macros
 * prepended and builds Direct3D shaders and constant tables from them, and the Set methods push
 * values through those tables. The first node created for each shader id is registered in the
 * static ShaderList. Both stages must be added before CompileShader runs, and an HLSL compile must
 * fill the constant tables before any Set method or ResetConstants is called.
 */
namespace TOOL
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Windows.Forms;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;

	/// This is the class which holds all the Node information for an xml shader
	public class XmlShaderNode : IRefCounted
	{
		/// <summary>
		/// Static registry of nodes keyed by shader id, shared by all instances and created by the
		/// first id constructor that runs.
		/// </summary>
		public static SortedList ShaderList = null;

		//Xml shader data
		private string ShaderId = null;
		/// <summary>
		/// Paths are stored as XDX20FileParser.MakeRelativePath returns them, and CompileShader
		/// reopens these stored paths.
		/// </summary>
		private string VertexShaderFile = null;
		private string PixelShaderFile = null;
		private string VertexShaderEntryFunction = null;
		private string PixelShaderEntryFunction = null;
		/// <summary>
		/// Compile profiles for each stage; a "target =" property line in the shader file overrides
		/// whatever an Add method set.
		/// </summary>
		private string TargetVertexShader = null;
		private string TargetPixelShader = null;
		private XmlShaderType VertexShaderType;
		private XmlShaderType PixelShaderType;
		//The constants used by the shaders
		public static string[] ShaderConstantTypes = new string[] {
		                                                           	"float4x4",
					"float4",
					"float3",
					"float2",
					"float",
					"sampler",
					"sampler1D",
					"sampler2D",
					"sampler3D",
					"samplerCUBE",
					"bool"
		                                                           };


		//The compiled Shaders
		private VertexShader VShader = null; private PixelShader PShader = null;
		//The shaders constants tables
		private ConstantTable VSConstantTable = null,PSConstantTable = null;

		//Named Parameter lists
		private ArrayList VSConstantList = null,PSConstantList = null;
        /// <summary>
        /// Selector macros keyed by macro name, each value an XmlSelectorData; they are filled
        /// while parsing "//&gt; selector" lines and emitted as #define lines by CompileShader.
        /// </summary>
        private SortedList Selectors = null;
        /// <summary>
        /// Set by the copy constructor, cleared at the end of CompileShader, and writable from
        /// outside through selectorsChanged.
        /// </summary>
        private bool SelectorsChanged = false;

		//Constructor with only the shaderid known.  We then need to instance the
		//shader later
		public XmlShaderNode(string shaderId)
		{
			ShaderId = shaderId;
			RefCount = 1;
		    Selectors = new SortedList();
            if (ShaderList == null)
			{
				ShaderList = new SortedList();
			}
			// If the id is already registered, the earlier node stays in ShaderList and this one
			// is not added, so a duplicate id does not throw.
			if (!ShaderList.Contains(shaderId))
				ShaderList.Add(shaderId, this);
			// HLSL is the default until an Add overload or a program_type property line says
			// otherwise.
			VertexShaderType = XmlShaderType.HLSL;
			PixelShaderType = XmlShaderType.HLSL;
		}

		///Copy constructor
        public XmlShaderNode(XmlShaderNode shaderNode)
        {
            // Copies the file settings and parsed constant names but not the compiled shaders or
            // constant tables, and does not register in ShaderList.
            ShaderId = shaderNode.ShaderId;
            VertexShaderFile = shaderNode.VertexShaderFile;
            PixelShaderFile = shaderNode.PixelShaderFile;
            VertexShaderEntryFunction = shaderNode.VertexShaderEntryFunction;
            PixelShaderEntryFunction = shaderNode.PixelShaderEntryFunction;
            TargetVertexShader = shaderNode.TargetVertexShader;
            TargetPixelShader = shaderNode.TargetPixelShader;
            VertexShaderType = shaderNode.VertexShaderType;
            PixelShaderType = shaderNode.PixelShaderType;
            VSConstantList = new ArrayList();
            // Both of the source's constant lists are enumerated, so both of its Add methods must
            // have run, or foreach throws on a null list.
            foreach(string s in shaderNode.VSConstantList)
            {
                VSConstantList.Add(s);
            }
            PSConstantList = new ArrayList();
            foreach(string s in shaderNode.PSConstantList)
            {
                PSConstantList.Add(s);
            }
            Selectors = new SortedList();
            // Each selector is rebuilt as a new XmlSelectorData from its name, definition, isBool
            // flag and comment, and is keyed by name as in the source.
            foreach(DictionaryEntry de in shaderNode.Selectors)
            {
                XmlSelectorData data = new XmlSelectorData();
                XmlSelectorData copy = (XmlSelectorData)de.Value;
                data.macro.Name = copy.macro.Name;
                data.macro.Definition = copy.macro.Definition;
                data.isBool = copy.isBool;
                data.comment = copy.comment;
                Selectors.Add(data.macro.Name, data);
            }
            // The copy has no compiled shaders yet, so it is flagged for compiling.
            SelectorsChanged = true;
        }

        #region Loading the Shader
		///Add a vertex shader file
		public void AddVertexShader(string shaderFile)
		{
			// The file is parsed from the path as given, while the path kept for CompileShader is
			// the one MakeRelativePath returns.
			VertexShaderFile = XDX20FileParser.MakeRelativePath(shaderFile);
			VSConstantList = ParseShaderConstants(shaderFile,true);
		}
		///Add a pixel shader file
		public void AddPixelShader(string shaderFile)
		{
			PixelShaderFile = XDX20FileParser.MakeRelativePath(shaderFile);
			PSConstantList = ParseShaderConstants(shaderFile,false);
		}
		///Add a vertex shader file
		public void AddVertexShader(string shaderFile, string entryFunction)
		{
			// The device profile is assigned before parsing, so a "//> target" line in the file
			// replaces it, and a "//> entry" line likewise replaces entryFunction.
			TargetVertexShader = ShaderLoader.GetVertexShaderProfile(DXWindow.d3dDevice);
			VertexShaderFile = XDX20FileParser.MakeRelativePath(shaderFile);
			VertexShaderEntryFunction = entryFunction;
			VSConstantList = ParseShaderConstants(shaderFile, true);
		}
		///Add a pixel shader file
		public void AddPixelShader(string shaderFile, string entryFunction)
		{
			TargetPixelShader = ShaderLoader.GetPixelShaderProfile(DXWindow.d3dDevice);
			PixelShaderFile = XDX20FileParser.MakeRelativePath(shaderFile);
			PixelShaderEntryFunction = entryFunction;
			PSConstantList = ParseShaderConstants(shaderFile, false);
		}
		///Add a vertex shader file
		public void AddVertexShader(string shaderFile, string entryFunction, string target, string type)
		{
			// The arguments are assigned before parsing, so target, entry or program_type property
			// lines in the file take precedence over them. Any type other than exactly "HLSL"
			// selects ASM.
			TargetVertexShader = target;
			VertexShaderFile = XDX20FileParser.MakeRelativePath(shaderFile);
			VertexShaderEntryFunction = entryFunction;
			VertexShaderType = (type == "HLSL") ? XmlShaderType.HLSL : XmlShaderType.ASM;
			VSConstantList = ParseShaderConstants(shaderFile, true);
		}
		///Add a pixel shader file
		public void AddPixelShader(string shaderFile, string entryFunction, string target, string type)
		{
			// Same order as the vertex overload: property lines in the file override the
			// arguments.
			TargetPixelShader = target;
			PixelShaderFile = XDX20FileParser.MakeRelativePath(shaderFile);
			PixelShaderEntryFunction = entryFunction;
			PixelShaderType = (type == "HLSL") ? XmlShaderType.HLSL : XmlShaderType.ASM;
			PSConstantList = ParseShaderConstants(shaderFile, false);
		}

		///Compile the Shaders
		public void CompileShader()
		{
			//Create all the selectors as definitions at the head of the file
			Macro[] macros = new Macro[Selectors.Count];
			// The macros array follows the SortedList's index order, which is name order.
			for (int i = 0; i < Selectors.Count; i++)
			{
				XmlSelectorData data = (XmlSelectorData)Selectors.GetByIndex(i);
			    // A selector whose definition is the word "bool" is written out with the value 0.
			    if (data.macro.Definition == "bool")
			    {
			        data.macro.Definition = "0";
			    }
				macros[i] = data.macro;
			}
			//Make a file with these definitions
			FileInfo vf = new FileInfo(VertexShaderFile);
			// VertexShaderFile and PixelShaderFile must both be set here; each reader is closed
			// once its copy has been written.
			StreamReader vsReader = vf.OpenText();
			FileInfo pf = new FileInfo(PixelShaderFile);
			StreamReader psReader = pf.OpenText();
			// Writes temp.vsh to the system temp folder: one line per selector such as "#define
			// USE_FOG 1", a blank line, then the vertex source unchanged. The name is fixed, so
			// each compile overwrites the previous copy.
			using (StreamWriter w = new StreamWriter(Path.GetTempPath()+"temp.vsh"))
			{
				for (int j = 0; j < Selectors.Count; j++)
					w.WriteLine("#define "+macros[j].Name+" "+macros[j].Definition);
				w.WriteLine(" ");
				string line = vsReader.ReadLine();
				while (line != null)
				{
					w.WriteLine(line);
					line = vsReader.ReadLine();
				}
				vsReader.Close();
			}
			//Make a file with these definitions
			using (StreamWriter w = new StreamWriter(Path.GetTempPath()+"temp.psh"))
			{
				for (int j = 0; j < Selectors.Count; j++)
					w.WriteLine("#define "+macros[j].Name+" "+macros[j].Definition);
				w.WriteLine(" ");
				string line = psReader.ReadLine();
				while (line != null)
				{
					w.WriteLine(line);
					line = psReader.ReadLine();
				}
				psReader.Close();
			}
			//Compile or Assemble the vertex and pixel shaders
			string vBuff,pBuff,errors;
			// The type may have come from a program_type line read during parsing rather than from
			// an Add argument.
			if (vertexShaderType == XmlShaderType.HLSL)
			{
				ShaderFlags flags = 0;
				// The temp copy is compiled instead of the original, so the selector defines are
				// in effect; VSConstantTable is filled through the out argument.
				GraphicsStream stream = ShaderLoader.CompileShaderFromFile(Path.GetTempPath()+"temp.vsh", VertexShaderEntryFunction, null, null,
				                                           TargetVertexShader, flags, out errors, out VSConstantTable);
				// Errors are only shown. Compiling continues, and VShader is replaced only when a
				// stream comes back, so a failed compile keeps any earlier shader.
				if (errors != null)
				{
					MessageBox.Show(errors,"Error Compiling Vertex Shader '"+VertexShaderFile+"'");
				}
				if (stream != null)
				{
					VShader = new VertexShader(DXWindow.d3dDevice, stream);
				}
			}
			else if (vertexShaderType == XmlShaderType.ASM)
			{
				mainView.ErrorMessage("Scene Editor support for Assembly Shaders is Coming SOON!", "Error");
				ShaderFlags flags = 0;
				GraphicsStream stream = ShaderLoader.FromFile(Path.GetTempPath()+"temp.vsh", null, null, flags,
				                                           out vBuff);
				if (vBuff != null)
				{
					MessageBox.Show(vBuff,"Error Assembling Vertex Shader '"+VertexShaderFile+"'");
				}
				if (stream != null)
				{
					VShader = new VertexShader(DXWindow.d3dDevice, stream);
				}
			}

			if (pixelShaderType == XmlShaderType.HLSL)
			{
				ShaderFlags flags = 0;
				GraphicsStream stream = ShaderLoader.CompileShaderFromFile(Path.GetTempPath()+"temp.psh", PixelShaderEntryFunction, null, null,
				                                           TargetPixelShader, flags, out pBuff, out PSConstantTable);
				if (pBuff != null)
				{
					MessageBox.Show(pBuff,"Error Compiling Pixel Shader '"+PixelShaderFile+"'");
				}
				if (stream != null)
				{
					PShader = new PixelShader(DXWindow.d3dDevice, stream);
				}
			}
			else if (pixelShaderType == XmlShaderType.ASM)
			{
				mainView.ErrorMessage("Scene Editor support for Assembly Shaders is Coming SOON!", "Error");
				ShaderFlags flags = 0;
				GraphicsStream stream = ShaderLoader.FromFile(Path.GetTempPath()+"temp.psh", null, null, flags,
				                                           out pBuff);
				if (pBuff != null)
				{
					MessageBox.Show(pBuff,"Error Assembling Pixel Shader '"+PixelShaderFile+"'");
				}
				if (stream != null)
				{
					PShader = new PixelShader(DXWindow.d3dDevice, stream);
				}
			}
            // Cleared even if one of the stages failed to compile.
            SelectorsChanged = false;
		}

		///Check to see if a Semicolon is at the end of this line or in the other
		///parameters
		///Only need this because of bad syntax allowed in hlsl, assembly shaders are
		///better
		private bool CheckForSemiColon(int start, string[] parsedLine)
		{
			// Scans from start to the end of the split line, so a semicolon in a later token still
			// counts. For example, "float4 x : register(c0);" splits into float4, x, an empty
			// token and "register(c0);", and the search from x finds the semicolon.
			for (int i = start; i < parsedLine.Length; i++)
			{
				if (parsedLine[i].IndexOf(";") != -1)
				{
					return(true);
				}
			}
			return(false);
		}
		#endregion

		#region Parsing Code
		/// <summary>
		/// Reads a shader source line by line and returns the names of constants declared outside
		/// braces. It also applies "//&gt;" property lines (selector, program_type, entry, target)
		/// to this node's fields for the stage chosen by vertexShader.
		/// </summary>
		private ArrayList ParseShaderConstants(string shaderFile, bool vertexShader)
		{
			ArrayList retval = new ArrayList();
			FileInfo f = new FileInfo(shaderFile);
			StreamReader sr = f.OpenText();
			string wholeLine = sr.ReadLine();
			// Brace depth; at most one { and one } are counted per line.
			int scopeState = 0;

			//Go until we reach the end of the file
			while (wholeLine != null)
			{
				//Check for scope symbols
				//We have entered a new scope, check if we have to leave it
				if (wholeLine.IndexOf("{")!= -1)
				{
					// A line that opens a scope is skipped along with everything up to and
					// including the line where the depth returns to 0, so members inside braces
					// are never taken as constants. When { and } share a line, the depth is
					// already 0 and the line is parsed normally.
					scopeState ++;
					if (wholeLine.IndexOf("}")!=-1)
						scopeState --;
					//Only search for bracket pair if it has not been found on the same line
					if (scopeState != 0)
					{
						wholeLine = sr.ReadLine();
						while (scopeState != 0 && wholeLine != null)
						{
							if (wholeLine.IndexOf("}")!= -1)
								scopeState --;
							if (wholeLine.IndexOf("{") != -1)
								scopeState ++;
							wholeLine = sr.ReadLine();
						}
						continue;
					}
				}
				//Parse the line only if it is delcaring a constant
				if (wholeLine != null)
				{
					//Split into constituent parts
					char[]  delimiterChars = {' ', '\t',':',','};
					// Colons and commas also split, so semantics and register bindings become
					// separate tokens.
					string[] parsedLine = wholeLine.Split(delimiterChars);
					//Find the first non-empty string
					int j = 0;
					// j stops at the last token even if that token is empty, so parsedLine[j] is
					// always a valid index; a blank line gives a single empty token.
					for (;j < parsedLine.Length-1 && parsedLine[j] == "";j++) { }
					for (int i = 0; i < ShaderConstantTypes.Length; i++)
					{
						string variableName = "";
						// Only the first non-empty token is compared, and exactly, so a line
						// starting with any other word, such as a modifier before the type, is not
						// recorded.
						if (parsedLine[j] == ShaderConstantTypes[i])
						{
							//It is a constant, find the next non-whitespace string and store that as
							// the variable name
							for (int k = j+1; k < parsedLine.Length; k++)
							{
								// The name is the first non-empty token after the type, and it is
								// taken only if a semicolon appears in it or in a later token.
								if (variableName.Length == 0 && parsedLine[k] != "" && CheckForSemiColon(k,parsedLine))
								{
									//If the array declaration is there then remove it
									if (parsedLine[k].IndexOf("[")!= -1)
									{
										int index = parsedLine[k].IndexOf("[");
										// The [ is kept: "bones[20];" gives "bones[", the marker
										// Parameter uses to detect arrays.
										variableName = parsedLine[k].Substring(0,index+1);
									}
									//If the semicolon is there, take it off
									else if (parsedLine[k].IndexOf(";")!= -1)
									{
										// Drops only the last character of the token: "light;"
										// gives "light".
										variableName = parsedLine[k].Substring(0,parsedLine[k].Length-1);
									}
									else
									{
										variableName = parsedLine[k];
									}
								}
								// A "//" token after the name appends ":" and then each remaining
								// token followed by a space: "float4 lightDir; // sun dir" gives
								// "lightDir:sun dir ".
								if (variableName.Length != 0 && parsedLine[k] == "//")
								{
									//Concatenate the rest of the line on and break out
									variableName += ":";
									for (int l = k+1; l < parsedLine.Length; l++)
									{
										variableName = variableName + parsedLine[l] + " ";
									}
									break;
								}
							}
							if (variableName != "")
							{
								retval.Add(variableName);
							}
							break;
						}
					}

					// Property lines begin with the token "//>", and every later token on the line
					// is tried as a keyword followed by "= value".
					if (parsedLine[j] == "//>")
					{
						//Parse shader property block
						//Find either program_type or entry or target followed by '=' sign
						for (int l = j+1;l < parsedLine.Length; l++)
						{
						    // Example: "//> selector USE_FOG = bool // fog on" gives name USE_FOG,
						    // definition "bool" with isBool set, and comment "fog on ".
						    if (parsedLine[l] == "selector")
						    {
						        bool foundName = false;
						        bool foundDefinition = false;
						        bool readComment = false;
						        bool readDefinition = false;
						        Macro newMacro = new Macro();
						        XmlSelectorData dataStorage = new XmlSelectorData();
						        for (int m = l+1; m < parsedLine.Length; m++)
						        {
						            if (readComment && parsedLine[m] != "")
						            {
						                dataStorage.comment += parsedLine[m] + " ";
						            }
                                    if (foundDefinition && parsedLine[m] == "//")
                                    {
                                        readComment = true;
                                    }
                                    if (!readDefinition)
                                    {
                                        if (foundDefinition && parsedLine[m] != "")
                                        {
                                            newMacro.Definition = parsedLine[m];
                                            dataStorage.macro = newMacro;
                                            dataStorage.isBool = (newMacro.Definition == "bool");
                                            readDefinition = true;
                                        }
                                    }
						            if (foundName && parsedLine[m] == "=")
						            {
						                foundDefinition = true;
						            }
						            // Checked last in the loop, so on the pass that takes the
						            // name, that token has not been tested as "=" or as the
						            // definition.
						            if (!foundName && parsedLine[m] != "")
						            {
						                newMacro.Name = parsedLine[m];
						                foundName = true;
						            }
						        }
						        if (foundName)
						        {
						            // The first declaration of a name wins; later ones are
						            // ignored, including those from the other shader file, since
						            // both files share Selectors.
						            if (!Selectors.Contains(newMacro.Name))
						            {
						                Selectors.Add(newMacro.Name, dataStorage);
						            }
						        }
						    }
						    else if (parsedLine[l] == "program_type")
							{
								// Any value other than exactly "HLSL" after the "=" selects ASM
								// for the stage being parsed.
								bool foundEqualSign = false;
								string name = null;
								for (int m = l+1; m < parsedLine.Length; m++)
								{
								    if (foundEqualSign && parsedLine[m] != "")
								    {
								        name = parsedLine[m];
								        if (vertexShader)
								        {
								            VertexShaderType = (name == "HLSL") ? XmlShaderType.HLSL : XmlShaderType.ASM;
								        }
								        else
								        {
								            PixelShaderType = (name == "HLSL") ? XmlShaderType.HLSL : XmlShaderType.ASM;
								        }
								        break;
								    }
								    if (parsedLine[m] == "=")
								    {
								        foundEqualSign = true;
								    }
								}
							}
							else if (parsedLine[l] == "entry")
							{
								// For example, "//> entry = main" sets the entry function of the
								// stage being parsed to main.
								bool foundEqualSign = false;
								string name = null;
								for (int m = l+1; m < parsedLine.Length; m++)
								{
								    if (foundEqualSign && parsedLine[m] != "")
								    {
								        name = parsedLine[m];
								        if (vertexShader)
								        {
								            VertexShaderEntryFunction = name;
								        }
								        else
								        {
								            PixelShaderEntryFunction = name;
								        }
								        break;
								    }
								    if (parsedLine[m] == "=")
								    {
								        foundEqualSign = true;
								    }
								}
							}
							else if (parsedLine[l] == "target")
							{
								bool foundEqualSign = false;
								string name = null;
								for (int m = l+1; m < parsedLine.Length; m++)
								{
								    if (foundEqualSign && parsedLine[m] != "")
								    {
								        name = parsedLine[m];
								        if (vertexShader)
								        {
								            TargetVertexShader = name;
								        }
								        else
								        {
								            TargetPixelShader = name;
								        }
								        break;
								    }
								    if (parsedLine[m] == "=")
								    {
								        foundEqualSign = true;
								    }
								}
							}
						}
					}
					// Only reached for lines that were not skipped as part of a braced scope.
					wholeLine = sr.ReadLine();
				}
			}
			sr.Close();
			return(retval);
		}
		#endregion

	    /// Readonly
	    public static SortedList shaderList
	    {
	        get
	        {
	            return ShaderList;
	        }
	    }
        public string shaderId
		{
			get
			{
				return ShaderId;
			}
		}
        public string vertexShaderFile
        {
            get
            {
                return VertexShaderFile;
            }
        }
        public string pixelShaderFile
        {
            get
            {
                return PixelShaderFile;
            }
        }
        /// <summary>
        /// Null until CompileShader gets a compiled stream for the vertex stage.
        /// </summary>
        public VertexShader vShader
        {
            get
            {
                return VShader;
            }
        }
        public PixelShader pShader
        {
            get
            {
                return PShader;
            }
        }
        public XmlShaderType pixelShaderType
        {
            get
            {
                return PixelShaderType;
            }
        }
        public XmlShaderType vertexShaderType
        {
            get
            {
                return VertexShaderType;
            }
        }
        public string pixelShaderEntryFunction
        {
            get
            {
                return PixelShaderEntryFunction;
            }
        }
        public string vertexShaderEntryFunction
        {
            get
            {
                return VertexShaderEntryFunction;
            }
        }
        public string targetVertexShader
        {
            get
            {
                return TargetVertexShader;
            }
        }
        public string targetPixelShader
        {
            get
            {
                return TargetPixelShader;
            }
        }
        /// <summary>
        /// Null until the vertex stage is compiled as HLSL; the VS Set methods and ResetConstants
        /// read it.
        /// </summary>
        public ConstantTable vsConstantTable
        {
            get
            {
                return VSConstantTable;
            }
        }
        public ConstantTable psConstantTable
        {
            get
            {
                return PSConstantTable;
            }
        }
        /// <summary>
        /// Names as produced by ParseShaderConstants: array names end in "[", and commented names
        /// carry ":" plus the comment.
        /// </summary>
        public ArrayList vsConstantList
        {
            get
            {
                return VSConstantList;
            }
        }
        public ArrayList psConstantList
        {
            get
            {
                return PSConstantList;
            }
        }
        public bool selectorsChanged
        {
            get
            {
                return SelectorsChanged;
            }
            set
            {
                SelectorsChanged = value;
            }
        }
	    public SortedList selectors
	    {
	        get
	        {
	            return Selectors;
	        }
	    }

		#region Set Shader Stuff
		//Set Shader Constants
		//Vertex Shader
		public void SetVSConstant(EffectHandle fxHandle,Vector4 data)
		{
			// The handle overloads write directly into the vertex constant table on the shared
			// device; the string overloads below first build the handle from the constant name.
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetVSConstant(EffectHandle fxHandle,Vector4[] data)
		{}
		public void SetVSConstant(EffectHandle fxHandle,Matrix data)
		{
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetVSConstant(EffectHandle fxHandle,Matrix[] data)
		{}
		public void SetVSConstant(EffectHandle fxHandle,bool[] data)
		{
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetVSConstant(EffectHandle fxHandle,float data)
		{
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetVSConstant(EffectHandle fxHandle,float[] data)
		{}
		public void SetVSConstant(EffectHandle fxHandle,ColorValue data)
		{
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetVSConstant(EffectHandle fxHandle, ColorValue[] data)
		{}
		//Do the same as above for string set names
		public void SetVSConstant(string strConstantName,Vector4 data)
		{
			EffectHandle fxHandle = EffectHandle.FromString(strConstantName);
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetVSConstant(string strConstantName,Matrix data)
		{
			EffectHandle fxHandle = EffectHandle.FromString(strConstantName);
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetVSConstant(string strConstantName,bool[] data)
		{
			EffectHandle fxHandle = EffectHandle.FromString(strConstantName);
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetVSConstant(string strConstantName,float data)
		{
			EffectHandle fxHandle = EffectHandle.FromString(strConstantName);
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetVSConstant(string strConstantName,ColorValue data)
		{
			EffectHandle fxHandle = EffectHandle.FromString(strConstantName);
			VSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		//Pixel Shader
		public void SetPSConstant(EffectHandle fxHandle,Vector4 data)
		{
			PSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetPSConstant(EffectHandle fxHandle,Vector4[] data)
		{}
		public void SetPSConstant(EffectHandle fxHandle, BaseTexture texture)
		{
			// Uses the sampler's first constant description and binds the texture to the stage
			// numbered by its register index.
			ConstantDescription[] c = PSConstantTable.GetConstantDescription(fxHandle,1);
			DXWindow.d3dDevice.SetTexture(c[0].RegisterIndex, texture);
		}
		public void SetPSConstant(EffectHandle fxHandle, SortedList samplerStates)
		{
			ConstantDescription[] c = PSConstantTable.GetConstantDescription(fxHandle, 1);
			// Every sampler state in the list is applied to that same register; the keys are not
			// used.
			foreach (DictionaryEntry de in samplerStates)
			{
				SamplerState ss = (SamplerState)de.Value;
				ss.SetSamplerState(c[0].RegisterIndex);
			}
		}
		public void SetPSConstant(EffectHandle fxHandle,float data)
		{
			PSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetPSConstant(EffectHandle fxHandle,float[] data)
		{}
		public void SetPSConstant(string strConstantName,Vector4 data)
		{
			EffectHandle fxHandle = EffectHandle.FromString(strConstantName);
			PSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void SetPSConstant(string strConstantName, BaseTexture texture)
		{
			EffectHandle fxHandle = EffectHandle.FromString(strConstantName);
			ConstantDescription[] c = PSConstantTable.GetConstantDescription(fxHandle, 1);
			DXWindow.d3dDevice.SetTexture(c[0].RegisterIndex, texture);
		}
		public void SetPSConstant(string strConstantName, SortedList samplerStates)
		{
			EffectHandle fxHandle = EffectHandle.FromString(strConstantName);
			SetPSConstant(fxHandle, samplerStates);
		}
		public void SetPSConstant(string strConstantName,float data)
		{
			EffectHandle fxHandle = EffectHandle.FromString(strConstantName);
			PSConstantTable.SetValue(DXWindow.d3dDevice, fxHandle, data);
		}
		public void ResetConstants()
		{
			// Restores each table's default constant values on the device; both stages must have
			// been compiled as HLSL.
			VSConstantTable.SetDefaults(DXWindow.d3dDevice);
			PSConstantTable.SetDefaults(DXWindow.d3dDevice);
		}
		#endregion
	}
}
