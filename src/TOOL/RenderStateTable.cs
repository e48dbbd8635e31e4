/*
 * Maps text names of blend factors, cull modes and texture filters to Direct3D enum values, and
 * turns loose true/false text into bools or "True"/"False". The lookup tables are static but are
 * filled only by the instance constructor, so one RenderStateTable must be constructed before any
 * static lookup is called; until then the lists are null and each lookup throws
 * NullReferenceException. Every lookup falls back to a fixed default when the name is absent.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// Summary description for RenderStateTable.
	/// </summary>
	public class RenderStateTable
	{
		/// <summary>
		/// Keys compare case-sensitively: blend and cull names are lowercase and filter names start
		/// with a capital, so callers must match that spelling.
		/// </summary>
		public static SortedList BlendList;
		public static SortedList CullList;
		public static SortedList FilterList;

		public RenderStateTable()
		{
			// Each construction replaces all three static lists with fresh ones holding the same
			// entries.
			BlendList = new SortedList();
			BlendList.Add("zero",				Microsoft.DirectX.Direct3D.Blend.Zero);
			BlendList.Add("invblendfactor",		Microsoft.DirectX.Direct3D.Blend.InvBlendFactor);
			BlendList.Add("blendfactor",		Microsoft.DirectX.Direct3D.Blend.BlendFactor);
			BlendList.Add("bothinvsourcealpha",	Microsoft.DirectX.Direct3D.Blend.BothInvSourceAlpha);
			BlendList.Add("bothsourcealpha",	Microsoft.DirectX.Direct3D.Blend.BothSourceAlpha);
			BlendList.Add("sourcealphasat",		Microsoft.DirectX.Direct3D.Blend.SourceAlphaSat);
			BlendList.Add("invdestinationcolor",Microsoft.DirectX.Direct3D.Blend.InvDestinationColor);
			BlendList.Add("destinationcolor",	Microsoft.DirectX.Direct3D.Blend.DestinationColor);
			BlendList.Add("invdestinationalpha",Microsoft.DirectX.Direct3D.Blend.InvDestinationAlpha);
			BlendList.Add("destinationalpha",	Microsoft.DirectX.Direct3D.Blend.DestinationAlpha);
			BlendList.Add("invsourcealpha",		Microsoft.DirectX.Direct3D.Blend.InvSourceAlpha);
			BlendList.Add("sourcealpha",		Microsoft.DirectX.Direct3D.Blend.SourceAlpha);
			BlendList.Add("invsourcecolor",		Microsoft.DirectX.Direct3D.Blend.InvSourceColor);
			BlendList.Add("sourcecolor",		Microsoft.DirectX.Direct3D.Blend.SourceColor);
			BlendList.Add("one",				Microsoft.DirectX.Direct3D.Blend.One);
			//Add the D3DName just in case!
			BlendList.Add("d3dblend_invsrcalpha",		Microsoft.DirectX.Direct3D.Blend.InvSourceAlpha);
			BlendList.Add("d3dblend_srcalpha",			Microsoft.DirectX.Direct3D.Blend.SourceAlpha);

			CullList = new SortedList();
			CullList.Add("counterclockwise",	Microsoft.DirectX.Direct3D.Cull.CounterClockwise);
			CullList.Add("clockwise",			Microsoft.DirectX.Direct3D.Cull.Clockwise);
			CullList.Add("none",				Microsoft.DirectX.Direct3D.Cull.None);

			FilterList = new SortedList();
			FilterList.Add("GaussianQuad",		Microsoft.DirectX.Direct3D.TextureFilter.GaussianQuad);
			FilterList.Add("PyramidalQuad",		Microsoft.DirectX.Direct3D.TextureFilter.PyramidalQuad);
			FilterList.Add("Anisotropic",		Microsoft.DirectX.Direct3D.TextureFilter.Anisotropic);
			FilterList.Add("Linear",			Microsoft.DirectX.Direct3D.TextureFilter.Linear);
			FilterList.Add("Point",				Microsoft.DirectX.Direct3D.TextureFilter.Point);
			FilterList.Add("None",				Microsoft.DirectX.Direct3D.TextureFilter.None);
		}

		public static Microsoft.DirectX.Direct3D.Blend BlendFromString(string blend)
		{
			if(BlendList.Contains(blend))
				return (Microsoft.DirectX.Direct3D.Blend)BlendList[blend];

			return Microsoft.DirectX.Direct3D.Blend.Zero;
		}

		public static bool BoolFromString(string boolean)
		{
			// True when the text contains a lowercase t anywhere: "true" gives true, while
			// "false", "0" and "TRUE" give false.
			return (boolean.IndexOf("t")!=-1);
		}

		public static string XmlBoolFromString(string boolean)
		{
			// Uses the same rule as BoolFromString, returned as the text "True" or "False".
			if(boolean.IndexOf("t")==-1)
				return "False";

			return "True";
		}

		public static Microsoft.DirectX.Direct3D.Cull CullModeFromString(string cullMode)
		{
			if(CullList.Contains(cullMode))
				return (Microsoft.DirectX.Direct3D.Cull)CullList[cullMode];

			return Microsoft.DirectX.Direct3D.Cull.CounterClockwise;
		}

		public static string XmlBlendFromString(string blend)
		{
			if(BlendList.Contains(blend))
				return ((Microsoft.DirectX.Direct3D.Blend)(BlendList[blend])).ToString();

			return Microsoft.DirectX.Direct3D.Blend.Zero.ToString();
		}

		public static string XmlCullModeFromString(string cullMode)
		{
			if(CullList.Contains(cullMode))
				return ((Microsoft.DirectX.Direct3D.Cull)(CullList[cullMode])).ToString();

			return Microsoft.DirectX.Direct3D.Cull.CounterClockwise.ToString();
		}

		public static TextureFilter FilterFromString(string filter)
		{
			if(FilterList.Contains(filter))
				return (Microsoft.DirectX.Direct3D.TextureFilter)FilterList[filter];

			return Microsoft.DirectX.Direct3D.TextureFilter.None;
		}
	}

}
