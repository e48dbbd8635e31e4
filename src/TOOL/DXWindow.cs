using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// This is the main alo window.  This class will handle display of scenes.
	/// It will handle all rendering, plus update frames etc.
	/// </summary>
	public class DXWindow : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components;

		static Panel  renderPanel = null;
		private static int			PanelWidth = 640;
		private static int			PanelHeight = 480;

		private static bool			StartResize = false;
		private static int			StartResizeCounter = 0;

		private static bool			SetMaximum = false;
		private static int			OldPanelWidth = 0;
		private static int			OldPanelHeight = 0;

		private static Device		D3DDevice = null;
		private static PresentParameters	presentParams;


		public enum RenderMode
		{
			FixedFunctionPipeline,
			VertexShaderOnly,
			PixelAndVertexShader,
		}

		public enum MouseMode
		{
			Invalid = -1,
			Select = 0,
			SelectAndMove,
			SelectAndRotate,
			ZoomCamera,
			PanCamera,
			RotateCamera,
		}
		
		private Scene		scene;
		private static TreeView sceneTree = null;
		
		static bool			LeftMouseDown = false;
		static bool			RightMouseDown = false;

		// Mouse movement storage
		static int		MouseX = 0;
		static int		MouseY = 0;
		static int		BothResultX = 0;
		static int		BothResultY = 0;
		static int		LeftResultX = 0;
		static int		LeftResultY = 0;
		static int		RightResultX = 0;
		static int		RightResultY = 0;
		static int		WheelResult = 0;

		// Camera list to keep track of all cameras
		static ArrayList Cameras;

		// Inverse of the camera looking matrix
		static Matrix	ViewInverse;
	
		static float	RotateX = 0.0f;
		static float	RotateY = 0.0f;
		static float	TranslateX = 0.0f;
		static float	TranslateY = 0.0f;
		static float	TranslateZ = 0.0f;
		static float	Zoom = 0.0f;

		static float	MouseScreenPosX = 0.0f;
		static float	MouseScreenPosY = 0.0f;

		static float	TranslateObjectX = 0.0f;
		static float	TranslateObjectY = 0.0f;
		static float	TranslateObjectZ = 0.0f;
		
		static float	RotateObjectX = 0.0f;
		static float	RotateObjectY = 0.0f;
		static float	RotateObjectZ = 0.0f;

		static Vector3	ScreenPos = new Vector3();

		static MouseMode CurrentMouseMode = MouseMode.RotateCamera;
		static MouseMode OverrideMouseMode = MouseMode.Invalid;
		static bool SnapToGrid = false;
		static bool LockX = false;
		static bool LockY = false;
		static bool LockZ = false;

		// Various Lists to track objects in the scene
		// Used to do certain operations to just them.
		private static ArrayList Lights;

		private static RenderStateTable renderStateTable;
	
		static bool MouseDownThisFrame = false;
		static bool MouseDownLastFrame = false;

		static Vector3 LightOrigin = new Vector3(0.0f, 0.0f, -1.0f);
		static Vector3 LightAngle = new Vector3(0.0f, 0.0f, 0.0f);

		// Render Mode
		static RenderMode CurrentRenderMode = RenderMode.FixedFunctionPipeline;
		static bool RenderModeChangeable = true;

		// Fixed function pipeline Shaders
		static VertexShader FFPVertexShader = null;
		static PixelShader FFPPixelShader = null;

		static bool FFPPerfMode = false;
		// If you add FFP shader constants remember to update FFPLightingChanged
		// so that the shaders are rebuilt
		static bool FFPLightingChanged = true;
		static bool FFPDirLightActive = false;
		static bool FFPPointLightActive = false;
		static bool FFPSpotLightActive = false;
		static Vector3 FFPDirLightDirection;

		static Vector3 FFPPointLightPosition;
		static float FFPPointLightRange;

		static Vector3 FFPSpotLightPosition;
		static Vector3 FFPSpotLightDirection;
		static float FFPSpotLightRange;
		static float FFPSpotLightInnerCone;
		static float FFPSpotLightOuterCone;

		static Vector3 FFPCameraDirection;
		static Vector3 FFPCameraPosition;
		
		//Fixed Function Texture
		static Texture	WhiteTexture = null;

		// Background information
		static BackgroundData backgroundData = null;
		static BaseTexture BackgroundTexture = null;
		static VertexBuffer BackgroundVB = null;
		static StateBlock BackgroundStateBlock = null;
		// If there is cube map info, create a cube map that is rendered as a background
		static CubeTexture EnvironmentMap = null;

		/// <summary>
		/// The current render mode.
		/// </summary>
		public static RenderMode currentRenderMode
		{
			get { return CurrentRenderMode; }
			set { CurrentRenderMode = value; }
		}
		
		/// <summary>
		/// The current background information.
		/// </summary>
		public static BackgroundData backgroundInfo
		{
			get { return backgroundData; }
			set { backgroundData = value; }
		}
		
		private static DebugFont debugFont = null;

		private static Microsoft.DirectX.Direct3D.FillMode DebugFillMode = Microsoft.DirectX.Direct3D.FillMode.Solid;

		private static int PolyCount = 0;
		
		/// <summary>
		/// The current fill mode to draw the scene with.
		/// </summary>
		public static Microsoft.DirectX.Direct3D.FillMode debugFillMode
		{
			get { return DebugFillMode; }
			set { DebugFillMode = value; }
		}
		
		/// <summary>
		/// List of lights in the scene.
		/// </summary>
		public static ArrayList lights
		{
			get { return Lights; }
		}
		
		/// <summary>
		/// List of cameras in the scene.
		/// </summary>
		public static ArrayList cameras
		{
			get { return Cameras; }
		}
		
		/// <summary>
		/// Returns the camera view from position.
		/// </summary>
		/// <returns>Returns the camera view from position.</returns>
		public static Microsoft.DirectX.Vector3 vViewFrom
		{
			get 
			{ 
				// Returns the first checked camera's position, or (1,0,0) when none is checked.
				foreach(TreeNode t in Cameras)
				{
					if (t.Checked)
					{
						GEMCamera tempCam = (GEMCamera)t.Tag;
						return tempCam.baseCamera.vFrom;
					}
				}
				return new Vector3(1.0f, 0.0f, 0.0f);
			}
		}

		/// <summary>
		/// Gets if the render mode can be changed.
		/// </summary>
		public static bool renderModeChangeable
		{
			get { return RenderModeChangeable; }
		}

		/// <summary>
		/// Gets or sets the current mouse mode.
		/// </summary>
		public static MouseMode currentMouseMode
		{
			get { return CurrentMouseMode; }
			set { CurrentMouseMode = value; }
		}
		
		/// <summary>
		/// Gets or sets grid snapping.
		/// </summary>
		public static bool snapToGrid
		{
			get { return SnapToGrid; }
			set { SnapToGrid = value; }
		}
		
		/// <summary>
		/// Gets or sets locking for X.
		/// </summary>
		public static bool lockX
		{
			get { return LockX; }
			set { LockX = value; }
		}

		/// <summary>
		/// Gets or sets locking for Y.
		/// </summary>
		public static bool lockY
		{
			get { return LockY; }
			set { LockY = value; }
		}

		/// <summary>
		/// Gets or sets locking for Z.
		/// </summary>
		public static bool lockZ
		{
			get { return LockZ; }
			set { LockZ = value; }
		}
		
		/// <summary>
		/// Gets the inverted view matrix.
		/// </summary>
		public static Matrix viewInverse
		{
			get { return ViewInverse; }
		}

		/// <summary>
		/// 2D Font used for text display.
		/// </summary>
		public static DebugFont dbgFont
		{
			get { return debugFont; }
		}
		
		/// <summary>
		/// Gets or sets the polygon count.
		/// </summary>
		public static int polyCount
		{
			get { return PolyCount; }
			set { PolyCount = value; }
		}
		
		/// <summary>
		/// Panel width.
		/// </summary>
		public static int panelWidth
		{
			get { return PanelWidth; }
		}

		/// <summary>
		/// Panel height.
		/// </summary>
		public static int panelHeight
		{
			get { return PanelHeight; }
		}
		
		/// <summary>
		/// Sets or gets if performance mode is true or false
		/// </summary>
		public static bool ffpPerfMode
		{
			get { return FFPPerfMode; }
			set { FFPPerfMode = value; FFPLightingChanged = true; }
		}
		
		/// <summary>
		/// Gets the vertex shader.
		/// </summary>
		public static Microsoft.DirectX.Direct3D.VertexShader ffpVertexShader
		{
			get { return FFPVertexShader; }
		}
		
		/// <summary>
		/// Gets the pixel shader.
		/// </summary>
		public static Microsoft.DirectX.Direct3D.PixelShader ffpPixelShader
		{
			get { return FFPPixelShader; }
		}
		
		/// <summary>
		/// Gets the direction light direction.
		/// </summary>
		public static Microsoft.DirectX.Vector3 ffpDirLightDirection
		{
			get { return FFPDirLightDirection; }
		}
		
		/// <summary>
		/// Gets the point light position.
		/// </summary>
		public static Microsoft.DirectX.Vector3 ffpPointLightPosition
		{
			get { return FFPPointLightPosition; }
		}
		
		/// <summary>
		/// Gets the point light range.
		/// </summary>
		public static float ffpPointLightRange
		{
			get { return FFPPointLightRange; }
		}
		
		/// <summary>
		/// Gets if the direction light is active.
		/// </summary>
		public static bool ffpDirLightActive
		{
			get { return FFPDirLightActive; }
		}
		
		/// <summary>
		/// Gets if the point light is active.
		/// </summary>
		public static bool ffpPointLightActive
		{
			get { return FFPPointLightActive; }
		}
		
		/// <summary>
		/// Gets if the spot light is active.
		/// </summary>
		public static bool ffpSpotLightActive
		{
			get { return FFPSpotLightActive; }
		}

		/// <summary>
		/// Gets the spot light position.
		/// </summary>
		public static Microsoft.DirectX.Vector3 ffpSpotLightPosition
		{
			get { return FFPSpotLightPosition; }
		}

		/// <summary>
		/// Gets the spot light direction.
		/// </summary>
		public static Microsoft.DirectX.Vector3 ffpSpotLightDirection
		{
			get { return FFPSpotLightDirection; }
		}

		/// <summary>
		/// Gets the spot light range.
		/// </summary>
		public static float ffpSpotLightRange
		{
			get { return FFPSpotLightRange; }
		}
		
		/// <summary>
		/// Gets the spot light inner cone.
		/// </summary>
		public static float ffpSpotLightInnerCone
		{
			get { return FFPSpotLightInnerCone; }
		}

		/// <summary>
		/// Gets the spot light outer cone.
		/// </summary>
		public static float ffpSpotLightOuterCone
		{
			get { return FFPSpotLightOuterCone; }
		}
		
		/// <summary>
		/// Gets the camera direction.
		/// </summary>
		public static Microsoft.DirectX.Vector3 ffpCameraDirection
		{
			get { return FFPCameraDirection; }
		}
		
		/// <summary>
		/// Gets the camera position.
		/// </summary>
		public static Microsoft.DirectX.Vector3 ffpCameraPosition
		{
			get { return FFPCameraPosition; }
		}

		/// <summary>
		/// Sets if the lighting has changed.
		/// </summary>
		public static bool ffpLightingChanged
		{
			set { FFPLightingChanged = value; }
		}
		
		/// <summary>
		/// Gets the white texture.
		/// </summary>
		public static Microsoft.DirectX.Direct3D.Texture white
		{
			get { return WhiteTexture; }
		}

		#region Public Static Methods
		/// <summary>
		/// Finds all checked lights and cameras from a TreeView.
		/// </summary>
		/// <param name="node">TreeNode to check.</param>
		private static void FindLightsAndCameras(TreeNode node)
		{
			if (node.Tag != null)
			{
				if (node.Tag.GetType() == typeof(GEMLight) )
				{
					Lights.Add(node);
				}
				else if (node.Tag.GetType() == typeof(GEMCamera) )
				{
					Cameras.Add(node);
				}
			}

			foreach(TreeNode t in node.Nodes)
			{
				FindLightsAndCameras(t);
			}
		}
		
		/// <summary>
		/// Sets the currently selected node.
		/// </summary>
		/// <param name="tNode"></param>
		public static void SetSelectedNode( TreeNode tNode)
		{ 
			sceneTree.SelectedNode = tNode;
		}

		/// <summary>
		/// Resets the the graph.
		/// </summary>
		/// <param name="sceneGraph">TreeView that contains all of the scene data.</param>
		public void ResetScene(TreeView sceneGraph)
		{
			scene = new Scene(sceneGraph);
		}

		/// <summary>
		/// Gets the Direct3D device.
		/// </summary>
		public static Microsoft.DirectX.Direct3D.Device d3dDevice
		{
			get { return D3DDevice; }
			set { D3DDevice = value; }
		}

		/// <summary>
		/// EventHandler handling to reset a device if its lost.
		/// </summary>
		/// <param name="device">Device that is lost.</param>
		/// <param name="e">Arguments for the device.</param>
		public static void d3dDevice_DeviceLost(System.Object device, System.EventArgs e)
		{
			d3dDevice = (Device)device;
		}

		/// <summary>
		/// Creates the Direct3D device.
		/// </summary>
		/// <returns>If the device was created.</returns>
		public static bool CreateDevice()
		{
			// Setup the render panel and its mouse handlers
			renderPanel = new Panel();
			renderPanel.Location = new System.Drawing.Point(8, 8);
			renderPanel.Name = "renderPanel";
			renderPanel.Size = new System.Drawing.Size(640, 480);
			renderPanel.TabIndex = 0;
			renderPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(renderPanel_MouseUp);
			renderPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(renderPanel_MouseMove);
			renderPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(renderPanel_MouseDown);

			try
			{
				// Setup the present params
				presentParams = new PresentParameters();
				presentParams.Windowed = true;
				presentParams.SwapEffect = Microsoft.DirectX.Direct3D.SwapEffect.Discard;
				presentParams.EnableAutoDepthStencil = true;
				presentParams.AutoDepthStencilFormat = Microsoft.DirectX.Direct3D.DepthFormat.D24X8;
				presentParams.PresentationInterval = Microsoft.DirectX.Direct3D.PresentInterval.Immediate;
				presentParams.BackBufferWidth = 640;
				presentParams.BackBufferHeight = 480;
				presentParams.BackBufferFormat = Microsoft.DirectX.Direct3D.Format.A8R8G8B8;


				// Try the hardware device
				D3DDevice = new Device(0, DeviceType.Hardware, renderPanel, 
					CreateFlags.HardwareVertexProcessing, presentParams);

			}
			catch(DirectXException d3de)
			{
				mainView.ErrorMessage("Could not create a hardware vertex processing device for D3D Window.\n  Error Was \n" + d3de.Message 
					+ "\nYou must be running with a video card capable of at least Vertex Shader 2.0" + 
					"\nand Pixel Shader 2.0 instructions!", "Error");
				D3DDevice = null;
				return false;
			}

			// Make sure the shader version is at least vs_2_0 and ps_2_0
			string pixelShaderProfile = ShaderLoader.GetPixelShaderProfile(D3DDevice);
			string vertexShaderProfile = ShaderLoader.GetVertexShaderProfile(D3DDevice);

			// Both profiles must be at least ps_2 and vs_2; newer versions are accepted.
			if(pixelShaderProfile == null || String.CompareOrdinal(pixelShaderProfile.Substring(0, 4), "ps_2") < 0 ||
				vertexShaderProfile == null || String.CompareOrdinal(vertexShaderProfile.Substring(0, 4), "vs_2") < 0)
			{
				mainView.ErrorMessage("Could not create a hardware vertex processing device for D3D Window." + 
					"\nYou must be running with a video card capable of at least Vertex Shader 2.0" + 
					"\nand Pixel Shader 2.0 instructions!", "Error");
				D3DDevice = null;
				return false;
			}

			// Setup the reset functions for the device when lost
			D3DDevice.DeviceLost += new System.EventHandler(d3dDevice_DeviceLost);

			debugFont = new DebugFont();
			debugFont.Create("enginefonts/arial_16");
			debugFont.SetScreenRes(640, 480);

			return true;
		}
		#endregion

		#region Constructor/Destructor/Form Handlers
		/// <summary>
		/// Opens the preview on the scene tree: registers its lights and cameras, builds the scene
		/// and hosts the render panel that CreateDevice made. The background survives a reopen.
		/// </summary>
		public DXWindow(TreeView sceneGraph)
		{
			InitializeComponent();
			sceneTree = sceneGraph;
			Lights = new ArrayList();
			Cameras = new ArrayList();
			foreach (TreeNode t in sceneGraph.Nodes)
				FindLightsAndCameras(t);
			renderStateTable = new RenderStateTable();
			if (backgroundData == null)
				backgroundData = new BackgroundData();
			ResetScene(sceneGraph);
			Controls.Add(renderPanel);
		}

		/// <summary>
		/// Form dispose method.  Disposes of the Direct3D device.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			Controls.Remove(renderPanel);
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose( disposing );
		}
		#endregion

		#region initialization
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DXWindow));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(656, 494);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DXWindow";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "DXWindow";
			this.MinimumSize = new System.Drawing.Size(184, 168);
		}

		/// <summary>
		/// onPaint.
		/// </summary>
		/// <param name="e">Paint events.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Render();
		}

		/// <summary>
		/// What to do on a key press.
		/// </summary>
		/// <param name="e">Key press event args.</param>
		protected override void OnKeyPress( KeyPressEventArgs e )
		{
			if( (int)e.KeyChar == (int)System.Windows.Forms.Keys.Escape )
				Close();
		}
		#endregion

		/// <summary>
		/// Generates a quaternion to and axis.
		/// </summary>
		/// <param name="From">Current direction.</param>
		/// <param name="To">Direction to go to.</param>
		/// <returns>The quaternion representation of this rotation.</returns>
		Quaternion QuaternionAxisToAxis(Vector3 From, Vector3 To)
		{
			From.Normalize();
			To.Normalize();

			Vector3 Half = From + To;
			Half.Normalize();
			Quaternion quat = QuaternionUnitAxisToUnitAxis2(From, Half);
			return quat; 
		}

		/// <summary>
		/// Generates a quaternion from unit axis 1 to unit axis 2.
		/// </summary>
		/// <param name="From">Current axis.</param>
		/// <param name="To">Axis to go to.</param>
		/// <returns>The quaternion representation of this rotation.</returns>
		Quaternion QuaternionUnitAxisToUnitAxis2(Vector3 From, Vector3 To)
		{
			Quaternion Q = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
			Vector3 C = Vector3.Cross(From, To);
			Q.X = C.X;
			Q.Y = C.Y;
			Q.Z = C.Z;
			Q.W = Vector3.Dot(From, To);
			return Q;
		}
		/// <summary>
		/// Sets the camera to do a top view.
		/// </summary>
		public void SetTopView()
		{

			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}
				
			}
			if (tempCamera != null)
			{
				mainView.bIsEdited = true;
				Vector3 vFrom = tempCamera.baseCamera.vAt + new Vector3(0.0f, 0.0f, 10.0f);
				Vector3 vAt = tempCamera.baseCamera.vAt;
				Vector3 vWorldUp = new Vector3(0.0f, 1.0f, 0.0f);
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vWorldUp);
			}
		}
		
		/// <summary>
		/// Sets the camera to do a bottom view.
		/// </summary>
		public void SetBottomView()
		{
			
			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}
				
			}
			if (tempCamera != null)
			{
				mainView.bIsEdited = true;
				Vector3 vFrom = tempCamera.baseCamera.vAt + new Vector3(0.0f, 0.0f, -10.0f);
				Vector3 vAt = tempCamera.baseCamera.vAt;
				Vector3 vWorldUp = new Vector3(0.0f, 1.0f, 0.0f);
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vWorldUp);
			}
		}
		
		/// <summary>
		/// Sets the camera to do a front view.
		/// </summary>
		public void SetFrontView()
		{
			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}

			}
			if (tempCamera != null)
			{
				mainView.bIsEdited = true;
				Vector3 vFrom = tempCamera.baseCamera.vAt + new Vector3(0.0f, -10.0f, 0.0f);
				Vector3 vAt = tempCamera.baseCamera.vAt;
				Vector3 vWorldUp = new Vector3(0.0f, 0.0f, 1.0f);
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vWorldUp);
			}
		}
		
		/// <summary>
		/// Sets the camera to do a back view.
		/// </summary>
		public void SetBackView()
		{
			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}

			}
			if (tempCamera != null)
			{
				mainView.bIsEdited = true;
				Vector3 vFrom = tempCamera.baseCamera.vAt + new Vector3(0.0f, 10.0f, 0.0f);
				Vector3 vAt = tempCamera.baseCamera.vAt;
				Vector3 vWorldUp = new Vector3(0.0f, 0.0f, 1.0f);
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vWorldUp);
			}
		}
		
		/// <summary>
		/// Sets the camera to do a right view.
		/// </summary>
		public void SetRightView()
		{
			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}

			}
			if (tempCamera != null)
			{
				mainView.bIsEdited = true;
				Vector3 vFrom = tempCamera.baseCamera.vAt + new Vector3(-10.0f, 0.0f, 0.0f);
				Vector3 vAt = tempCamera.baseCamera.vAt;
				Vector3 vWorldUp = new Vector3(0.0f, 0.0f, 1.0f);
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vWorldUp);
			}
		}
		
		/// <summary>
		/// Sets the camera to do a left view.
		/// </summary>
		public void SetLeftView()
		{
			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}

			}
			if (tempCamera != null)
			{
				mainView.bIsEdited = true;
				Vector3 vFrom = tempCamera.baseCamera.vAt + new Vector3(10.0f, 0.0f, 0.0f);
				Vector3 vAt = tempCamera.baseCamera.vAt;
				Vector3 vWorldUp = new Vector3(0.0f, 0.0f, 1.0f);
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vWorldUp);
			}
		}
		
		/// <summary>
		/// Sets the camera to do a perspective view.
		/// </summary>
		public void SetPerspectiveView()
		{
			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}

			}
			if (tempCamera != null)
			{
				mainView.bIsEdited = true;
				Vector3 vFrom = tempCamera.baseCamera.vAt + new Vector3(10.0f, -10.0f, 10.0f);
				Vector3 vAt = tempCamera.baseCamera.vAt;
				Vector3 vWorldUp = new Vector3(0.0f, 0.0f, 1.0f);
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vWorldUp);
			}
		}


		/// <summary>
		/// Sets the camera with a specific view.
		/// </summary>
		/// <param name="vAt">Point the camera looks at.</param>
		/// <param name="radius">Distance of the camera from the point.</param>
		public void SetCameraView(Vector3 vAt, float radius)
		{
			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}

			}
			if (tempCamera != null)
			{
				mainView.bIsEdited = true;
				Vector3 source = tempCamera.baseCamera.vFrom - tempCamera.baseCamera.vAt;
				source.Normalize();
				Vector3 vFrom = (source * radius + vAt);
				Vector3 vWorldUp = tempCamera.baseCamera.vUp;
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vWorldUp);
			}
		}

		public void SetCameraView(Vector3 vAt, Vector3 vFrom, Vector3 vUp)
		{
			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}

			}
			if (tempCamera != null)
			{
				mainView.bIsEdited = true;
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vUp);
			}
		}

		/// <summary>
		/// Sets the camera view.
		/// </summary>
		private void SetCameraView()
		{
			// cheap way to get current camera found
			GEMCamera tempCamera = null;
			
			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}

			}
			if (tempCamera != null)
			{
				Vector3 vFrom = tempCamera.baseCamera.vFrom;
				Vector3 vAt = tempCamera.baseCamera.vAt;
				Vector3 vUp = tempCamera.baseCamera.vUp;
					
				Vector3 direction = vFrom - vAt;
				float distance = direction.Length();
				direction.Normalize();

				if(TranslateX != 0.0f || TranslateY != 0.0f || TranslateZ != 0.0f)
				{
					mainView.bIsEdited = true;
					Vector3 vRight = new Vector3(TranslateX, TranslateY, TranslateZ);
					float xyzLength = vRight.Length();
					vRight.TransformNormal(ViewInverse);
					
					vUp.Normalize();
					vRight.Normalize();

					// The pan length is scaled by 1.75 times the eye-to-target distance, so
					// panning feels the same at any zoom level.
					xyzLength *= 3.5f * distance / 2;
					vRight *= xyzLength;
					
					vFrom += vRight;
					vAt += vRight;
				}

				// Orbiting turns the view direction by the screen-space motion. The camera is
				// placed at distance times (1 + Zoom) along the new direction from vAt, and the up
				// vector is rotated by the same amount.
				if(RotateX != 0.0f || RotateY != 0.0f || Zoom != 0.0f)
				{
					mainView.bIsEdited = true;
					Vector3 MotionVector = new Vector3(-RotateX, RotateY, 0.0f);
					float length = MotionVector.Length();
					MotionVector.TransformNormal(ViewInverse);
					MotionVector.Normalize();
					MotionVector *= length;

					Vector3 newVector = direction + MotionVector;
					newVector.Normalize();

					Quaternion quaternion = QuaternionAxisToAxis(direction, newVector);
					
					Matrix rotation;
					rotation = Matrix.RotationQuaternion(quaternion);
					
					vUp.TransformNormal(rotation);
					vUp.Normalize();

					float newLength = distance;
					// Example: a distance of 10 with Zoom -0.2 places the camera 8 units from the
					// target.
					newLength *= 1.0f + Zoom;
					vFrom = newLength * newVector + vAt;
				}

				
				tempCamera.baseCamera.SetCameraDirection(vFrom, vAt, vUp);

				d3dDevice.Transform.View = Matrix.LookAtLH(tempCamera.baseCamera.worldViewFrom, tempCamera.baseCamera.worldViewAt, tempCamera.baseCamera.worldViewUp);
				// ViewInverse is used next frame to turn view-space motion into world space, so it
				// must be refreshed whenever the view changes.
				ViewInverse = Matrix.Invert(d3dDevice.Transform.View);
				tempCamera.baseCamera.UpdateEvent();

				// Set the camera direction and position for any FFP shaders that need it
				FFPCameraDirection = tempCamera.baseCamera.worldViewAt - tempCamera.baseCamera.worldViewFrom;
				FFPCameraPosition = tempCamera.baseCamera.worldViewFrom;
			}
		}
		
		/// <summary>
		/// Sets the light direction.
		/// </summary>
		private void SetLightDirection()
		{
			FFPDirLightActive = false;
			FFPPointLightActive = false;
			FFPSpotLightActive = false;

			foreach (TreeNode tn in Lights)
			{
				GEMLight tempLight = (GEMLight)tn.Tag;
				
				if (tempLight.baseLight.type == XmlLightType.Ambient)
				{
					Vector4 constantColor = new Vector4();
					if (tn.Checked)
					{
						constantColor.X = tempLight.baseLight.lightColor.R / 255.0f;
						constantColor.Y = tempLight.baseLight.lightColor.G / 255.0f;
						constantColor.Z = tempLight.baseLight.lightColor.B / 255.0f;
						constantColor.W = tempLight.baseLight.lightColor.A / 255.0f;
					}
					
					d3dDevice.SetPixelShaderConstant(0, constantColor);
				}
				else if (tempLight.baseLight.type == XmlLightType.Directional)
				{
					if (tn.Checked)
					{
						FFPDirLightActive = true;

						Vector4 dirColor = new Vector4();
						dirColor.X = tempLight.baseLight.lightColor.R / 255.0f;
						dirColor.Y = tempLight.baseLight.lightColor.G / 255.0f;
						dirColor.Z = tempLight.baseLight.lightColor.B / 255.0f;
						dirColor.W = tempLight.baseLight.lightColor.A / 255.0f;

						d3dDevice.SetPixelShaderConstant(4, dirColor);

						LightAngle = tempLight.baseLight.direction;
					
						// The light direction comes from rotating (0,0,-1) by the light's Y angle
						// about Z and its X angle about X. The 1.75 pad has no effect once the
						// result is normalized.
						float pad = 1.75f;

						Vector3 tempVector = LightOrigin * pad;
						Matrix rotation = Matrix.RotationZ(LightAngle.Y) * Matrix.RotationX(
							LightAngle.X);
					
						tempVector.TransformCoordinate(rotation);
						tempVector.Normalize();

						FFPDirLightDirection = tempVector;
					}
				}
				else if (tempLight.baseLight.type == XmlLightType.Point)
				{
					if (tn.Checked)
					{
						FFPPointLightActive = true;

						Vector4 pointColor = new Vector4();
						pointColor.X = tempLight.baseLight.lightColor.R / 255.0f;
						pointColor.Y = tempLight.baseLight.lightColor.G / 255.0f;
						pointColor.Z = tempLight.baseLight.lightColor.B / 255.0f;
						pointColor.W = tempLight.baseLight.lightColor.A / 255.0f;

						d3dDevice.SetPixelShaderConstant(6, pointColor);

						FFPPointLightPosition = tempLight.baseLight.worldPosition;
						FFPPointLightRange = tempLight.baseLight.range;
					}
				}
				else if (tempLight.baseLight.type == XmlLightType.Spotlight)
				{
					if (tn.Checked)
					{
						FFPSpotLightActive = true;

						FFPSpotLightPosition = tempLight.baseLight.worldPosition;
						LightAngle = tempLight.baseLight.direction;
					
						float pad = 1.75f;

						Vector3 tempVector = LightOrigin * pad;
						Matrix rotation = Matrix.RotationZ(LightAngle.Y) * Matrix.RotationX(
							LightAngle.X);
					
						tempVector.TransformCoordinate(rotation);
						tempVector.Normalize();

						FFPSpotLightDirection = tempVector;

						Vector4 spotColor = new Vector4();
						spotColor.X = tempLight.baseLight.lightColor.R / 255.0f;
						spotColor.Y = tempLight.baseLight.lightColor.G / 255.0f;
						spotColor.Z = tempLight.baseLight.lightColor.B / 255.0f;
						spotColor.W = tempLight.baseLight.lightColor.A / 255.0f;

						d3dDevice.SetPixelShaderConstant(9, spotColor);

						FFPSpotLightRange = tempLight.baseLight.range;
						FFPSpotLightInnerCone = tempLight.baseLight.innerConeAngle;
						FFPSpotLightOuterCone = tempLight.baseLight.outerConeAngle;
					}
				}
			}
		}
		
		private void UpdateFFPShaders()
		{
			// If there was a change, update the fixed function pipeline shaders
			if (FFPLightingChanged)
			{
				// Macros that tell the shader if lighting is active
				Macro[] vsMacroArray = new Macro[3];
		           
				vsMacroArray[0].Name = "dir_light_active";
				vsMacroArray[0].Definition = FFPDirLightActive ? "1" : "0";
           
				vsMacroArray[1].Name = "point_light_active";
				vsMacroArray[1].Definition = FFPPointLightActive ? "1" : "0";

				vsMacroArray[2].Name = "spot_light_active";
				vsMacroArray[2].Definition = FFPSpotLightActive ? "1" : "0";

				// Get the vertex shader
				string vertexShaderFile = mainView.BaseDirectory + "\\engineshaders\\ffp.vsh";

				if (FFPPerfMode)
				{
					vertexShaderFile = mainView.BaseDirectory + "\\engineshaders\\ffpPerf.vsh";
				}

				FileInfo fiVS = new FileInfo(vertexShaderFile);
				
				StreamReader vsStreamReader = fiVS.OpenText();
				string vsFileData;

				string pixelShaderFile = mainView.BaseDirectory + "\\engineshaders\\ffp.psh";

				if (FFPPerfMode)
				{
					pixelShaderFile = mainView.BaseDirectory + "\\engineshaders\\ffpPerf.psh";
				}

				FileInfo fiPS = new FileInfo(pixelShaderFile);
				
				StreamReader psStreamReader = fiPS.OpenText();
				string psFileData;

				

				using (StreamWriter w = new StreamWriter(Path.GetTempPath() + "temp.vsh"))
				{
					for(int i = 0; i < 3; i++)
					{
						w.WriteLine("#define " + vsMacroArray[i].Name + " " + vsMacroArray[i].Definition);
					}
					w.WriteLine(" ");

					vsFileData = vsStreamReader.ReadLine();

					while(vsFileData != null)
					{
						w.WriteLine(vsFileData);
						vsFileData = vsStreamReader.ReadLine();
					}
				}

				using (StreamWriter w2 = new StreamWriter(Path.GetTempPath() + "temp.psh"))
				{
					for (int i = 0; i < 3; i++)
					{
						w2.WriteLine("#define " + vsMacroArray[i].Name + " " + vsMacroArray[i].Definition);
					}
					w2.WriteLine(" ");
				
					psFileData = psStreamReader.ReadLine();

					while(psFileData != null)
					{
						w2.WriteLine(psFileData);
						psFileData = psStreamReader.ReadLine();
					}
				}

				string vsProfile = ShaderLoader.GetVertexShaderProfile(d3dDevice);
				ShaderFlags flags = 0;
				ConstantTable vsConstantTable;
				string vsCompileErrors;
				GraphicsStream vsAssembly;

				vsAssembly = ShaderLoader.CompileShaderFromFile(Path.GetTempPath() + "temp.vsh", "vs_main",
					null, null, vsProfile, flags, out vsCompileErrors, out vsConstantTable);

				// Make sure it compiled
				if(vsCompileErrors != null)
				{
					mainView.ErrorMessage(vsCompileErrors, "Error Compiling Vertex Shader '" + vertexShaderFile + "'");
				}

				if (vsAssembly != null)
				{
					FFPVertexShader = new VertexShader(d3dDevice, vsAssembly);
				}

				string psProfile = ShaderLoader.GetPixelShaderProfile(d3dDevice);
				flags = 0;
				ConstantTable psConstantTable;
				string psCompileErrors;
				GraphicsStream psAssembly;

				psAssembly = ShaderLoader.CompileShaderFromFile(Path.GetTempPath() + "temp.psh", "ps_main",
					null, null, psProfile, flags, out psCompileErrors, out psConstantTable);

				// Make sure it compiled
				if(psCompileErrors != null)
				{
					mainView.ErrorMessage(psCompileErrors, "Error Compiling Pixel Shader '" + pixelShaderFile + "'");
				}

				if (psAssembly != null)
				{
					FFPPixelShader = new PixelShader(d3dDevice, psAssembly);
				}

				if (WhiteTexture == null)
				{
					string texName = String.Concat(mainView.BaseDirectory, "\\enginetextures\\white.bmp");
					WhiteTexture = TextureLoader.FromFile(d3dDevice, texName);
				}
			}
			// Cleared even when nothing was rebuilt; the setter must be called again to force
			// another recompile.
			FFPLightingChanged = false;
		}

		/// <summary>
		/// Sets up the matrices.
		/// </summary>
		/// <returns>If there is a camera setup.</returns>
		private bool SetupMatrices()
		{
			// cheap way to get current camera found
			GEMCamera tempCamera = null;
			float distance = 2.747f;

			// Mouse deltas are scaled into camera or object changes according to the mode. Camera
			// rotation uses 0.01 per pixel, panning 0.001 per pixel, and the wheel delta is
			// divided by 960, so a 120 notch gives 0.125.
			switch (CurrentMouseMode)
			{
				case MouseMode.RotateCamera:
					// A middle-button press in RotateCamera mode sets the PanCamera override, so
					// the same left-drag deltas pan instead of orbit.
					if (OverrideMouseMode == MouseMode.Invalid)
					{
						RotateX = LeftResultX * 0.01f;
						RotateY = LeftResultY * 0.01f;
						// Dragging the right button down gives a negative Zoom and brings the
						// camera closer. Example: 50 pixels gives -0.5, which halves the distance.
						Zoom = (RightResultY * 0.01f) * -1.0f;
						TranslateX = TranslateY = 0.0f;
						break;
					}
					else if (OverrideMouseMode == MouseMode.PanCamera)
					{
						TranslateX = (LeftResultX * 0.001f) * -1.0f;
						TranslateY = LeftResultY * 0.001f;
					}
					break;

				case MouseMode.PanCamera:
					TranslateX = (LeftResultX * 0.001f) * -1.0f;
					TranslateY = LeftResultY * 0.001f;
					TranslateZ = WheelResult / 960.0f;
					break;

				case MouseMode.ZoomCamera:
					Zoom = LeftResultY * 0.01f;
					break;

				case MouseMode.Select:
					// The mouse position is mapped to the range -1..1 with +Y up. Example: on a
					// 640x480 panel, (480,120) gives (0.5,0.5).
					ScreenPos.X = (MouseScreenPosX - renderPanel.Size.Width / 2.0f) / (renderPanel.Size.Width / 2.0f);
					ScreenPos.Y = (renderPanel.Size.Height / 2.0f - MouseScreenPosY) / (renderPanel.Size.Height / 2.0f);
					ScreenPos.Z = 0.0f;
					break;

				case MouseMode.SelectAndMove:
					ScreenPos.X = (MouseScreenPosX - renderPanel.Size.Width / 2.0f) / (renderPanel.Size.Width / 2.0f);
					ScreenPos.Y = (renderPanel.Size.Height / 2.0f - MouseScreenPosY) / (renderPanel.Size.Height / 2.0f);
					ScreenPos.Z = 0.0f;

					// A locked axis zeroes that component, so the object does not move on that
					// view-space axis.
					if(LockX == false)
						TranslateObjectX = LeftResultX * 0.01f;
					else
						TranslateObjectX = 0.0f;

					if(LockY == false)
						TranslateObjectY = LeftResultY * -0.01f;
					else
						TranslateObjectY = 0.0f;

					if(LockZ == false)
						TranslateObjectZ = WheelResult / 960.0f;
					else
						TranslateObjectZ = 0.0f;
					
					break;
				
				case MouseMode.SelectAndRotate:
					ScreenPos.X = (MouseScreenPosX - renderPanel.Size.Width / 2.0f) / (renderPanel.Size.Width / 2.0f);
					ScreenPos.Y = (renderPanel.Size.Height / 2.0f - MouseScreenPosY) / (renderPanel.Size.Height / 2.0f);
					ScreenPos.Z = 0.0f;

					if(LockX == false)
						RotateObjectX = LeftResultX * 0.01f;
					else
						RotateObjectX = 0.0f;

					if(LockY == false)
						RotateObjectY = LeftResultY * 0.01f;
					else
						RotateObjectY = 0.0f;

					if(LockZ == false)
						RotateObjectZ = WheelResult / 960.0f;
					else
						RotateObjectZ = 0.0f;

					break;
			}

			foreach (TreeNode t in Cameras)
			{
				if (t.Checked == true)
				{
					tempCamera = (GEMCamera)t.Tag;
					break;
				}
			}
			if (tempCamera != null)
			{
				// collect camera data for move calculations
				Vector3 vFrom = tempCamera.baseCamera.vFrom;
				Vector3 vAt = tempCamera.baseCamera.vAt;

				Vector3 point = vFrom - vAt;
				// Pan speed grows with a tenth of the camera distance but is never below 2.5.
				// Example: a distance of 100 gives a factor of 10, and a distance of 10 gives 2.5.
				distance = point.Length() * 0.1f;
				if (distance < 2.5f)
				{
					distance = 2.5f;
				}
				TranslateX *= distance;
				TranslateY *= distance;
				TranslateZ *= distance;

				// make calls to set cam position so Set Top/Bottom/Front/Back/Left/Right/Perspective buttons work properly 
				SetCameraView();

				// Set the light direction
				SetLightDirection();

				// Recompile FFP shaders if changed
				UpdateFFPShaders();
				
				// The accumulated mouse deltas are cleared only when a camera exists, so without a
				// checked camera they keep their value until one is checked.
				LeftResultX = LeftResultY = 0;
				BothResultX = BothResultY = 0;
				RightResultX = RightResultY = 0;
				WheelResult = 0;

				XmlCameraNode cam = tempCamera.baseCamera;
				if (tempCamera.baseCamera.projection == XmlProjectionType.Perspective)
				{
					d3dDevice.Transform.Projection = Matrix.PerspectiveFovLH( cam.fieldOfView, 
						         cam.aspectRatio, cam.zNear, cam.zFar );
				}
				else
				{
					d3dDevice.Transform.Projection = Matrix.OrthoLH( cam.width, 
						cam.height, cam.zNear, cam.zFar );
				}
			}

			// Set the selected scene position if there was a click
			if (MouseDownThisFrame)
			{
				if (CurrentMouseMode == MouseMode.Select || CurrentMouseMode ==  MouseMode.SelectAndMove || 
					CurrentMouseMode == MouseMode.SelectAndRotate)
				{
					Scene.SetSelectPosition( ScreenPos );
					MouseDownThisFrame = false;
				}
			}


			// Update and orient the currently selected object.
			if (sceneTree.SelectedNode != null)
			{
				TreeNode bt, tn;

				bt = sceneTree.SelectedNode;
				tn = sceneTree.SelectedNode;

				// Walks up to the nearest TOOLFrame ancestor. The cast after the loop requires the
				// selected node to have such an ancestor, and every node passed on the way must
				// have a non-null Tag.
				while( (bt != null) && 
					(bt.Tag.GetType() != typeof(TOOLFrame) ) )
					bt = bt.Parent;
			
				TOOLFrame frame = (TOOLFrame)bt.Tag;
				TOOLModel model = null;

				// Find the selected object
				if(tn.Tag.GetType() == typeof(TOOLModel) )
				{
					model = (TOOLModel)tn.Tag;
				}

				// Get the frame's world information
				Vector3 rotation = frame.rotation;
				Vector3 position = frame.position;

				// add to the position information
				if(TranslateObjectX != 0.0f || TranslateObjectY != 0.0f || TranslateObjectZ != 0.0f)
				{
					mainView.bIsEdited = true;
					Vector3 temp = new Vector3(TranslateObjectX, TranslateObjectY, TranslateObjectZ);
					temp.TransformNormal(ViewInverse);
					TranslateObjectX = temp.X;
					TranslateObjectY = temp.Y;
					TranslateObjectZ = temp.Z;

					position.X += TranslateObjectX;
					position.Y += TranslateObjectY;
					position.Z += TranslateObjectZ;
				}
				Matrix saveTranslate = Matrix.Translation(position.X, position.Y, position.Z);
					
				// get world scaling
				Vector3 scale = frame.scale;
				Matrix saveScale = Matrix.Scaling(scale.X, scale.Y, scale.Z);

				// add to the rotation information
				if(RotateObjectX != 0.0f || RotateObjectY != 0.0f || RotateObjectZ != 0.0f)
				{
					mainView.bIsEdited = true;
					rotation.X += RotateObjectX;
					rotation.Y += RotateObjectY;
					rotation.Z += RotateObjectZ;
				}

				// save off the world rotation matrix
				Matrix saveRotation = Matrix.RotationZ(rotation.Z) * Matrix.RotationX(rotation.X) * Matrix.RotationY(rotation.Y);

				// get object center in order to store it for hardware skinning setup
				Matrix saveCenterTranslate = Matrix.Identity;
				if(model != null)
				{
					saveCenterTranslate = Matrix.Translation( -model.objectCenter.X, 
						-model.objectCenter.Y, -model.objectCenter.Z);
					frame.center = model.objectCenter;
				}
						
				Matrix saveCenterTranslateInverse = Matrix.Invert(saveCenterTranslate);

				// store all our transformed data
				frame.position = position;
				frame.rotation = rotation;
				frame.scale = scale;
			}

			return tempCamera != null;
		}

		/// <summary>
		/// Render the scene.
		/// </summary>
		public void Render()
		{
			PolyCount = 0;

			if (d3dDevice == null)
				return;
			
			if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
				return;
			

			// maximize control
			if (SetMaximum)
			{
				// When the maximized state is left, the form goes back to the saved panel size
				// plus the 24x48 frame inset.
				if (WindowState != System.Windows.Forms.FormWindowState.Maximized)
				{
					SetMaximum = false;
					Size = new Size(OldPanelWidth + 24, OldPanelHeight + 48);
				}
			}
			
			// if not maximize or change in screen resolution
			if (!StartResize && !SetMaximum)
			{
				// The panel is inset 24 pixels horizontally and 48 vertically from the form's
				// outer size; any difference starts a deferred resize. Example: a 664x528 form
				// asks for a 640x480 panel.
				if (PanelWidth != Size.Width - 24 || PanelHeight != Size.Height - 48)
				{
                    StartResize = true;
					StartResizeCounter = 0;
					// When maximized, the pre-maximize panel size is kept so the form can return
					// to it once it is no longer maximized.
					SetMaximum = (WindowState == System.Windows.Forms.FormWindowState.Maximized);
					if (SetMaximum)
					{
						OldPanelWidth = PanelWidth;
						OldPanelHeight = PanelHeight;
					}
				}
			}
			
			// if resize's initialized, count to 50, then do it.  otherwise it doesn't drag correctly
            if (StartResize)
			{
				// The resize is applied only after more than 50 frames with StartResize set, so
				// the device is not reset on every frame of a drag; the new size is read from the
				// form when the count runs out.
				StartResizeCounter++;
				if (StartResizeCounter > 50)
				{
					StartResize = false;
					PanelWidth = (Size.Width - 24);
					PanelHeight = (Size.Height - 48);
					
					// The panel is forced to a 4:3 aspect ratio from the shorter side. Example:
					// 800x480 keeps the height and gives 640x480; 480x800 keeps the width and
					// gives 480x360.
					if (PanelWidth <= PanelHeight)
					{
						PanelHeight = (int)(PanelWidth / 1.33333f);
					}
					else
					{
						PanelWidth = (int)(PanelHeight * 1.33333f);
					}
					
					// The width is clamped to at least 160 after the aspect fix, so below that
					// width the height no longer follows 4:3.
					if (PanelWidth < 160)
					{
						PanelWidth = 160;
					}
					
					Size = new Size(PanelWidth + 24, PanelHeight + 48);
					
					renderPanel.Size = new Size(PanelWidth, PanelHeight);

					// reset the device with our main devices
					presentParams.BackBufferWidth = renderPanel.Size.Width;
					presentParams.BackBufferHeight = renderPanel.Size.Height;

					// Reset invalidates device-dependent objects, so the state block, the debug
					// font state and the background vertex buffer are cleared below and rebuilt on
					// the next use.
					d3dDevice.Reset(new PresentParameters[]{presentParams});

					BackgroundStateBlock = null;
					DebugFont.SavedState = null;
					BackgroundVB = null;

					debugFont.SetScreenRes(PanelWidth, PanelHeight);
				}
			}


			// backgroundData is dereferenced here, so it must be assigned before the first frame
			// that has a device.
			d3dDevice.Clear(Microsoft.DirectX.Direct3D.ClearFlags.Target | Microsoft.DirectX.Direct3D.ClearFlags.ZBuffer,
				backgroundData.backgroundColor, 1.0f, 0);

			d3dDevice.BeginScene();
			
			// Enable our state block for any state changes we might have made
			// We do this to avoid having to manually reset render states after 
			// changing them.
			if (BackgroundStateBlock == null)
			{
				BackgroundStateBlock = new StateBlock(d3dDevice, StateBlockType.All);
				BackgroundStateBlock.Capture();
			}
			else
			{
				BackgroundStateBlock.Apply();
			}

			// Render background if active
			if (BackgroundTexture != null)
			{
				DrawBackground();
			}

			// Set up all the matrices.
			if (SetupMatrices())
			{
				d3dDevice.RenderState.FillMode = debugFillMode;

				// Set the device to render the scene
				scene.Render();

				DebugDraw.SetView();

				// Draw the debug lights if active
				if (DebugDraw.drawLights == true)
				{
					DebugDraw.DebugDrawLights(true);
				}
			}

			// Draw the debug stats if active
			if(DebugDraw.drawPerfStats == true)
			{
				DebugDraw.DebugDrawStats();
			}

			d3dDevice.EndScene();

			d3dDevice.Present();
		}

		/// <summary>
		/// Adds an alo file to the scene.
		/// </summary>
		/// <param name="objectPath">Path of the file to add.</param>
		/// <param name="baseNode"></param>
		public void AddToScene(string objectPath, TreeNode baseNode)
		{
			scene.AddObject(objectPath, baseNode);
		}

		public void AddToScene(TreeNode baseNode)
		{
			scene.AddNode(baseNode);
		}

		/// <summary>
		/// Mouse down event.
		/// </summary>
		/// <param name="sender">The object sending this event.</param>
		/// <param name="e">Event arguments.</param>
		private static void renderPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				LeftMouseDown = true;
			if (e.Button == MouseButtons.Right)
				RightMouseDown = true;
			// Middle drag pans through the left-button path, and only in RotateCamera mode.
			if (e.Button == MouseButtons.Middle && CurrentMouseMode == MouseMode.RotateCamera)
            {
				OverrideMouseMode = MouseMode.PanCamera;
				LeftMouseDown = true;
			}

			if (!MouseDownLastFrame)
				MouseDownThisFrame = true;

			MouseX = e.X;
			MouseY = e.Y;

			MouseScreenPosX = e.X;
			MouseScreenPosY = e.Y;
		}

		/// <summary>
		/// Mouse up event.
		/// </summary>
		/// <param name="sender">The object sending this event.</param>
		/// <param name="e">Event arguments.</param>
		private static void renderPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				LeftMouseDown = false;
			if (e.Button == MouseButtons.Right)
				RightMouseDown = false;
			if (e.Button == MouseButtons.Middle && CurrentMouseMode == MouseMode.RotateCamera)
			{
				OverrideMouseMode = MouseMode.Invalid;
				LeftMouseDown = false;
			}

			MouseDownLastFrame = false;
		}
		
		/// <summary>
		/// Mouse move event.
		/// </summary>
		/// <param name="sender">The object sending this event.</param>
		/// <param name="e">Event arguments.</param>
		private static void renderPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (LeftMouseDown && RightMouseDown)
			{
				BothResultX = e.X - MouseX;
				BothResultY = e.Y - MouseY;
			}
			else if (LeftMouseDown)
			{
				LeftResultX = e.X - MouseX;
				LeftResultY = e.Y - MouseY;
			}
			else if (RightMouseDown)
			{
				RightResultX = e.X - MouseX;
				RightResultY = e.Y - MouseY;
			}
			
			MouseX = e.X;
			MouseY = e.Y;
		}
		
		/// <summary>
		/// Mouse wheel event.  Zooms the camera in and out.
		/// </summary>
		/// <param name="e">Event argument.</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			WheelResult = e.Delta;
		}
		#region background
		/// <summary>
		/// Updates the background.
		/// </summary>
		public static void UpdateBackground()
		{
			// A background image loads only when a filename is set and the image option is chosen;
			// otherwise any loaded texture is released.
			if (backgroundData.backgroundImageFilename != "" && backgroundData.imageRadioChecked == true)
			{
				BackgroundTexture = TextureLoader.FromFile(d3dDevice, backgroundData.backgroundImageFilename);
			}
			else if (BackgroundTexture != null)
			{
				BackgroundTexture.Dispose();
				BackgroundTexture = null;
			}

			// User specified a cube map
			if (backgroundData.cubeBackFilename.Length != 0 || backgroundData.cubeDownFilename.Length != 0 ||
				backgroundData.cubeFrontFilename.Length != 0 || backgroundData.cubeLeftFilename.Length != 0 ||
				backgroundData.cubeRightFilename.Length != 0 || backgroundData.cubeUpFilename.Length != 0)
			{
				// Create the cube texture
				if (EnvironmentMap == null)
				{
					EnvironmentMap = new CubeTexture(d3dDevice, 256, 1, 0, Format.A8R8G8B8, Pool.Default);
				}

				ProgressBar pBar = new ProgressBar("Processing Cube Faces", 0, 6, 1);
				pBar.Show();

				// Create each face

				// Up Face
				if (backgroundData.cubeUpChanged == true && backgroundData.cubeUpFilename != "")
				{
					pBar.labelText = "Adding Up Face...";
					Surface up = EnvironmentMap.GetCubeMapSurface(CubeMapFace.PositiveZ, 0);

					if( !File.Exists(backgroundData.cubeUpFilename) )
					{
						MessageBox.Show("Cannot Find File '" + backgroundData.cubeUpFilename + "'  Aborting...", "Error");
						pBar.Close();
						backgroundData.cubeUpFilename = "";
						return;
					}
					
					Image image = mainView.CheckImageFileValid(backgroundData.cubeUpFilename);
					Bitmap upImage = image as Bitmap;					
					Surface upSurface = new Surface(d3dDevice, upImage, Pool.Default);
					SurfaceLoader.FromSurface(up, upSurface, Filter.Triangle, 0);
				}
				pBar.PerformStep();
					
				// Down Face
				if (backgroundData.cubeDownChanged == true && backgroundData.cubeDownFilename != "")
				{
					pBar.labelText = "Adding Down Face...";
					Surface down = EnvironmentMap.GetCubeMapSurface(CubeMapFace.NegativeZ, 0);

					if( !File.Exists(backgroundData.cubeDownFilename) )
					{
						MessageBox.Show("Cannot Find File '" + backgroundData.cubeDownFilename + "'  Aborting...", "Error");
						pBar.Close();
						backgroundData.cubeDownFilename = "";
						return;
					}
					
					Image image2 = mainView.CheckImageFileValid(backgroundData.cubeDownFilename);
					Bitmap downImage = image2 as Bitmap;
					Surface downSurface = new Surface(d3dDevice, downImage, Pool.Default);
					SurfaceLoader.FromSurface(down, downSurface, Filter.Triangle, 0);
				}
				pBar.PerformStep();

				// Left Face
				if (backgroundData.cubeLeftChanged == true && backgroundData.cubeLeftFilename != "")
				{
					pBar.labelText = "Adding Left Face...";
					Surface left = EnvironmentMap.GetCubeMapSurface(CubeMapFace.NegativeX, 0);

					if( !File.Exists(backgroundData.cubeLeftFilename) )
					{
						MessageBox.Show("Cannot Find File '" + backgroundData.cubeLeftFilename + "'  Aborting...", "Error");
						pBar.Close();
						backgroundData.cubeLeftFilename = "";
						return;
					}
					
					Image image3 = mainView.CheckImageFileValid(backgroundData.cubeLeftFilename);
					Bitmap leftImage = image3 as Bitmap;
					Surface leftSurface = new Surface(d3dDevice, leftImage, Pool.Default);
					SurfaceLoader.FromSurface(left, leftSurface, Filter.Triangle, 0);
				}
				pBar.PerformStep();

				// Right Face
				if (backgroundData.cubeRightChanged == true && backgroundData.cubeRightFilename != "")
				{
					pBar.labelText = "Adding Right Face...";
					Surface right = EnvironmentMap.GetCubeMapSurface(CubeMapFace.PositiveX, 0);

					if( !File.Exists(backgroundData.cubeRightFilename) )
					{
						MessageBox.Show("Cannot Find File '" + backgroundData.cubeRightFilename + "'  Aborting...", "Error");
						pBar.Close();
						backgroundData.cubeRightFilename = "";
						return;
					}
					
					Image image4 = mainView.CheckImageFileValid(backgroundData.cubeRightFilename);
					Bitmap rightImage = image4 as Bitmap;
					Surface rightSurface = new Surface(d3dDevice, rightImage, Pool.Default);
					SurfaceLoader.FromSurface(right, rightSurface, Filter.Triangle, 0);
				}
				pBar.PerformStep();

				// Front Face
				if (backgroundData.cubeFrontChanged == true && backgroundData.cubeFrontFilename != "")
				{
					pBar.labelText = "Adding Front Face...";
					Surface front = EnvironmentMap.GetCubeMapSurface(CubeMapFace.NegativeY, 0);

					if( !File.Exists(backgroundData.cubeFrontFilename) )
					{
						MessageBox.Show("Cannot Find File '" + backgroundData.cubeFrontFilename + "'  Aborting...", "Error");
						pBar.Close();
						backgroundData.cubeFrontFilename = "";
						return;
					}
					
					Image image5 = mainView.CheckImageFileValid(backgroundData.cubeFrontFilename);
					Bitmap frontImage = image5 as Bitmap;
					Surface frontSurface = new Surface(d3dDevice, frontImage, Pool.Default);
					SurfaceLoader.FromSurface(front, frontSurface, Filter.Triangle, 0);
				}
				pBar.PerformStep();

				// Back Face
				if (backgroundData.cubeBackChanged == true && backgroundData.cubeBackFilename != "")
				{
					pBar.labelText = "Adding Back Face...";
					Surface back = EnvironmentMap.GetCubeMapSurface(CubeMapFace.PositiveY, 0);

					if( !File.Exists(backgroundData.cubeBackFilename) )
					{
						MessageBox.Show("Cannot Find File '" + backgroundData.cubeBackFilename + "'  Aborting...", "Error");
						pBar.Close();
						backgroundData.cubeBackFilename = "";
						return;
					}
					
					Image image6 = mainView.CheckImageFileValid(backgroundData.cubeBackFilename);
					Bitmap backImage = image6 as Bitmap;
					Surface backSurface = new Surface(d3dDevice, backImage, Pool.Default);
					SurfaceLoader.FromSurface(back, backSurface, Filter.Triangle, 0);
				}
				pBar.PerformStep();
				pBar.Close();

				// The cube map is saved relative to the base directory and then again to the
				// current directory. The read-only attribute is cleared first so an existing file
				// can be overwritten.
				string prevDir = Directory.GetCurrentDirectory();
				Directory.SetCurrentDirectory(mainView.BaseDirectory);
				FileInfo fiTurn = new FileInfo("enginetextures\\cubemap.dds");
				if (fiTurn.Exists)
				{
					fiTurn.Attributes = FileAttributes.Normal;
				}
				TextureLoader.Save("enginetextures\\cubemap.dds", ImageFileFormat.Dds, EnvironmentMap);
				Directory.SetCurrentDirectory(prevDir);

				if (File.Exists("cubemap.dds"))
				{
					fiTurn = new FileInfo("cubemap.dds");
					fiTurn.Attributes = FileAttributes.Normal;
				}
				TextureLoader.Save("cubemap.dds", ImageFileFormat.Dds, EnvironmentMap);

				// Update any objects using the environment map texture
				if (XmlTextureNode.TextureList != null)
				{
					foreach (DictionaryEntry de in XmlTextureNode.TextureList)
					{
						XmlTextureNode textureNode = (XmlTextureNode)de.Value;
						if (textureNode.d3dTexture != null)
						{
							if (textureNode.d3dTexture.GetType() == typeof(CubeTexture))
							{
								textureNode.d3dTexture = EnvironmentMap;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Initializes the background.
		/// </summary>
		private void InitBackground()
		{
			if (BackgroundVB == null)
			{
				BackgroundVB = new VertexBuffer( typeof(CustomVertex.PositionColoredTextured), 4, 
					d3dDevice, Usage.WriteOnly, CustomVertex.PositionColoredTextured.Format, 
					Pool.Default);
				// The quad spans -1..1 at z = 1 and is drawn as a two-triangle strip. V is flipped
				// so that the top of the image is at y = +1.
				CustomVertex.PositionColoredTextured[] VBdata = (CustomVertex.PositionColoredTextured[])BackgroundVB.Lock(0, LockFlags.None);

				VBdata[0].SetPosition(new Vector3(-1.0f, -1.0f, 1.0f));
				VBdata[0].Color = Color.White.ToArgb();
				VBdata[0].Tu = 0.0f; VBdata[0].Tv = 1.0f;

				VBdata[1].SetPosition(new Vector3(-1.0f, 1.0f, 1.0f));
				VBdata[1].Color = Color.White.ToArgb();
				VBdata[1].Tu = 0.0f; VBdata[1].Tv = 0.0f;

				VBdata[2].SetPosition(new Vector3(1.0f, -1.0f, 1.0f));
				VBdata[2].Color = Color.White.ToArgb();
				VBdata[2].Tu = 1.0f; VBdata[2].Tv = 1.0f;

				VBdata[3].SetPosition(new Vector3(1.0f, 1.0f, 1.0f));
				VBdata[3].Color = Color.White.ToArgb();
				VBdata[3].Tu = 1.0f; VBdata[3].Tv = 0.0f;

				BackgroundVB.Unlock();
			}
		}
		
		/// <summary>
		/// Render Background Image
		/// </summary>
		private void DrawBackground() 
		{

			// set fov default
			Matrix mat = Matrix.PerspectiveFovLH( (float)0.9239978, 1.0f, 1.0f, 10.0f );
			d3dDevice.Transform.Projection = mat; 
   
			// set camera
			Matrix view = Matrix.Translation(0.0f, 0.0f, 1.0f);
			d3dDevice.Transform.View = view;

			// set world
			Matrix world = Matrix.Identity;
			d3dDevice.Transform.World = world;

			// init vertex and index buffer if necessary 
			InitBackground();

			// set render states
			d3dDevice.RenderState.ZBufferEnable = true;
			d3dDevice.RenderState.ZBufferWriteEnable = false;
			d3dDevice.RenderState.AlphaBlendEnable = false;
			d3dDevice.RenderState.Lighting = false;

			// prepare and render the pass
			d3dDevice.VertexFormat = CustomVertex.PositionColoredTextured.Format;
			d3dDevice.SetTexture(0, BackgroundTexture);
			d3dDevice.TextureState[0].ColorOperation = TextureOperation.SelectArg1;
			d3dDevice.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			d3dDevice.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			d3dDevice.TextureState[0].AlphaOperation = TextureOperation.SelectArg1;
			d3dDevice.SetStreamSource(0, BackgroundVB, 0);
			d3dDevice.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
			d3dDevice.SetTexture(0, null);

			// restore 
			d3dDevice.RenderState.ZBufferWriteEnable = true;
			d3dDevice.RenderState.Lighting = true;
		}
		#endregion
	}
}
