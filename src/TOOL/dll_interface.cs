/*
 * Declares data types with no behavior: enumerations of engine parameter names and XML scene
 * options, small value structs, and interop structs whose field offsets are fixed explicitly for
 * marshaling. There are no methods, so no shared state or call order applies.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;
namespace TOOL
{
    public struct DecompData
    {
        public Vector3 Translation;
        public Vector3 Scale;
        public Vector3 Rotation;
    };

    public enum UndoStackEvent
    {
        /// <summary>
        /// This is the enum's only member, so no valid event has a name here.
        /// </summary>
        InvalidEvent = -1
    }

    public enum EngineParameters
    {
        /// <summary>
        /// Members take implicit values starting at 0, so inserting or reordering entries shifts
        /// the number of every later member.
        /// </summary>
        world_matrix,
        inv_world_matrix,
        inv_transpose_world_matrix,
        view_matrix,
        proj_matrix,
        view_proj_matrix,
        world_view_proj_matrix,
        inv_view_matrix,
        view_position,
        obj_view_position,
        view_direction,
        time_0_x,
        time_cycle_period,
        pass_index,
        texture_matrix,
        obj_view_direction,
        ambient,
        depth,
        bool_shadow_casters,
        num_dir_lights,
        dir_light_colors,
        dir_light_obj_dirs,
        dir_light_world_dirs,
        dir_light_view_dirs,
        num_dir_light_shadow_casters,
        dir_light_shadow_masks,
        dir_light_shadow_textures,
        num_point_lights,
        point_light_colors,
        point_light_obj_pos_ranges,
        point_light_world_pos_ranges,
        point_light_view_pos_ranges,
        num_point_light_shadow_casters,
        point_light_shadow_masks,
        point_light_shadow_textures,
        num_spot_lights,
        spot_light_colors,
        spot_light_obj_pos_ranges,
        spot_light_world_pos_ranges,
        spot_light_view_pos_ranges,
        spot_light_obj_dirs,
        spot_light_world_dirs,
        spot_light_view_dirs,
        spot_light_inner_outer_angles,
        num_spot_light_shadow_casters,
        spot_light_shadow_masks,
        spot_light_shadow_textures,
        num_projected_lights,
        projected_light_colors,
        projected_light_textures,
        projected_light_world_view_proj_matrices,
        projected_light_znear_zdelta,
        projected_light_obj_pos,
        projected_light_world_pos,
        projected_light_view_pos,
        projected_light_obj_dirs,
        projected_light_world_dirs,
        projected_light_view_dirs,
        num_projected_light_shadow_casters,
        projected_light_shadow_masks,
        projected_light_shadow_textures,
        /// <summary>
        /// With implicit numbering this equals the count of the members before it, here 61.
        /// </summary>
        end_engine_parameters
    };

    public struct XmlSelectorData
    {
        public Macro macro;
        public bool isBool;
        public string comment;
    };

    public enum XmlProjectionType
    {
        Orthographic,
        Perspective,
    }

    public enum XmlBoundsType
    {
        Sphere,
        AxisAlignedBoundingBox,
        OrientedBoundingBox,
    }

    public enum XmlMeshType
    {
        Basic,
        GPUStencil,
        CPUStencil,
    }

    public enum XmlFalloffType
    {
        None,
        Linear,
        Squared,
    }

    public enum XmlLightType
    {
        Ambient,
        Point,
        Directional,
        Spotlight,
        Projected,
    }

    public enum XmlTextureType
    {
        Texture1D,
        Texture2D,
        Texture3D,
        TextureCube,
    }

    public enum XmlShaderType
    {
        ASM,
        HLSL,
    }

    /// <summary>
    /// The texture pairs and the three short metrics are stored as given, with no conversion here.
    /// </summary>
    internal struct GLYPH_ATTR
    {
        public float tu1, tv1;
        public float tu2, tv2;
        public short Offset;
        public short Width;
        public short Advance;
    }

    /// <summary>
    /// Explicit offsets pin each field, so changing a field's type or size needs the following
    /// offsets moved to match.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct DM_FILE_ATTRIBUTES
    {
        /// <summary>
        /// The next field starts at offset 256, so this offset layout assumes the marshaled string
        /// occupies 256 bytes.
        /// </summary>
        [FieldOffset(0), MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Name;
        [FieldOffset(256)]
        public _FILETIME CreationTime;
        [FieldOffset(264)]
        public _FILETIME ChangeTime;
        /// <summary>
        /// The two halves form one 64-bit value as ((ulong)SizeHigh &lt;&lt; 32) | SizeLow; for
        /// example, SizeHigh 1 and SizeLow 0 give 4294967296.
        /// </summary>
        [FieldOffset(272)]
        public uint SizeHigh;
        [FieldOffset(276)]
        public uint SizeLow;
        [FieldOffset(280)]
        public uint Attributes;
    }

    public struct LARGE_INTEGER
    {
        public uint LowPart;
        public int HighPart;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct _FILETIME
    {
        [FieldOffset(0)]
        public uint dwLowDateTime;
        [FieldOffset(4)]
        public uint dwHighDateTime;

    }
}
