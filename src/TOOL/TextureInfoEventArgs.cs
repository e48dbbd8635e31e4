using System;
namespace TOOL
{
	/// <summary>
	/// Summary description for TextureInfoEventArgs.
	/// </summary>
	public class TextureInfoEventArgs : EventArgs
	{
		/// <summary>
		/// Carries to the handlers the texture node the event concerns.
		/// </summary>
		public XmlTextureNode TextureNode;
		
		public TextureInfoEventArgs(XmlTextureNode tNode)
		{
			TextureNode = tNode;
		}
	}
}
