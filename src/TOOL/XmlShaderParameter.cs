/*
 * Holds one shader constant as the editor sees it: the name recorded by XmlShaderNode's parser,
 * its stored values and its texture settings. SetConstants pushes those values to an
 * XmlShaderNode. The values have no effect until constDescription is assigned from a compiled
 * constant table. That assignment marks the parameter compiled in and, for arrays, sizes the value
 * arrays to the element count. ParameterInfoEventArgs carries a copy of a Parameter in an event.
 */
namespace TOOL
{
	using System;
	using System.Drawing;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;

	public class ParameterInfoEventArgs : EventArgs
	{
		/// <summary>
		/// Parameter is a struct, so this field holds a copy, and changing it does not alter the
		/// caller's value.
		/// </summary>
		public Parameter parameter;
		public ParameterInfoEventArgs(Parameter p)
		{
			parameter = p;
		}
	}

	/// The xml shader parameter structure
	public struct Parameter
	{
		//Xml Shader Constant Info
		public string name;
		/// <summary>
		/// Chooses which constant table SetConstants writes to: the vertex table when true, the
		/// pixel table when false.
		/// </summary>
		public bool vsConstant;

		//Globally defined values
		public EffectHandle fxHandle;
		private ConstantDescription ConstDescription;
		public string comment;
		public bool isColor;
		public bool isCompiledIn;
		public bool isArray;

		//Default Values for each one
		public Color[] color;
		//They should only use one of these types
		public bool[] bValue;
		public Vector4[] vValue;
		public Matrix[] mValue;
		//Texture Parameters
		private string TextureSource;
		public string TextureResourceId;
		public float MinClamp, MaxClamp;
		private bool UseClamp;

		/// <summary>
		/// A name ending in '[' (how XmlShaderNode records an array constant) marks an array and
		/// is kept without the '['. Values start with one element each until constDescription is set.
		/// </summary>
		public Parameter(string name, bool vsConstant) : this()
		{
			this.isArray = name.EndsWith("[");
			this.name = isArray ? name.Substring(0, name.Length - 1) : name;
			this.vsConstant = vsConstant;
			// The handle is built from the name without its trailing "[", so it names the constant
			// itself.
			this.fxHandle = EffectHandle.FromString(this.name);
			this.comment = "";
			this.color = new Color[1];
			this.bValue = new bool[1];
			this.vValue = new Vector4[1];
			this.mValue = new Matrix[1];
			this.TextureSource = "";
			this.TextureResourceId = "";
		}

	    public void SetConstants(XmlShaderNode xmlShader)
	    {
            // Does nothing until constDescription has been assigned.
            if (isCompiledIn)
            {
                if (vsConstant)
                {
                    // Colour values are only sent on the vertex path; a pixel parameter with
                    // isColor set is handled by its class like any other.
                    if (isColor)
                    {
                        if (!isArray)
                        {
                          ColorValue newColor = ColorValue.FromColor(color[0]);
                          xmlShader.SetVSConstant(fxHandle, newColor);
                        }
                        else
                        {
                          ColorValue[] newColor = new ColorValue[constDescription.Elements];
                          for (int i = 0; i < constDescription.Elements; i++)
                            newColor[i] = ColorValue.FromColor(color[i]);
                          xmlShader.SetVSConstant(fxHandle, newColor);
                        }
                    }
                    else if (constDescription.Class == ParameterClass.Vector)
                    {
                        if (!isArray)
                        {
                            xmlShader.SetVSConstant(fxHandle, vValue[0]);
                        }
                        else
                        {
                            xmlShader.SetVSConstant(fxHandle, vValue);
                        }
                    }
                    else if (constDescription.Class == ParameterClass.Scalar)
                    {
                        if (constDescription.ParameterType == ParameterType.Bool)
                        {
                            xmlShader.SetVSConstant(fxHandle, bValue);
                        }
                        else
                        {
                            if (!isArray)
                            {
                                // A single float is kept in vValue[0].X (see fValue).
                                xmlShader.SetVSConstant(fxHandle, fValue);
                            }
                            else
                            {
                                // Float arrays are gathered from the X component of each vValue
                                // element; three elements give vValue[0].X, vValue[1].X and
                                // vValue[2].X.
                                float[] newVal = new float[constDescription.Elements];
                                for (int i = 0; i < constDescription.Elements; i++)
                                {
                                    newVal[i] = vValue[i].X;
                                }
                                xmlShader.SetVSConstant(fxHandle, newVal);
                            }
                        }
                    }
                }
                else
                {
                    if (constDescription.Class == ParameterClass.Vector)
                    {
                        if (!isArray)
                        {
                            xmlShader.SetPSConstant(fxHandle, vValue[0]);
                        }
                        else
                        {
                            xmlShader.SetPSConstant(fxHandle, vValue);
                        }
                    }
                    else if (constDescription.Class == ParameterClass.Scalar)
                    {
                        if (constDescription.ParameterType == ParameterType.Bool)
                        {
                        }
                        else
                        {
                            if (!isArray)
                            {
                                xmlShader.SetPSConstant(fxHandle, fValue);
                            }
                            else
                            {
                                float[] newVal = new float[constDescription.Elements];
                                for (int i = 0; i < constDescription.Elements; i++)
                                {
                                    newVal[i] = vValue[i].X;
                                }
                                xmlShader.SetPSConstant(fxHandle, newVal);
                            }
                        }
                    }
                }
            }
	    }

		public ParameterType type
        {
            get { return this.constDescription.ParameterType; }
        }
        public ParameterClass Class
        {
            get { return this.constDescription.Class; }
        }
		/// <summary>
		/// Shares storage with the vector values: setting 2.5 changes only vValue[0].X.
		/// </summary>
		public float fValue
		{
			get { return vValue[0].X; }
			set { vValue[0].X = value; }
		}
		public bool useClamp
		{
			get { return UseClamp; }
			set { UseClamp = value; }
		}
		/// <summary>
		/// Indexes at or past the end read as 0 instead of throwing.
		/// </summary>
		public float GetFValue(int index)
		{
			if (index < vValue.Length)
				return vValue[index].X;
			return 0.0f;
		}
		/// <summary>
		/// Column count of the compiled constant, for example 4 for a float4.
		/// </summary>
		public int vectorCount
        {
            get { return this.constDescription.Columns; }
        }
        public ConstantDescription constDescription
        {
            get { return this.ConstDescription; }
            set
            {
                // Assigning the description marks the parameter compiled in. For arrays it
                // replaces all four value arrays with new ones of Elements length, so earlier
                // values are dropped.
                this.isCompiledIn = true;
                this.ConstDescription = value;
                if (isArray)
                {
                    this.bValue = new bool[this.ConstDescription.Elements];
                    this.vValue = new Vector4[this.ConstDescription.Elements];
                    this.mValue = new Matrix[this.ConstDescription.Elements];
                    this.color = new Color[this.ConstDescription.Elements];
                }
            }
        }
		public string textureSource
		{
			get
			{
				// Drops everything up to and including the first "..\": "..\textures\a.dds" reads
				// back as "textures\a.dds", while the stored value stays unchanged.
				if (TextureSource.IndexOf(@"..\") != -1)
				{
					return(TextureSource .Substring(TextureSource.IndexOf(@"..\") + 3));
				}
				else
				{
					return (TextureSource);
				}
			}
			set
			{
				TextureSource = value;
			}
		}
	}
}
