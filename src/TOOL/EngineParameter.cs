/*
 * Reports whether a name, after dropping any "[...]" array suffix, equals the name of one of the
 * EngineParameters values 0 through 60.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.Direct3DX;

namespace TOOL
{
	/// <summary>
	/// Summary description for EngineParameter.
	/// </summary>
	public class EngineParameter
	{
		public static bool IsEngineParameter(string name)
		{
			for(int i=0; i<61; i++)
			{
				//Strip off array
				if(name.IndexOf("[") != -1)
					name = name.Substring(0, name.IndexOf("["));

				if(((EngineParameters)i).ToString() == name)
					return true;
			}

			return false;
		}
	}
}
