/*
 * Holds one named sampler setting as text and applies it to a stage of the shared device
 * DXWindow.d3dDevice. Only MinFilter, MagFilter and MipFilter are applied, and other names do
 * nothing. Values go through RenderStateTable.FilterFromString, so unknown filters become None.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// Summary description for SamplerState.
	/// </summary>
	public struct SamplerState
	{
		public string Name;
		public string Value;

		//*********************************************
		public SamplerState(string id, string data)
		{
			Name = id;
			Value = data;
		}

		//*********************************************
		public void SetSamplerState(int samplerStage)
		{
			switch(Name)
			{
				case "MinFilter": DXWindow.d3dDevice.SamplerState[samplerStage].MinFilter = RenderStateTable.FilterFromString(Value); break;
				case "MagFilter": DXWindow.d3dDevice.SamplerState[samplerStage].MagFilter = RenderStateTable.FilterFromString(Value); break;
				case "MipFilter": DXWindow.d3dDevice.SamplerState[samplerStage].MipFilter = RenderStateTable.FilterFromString(Value); break;
			}
		}

	}
}
