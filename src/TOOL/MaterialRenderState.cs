/*
 * Holds one material render state as a raw name/value string pair and maps it onto the five states
 * it knows by case-insensitive substring match on the name. SetRenderState applies the converted
 * value to the static DXWindow device, while XmlStateName and XmlValueName give the canonical name
 * and converted value text. All three test the keys in the same order, so a name containing
 * several keys resolves to the first one tested.
 */
using System;

namespace TOOL
{
    public struct MaterialRenderState
    {
        /// <summary>
        /// Matched by substring, so a name like "RS_SrcBlend" still selects source blending.
        /// </summary>
        public string Name;
        public string Value;
        public MaterialRenderState(string id, string data)
        {
            Name = id;
            Value = data;
        }
        /// <summary>
        /// Each check returns at the first match, and a name with no known key leaves the device
        /// unchanged. Lowercasing both strings lets mixed-case input such as "SRCBLEND" match. A
        /// null Name or Value throws on ToLower.
        /// </summary>
        public void SetRenderState()
        {
            string stateName = Name.ToLower();
            string stateValue = Value.ToLower();
            if (stateName.IndexOf("alphablendenable") != -1)
            {
                DXWindow.d3dDevice.RenderState.AlphaBlendEnable = RenderStateTable.BoolFromString(stateValue);
                return;
            }
            if (stateName.IndexOf("srcblend") != -1)
            {
                DXWindow.d3dDevice.RenderState.SourceBlend = RenderStateTable.BlendFromString(stateValue);
                return;
            }
            if (stateName.IndexOf("destblend") != -1)
            {
                DXWindow.d3dDevice.RenderState.DestinationBlend = RenderStateTable.BlendFromString(stateValue);
                return;
            }
            if (stateName.IndexOf("specularenable") != -1)
            {
                DXWindow.d3dDevice.RenderState.SpecularEnable = RenderStateTable.BoolFromString(stateValue);
                return;
            }
            if (stateName.IndexOf("cullmode") != -1)
            {
                DXWindow.d3dDevice.RenderState.CullMode = RenderStateTable.CullModeFromString(stateValue);
            }
        }
        /// <summary>
        /// Uses the same key order as SetRenderState, so the name written matches the state that
        /// would be applied. Unknown names come back as given, keeping their original case.
        /// </summary>
        public string XmlStateName
        {
            get
            {
                string stateName = Name.ToLower();
                if (stateName.IndexOf("alphablendenable") != -1)
                {
                    return "AlphaBlendEnable";
                }
                if (stateName.IndexOf("srcblend") != -1)
                {
                    return "SourceBlend";
                }
                if (stateName.IndexOf("destblend") != -1)
                {
                    return "DestinationBlend";
                }
                if (stateName.IndexOf("specularenable") != -1)
                {
                    return "SpecularEnable";
                }
                if (stateName.IndexOf("cullmode") != -1)
                {
                    return "CullMode";
                }
                return Name;
            }
        }
        /// <summary>
        /// Unknown names return Value unchanged rather than lowercased.
        /// </summary>
        public string XmlValueName
        {
            get
            {
                string stateName = Name.ToLower();
                string stateValue = Value.ToLower();
                if (stateName.IndexOf("alphablendenable") != -1)
                {
                    return RenderStateTable.XmlBoolFromString(stateValue);
                }
                if (stateName.IndexOf("srcblend") != -1)
                {
                    return RenderStateTable.XmlBlendFromString(stateValue);
                }
                if (stateName.IndexOf("destblend") != -1)
                {
                    return RenderStateTable.XmlBlendFromString(stateValue);
                }
                if (stateName.IndexOf("specularenable") != -1)
                {
                    return RenderStateTable.XmlBoolFromString(stateValue);
                }
                if (stateName.IndexOf("cullmode") != -1)
                {
                    return RenderStateTable.XmlCullModeFromString(stateValue);
                }
                return Value;
            }
        }
    }
}
