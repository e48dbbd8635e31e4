using System.Collections;

namespace TOOL
{
	/// <summary>
	/// Tables shared by the scene file parsers.
	/// </summary>
	public class XmlData
	{
		/// <summary>
		/// Vertex element name (POSITION, NORMAL, ...) to the case index XDX15FileParser switches on;
		/// built by the parser on first use.
		/// </summary>
		public static Hashtable VertexElementList = null;
	}
}
