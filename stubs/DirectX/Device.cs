// Part of the Managed DirectX 1.1 stand-in (a renderer): the device, its state objects and the enumerations; nothing is drawn.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	public enum Blend { Zero = 1, One = 2, SourceColor = 3, InvSourceColor = 4, SourceAlpha = 5, InvSourceAlpha = 6, DestinationAlpha = 7, InvDestinationAlpha = 8, DestinationColor = 9, InvDestinationColor = 10, SourceAlphaSat = 11, BothSourceAlpha = 12, BothInvSourceAlpha = 13, BlendFactor = 14, InvBlendFactor = 15 }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	[Flags] public enum CreateFlags { HardwareVertexProcessing = 64 }
	public enum CubeMapFace { PositiveX = 0, NegativeX = 1, PositiveY = 2, NegativeY = 3, PositiveZ = 4, NegativeZ = 5 }
	public enum Cull { None = 1, Clockwise = 2, CounterClockwise = 3 }
	public enum DeclarationMethod { Default = 0 }
	public enum DeclarationType { Float1 = 0, Float2 = 1, Float3 = 2, Float4 = 3, Color = 4, Unused = 17 }
	public enum DeclarationUsage { Position = 0, BlendWeight = 1, BlendIndices = 2, Normal = 3, TextureCoordinate = 5, Tangent = 6, BiNormal = 7, Color = 10 }
	public enum DepthFormat { D24X8 = 77 }
	public enum DeviceType { Hardware = 1 }
	public enum FillMode { WireFrame = 2, Solid = 3 }
	[Flags] public enum Filter { Triangle = 4 }
	public enum Format { R8G8B8 = 20, A8R8G8B8 = 21 }
	public enum ImageFileFormat { Bmp = 0, Dds = 4 }
	[Flags] public enum LockFlags { None = 0, NoSystemLock = 2048 }
	public enum Pool { Default = 0, Managed = 1 }
	public enum PresentInterval { Immediate = -2147483648 }
	public enum PrimitiveType { PointList = 1, LineList = 2, TriangleList = 4, TriangleStrip = 5 }
	public enum StateBlockType { All = 1 }
	public enum SwapEffect { Discard = 1 }
	public enum TextureArgument { Diffuse = 0, TextureColor = 2, TFactor = 3 }
	public enum TextureFilter { None = 0, Point = 1, Linear = 2, Anisotropic = 3, PyramidalQuad = 6, GaussianQuad = 7 }
	public enum TextureOperation { SelectArg1 = 2, Modulate = 4 }
	[Flags] public enum Usage { None = 0, RenderTarget = 1, WriteOnly = 8 }
	[Flags] public enum VertexFormats { None = 0, Position = 2 }

	public struct ColorValue
	{
		public float Red, Green, Blue, Alpha;
		public static ColorValue FromColor(Color c)
		{
			ColorValue v;
			v.Red = c.R / 255f; v.Green = c.G / 255f; v.Blue = c.B / 255f; v.Alpha = c.A / 255f;
			return v;
		}
	}

	public struct Viewport
	{
		public int X, Y, Width, Height;
		public float MinZ, MaxZ;
	}

	public sealed class PresentParameters
	{
		public bool Windowed { get; set; }
		public SwapEffect SwapEffect { get; set; }
		public bool EnableAutoDepthStencil { get; set; }
		public DepthFormat AutoDepthStencilFormat { get; set; }
		public Format BackBufferFormat { get; set; }
		public int BackBufferWidth { get; set; }
		public int BackBufferHeight { get; set; }
		public PresentInterval PresentationInterval { get; set; }
	}

	public class Transforms
	{
		public Matrix World = Matrix.Identity, View = Matrix.Identity, Projection = Matrix.Identity;
	}

	public sealed class RenderStateManager
	{
		public bool AlphaBlendEnable { get; set; }
		public bool AlphaTestEnable { get; set; }
		public Cull CullMode { get; set; }
		public Blend SourceBlend { get; set; }
		public Blend DestinationBlend { get; set; }
		public FillMode FillMode { get; set; }
		public bool Lighting { get; set; }
		public bool SpecularEnable { get; set; }
		public bool StencilEnable { get; set; }
		public int TextureFactor { get; set; }
		public bool ZBufferEnable { get; set; }
		public bool ZBufferWriteEnable { get; set; }
	}

	public sealed class SamplerStateManager
	{
		public TextureFilter MagFilter { get; set; }
		public TextureFilter MinFilter { get; set; }
		public TextureFilter MipFilter { get; set; }
	}

	public class SamplerStateManagerCollection
	{
		readonly SamplerStateManager[] samplers = new SamplerStateManager[16];
		public SamplerStateManager this[int index]
		{
			get { return samplers[index] ?? (samplers[index] = new SamplerStateManager()); }
		}
	}

	public sealed class TextureStateManager
	{
		public TextureOperation ColorOperation { get; set; }
		public TextureArgument ColorArgument1 { get; set; }
		public TextureArgument ColorArgument2 { get; set; }
		public TextureOperation AlphaOperation { get; set; }
	}

	public sealed class TextureStateManagerCollection
	{
		readonly TextureStateManager[] stages = new TextureStateManager[8];
		public TextureStateManager this[int index]
		{
			get { return stages[index] ?? (stages[index] = new TextureStateManager()); }
		}
	}

	public sealed class Light
	{
		public bool Enabled { get; set; }
	}

	// The stand-in device offers eight lights, a common D3D9 MaxActiveLights.
	public sealed class LightsCollection
	{
		readonly Light[] lights = { new Light(), new Light(), new Light(), new Light(), new Light(), new Light(), new Light(), new Light() };
		public int Count { get { return lights.Length; } }
		public Light this[int index] { get { return lights[index]; } }
	}

	public sealed class Device
	{
		readonly Transforms transform = new Transforms();
		readonly RenderStateManager renderState = new RenderStateManager();
		readonly SamplerStateManagerCollection samplerState = new SamplerStateManagerCollection();
		readonly TextureStateManagerCollection textureState = new TextureStateManagerCollection();
		readonly LightsCollection lights = new LightsCollection();
		readonly Surface[] renderTargets = new Surface[4];
		readonly BaseTexture[] textures = new BaseTexture[16];

		/// <summary>
		/// The adapter, device type, behaviour flags and window handle are ignored in this stub,
		/// unlike Direct3D, which creates the device on that adapter with those settings. Only the
		/// back buffer size is used here, and when the parameters give none, the window's client
		/// size (at least 1x1) is taken instead.
		/// </summary>
		public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
		{
			Size client = renderWindow.ClientSize;
			Reset(presentationParameters);
			if (renderTargets[0] == null)
				Reset(new PresentParameters { BackBufferWidth = Math.Max(1, client.Width), BackBufferHeight = Math.Max(1, client.Height) });
		}

		/// <summary>
		/// Nothing in this stub ever raises this event, whereas Managed DirectX raises it when the
		/// device is lost.
		/// </summary>
		public event EventHandler DeviceLost;

		// Resizes the back buffer and depth buffer; a zero size keeps the current one.
		public void Reset(params PresentParameters[] presentationParameters)
		{
			// Only the size of the first parameter set is read here. Windowing, formats, swap
			// effect and presentation interval are ignored, unlike Direct3D, which applies them on
			// reset.
			PresentParameters p = presentationParameters[0];
			if (p.BackBufferWidth <= 0 || p.BackBufferHeight <= 0) return;
			renderTargets[0] = new Surface(p.BackBufferWidth, p.BackBufferHeight);
			DepthStencilSurface = new Surface(p.BackBufferWidth, p.BackBufferHeight);
			Viewport = new Viewport { Width = p.BackBufferWidth, Height = p.BackBufferHeight, MaxZ = 1 };
		}

		public Transforms Transform { get { return transform; } }
		public RenderStateManager RenderState { get { return renderState; } }
		public SamplerStateManagerCollection SamplerState { get { return samplerState; } }
		public TextureStateManagerCollection TextureState { get { return textureState; } }
		public LightsCollection Lights { get { return lights; } }
		public Viewport Viewport { get; set; }
		public Surface DepthStencilSurface { get; set; }
		public VertexShader VertexShader { get; set; }
		public PixelShader PixelShader { get; set; }
		public VertexDeclaration VertexDeclaration { get; set; }
		public VertexFormats VertexFormat { get; set; }
		public IndexBuffer Indices { get; set; }

		public Surface GetRenderTarget(int index) { return renderTargets[index]; }
		public void SetRenderTarget(int index, Surface target) { renderTargets[index] = target; }
		public void SetTexture(int stage, BaseTexture texture) { textures[stage] = texture; }
		public void SetStreamSource(int stream, VertexBuffer source, int offset) { }
		public void SetStreamSource(int stream, VertexBuffer source, int offset, int stride) { }
		/// <summary>
		/// Shader constants are discarded in this stub, whereas Direct3D stores them in the given
		/// register for later draws.
		/// </summary>
		public void SetVertexShaderConstant(int register, Matrix data) { }
		public void SetVertexShaderConstant(int register, Vector4 data) { }
		public void SetPixelShaderConstant(int register, Vector4 data) { }

		public void Clear(ClearFlags flags, Color color, float z, int stencil) { Clear(flags, color.ToArgb(), z, stencil); }
		public void Clear(ClearFlags flags, int color, float z, int stencil) { }
		public void BeginScene() { }
		public void EndScene() { }
		public void Present() { }
		public void DrawPrimitives(PrimitiveType type, int startVertex, int count) { }
		public void DrawIndexedPrimitives(PrimitiveType type, int baseVertex, int minVertex, int numVertices, int startIndex, int primCount) { }
		public void DrawUserPrimitives(PrimitiveType type, int count, object vertexData) { }
	}

	// Captures and re-applies the device's transforms and viewport.
	public sealed class StateBlock
	{
		readonly Device device;
		Matrix world, view, projection;
		Viewport viewport;

		/// <summary>
		/// The block type is ignored. Even All records only the transforms and viewport here,
		/// whereas Direct3D records every device state that type covers.
		/// </summary>
		public StateBlock(Device device, StateBlockType type) { this.device = device; Capture(); }
		public void Capture()
		{
			world = device.Transform.World; view = device.Transform.View; projection = device.Transform.Projection;
			viewport = device.Viewport;
		}
		public void Apply()
		{
			device.Transform.World = world; device.Transform.View = view; device.Transform.Projection = projection;
			device.Viewport = viewport;
		}
	}

	public sealed class VertexShader
	{
		/// <summary>
		/// The bytecode is never read in this stub, so invalid code raises no error, unlike
		/// Direct3D, which fails to create the shader.
		/// </summary>
		public VertexShader(Device device, GraphicsStream code) { }
	}

	public sealed class PixelShader
	{
		public PixelShader(Device device, GraphicsStream code) { }
	}

	public struct VertexElement
	{
		public static readonly VertexElement VertexDeclarationEnd = new VertexElement(0xFF, 0, DeclarationType.Unused, DeclarationMethod.Default, DeclarationUsage.Position, 0);

		public VertexElement(short stream, short offset, DeclarationType declType, DeclarationMethod method, DeclarationUsage usage, byte usageIndex)
		{
			Stream = stream; Offset = offset; DeclarationType = declType; DeclarationMethod = method;
			DeclarationUsage = usage; UsageIndex = usageIndex;
		}
		public short Stream { get; set; }
		public short Offset { get; set; }
		public DeclarationType DeclarationType { get; set; }
		public DeclarationMethod DeclarationMethod { get; set; }
		public DeclarationUsage DeclarationUsage { get; set; }
		public byte UsageIndex { get; set; }
	}

	public sealed class VertexDeclaration : IDisposable
	{
		public VertexDeclaration(Device device, VertexElement[] elements) { }
		public void Dispose() { }
	}

	public sealed class CustomVertex
	{
		public struct PositionColoredTextured
		{
			// Position | Diffuse | Texture1
			public static readonly VertexFormats Format = (VertexFormats)0x142;
			float X, Y, Z;
			public int Color;
			public float Tu, Tv;
			public void SetPosition(Vector3 v) { X = v.X; Y = v.Y; Z = v.Z; }
		}
	}
}
