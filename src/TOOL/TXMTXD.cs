/*
 * Holds material data as plain string-backed structs: texture entries, render and sampler state
 * name/value pairs, and colors. Two properties derive values: a texture's map kind is turned into
 * a parameter name, and a space-separated color string is parsed into a Color.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
namespace TOOL {
	public struct TextureNode
	{	
		
		private string IdRef;
		private string Map;
		private string TextureFilename;
		ArrayList TXMSampler;

		public string TextureIdref {
			get{return IdRef;}
			set{IdRef= value;}
		}
		public string TextureMap {
			get{return Map;}
			set{Map= value;}
		}
		public string Filename  {
			get{return TextureFilename;}
			set{TextureFilename=value;}
		}
		public ArrayList samplerState  {
			get{return TXMSampler;}
			set{TXMSampler=value;}
		}
		public string ParameterMapping {
			get
			{
			    // The match is exact and case-sensitive, so a lowercase, unlisted or null
			    // TextureMap falls through and yields null.
			    switch (TextureMap) {
					case "DIFFUSE": 
						return "diffuse_texture";
					case "SPECULAR": 
						return "specular_texture";
					case "SPECLEVEL": 
						return "specular_map_texture";
				case "GLOSSINESS": 
						return "reflection_map_texture";
					case "CUBEMAP": 
						return "cube_map_texture";
					case "EMISSION": 
						return "emissive_texture";
 				    case "OPACITY": 
						return "opacity_texture";
					case "BUMP": 
						return "normal_map_texture";
				}
				return null;
			}
		}
	}

	public struct RenderStateNode {
		private string RenderStateName;
		private string RenderStateValue;
		public string name  {
			get{return RenderStateName;}
			set{RenderStateName=value;}
		}
		public string value {
			get{return RenderStateValue;}
			set{RenderStateValue=value;}
	
		}}

	public struct SamplerStateNode {
		private string SamplerStateName;
		private string SamplerStateValue;
		public SamplerStateNode(string name, string data) {
			SamplerStateName=name;
			SamplerStateValue=data;
		}
		public string name  {
			get{return SamplerStateName;}
			set{SamplerStateName=value;}
		}
		public string value {
			get{return SamplerStateValue;}
			set{SamplerStateValue=value;}
	
		}
	}
	
	public struct ColorNode {
		private string colorValue;
		private string channel;
		public string ColorValue  {
			get{return colorValue;}
			set{colorValue=value;}
		}
		public string Channel  {
			get{return channel;}
			set{channel=value;}
		}	
		public Color color {
			get{
				char[] delimiterChars = { ' '};
				double redF, greenF, blueF, alphaF;
				int r, g, b, a;
				string[] words =colorValue.Split(delimiterChars);
				
				// Components scale from 0–1 to 0–255 and then truncate, so 0.5 becomes 127.5 and
				// then 127.
				redF=Convert.ToDouble(words[0], CultureInfo.InvariantCulture)*255;
				greenF=Convert.ToDouble(words[1], CultureInfo.InvariantCulture)*255;
				blueF=Convert.ToDouble(words[2], CultureInfo.InvariantCulture)*255;
				alphaF=Convert.ToDouble(words[3], CultureInfo.InvariantCulture)*255;
			
				a=(int)alphaF;
					// An alpha of 255 becomes 65025, and dividing by 255 brings it back to 255.
					if (a>255) a=a/255;
					if (a>255) a=255;
				r=(int)redF;
				g=(int)greenF;
				b=(int)blueF;
				// Pure black is read as white, so "0 0 0 1" gives opaque white. Red, green and
				// blue are not clamped, so a value outside 0–255 makes FromArgb throw.
				if (r==0 && g==0 && b==0)
				{
					r=g=b=255;
				}

				Color returnColor=Color.FromArgb(a, r, g, b);
				
				return returnColor;
			}
		}
		public void ResetAlpha()
		{
						char[] delimiterChars = { ' '};
			string[] words =colorValue.Split(delimiterChars);
			// Keeps the first three components and forces alpha to 1.0, so color then yields alpha
			// 255.
			colorValue=words[0]+" "+words[1]+" "+words[2]+" 1.0";
		}
	}


}
