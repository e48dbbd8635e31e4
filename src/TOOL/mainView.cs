/*
 * Runs the main window of a scene editor. Main reads the SDK install folder from the registry,
 * waits for a startup dialog to close, builds this form, and then drives a loop that renders the
 * Direct3D preview, pumps Windows messages and shows the frame rate in the status bar. The scene
 * lives in a TreeView whose node Tag values carry runtime objects such as frames, models, meshes,
 * subsets, cameras and lights, while static lists on DXWindow and the Xml*Node classes hold the
 * shared lights, cameras, materials, textures, meshes and shaders. Menu items and toolbar buttons
 * reach the same handlers, and each mouse-mode or draw-mode change is copied to the other control.
 * Files are loaded and saved through XDX20FileParser, ResetTool empties the shared lists before a
 * scene is rebuilt, and the static IsEdited flag drives the save prompts.
 */
namespace TOOL
{
//-------------------- includes --------------------//
    using System;
	using System.IO;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
    using Microsoft.Win32;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
//--------------------------------------------------//

	/// <summary>
    /// Summary for the TOOL - Main DLG [Xenon Content Tool Application]
    /// </summary>
    public class mainView : System.Windows.Forms.Form
    {
        #region constants

        // toolbar button definitions

		public enum toolBarButtons
		{
			/// <summary>
			/// Values follow the exact order in which toolBar1.Buttons.AddRange adds the buttons,
			/// separators included. Casting a value to int therefore indexes the matching button,
			/// and Buttons.IndexOf maps a click back to a value; for example, Select is 10 and
			/// LockX is 19. Inserting, removing or moving a toolbar button without changing this
			/// list in step shifts every later lookup to the wrong button.
			/// </summary>
			NewScene = 0, OpenScene, Save, Sep1,
			Cut, Copy, Paste, Sep2,
			Search, Sep3, Select, SelectMove, SelectRotate,
			CameraZoom, CameraPan, CameraRotate, Sep4, SnapGrid,
			Sep5, LockX, LockY, LockZ, Sep6, DrawWireframe, DrawNormal,
			Sep7, DrawBounds, DrawLights, DrawCameras, DrawShadowVolumes,
			ShowPerfStats, Sep8, ZoomDefault, ZoomActiveObj, ZoomVisibleObjs, ZoomAllObjs
		}
		#endregion constants


		#region variables
		/// <summary>
		/// Holds the duration of the last pass of Main's loop, covering rendering plus message
		/// handling, as reported by HiPerfTimer. Main shows its reciprocal as FPS. It starts at 1.0
		/// so a read through frameTime before the first pass never sees zero.
		/// </summary>
		static float FrameTime = 1.0f;

		public static bool bVerbose = false;
		/// <summary>
		/// True while the scene has changes that are not yet saved. Editing handlers set it. New,
		/// Save, Save As and the Exit prompt clear it. New, Open, Exit, OnClosing and the preview
		/// button read it before they discard or copy the scene. It is static, so bIsEdited lets
		/// other classes reach it.
		/// </summary>
		static bool IsEdited = false;
		/// <summary>
		/// Stops buttonPreview_Click from running again while a preview is in progress. Every
		/// return after the flag is set clears it again, including each failure path.
		/// </summary>
		static bool IsPreviewing = false;
		/// <summary>
		/// Console connection object shared by the whole process. The constructor creates it only
		/// if it is still null, and each draw-option handler connects, sends one command string and
		/// disconnects around that single call.
		/// </summary>
		static GODXboxObject XboxConsole = null;
		// --------------
        // form controls
        // --------------

        private System.Windows.Forms.StatusBar mainStatus;
        private System.Windows.Forms.TabControl mainTabControl;
        private System.Windows.Forms.TabPage sceneGraphView;
        private System.Windows.Forms.TabPage resourceView;
        private System.Windows.Forms.TreeView sceneGraphTree;
        private System.Windows.Forms.ImageList sceneViewImageList;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusBarPanel menuHelpBar = null;
        private System.Windows.Forms.StatusBarPanel frameRateBar = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuFile;
        private System.Windows.Forms.MenuItem menuFileExit;
        private System.Windows.Forms.MenuItem menuHelp;
        private System.Windows.Forms.MenuItem menuHelpAbout;
        private System.Windows.Forms.OpenFileDialog open3DFileDialog;
        private System.Windows.Forms.MenuItem menuFileNewScene;
        private System.Windows.Forms.MenuItem menuFileOpenScene;
        private System.Windows.Forms.MenuItem menuFileSeparator1;
        private System.Windows.Forms.TreeView resourceTreeView;
        private System.Windows.Forms.SaveFileDialog save3DFileDialog;
        private System.Windows.Forms.MenuItem menuFileSave;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuFileSaveAs;
		private System.Windows.Forms.MenuItem menuFileSaveSelectionAs;
        private System.Windows.Forms.MenuItem menuEdit;
        private System.Windows.Forms.MenuItem menuEditUndo;
        private System.Windows.Forms.MenuItem menuEditRedo;
        private System.Windows.Forms.MenuItem menuEditCut;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuEditCopy;
        private System.Windows.Forms.MenuItem menuEditPaste;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuEditSortResources;
        private System.Windows.Forms.MenuItem menuEditSortResourcesByName;
        private System.Windows.Forms.MenuItem menuEditSortResourcesByType;
        private System.Windows.Forms.MenuItem menuEditSearch;
        private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem menuEditSettings;
        private System.Windows.Forms.MenuItem menuView;
        private System.Windows.Forms.MenuItem menuViewPCPreview;
        private System.Windows.Forms.MenuItem menuViewPCPreviewSettings;
        private System.Windows.Forms.MenuItem menuViewPCPreviewSettingsDrawFixedFunction;
        private System.Windows.Forms.MenuItem menuViewPCPreviewSettingsDrawVSOnly;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuViewDrawStyle;
        private System.Windows.Forms.MenuItem menuViewDrawStyleNormal;
        private System.Windows.Forms.MenuItem menuViewDrawStyleWireframe;
        private System.Windows.Forms.MenuItem menuViewDebugDraw;
        private System.Windows.Forms.MenuItem menuViewDebugDrawBounds;
        private System.Windows.Forms.MenuItem menuViewDebugDrawLights;
        private System.Windows.Forms.MenuItem menuViewDebugDrawCameras;
        private System.Windows.Forms.MenuItem menuViewDebugDrawShadowVolume;
        private System.Windows.Forms.MenuItem menuItem14;
        private System.Windows.Forms.MenuItem menuViewDebugDrawNormals;
        private System.Windows.Forms.MenuItem menuViewDebugDrawTangents;
        private System.Windows.Forms.MenuItem menuViewDebugDrawBinormals;
        private System.Windows.Forms.MenuItem menuViewPCPreviewSettingsDrawShaders;
 		private System.Windows.Forms.MenuItem menuViewPerformanceStats;
        private System.Windows.Forms.MenuItem menuViewSetBackground;
        private System.Windows.Forms.MenuItem menuViewZoom;
        private System.Windows.Forms.MenuItem menuViewZoomDefault;
        private System.Windows.Forms.MenuItem menuViewZoomActiveObj;
        private System.Windows.Forms.MenuItem menuViewZoomVisibleObj;
        private System.Windows.Forms.MenuItem menuViewZoomAll;
        private System.Windows.Forms.MenuItem menuViewView;
        private System.Windows.Forms.MenuItem menuViewCameras;
        private System.Windows.Forms.MenuItem menuViewLights;
        private System.Windows.Forms.MenuItem menuViewPerspective;
        private System.Windows.Forms.MenuItem menuViewTop;
        private System.Windows.Forms.MenuItem menuViewBottom;
        private System.Windows.Forms.MenuItem menuViewFront;
        private System.Windows.Forms.MenuItem menuViewBack;
        private System.Windows.Forms.MenuItem menuViewRight;
        private System.Windows.Forms.MenuItem menuViewLeft;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuActionOptimizeMesh;
        private System.Windows.Forms.MenuItem menuActionCheckManifold;
        private System.Windows.Forms.MenuItem menuActionNewChild;
        private System.Windows.Forms.MenuItem menuActionNewChildLight;
        private System.Windows.Forms.MenuItem menuActionNewChildCamera;
        private System.Windows.Forms.MenuItem menuActionNewChildMesh;
        private System.Windows.Forms.MenuItem menuActionNewChildMaterial;
        private System.Windows.Forms.MenuItem menuActionNewChildFile;
		private System.Windows.Forms.MenuItem menuActionNewChildModel;
        private System.Windows.Forms.MenuItem menuActionNewChildFrame;
        private System.Windows.Forms.MenuItem menuActionNewChildFileFrame;
		private System.Windows.Forms.MenuItem menuActionNewChildFileModel;
        private System.Windows.Forms.MenuItem menuActionNewChildFileMesh;
        private System.Windows.Forms.MenuItem menuActionNewChildFileMaterial;
        private System.Windows.Forms.MenuItem menuActionNewChildFileLight;
        private System.Windows.Forms.MenuItem menuActionNewChildFileCamera;
        private System.Windows.Forms.MenuItem menuActionReplaceFromFile;
        private System.Windows.Forms.MenuItem menuItem17;
        private System.Windows.Forms.MenuItem menuMouseMode;
        private System.Windows.Forms.MenuItem menuMouseModeSelect;
        private System.Windows.Forms.MenuItem menuMouseModeSelectMove;
        private System.Windows.Forms.MenuItem menuMouseModeSelectRotate;
        private System.Windows.Forms.MenuItem menuMouseModeZoomCamera;
        private System.Windows.Forms.MenuItem menuMouseModePanCamera;
        private System.Windows.Forms.MenuItem menuMouseModeRotateCamera;
        private System.Windows.Forms.MenuItem menuMouseModeLockX;
        private System.Windows.Forms.MenuItem menuMouseModeLockY;
        private System.Windows.Forms.MenuItem menuMouseModeLockZ;
        private System.Windows.Forms.MenuItem menuItem20;
        /// <summary>
        /// Right-hand area that each AfterSelect handler and the tab-change handler empty and then
        /// refill with the editor controls for the chosen node.
        /// </summary>
        private System.Windows.Forms.Panel panelSceneInfo;
        private System.Windows.Forms.MenuItem menuMouseModeSnapGrid;
        private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton toolBarNewScene;
        private System.Windows.Forms.ToolBarButton toolBarOpenScene;
        private System.Windows.Forms.ToolBarButton toolBarSave;
        private System.Windows.Forms.ToolBarButton toolBarSep1;
        private System.Windows.Forms.ToolBarButton toolBarCut;
        private System.Windows.Forms.ToolBarButton toolBarCopy;
        private System.Windows.Forms.ToolBarButton toolBarPaste;
        private System.Windows.Forms.ToolBarButton toolBarSep2;
        private System.Windows.Forms.ToolBarButton toolBarSearch;
        private System.Windows.Forms.ToolBarButton toolBarSep3;
        private System.Windows.Forms.ToolBarButton toolBarSelect;
        private System.Windows.Forms.ToolBarButton toolBarSelectMove;
        private System.Windows.Forms.ToolBarButton toolBarSelectRotate;
        private System.Windows.Forms.ToolBarButton toolBarCameraZoom;
        private System.Windows.Forms.ToolBarButton toolBarCameraPan;
        private System.Windows.Forms.ToolBarButton toolBarCameraRotate;
        private System.Windows.Forms.ToolBarButton toolBarSep4;
        private System.Windows.Forms.ToolBarButton toolBarSnapGrid;
        private System.Windows.Forms.ToolBarButton toolBarSep5;
        private System.Windows.Forms.ToolBarButton toolBarLockX;
        private System.Windows.Forms.ToolBarButton toolBarLockY;
        private System.Windows.Forms.ToolBarButton toolBarLockZ;
        private System.Windows.Forms.ToolBarButton toolBarSep6;
        private System.Windows.Forms.ToolBarButton toolBarDrawWireframe;
        private System.Windows.Forms.ToolBarButton toolBarDrawNormal;
        private System.Windows.Forms.ToolBarButton toolBarDrawBounds;
        private System.Windows.Forms.ToolBarButton toolBarSep7;
        private System.Windows.Forms.ToolBarButton toolBarDrawLights;
        private System.Windows.Forms.ToolBarButton toolBarDrawCameras;
        private System.Windows.Forms.ToolBarButton toolBarDrawShadowVolumes;
        private System.Windows.Forms.ToolBarButton toolBarShowPerfStats;
        private System.Windows.Forms.ToolBarButton toolBarSep8;
        private System.Windows.Forms.ToolBarButton toolBarZoomDefault;
        private System.Windows.Forms.ToolBarButton toolBarZoomActiveObj;
        private System.Windows.Forms.ToolBarButton toolBarZoomVisibleObjs;
        private System.Windows.Forms.ToolBarButton toolBarZoomAllObjs;
        private System.Windows.Forms.ContextMenu sceneGraphFrameContextMenu;
        private System.Windows.Forms.MenuItem menuSceneGraphContextSelect;
        private System.Windows.Forms.MenuItem menuItem32;
        private System.Windows.Forms.MenuItem menuItem33;
        private System.Windows.Forms.MenuItem menuItem34;
        private System.Windows.Forms.MenuItem menuItem35;
        private System.Windows.Forms.MenuItem menuItem36;
        private System.Windows.Forms.MenuItem menuItem37;
        private System.Windows.Forms.MenuItem menuSceneGraphContextFind;
        private System.Windows.Forms.MenuItem menuSceneGraphContextDelete;
        private System.Windows.Forms.MenuItem menuSceneGraphContextRename;
        private System.Windows.Forms.MenuItem menuSceneGraphContextCut;
        private System.Windows.Forms.MenuItem menuSceneGraphContextCopy;
        private System.Windows.Forms.MenuItem menuSceneGraphContextPaste;
        private System.Windows.Forms.MenuItem menuSceneGraphContextSaveAs;
        private System.Windows.Forms.MenuItem menuSceneGraphContextNewChild;
        private System.Windows.Forms.MenuItem menuSceneGraphContextNewFrame;
        private System.Windows.Forms.MenuItem menuSceneGraphContextNewCamera;
        private System.Windows.Forms.MenuItem menuSceneGraphContextNewLight;
        private System.Windows.Forms.MenuItem menuSceneGraphContextChildFile;
        private System.Windows.Forms.MenuItem menuSceneGraphContextFrameFile;
        private System.Windows.Forms.MenuItem menuSceneGraphContextCameraFile;
        private System.Windows.Forms.MenuItem menuSceneGraphContextLightFile;
        private System.Windows.Forms.MenuItem menuSceneGraphContextModelFile;
        private System.Windows.Forms.MenuItem menuSceneGraphContextReplaceFile;
        private System.Windows.Forms.MenuItem menuSceneGraphContextOptimizeMesh;
        private System.Windows.Forms.MenuItem menuSceneGraphContextCheckManifold;
        private System.Windows.Forms.MenuItem menuSceneGraphContextViewFromNode;
        private System.Windows.Forms.MenuItem menuItem7;
        /// <summary>
        /// Stays hidden unless an index-buffer subset is selected. While it is shown it holds a
        /// MaterialEdit box, and the tab control is shrunk to 400x352 to make room. Every path that
        /// hides it puts back the sizes 400x696 and 392x672.
        /// </summary>
        private System.Windows.Forms.Panel panelMaterialEdit;
        private System.Windows.Forms.Button buttonPreview;
		private System.Windows.Forms.ToolTip toolTipPreview;
		/// <summary>
		/// Kept so that a later Set Background click can show and raise the existing dialog rather
		/// than build another one. SetBackground.DlgVisible records whether one was opened.
		/// </summary>
		private SetBackground setBackground;
		/// <summary>
		/// Path of the scene file last opened or saved. Null or empty means Save must ask for a
		/// name. The title bar shows this path after " - ".
		/// </summary>
		string strDefaultFilename;

	    /// <summary>
	    /// Preview window. It is assigned only when DXWindow.CreateDevice succeeds in the
	    /// constructor. Main shows the form and enters the render loop only when DXWindow.d3dDevice
	    /// is non-null.
	    /// </summary>
	    private DXWindow D3DWindow = null;
		/// <summary>
		/// Toggled by the Performance Stats menu item and toolbar button. Main reads it on every
		/// pass to choose between an FPS figure and the text "No Stats".
		/// </summary>
		private bool bShowPerformanceStats = true;
		/// <summary>
		/// Points at the camera node made by the most recent reseed of the default scene: in the
		/// constructor, ResetTool(false), or the two default-seeding branches of Open.
		/// </summary>
		private System.Windows.Forms.TreeNode currentCameraNode = null;
		/// <summary>
		/// Set by Main before the form is built. The constructor changes the current directory to
		/// this folder, so relative paths such as enginetextures/strip.bmp resolve against it.
		/// </summary>
		public static string BaseDirectory;
		/// <summary>
		/// Media folder under the SDK install path. Main uses it as the first folder shown by the
		/// open dialog.
		/// </summary>
		public static string MediaDirectory;

		/// <summary>
		/// Lets the static Main write the FPS text into the second status panel, which the
		/// constructor creates.
		/// </summary>
		public StatusBarPanel FrameRateBar
		{
			get { return frameRateBar; }
		}

		/// <summary>
		/// Read-only view of FrameTime for other classes, for example to scale per-frame motion.
		/// </summary>
		public static float frameTime
		{
			get { return FrameTime; }
		}

		/// <summary>
		/// First top-level node of the scene tree. It assumes a root exists; ResetTool(true) leaves
		/// the tree empty until its caller adds one.
		/// </summary>
		public TreeNode rootNode
		{
			get { return sceneGraphTree.Nodes[0]; }
		}

		/// <summary>
		/// Windows Forms, and the Clipboard.GetDataObject call in the context-menu handler, need
		/// the main thread in a single-threaded apartment.
		/// </summary>
		[STAThread]
		// --------
        // methods
        // --------
        static void Main()
        {
			// Reads the SDK install folder from the local-machine registry key named here; every
			// path that Main builds below derives from this value.
			RegistryKey newKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Xbox\\2.0\\SDK");
			string xenonPath = (string)newKey.GetValue("InstallPath");
			// With no install path, Main shows an error, never builds the form, and goes straight
			// to the temp-file cleanup at the end.
			if(xenonPath == null || xenonPath.Length == 0)
			{
				ErrorMessage("You must install the Xenon XDK to run the Scene Editor!", "Error");
			}
			else
			{
				// With InstallPath "C:\Sdk", MediaDirectory becomes
				// "C:\Sdk\source\runtime\graphics\media". The next line changes xenonPath to
				// "C:\Sdk\bin\", and BaseDirectory then becomes
				// "C:\Sdk\bin\win32\graphics\sceneeditor".
				MediaDirectory = xenonPath + "\\source\\runtime\\graphics\\media";
				xenonPath = xenonPath + "\\bin\\";
				BaseDirectory = xenonPath + "win32\\graphics\\sceneeditor";
				// Shows the startup dialog without blocking, then pumps messages until the dialog
				// is disposed, which happens when it is closed. The main form is built only after
				// that.
				TempDialog tDialog = new TempDialog();
				tDialog.Show();
				while(!tDialog.IsDisposed)
				{
					Application.DoEvents();
				}
				// The using block disposes the form once the render loop ends. The form's own
				// Dispose releases the component container.
				using (mainView frm = new mainView())
				{
					// The form's constructor tries to create the Direct3D device. Without a
					// device, the form is disposed at once without being shown.
					if(DXWindow.d3dDevice != null)
					{
						// The dialog starts in the SDK media folder only until its first use,
						// because each later ShowDialog remembers the last folder.
						frm.open3DFileDialog.InitialDirectory = MediaDirectory;
						frm.Show();

						HiPerfTimer profileTimer = new HiPerfTimer();
						// Replaces Application.Run. Each pass renders one frame and then handles
						// the pending input. Closing the form or calling Application.Exit makes
						// Created false, which ends the loop.
						while (frm.Created && !frm.Disposing)
						{
							// The timer brackets both the render and DoEvents, so the measured
							// time also includes any menu or dialog work done during that pass.
							profileTimer.Start();
							frm.Render();
							Application.DoEvents();
							profileTimer.Stop();

							// Publishes the measured pass time through the static frameTime
							// property for use in the next frame.
							FrameTime = (float)profileTimer.Duration;
							if(frm.bShowPerformanceStats)
							{
								// The rate is the reciprocal of the pass time. For example, a
								// Duration of 0.02 displays "FPS: 50".
								frm.FrameRateBar.Text = "FPS: " + (1.0 / profileTimer.Duration);
							}
							else
							{
								frm.FrameRateBar.Text = "No Stats";
							}

							// Keeps the PC Preview menu check in step when the user closes the
							// preview window directly rather than through the menu.
							frm.menuViewPCPreview.Checked = frm.D3DWindow.Created;
						}
					}
				}
			}

			// Deletes the two scratch shader files named here from the user's temp folder. This
			// runs both after a normal exit and when the SDK path is missing.
			string vsTempPath = Path.GetTempPath() + "temp.vsh";
			string psTempPath = Path.GetTempPath() + "temp.psh";
			if(File.Exists(vsTempPath))
			{
				FileInfo vsFileInfo = new FileInfo(vsTempPath);
				vsFileInfo.Delete();
			}
			if(File.Exists(psTempPath))
			{
				FileInfo psFileInfo = new FileInfo(psTempPath);
				psFileInfo.Delete();
			}
        }

        /// <summary>
        /// Builds the controls, loads the icon strip, seeds a scene made of a Root node holding a
        /// default camera and a default light, adds the four resource branches and the status
        /// panels, and opens the preview window if a device can be created. Main must already have
        /// set BaseDirectory.
        /// </summary>
        public mainView()
        {
            // Must run first, because every line below uses controls that it creates.
            InitializeComponent();

			// Relative file paths used later, starting with the icon strip on the next line,
			// depend on this directory change.
			Directory.SetCurrentDirectory(BaseDirectory);

			// The strip is cut into 16x16 icons. The icon indices used throughout this class (35,
			// 36, 33, 41, 47, 44, 45) are positions in this strip, so reordering the bitmap
			// changes every tree icon.
			System.Drawing.Image mTemp = System.Drawing.Image.FromFile("enginetextures/strip.bmp");
			sceneViewImageList.ColorDepth = ColorDepth.Depth32Bit;
			sceneViewImageList.ImageSize = new Size(16, 16);
			sceneViewImageList.Images.AddStrip(mTemp);
			// Full alpha plus the same RGB the control setup already uses, so the strip's
			// background colour is treated as transparent.
			sceneViewImageList.TransparentColor = Color.FromArgb(255, 236, 233, 216);

			// seed the scene graph tree with a root note
			// and a default camera and default light
			TreeNode newNode = new TreeNode("Root");
			// Unlike the root seeded by Open when a load fails, this root gets no Tag.
			newNode.ImageIndex = 35;
			newNode.SelectedImageIndex = 35;
			// Tree check boxes act as on/off switches. Only checked lights are counted in
			// UpdateMaterialInstancesWithLight, and only checked meshes join the visible-objects
			// zoom.
			newNode.Checked = true;
			sceneGraphTree.Nodes.Add(newNode);

			// default camera
			TreeNode defCameraNode = new TreeNode("Default");
			defCameraNode.ImageIndex = 36;
			defCameraNode.SelectedImageIndex = 36;
			defCameraNode.Checked = true;

			// Passes PI/4 (45 degrees), 1.33333, 0.1 and 10000 to SetCameraParameters. The
			// XmlCameraNode is not stored by this method; the tree node's Tag gets only the
			// GEMCamera built from the same name "Default".
			XmlCameraNode defCameraXmlNode = new XmlCameraNode("Default");
			defCameraXmlNode.SetCameraParameters((float)(Math.PI / 4.0), 1.33333f, 0.1f, 10000.0f);

			// Constructed with the same name as the XmlCameraNode above; the node's Tag is this
			// runtime object.
			GEMCamera defCameraRuntimeNode = new GEMCamera("Default");
			defCameraNode.Tag = defCameraRuntimeNode;

			// add default camera to scene graph and to cameras registry
			newNode.Nodes.Add(defCameraNode);
			// Makes the default camera the current one for the new scene.
			currentCameraNode = defCameraNode;

			// default light
			TreeNode defLightNode = new TreeNode("Default");
			defLightNode.ImageIndex = 33;
			defLightNode.SelectedImageIndex = 33;
			defLightNode.Checked = true;

			XmlLightNode defLightXmlNode = new XmlLightNode("Default");
			// The vector is about (-0.785, 0.785, 0). It is passed with white to
			// SetDirectionalLight.
			Vector3 lightDir = new Vector3(-((float)Math.PI / 4.0f), (float)Math.PI / 4.0f, 0.0f);
			defLightXmlNode.SetDirectionalLight(lightDir, Color.White);

			// Unlike ResetTool, the constructor does not add the default light or camera to
			// DXWindow.lights or DXWindow.cameras itself. The DXWindow built further down receives
			// the whole tree instead.
			GEMLight defLightRuntimeNode = new GEMLight("Default");
			defLightNode.Tag = defLightRuntimeNode;

			// add default light to scene graph and to lights registry
			newNode.Nodes.Add(defLightNode);

			// create branches in the registry
			TreeNode textureBranch = new TreeNode("Textures");
			// The branch texts must stay "Textures", "Meshes", "Materials" and "Shaders", because
			// UpdateResourceView and resourceTreeView_AfterSelect switch on them.
			// ResetResourceView repeats this block, so the two must change together.
			textureBranch.ImageIndex = 41;
			textureBranch.SelectedImageIndex = 41;
			textureBranch.Checked = true;

			resourceTreeView.Nodes.Add(textureBranch);

			TreeNode meshBranch = new TreeNode("Meshes");
			meshBranch.ImageIndex = 47;
			meshBranch.SelectedImageIndex = 47;
			meshBranch.Checked = true;

			resourceTreeView.Nodes.Add(meshBranch);

			TreeNode materialBranch = new TreeNode("Materials");
			materialBranch.ImageIndex = 44;
			materialBranch.SelectedImageIndex = 44;
			materialBranch.Checked = true;

			resourceTreeView.Nodes.Add(materialBranch);

			TreeNode shaderBranch = new TreeNode("Shaders");
			shaderBranch.ImageIndex = 45;
			shaderBranch.SelectedImageIndex = 45;
			shaderBranch.Checked = true;

			resourceTreeView.Nodes.Add(shaderBranch);

			// Panel order matters. menuHelpBar is the first panel and carries status messages;
			// frameRateBar is the second and carries the frame rate. Spring makes the two share
			// the bar's width.
			menuHelpBar = new StatusBarPanel();
			menuHelpBar.Text = "Ready";
			menuHelpBar.AutoSize = StatusBarPanelAutoSize.Spring;
			mainStatus.Panels.Add(menuHelpBar);

			// Main rewrites this text on every pass of its loop.
			frameRateBar = new StatusBarPanel();
			frameRateBar.Text = "FPS: 0";
			frameRateBar.AutoSize = StatusBarPanelAutoSize.Spring;
			mainStatus.Panels.Add(frameRateBar);

			// create our preview window
			if(DXWindow.CreateDevice())
			{
				// Created only after the device exists. If CreateDevice fails, D3DWindow stays
				// null, the shader options stay as set up, and no tooltip is set.
				D3DWindow = new DXWindow(sceneGraphTree);
				D3DWindow.Show();
				// When the preview cannot switch render modes, both shader choices are disabled
				// and the high-performance fixed-function entry is checked.
				if(!DXWindow.renderModeChangeable)
				{
					menuViewPCPreviewSettingsDrawShaders.Enabled = false;
					menuViewPCPreviewSettingsDrawShaders.Checked = false;
					menuViewPCPreviewSettingsDrawVSOnly.Enabled = false;
					menuViewPCPreviewSettingsDrawFixedFunction.Checked = true;
				}

				// Text shown when the mouse rests on the preview button.
				toolTipPreview.SetToolTip(
					this.buttonPreview,
					 "Click to preview the scene on the " +
					"Xenon Development Kit.\n" +
					 "This button is only temporary. " +
					"Ultimately, the development kit\n" +
					 "scene will update itself in real " +
					"time with each change\n" +
					 "made through the Scene Editor.");
			}

			// Only the first form in the process creates the console object; later forms reuse it.
			if(XboxConsole == null)
			{
				XboxConsole = new GODXboxObject();
			}
		}

		/// <summary>
		/// Disposing the container also releases the image list and the tooltip, which were both
		/// built with it.
		/// </summary>
		protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		/// <summary>
		/// Builds every control. The tab control sits at (8,40) with size 400x696, each tree is
		/// 392x672, the info panel sits at (416,96) with size 440x640, and the hidden material
		/// panel sits at (8,392) with size 848x352; the handlers restore these sizes by literal
		/// value. Each MenuItem.Index must equal its position in its parent's AddRange list. The
		/// toolbar order must match the toolBarButtons enum. Rotate Camera, Draw Normal and Show
		/// Perf Stats start pushed or checked, matching the starting modes.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(mainView));
            this.mainStatus = new System.Windows.Forms.StatusBar();
            this.mainTabControl = new System.Windows.Forms.TabControl();
            this.sceneGraphView = new System.Windows.Forms.TabPage();
            this.sceneGraphTree = new System.Windows.Forms.TreeView();
            this.sceneGraphFrameContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuSceneGraphContextSelect = new System.Windows.Forms.MenuItem();
            this.menuItem34 = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextFind = new System.Windows.Forms.MenuItem();
            this.menuItem33 = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextDelete = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextRename = new System.Windows.Forms.MenuItem();
            this.menuItem32 = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextCut = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextCopy = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextPaste = new System.Windows.Forms.MenuItem();
            this.menuItem35 = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextSaveAs = new System.Windows.Forms.MenuItem();
            this.menuItem36 = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextNewChild = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextNewFrame = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextNewCamera = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextNewLight = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextChildFile = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextFrameFile = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextCameraFile = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextLightFile = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextModelFile = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextReplaceFile = new System.Windows.Forms.MenuItem();
            this.menuItem37 = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextViewFromNode = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextOptimizeMesh = new System.Windows.Forms.MenuItem();
            this.menuSceneGraphContextCheckManifold = new System.Windows.Forms.MenuItem();
            this.sceneViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.resourceView = new System.Windows.Forms.TabPage();
            this.resourceTreeView = new System.Windows.Forms.TreeView();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuFile = new System.Windows.Forms.MenuItem();
            this.menuFileNewScene = new System.Windows.Forms.MenuItem();
            this.menuFileOpenScene = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuFileSave = new System.Windows.Forms.MenuItem();
            this.menuFileSaveAs = new System.Windows.Forms.MenuItem();
            this.menuFileSaveSelectionAs = new System.Windows.Forms.MenuItem();
            this.menuFileSeparator1 = new System.Windows.Forms.MenuItem();
            this.menuFileExit = new System.Windows.Forms.MenuItem();
            this.menuEdit = new System.Windows.Forms.MenuItem();
            this.menuEditUndo = new System.Windows.Forms.MenuItem();
            this.menuEditRedo = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuEditCut = new System.Windows.Forms.MenuItem();
            this.menuEditCopy = new System.Windows.Forms.MenuItem();
            this.menuEditPaste = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuEditSortResources = new System.Windows.Forms.MenuItem();
            this.menuEditSortResourcesByName = new System.Windows.Forms.MenuItem();
            this.menuEditSortResourcesByType = new System.Windows.Forms.MenuItem();
            this.menuEditSearch = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.menuEditSettings = new System.Windows.Forms.MenuItem();
            this.menuView = new System.Windows.Forms.MenuItem();
            this.menuViewPCPreview = new System.Windows.Forms.MenuItem();
            this.menuViewPCPreviewSettings = new System.Windows.Forms.MenuItem();
            this.menuViewPCPreviewSettingsDrawShaders = new System.Windows.Forms.MenuItem();
            this.menuViewPCPreviewSettingsDrawVSOnly = new System.Windows.Forms.MenuItem();
            this.menuViewPCPreviewSettingsDrawFixedFunction = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuViewDrawStyle = new System.Windows.Forms.MenuItem();
            this.menuViewDrawStyleNormal = new System.Windows.Forms.MenuItem();
            this.menuViewDrawStyleWireframe = new System.Windows.Forms.MenuItem();
            this.menuViewDebugDraw = new System.Windows.Forms.MenuItem();
            this.menuViewDebugDrawBounds = new System.Windows.Forms.MenuItem();
            this.menuViewDebugDrawLights = new System.Windows.Forms.MenuItem();
            this.menuViewDebugDrawCameras = new System.Windows.Forms.MenuItem();
            this.menuViewDebugDrawShadowVolume = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.menuViewDebugDrawNormals = new System.Windows.Forms.MenuItem();
            this.menuViewDebugDrawTangents = new System.Windows.Forms.MenuItem();
            this.menuViewDebugDrawBinormals = new System.Windows.Forms.MenuItem();
            this.menuViewPerformanceStats = new System.Windows.Forms.MenuItem();
            this.menuViewSetBackground = new System.Windows.Forms.MenuItem();
            this.menuViewZoom = new System.Windows.Forms.MenuItem();
            this.menuViewZoomDefault = new System.Windows.Forms.MenuItem();
            this.menuViewZoomActiveObj = new System.Windows.Forms.MenuItem();
            this.menuViewZoomVisibleObj = new System.Windows.Forms.MenuItem();
            this.menuViewZoomAll = new System.Windows.Forms.MenuItem();
            this.menuViewView = new System.Windows.Forms.MenuItem();
            this.menuViewCameras = new System.Windows.Forms.MenuItem();
            this.menuViewLights = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.menuViewPerspective = new System.Windows.Forms.MenuItem();
            this.menuViewTop = new System.Windows.Forms.MenuItem();
            this.menuViewBottom = new System.Windows.Forms.MenuItem();
            this.menuViewFront = new System.Windows.Forms.MenuItem();
            this.menuViewBack = new System.Windows.Forms.MenuItem();
            this.menuViewRight = new System.Windows.Forms.MenuItem();
            this.menuViewLeft = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuActionOptimizeMesh = new System.Windows.Forms.MenuItem();
            this.menuActionCheckManifold = new System.Windows.Forms.MenuItem();
            this.menuItem17 = new System.Windows.Forms.MenuItem();
            this.menuActionNewChild = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildFrame = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildModel = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildMesh = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildMaterial = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildLight = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildCamera = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildFile = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildFileFrame = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildFileModel = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildFileMesh = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildFileMaterial = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildFileLight = new System.Windows.Forms.MenuItem();
            this.menuActionNewChildFileCamera = new System.Windows.Forms.MenuItem();
            this.menuActionReplaceFromFile = new System.Windows.Forms.MenuItem();
            this.menuMouseMode = new System.Windows.Forms.MenuItem();
            this.menuMouseModeSelect = new System.Windows.Forms.MenuItem();
            this.menuMouseModeSelectMove = new System.Windows.Forms.MenuItem();
            this.menuMouseModeSelectRotate = new System.Windows.Forms.MenuItem();
            this.menuMouseModeZoomCamera = new System.Windows.Forms.MenuItem();
            this.menuMouseModePanCamera = new System.Windows.Forms.MenuItem();
            this.menuMouseModeRotateCamera = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.menuMouseModeSnapGrid = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuMouseModeLockX = new System.Windows.Forms.MenuItem();
            this.menuMouseModeLockY = new System.Windows.Forms.MenuItem();
            this.menuMouseModeLockZ = new System.Windows.Forms.MenuItem();
            this.menuHelp = new System.Windows.Forms.MenuItem();
            this.menuHelpAbout = new System.Windows.Forms.MenuItem();
            this.open3DFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.save3DFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.panelSceneInfo = new System.Windows.Forms.Panel();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarNewScene = new System.Windows.Forms.ToolBarButton();
            this.toolBarOpenScene = new System.Windows.Forms.ToolBarButton();
            this.toolBarSave = new System.Windows.Forms.ToolBarButton();
            this.toolBarSep1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarCut = new System.Windows.Forms.ToolBarButton();
            this.toolBarCopy = new System.Windows.Forms.ToolBarButton();
            this.toolBarPaste = new System.Windows.Forms.ToolBarButton();
            this.toolBarSep2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarSearch = new System.Windows.Forms.ToolBarButton();
            this.toolBarSep3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarSelect = new System.Windows.Forms.ToolBarButton();
            this.toolBarSelectMove = new System.Windows.Forms.ToolBarButton();
            this.toolBarSelectRotate = new System.Windows.Forms.ToolBarButton();
            this.toolBarCameraZoom = new System.Windows.Forms.ToolBarButton();
            this.toolBarCameraPan = new System.Windows.Forms.ToolBarButton();
            this.toolBarCameraRotate = new System.Windows.Forms.ToolBarButton();
            this.toolBarSep4 = new System.Windows.Forms.ToolBarButton();
            this.toolBarSnapGrid = new System.Windows.Forms.ToolBarButton();
            this.toolBarSep5 = new System.Windows.Forms.ToolBarButton();
            this.toolBarLockX = new System.Windows.Forms.ToolBarButton();
            this.toolBarLockY = new System.Windows.Forms.ToolBarButton();
            this.toolBarLockZ = new System.Windows.Forms.ToolBarButton();
            this.toolBarSep6 = new System.Windows.Forms.ToolBarButton();
            this.toolBarDrawWireframe = new System.Windows.Forms.ToolBarButton();
            this.toolBarDrawNormal = new System.Windows.Forms.ToolBarButton();
            this.toolBarSep7 = new System.Windows.Forms.ToolBarButton();
            this.toolBarDrawBounds = new System.Windows.Forms.ToolBarButton();
            this.toolBarDrawLights = new System.Windows.Forms.ToolBarButton();
            this.toolBarDrawCameras = new System.Windows.Forms.ToolBarButton();
            this.toolBarDrawShadowVolumes = new System.Windows.Forms.ToolBarButton();
            this.toolBarShowPerfStats = new System.Windows.Forms.ToolBarButton();
            this.toolBarSep8 = new System.Windows.Forms.ToolBarButton();
            this.toolBarZoomDefault = new System.Windows.Forms.ToolBarButton();
            this.toolBarZoomActiveObj = new System.Windows.Forms.ToolBarButton();
            this.toolBarZoomVisibleObjs = new System.Windows.Forms.ToolBarButton();
            this.toolBarZoomAllObjs = new System.Windows.Forms.ToolBarButton();
            this.panelMaterialEdit = new System.Windows.Forms.Panel();
            this.buttonPreview = new System.Windows.Forms.Button();
            this.toolTipPreview = new System.Windows.Forms.ToolTip(this.components);
            this.mainTabControl.SuspendLayout();
            this.sceneGraphView.SuspendLayout();
            this.resourceView.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainStatus
            // 
            this.mainStatus.Location = new System.Drawing.Point(0, 768);
            this.mainStatus.Name = "mainStatus";
            this.mainStatus.ShowPanels = true;
            this.mainStatus.Size = new System.Drawing.Size(864, 22);
            this.mainStatus.TabIndex = 0;
            this.mainStatus.Text = "Status";
            // 
            // mainTabControl
            // 
            this.mainTabControl.Controls.Add(this.sceneGraphView);
            this.mainTabControl.Controls.Add(this.resourceView);
            this.mainTabControl.Location = new System.Drawing.Point(8, 40);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SelectedIndex = 0;
            this.mainTabControl.Size = new System.Drawing.Size(400, 696);
            this.mainTabControl.TabIndex = 2;
            this.mainTabControl.SelectedIndexChanged += new System.EventHandler(this.mainTabControl_SelectedIndexChanged);
            // 
            // sceneGraphView
            // 
            this.sceneGraphView.Controls.Add(this.sceneGraphTree);
            this.sceneGraphView.Location = new System.Drawing.Point(4, 22);
            this.sceneGraphView.Name = "sceneGraphView";
            this.sceneGraphView.Size = new System.Drawing.Size(392, 670);
            this.sceneGraphView.TabIndex = 0;
            this.sceneGraphView.Text = "Scene Graph";
            // 
            // sceneGraphTree
            // 
            this.sceneGraphTree.BackColor = System.Drawing.Color.White;
            this.sceneGraphTree.CheckBoxes = true;
            this.sceneGraphTree.ContextMenu = this.sceneGraphFrameContextMenu;
            this.sceneGraphTree.Dock = System.Windows.Forms.DockStyle.Top;
            this.sceneGraphTree.HideSelection = false;
            this.sceneGraphTree.ImageList = this.sceneViewImageList;
            this.sceneGraphTree.LabelEdit = true;
            this.sceneGraphTree.Location = new System.Drawing.Point(0, 0);
            this.sceneGraphTree.Name = "sceneGraphTree";
            this.sceneGraphTree.Size = new System.Drawing.Size(392, 672);
            this.sceneGraphTree.TabIndex = 0;
            this.sceneGraphTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.sceneGraphTree_MouseDown);
            this.sceneGraphTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.sceneGraphTree_AfterCheck);
            this.sceneGraphTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.sceneGraphTree_AfterSelect);
            this.sceneGraphTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.sceneGraphTree_AfterLabelEdit);
			this.sceneGraphFrameContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									   this.menuSceneGraphContextSelect,
																									   this.menuItem34,
																									   this.menuSceneGraphContextFind,
																									   this.menuItem33,
																									   this.menuSceneGraphContextDelete,
																									   this.menuSceneGraphContextRename,
																									   this.menuItem32,
																									   this.menuSceneGraphContextCut,
																									   this.menuSceneGraphContextCopy,
																									   this.menuSceneGraphContextPaste,
																									   this.menuItem35,
																									   this.menuSceneGraphContextSaveAs,
																									   this.menuItem36,
																									   this.menuSceneGraphContextNewChild,
																									   this.menuSceneGraphContextChildFile,
																									   this.menuSceneGraphContextReplaceFile,
																									   this.menuItem37,
																									   this.menuSceneGraphContextViewFromNode,
																									   this.menuItem7,
																									   this.menuSceneGraphContextOptimizeMesh,
																									   this.menuSceneGraphContextCheckManifold});
			this.sceneGraphFrameContextMenu.Popup += new System.EventHandler(this.sceneGraphFrameContextMenu_Popup);
			// 
			// menuSceneGraphContextSelect
			// 
			this.menuSceneGraphContextSelect.Index = 0;
			this.menuSceneGraphContextSelect.Text = "Select";
			this.menuSceneGraphContextSelect.Click += new System.EventHandler(this.menuSceneGraphContextSelect_Click);
			// 
			// menuItem34
			// 
			this.menuItem34.Index = 1;
			this.menuItem34.Text = "-";
			// 
			// menuSceneGraphContextFind
			// 
			this.menuSceneGraphContextFind.Index = 2;
			this.menuSceneGraphContextFind.Text = "Find...";
			this.menuSceneGraphContextFind.Click += new System.EventHandler(this.menuSceneGraphContextFind_Click);
			// 
			// menuItem33
			// 
			this.menuItem33.Index = 3;
			this.menuItem33.Text = "-";
			// 
			// menuSceneGraphContextDelete
			// 
			this.menuSceneGraphContextDelete.Index = 4;
			this.menuSceneGraphContextDelete.Text = "Delete Node";
			this.menuSceneGraphContextDelete.Click += new System.EventHandler(this.menuSceneGraphContextDelete_Click);
			// 
			// menuSceneGraphContextRename
			// 
			this.menuSceneGraphContextRename.Index = 5;
			this.menuSceneGraphContextRename.Text = "Rename Node";
			this.menuSceneGraphContextRename.Click += new System.EventHandler(this.menuSceneGraphContextRename_Click);
			// 
			// menuItem32
			// 
			this.menuItem32.Index = 6;
			this.menuItem32.Text = "-";
			// 
			// menuSceneGraphContextCut
			// 
			this.menuSceneGraphContextCut.Index = 7;
			this.menuSceneGraphContextCut.Text = "Cut Node";
			this.menuSceneGraphContextCut.Click += new System.EventHandler(this.menuSceneGraphContextCut_Click);
			// 
			// menuSceneGraphContextCopy
			// 
			this.menuSceneGraphContextCopy.Index = 8;
			this.menuSceneGraphContextCopy.Text = "Copy Node";
			this.menuSceneGraphContextCopy.Click += new System.EventHandler(this.menuSceneGraphContextCopy_Click);
			// 
			// menuSceneGraphContextPaste
			// 
			this.menuSceneGraphContextPaste.Index = 9;
			this.menuSceneGraphContextPaste.Text = "Paste Node";
			this.menuSceneGraphContextPaste.Click += new System.EventHandler(this.menuSceneGraphContextPaste_Click);
			// 
			// menuItem35
			// 
			this.menuItem35.Index = 10;
			this.menuItem35.Text = "-";
			// 
			// menuSceneGraphContextSaveAs
			// 
			this.menuSceneGraphContextSaveAs.Index = 11;
			this.menuSceneGraphContextSaveAs.Text = "Save Node As...";
			this.menuSceneGraphContextSaveAs.Click += new System.EventHandler(this.menuSceneGraphContextSaveAs_Click);
			// 
			// menuItem36
			// 
			this.menuItem36.Index = 12;
			this.menuItem36.Text = "-";
			// 
			// menuSceneGraphContextNewChild
			// 
			this.menuSceneGraphContextNewChild.Index = 13;
			this.menuSceneGraphContextNewChild.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										  this.menuSceneGraphContextNewFrame,
																										  this.menuSceneGraphContextNewCamera,
																										  this.menuSceneGraphContextNewLight});
			this.menuSceneGraphContextNewChild.Text = "New Child";
			// 
			// menuSceneGraphContextNewFrame
			// 
			this.menuSceneGraphContextNewFrame.Index = 0;
			this.menuSceneGraphContextNewFrame.Text = "Frame";
			this.menuSceneGraphContextNewFrame.Click += new System.EventHandler(this.menuSceneGraphContextNewFrame_Click);
			// 
			// menuSceneGraphContextNewCamera
			// 
			this.menuSceneGraphContextNewCamera.Index = 1;
			this.menuSceneGraphContextNewCamera.Text = "Camera";
			this.menuSceneGraphContextNewCamera.Click += new System.EventHandler(this.menuSceneGraphContextNewCamera_Click);
			// 
			// menuSceneGraphContextNewLight
			// 
			this.menuSceneGraphContextNewLight.Index = 2;
			this.menuSceneGraphContextNewLight.Text = "Light";
			this.menuSceneGraphContextNewLight.Click += new System.EventHandler(this.menuSceneGraphContextNewLight_Click);
			// 
			// menuSceneGraphContextChildFile
			// 
			this.menuSceneGraphContextChildFile.Index = 14;
			this.menuSceneGraphContextChildFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																											this.menuSceneGraphContextFrameFile,
																											this.menuSceneGraphContextCameraFile,
																											this.menuSceneGraphContextLightFile,
																											this.menuSceneGraphContextModelFile});
			this.menuSceneGraphContextChildFile.Text = "New Child From File";
			// 
			// menuSceneGraphContextFrameFile
			// 
			this.menuSceneGraphContextFrameFile.Index = 0;
			this.menuSceneGraphContextFrameFile.Text = "Frame...";
			this.menuSceneGraphContextFrameFile.Click += new System.EventHandler(this.menuSceneGraphContextFrameFile_Click);
			// 
			// menuSceneGraphContextCameraFile
			// 
			this.menuSceneGraphContextCameraFile.Index = 1;
			this.menuSceneGraphContextCameraFile.Text = "Camera...";
			this.menuSceneGraphContextCameraFile.Click += new System.EventHandler(this.menuSceneGraphContextCameraFile_Click);
			// 
			// menuSceneGraphContextLightFile
			// 
			this.menuSceneGraphContextLightFile.Index = 2;
			this.menuSceneGraphContextLightFile.Text = "Light...";
			this.menuSceneGraphContextLightFile.Click += new System.EventHandler(this.menuSceneGraphContextLightFile_Click);
			// 
			// menuSceneGraphContextModelFile
			// 
			this.menuSceneGraphContextModelFile.Index = 3;
			this.menuSceneGraphContextModelFile.Text = "Model...";
			this.menuSceneGraphContextModelFile.Click += new System.EventHandler(this.menuSceneGraphContextModelFile_Click);
			// 
			// menuSceneGraphContextReplaceFile
			// 
			this.menuSceneGraphContextReplaceFile.Index = 15;
			this.menuSceneGraphContextReplaceFile.Text = "Replace Selection with File...";
			this.menuSceneGraphContextReplaceFile.Click += new System.EventHandler(this.menuSceneGraphContextReplaceFile_Click);
			// 
			// menuItem37
			// 
			this.menuItem37.Index = 16;
			this.menuItem37.Text = "-";
			// 
			// menuSceneGraphContextViewFromNode
			// 
			this.menuSceneGraphContextViewFromNode.Index = 17;
			this.menuSceneGraphContextViewFromNode.Text = "View From Node";
			this.menuSceneGraphContextViewFromNode.Click += new System.EventHandler(this.menuSceneGraphContextViewFromNode_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 18;
			this.menuItem7.Text = "-";
			// 
			// menuSceneGraphContextOptimizeMesh
			// 
			this.menuSceneGraphContextOptimizeMesh.Index = 19;
			this.menuSceneGraphContextOptimizeMesh.Text = "Optimize Meshes...";
			this.menuSceneGraphContextOptimizeMesh.Click += new System.EventHandler(this.menuSceneGraphContextOptimizeMesh_Click);
			// 
			// menuSceneGraphContextCheckManifold
			// 
			this.menuSceneGraphContextCheckManifold.Index = 20;
			this.menuSceneGraphContextCheckManifold.Text = "Manifold Check...";
			this.menuSceneGraphContextCheckManifold.Click += new System.EventHandler(this.menuSceneGraphContextCheckManifold_Click);
			// 
			// sceneViewImageList
			// 
			this.sceneViewImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.sceneViewImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.sceneViewImageList.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
			// 
			// resourceView
			// 
			this.resourceView.Controls.Add(this.resourceTreeView);
			this.resourceView.Location = new System.Drawing.Point(4, 22);
			this.resourceView.Name = "resourceView";
			this.resourceView.Size = new System.Drawing.Size(392, 670);
			this.resourceView.TabIndex = 1;
			this.resourceView.Text = "Resources";
			// 
			// resourceTreeView
			// 
			this.resourceTreeView.BackColor = System.Drawing.Color.White;
			this.resourceTreeView.HideSelection = false;
			this.resourceTreeView.ImageList = this.sceneViewImageList;
			this.resourceTreeView.Location = new System.Drawing.Point(0, 0);
			this.resourceTreeView.Name = "resourceTreeView";
			this.resourceTreeView.Size = new System.Drawing.Size(392, 672);
			this.resourceTreeView.TabIndex = 0;
			this.resourceTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.resourceTreeView_AfterCheck);
			this.resourceTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.resourceTreeView_AfterSelect);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFile,
																					  this.menuEdit,
																					  this.menuView,
																					  this.menuItem3,
																					  this.menuMouseMode,
																					  this.menuHelp});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileNewScene,
																					 this.menuFileOpenScene,
																					 this.menuItem1,
																					 this.menuFileSave,
																					 this.menuFileSaveAs,
																					 this.menuFileSaveSelectionAs,
																					 this.menuFileSeparator1,
																					 this.menuFileExit});
			this.menuFile.Text = "File";
			// 
			// menuFileNewScene
			// 
			this.menuFileNewScene.Index = 0;
			this.menuFileNewScene.Text = "New Scene";
			this.menuFileNewScene.Click += new System.EventHandler(this.menuFileNewScene_Click);
			// 
			// menuFileOpenScene
			// 
			this.menuFileOpenScene.Index = 1;
			this.menuFileOpenScene.Text = "Open Scene...";
			this.menuFileOpenScene.Click += new System.EventHandler(this.menuFileOpenScene_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// menuFileSave
			// 
			this.menuFileSave.Index = 3;
			this.menuFileSave.Text = "Save";
			this.menuFileSave.Click += new System.EventHandler(this.menuFileSave_Click);
			// 
			// menuFileSaveAs
			// 
			this.menuFileSaveAs.Index = 4;
			this.menuFileSaveAs.Text = "Save As...";
			this.menuFileSaveAs.Click += new System.EventHandler(this.menuFileSaveAsScene_Click);
			// 
			// menuFileSaveSelectionAs
			// 
			this.menuFileSaveSelectionAs.Index = 5;
			this.menuFileSaveSelectionAs.Text = "Save Selection As...";
			this.menuFileSaveSelectionAs.Click += new System.EventHandler(this.menuFileSaveSelectionAs_Click);
			// 
			// menuFileSeparator1
			// 
			this.menuFileSeparator1.Index = 6;
			this.menuFileSeparator1.Text = "-";
			// 
			// menuFileExit
			// 
			this.menuFileExit.Index = 7;
			this.menuFileExit.Text = "Exit";
			this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuEditUndo,
																					 this.menuEditRedo,
																					 this.menuItem5,
																					 this.menuEditCut,
																					 this.menuEditCopy,
																					 this.menuEditPaste,
																					 this.menuItem8,
																					 this.menuEditSortResources,
																					 this.menuEditSearch,
																					 this.menuItem13,
																					 this.menuEditSettings});
			this.menuEdit.Text = "Edit";
			// 
			// menuEditUndo
			// 
			this.menuEditUndo.Index = 0;
			this.menuEditUndo.Text = "Undo";
			this.menuEditUndo.Click += new System.EventHandler(this.menuEditUndo_Click);
			// 
			// menuEditRedo
			// 
			this.menuEditRedo.Index = 1;
			this.menuEditRedo.Text = "Redo";
			this.menuEditRedo.Click += new System.EventHandler(this.menuEditRedo_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "-";
			// 
			// menuEditCut
			// 
			this.menuEditCut.Index = 3;
			this.menuEditCut.Text = "Cut";
			this.menuEditCut.Click += new System.EventHandler(this.menuEditCut_Click);
			// 
			// menuEditCopy
			// 
			this.menuEditCopy.Index = 4;
			this.menuEditCopy.Text = "Copy";
			this.menuEditCopy.Click += new System.EventHandler(this.menuEditCopy_Click);
			// 
			// menuEditPaste
			// 
			this.menuEditPaste.Index = 5;
			this.menuEditPaste.Text = "Paste";
			this.menuEditPaste.Click += new System.EventHandler(this.menuEditPaste_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 6;
			this.menuItem8.Text = "-";
			// 
			// menuEditSortResources
			// 
			this.menuEditSortResources.Index = 7;
			this.menuEditSortResources.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								   this.menuEditSortResourcesByName,
																								   this.menuEditSortResourcesByType});
			this.menuEditSortResources.Text = "Sort Resources By";
			// 
			// menuEditSortResourcesByName
			// 
			this.menuEditSortResourcesByName.Index = 0;
			this.menuEditSortResourcesByName.Text = "Name";
			this.menuEditSortResourcesByName.Click += new System.EventHandler(this.menuEditSortResourcesByName_Click);
			// 
			// menuEditSortResourcesByType
			// 
			this.menuEditSortResourcesByType.Index = 1;
			this.menuEditSortResourcesByType.Text = "Type";
			this.menuEditSortResourcesByType.Click += new System.EventHandler(this.menuEditSortResourcesByType_Click);
			// 
			// menuEditSearch
			// 
			this.menuEditSearch.Index = 8;
			this.menuEditSearch.Text = "Search...";
			this.menuEditSearch.Click += new System.EventHandler(this.menuEditSearch_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 9;
			this.menuItem13.Text = "-";
			// 
			// menuEditSettings
			// 
			this.menuEditSettings.Index = 10;
			this.menuEditSettings.Text = "Settings...";
			this.menuEditSettings.Click += new System.EventHandler(this.menuEditSettings_Click);
			// 
			// menuView
			// 
			this.menuView.Index = 2;
			this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuViewPCPreview,
																					 this.menuViewPCPreviewSettings,
																					 this.menuItem2,
																					 this.menuViewDrawStyle,
																					 this.menuViewDebugDraw,
																					 this.menuViewPerformanceStats,
																					 this.menuViewSetBackground,
																					 this.menuViewZoom,
																					 this.menuViewView});
			this.menuView.Text = "View";
			// 
			// menuViewPCPreview
			// 
			this.menuViewPCPreview.Checked = true;
			this.menuViewPCPreview.Index = 0;
			this.menuViewPCPreview.Text = "PC Preview Window";
			this.menuViewPCPreview.Click += new System.EventHandler(this.menuViewPCPreview_Click);
			// 
			// menuViewPCPreviewSettings
			// 
			this.menuViewPCPreviewSettings.Index = 1;
			this.menuViewPCPreviewSettings.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									   this.menuViewPCPreviewSettingsDrawShaders,
																									   this.menuViewPCPreviewSettingsDrawVSOnly,
																									   this.menuViewPCPreviewSettingsDrawFixedFunction});
			this.menuViewPCPreviewSettings.Text = "PC Preview Settings";
			// 
			// menuViewPCPreviewSettingsDrawShaders
			// 
			this.menuViewPCPreviewSettingsDrawShaders.Index = 0;
			this.menuViewPCPreviewSettingsDrawShaders.Text = "Draw Material Shaders";
			this.menuViewPCPreviewSettingsDrawShaders.Click += new System.EventHandler(this.menuViewPCPreviewSettingsDrawShaders_Click);
			// 
			// menuViewPCPreviewSettingsDrawVSOnly
			// 
			this.menuViewPCPreviewSettingsDrawVSOnly.Checked = true;
			this.menuViewPCPreviewSettingsDrawVSOnly.Index = 1;
			this.menuViewPCPreviewSettingsDrawVSOnly.Text = "Draw Normal Fixed Function Pipeline Shaders";
			this.menuViewPCPreviewSettingsDrawVSOnly.Click += new System.EventHandler(this.menuViewPCPreviewSettingsDrawVSOnly_Click);
			// 
			// menuViewPCPreviewSettingsDrawFixedFunction
			// 
			this.menuViewPCPreviewSettingsDrawFixedFunction.Index = 2;
			this.menuViewPCPreviewSettingsDrawFixedFunction.Text = "Draw Hi Performance Fixed Function Pipeline Shaders";
			this.menuViewPCPreviewSettingsDrawFixedFunction.Click += new System.EventHandler(this.menuViewPCPreviewSettingsDrawFixedFunction_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// menuViewDrawStyle
			// 
			this.menuViewDrawStyle.Index = 3;
			this.menuViewDrawStyle.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.menuViewDrawStyleNormal,
																							   this.menuViewDrawStyleWireframe});
			this.menuViewDrawStyle.Text = "Draw Style";
			// 
			// menuViewDrawStyleNormal
			// 
			this.menuViewDrawStyleNormal.Checked = true;
			this.menuViewDrawStyleNormal.Index = 0;
			this.menuViewDrawStyleNormal.Text = "Normal";
			this.menuViewDrawStyleNormal.Click += new System.EventHandler(this.menuViewDrawStyleNormal_Click);
			// 
			// menuViewDrawStyleWireframe
			// 
			this.menuViewDrawStyleWireframe.Index = 1;
			this.menuViewDrawStyleWireframe.Text = "Wireframe";
			this.menuViewDrawStyleWireframe.Click += new System.EventHandler(this.menuViewDrawStyleWireframe_Click);
			// 
			// menuViewDebugDraw
			// 
			this.menuViewDebugDraw.Index = 4;
			this.menuViewDebugDraw.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.menuViewDebugDrawBounds,
																							   this.menuViewDebugDrawLights,
																							   this.menuViewDebugDrawCameras,
																							   this.menuViewDebugDrawShadowVolume,
																							   this.menuItem14,
																							   this.menuViewDebugDrawNormals,
																							   this.menuViewDebugDrawTangents,
																							   this.menuViewDebugDrawBinormals});
			this.menuViewDebugDraw.Text = "Debug Draw Options";
			// 
			// menuViewDebugDrawBounds
			// 
			this.menuViewDebugDrawBounds.Index = 0;
			this.menuViewDebugDrawBounds.Text = "Bounds";
			this.menuViewDebugDrawBounds.Click += new System.EventHandler(this.menuViewDebugDrawBounds_Click);
			// 
			// menuViewDebugDrawLights
			// 
			this.menuViewDebugDrawLights.Index = 1;
			this.menuViewDebugDrawLights.Text = "Lights";
			this.menuViewDebugDrawLights.Click += new System.EventHandler(this.menuViewDebugDrawLights_Click);
			// 
			// menuViewDebugDrawCameras
			// 
			this.menuViewDebugDrawCameras.Index = 2;
			this.menuViewDebugDrawCameras.Text = "Cameras";
			this.menuViewDebugDrawCameras.Click += new System.EventHandler(this.menuViewDebugDrawCameras_Click);
			// 
			// menuViewDebugDrawShadowVolume
			// 
			this.menuViewDebugDrawShadowVolume.Index = 3;
			this.menuViewDebugDrawShadowVolume.Text = "Shadow Volumes";
			this.menuViewDebugDrawShadowVolume.Click += new System.EventHandler(this.menuViewDebugDrawShadowVolume_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 4;
			this.menuItem14.Text = "-";
			// 
			// menuViewDebugDrawNormals
			// 
			this.menuViewDebugDrawNormals.Index = 5;
			this.menuViewDebugDrawNormals.Text = "Normals";
			this.menuViewDebugDrawNormals.Click += new System.EventHandler(this.menuViewDebugDrawNormals_Click);
			// 
			// menuViewDebugDrawTangents
			// 
			this.menuViewDebugDrawTangents.Index = 6;
			this.menuViewDebugDrawTangents.Text = "Tangents";
			this.menuViewDebugDrawTangents.Click += new System.EventHandler(this.menuViewDebugDrawTangents_Click);
			// 
			// menuViewDebugDrawBinormals
			// 
			this.menuViewDebugDrawBinormals.Index = 7;
			this.menuViewDebugDrawBinormals.Text = "Binormals";
			this.menuViewDebugDrawBinormals.Click += new System.EventHandler(this.menuViewDebugDrawBinormals_Click);
			// 
			// menuViewPerformanceStats
			// 
			this.menuViewPerformanceStats.Checked = true;
			this.menuViewPerformanceStats.Index = 5;
			this.menuViewPerformanceStats.Text = "Performance Stats";
			this.menuViewPerformanceStats.Click += new System.EventHandler(this.menuViewPerformanceStats_Click);
			// 
			// menuViewSetBackground
			// 
			this.menuViewSetBackground.Index = 6;
			this.menuViewSetBackground.Text = "Set Background...";
			this.menuViewSetBackground.Click += new System.EventHandler(this.menuViewSetBackground_Click);
			// 
			// menuViewZoom
			// 
			this.menuViewZoom.Index = 7;
			this.menuViewZoom.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuViewZoomDefault,
																						 this.menuViewZoomActiveObj,
																						 this.menuViewZoomVisibleObj,
																						 this.menuViewZoomAll});
			this.menuViewZoom.Text = "Zoom";
			// 
			// menuViewZoomDefault
			// 
			this.menuViewZoomDefault.Index = 0;
			this.menuViewZoomDefault.Text = "Default";
			this.menuViewZoomDefault.Click += new System.EventHandler(this.menuViewZoomDefault_Click);
			// 
			// menuViewZoomActiveObj
			// 
			this.menuViewZoomActiveObj.Index = 1;
			this.menuViewZoomActiveObj.Text = "Active Object";
			this.menuViewZoomActiveObj.Click += new System.EventHandler(this.menuViewZoomActiveObj_Click);
			// 
			// menuViewZoomVisibleObj
			// 
			this.menuViewZoomVisibleObj.Index = 2;
			this.menuViewZoomVisibleObj.Text = "Visible Objects";
			this.menuViewZoomVisibleObj.Click += new System.EventHandler(this.menuViewZoomVisibleObj_Click);
			// 
			// menuViewZoomAll
			// 
			this.menuViewZoomAll.Index = 3;
			this.menuViewZoomAll.Text = "All Objects";
			this.menuViewZoomAll.Click += new System.EventHandler(this.menuViewZoomAll_Click);
			// 
			// menuViewView
			// 
			this.menuViewView.Index = 8;
			this.menuViewView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuViewCameras,
																						 this.menuViewLights,
																						 this.menuItem16,
																						 this.menuViewPerspective,
																						 this.menuViewTop,
																						 this.menuViewBottom,
																						 this.menuViewFront,
																						 this.menuViewBack,
																						 this.menuViewRight,
																						 this.menuViewLeft});
			this.menuViewView.Text = "View";
			// 
			// menuViewCameras
			// 
			this.menuViewCameras.Index = 0;
			this.menuViewCameras.Text = "Camera";
			this.menuViewCameras.Click += new System.EventHandler(this.menuViewCameras_Click);
			// 
			// menuViewLights
			// 
			this.menuViewLights.Index = 1;
			this.menuViewLights.Text = "Light";
			this.menuViewLights.Click += new System.EventHandler(this.menuViewLights_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 2;
			this.menuItem16.Text = "-";
			// 
			// menuViewPerspective
			// 
			this.menuViewPerspective.Index = 3;
			this.menuViewPerspective.Text = "Perpsective";
			this.menuViewPerspective.Click += new System.EventHandler(this.menuViewPerspective_Click);
			// 
			// menuViewTop
			// 
			this.menuViewTop.Index = 4;
			this.menuViewTop.Text = "Top";
			this.menuViewTop.Click += new System.EventHandler(this.menuViewTop_Click);
			// 
			// menuViewBottom
			// 
			this.menuViewBottom.Index = 5;
			this.menuViewBottom.Text = "Bottom";
			this.menuViewBottom.Click += new System.EventHandler(this.menuViewBottom_Click);
			// 
			// menuViewFront
			// 
			this.menuViewFront.Index = 6;
			this.menuViewFront.Text = "Front";
			this.menuViewFront.Click += new System.EventHandler(this.menuViewFront_Click);
			// 
			// menuViewBack
			// 
			this.menuViewBack.Index = 7;
			this.menuViewBack.Text = "Back";
			this.menuViewBack.Click += new System.EventHandler(this.menuViewBack_Click);
			// 
			// menuViewRight
			// 
			this.menuViewRight.Index = 8;
			this.menuViewRight.Text = "Right";
			this.menuViewRight.Click += new System.EventHandler(this.menuViewRight_Click);
			// 
			// menuViewLeft
			// 
			this.menuViewLeft.Index = 9;
			this.menuViewLeft.Text = "Left";
			this.menuViewLeft.Click += new System.EventHandler(this.menuViewLeft_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuActionOptimizeMesh,
																					  this.menuActionCheckManifold,
																					  this.menuItem17,
																					  this.menuActionNewChild,
																					  this.menuActionNewChildFile,
																					  this.menuActionReplaceFromFile});
			this.menuItem3.Text = "Action";
			// 
			// menuActionOptimizeMesh
			// 
			this.menuActionOptimizeMesh.Index = 0;
			this.menuActionOptimizeMesh.Text = "Optimize Mesh...";
			this.menuActionOptimizeMesh.Click += new System.EventHandler(this.menuActionOptimizeMesh_Click);
			// 
			// menuActionCheckManifold
			// 
			this.menuActionCheckManifold.Index = 1;
			this.menuActionCheckManifold.Text = "Manifold Check...";
			this.menuActionCheckManifold.Click += new System.EventHandler(this.menuActionCheckManifold_Click);
			// 
			// menuItem17
			// 
			this.menuItem17.Index = 2;
			this.menuItem17.Text = "-";
			// 
			// menuActionNewChild
			// 
			this.menuActionNewChild.Index = 3;
			this.menuActionNewChild.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.menuActionNewChildFrame,
																							   this.menuActionNewChildModel,
																							   this.menuActionNewChildMesh,
																							   this.menuActionNewChildMaterial,
																							   this.menuActionNewChildLight,
																							   this.menuActionNewChildCamera});
			this.menuActionNewChild.Text = "New Child";
			// 
			// menuActionNewChildFrame
			// 
			this.menuActionNewChildFrame.Enabled = false;
			this.menuActionNewChildFrame.Index = 0;
			this.menuActionNewChildFrame.Text = "Frame";
			this.menuActionNewChildFrame.Click += new System.EventHandler(this.menuActionNewChildFrame_Click);
			// 
			// menuActionNewChildModel
			// 
			this.menuActionNewChildModel.Enabled = false;
			this.menuActionNewChildModel.Index = 1;
			this.menuActionNewChildModel.Text = "Model";
			this.menuActionNewChildModel.Click += new System.EventHandler(this.menuActionNewChildModel_Click);
			// 
			// menuActionNewChildMesh
			// 
			this.menuActionNewChildMesh.Enabled = false;
			this.menuActionNewChildMesh.Index = 2;
			this.menuActionNewChildMesh.Text = "Mesh";
			this.menuActionNewChildMesh.Click += new System.EventHandler(this.menuActionNewChildMesh_Click);
			// 
			// menuActionNewChildMaterial
			// 
			this.menuActionNewChildMaterial.Enabled = false;
			this.menuActionNewChildMaterial.Index = 3;
			this.menuActionNewChildMaterial.Text = "Material";
			this.menuActionNewChildMaterial.Click += new System.EventHandler(this.menuActionNewChildMaterial_Click);
			// 
			// menuActionNewChildLight
			// 
			this.menuActionNewChildLight.Enabled = false;
			this.menuActionNewChildLight.Index = 4;
			this.menuActionNewChildLight.Text = "Light";
			this.menuActionNewChildLight.Click += new System.EventHandler(this.menuActionNewChildLight_Click);
			// 
			// menuActionNewChildCamera
			// 
			this.menuActionNewChildCamera.Enabled = false;
			this.menuActionNewChildCamera.Index = 5;
			this.menuActionNewChildCamera.Text = "Camera";
			this.menuActionNewChildCamera.Click += new System.EventHandler(this.menuActionNewChildCamera_Click);
			// 
			// menuActionNewChildFile
			// 
			this.menuActionNewChildFile.Index = 4;
			this.menuActionNewChildFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								   this.menuActionNewChildFileFrame,
																								   this.menuActionNewChildFileModel,
																								   this.menuActionNewChildFileMesh,
																								   this.menuActionNewChildFileMaterial,
																								   this.menuActionNewChildFileLight,
																								   this.menuActionNewChildFileCamera});
			this.menuActionNewChildFile.Text = "New Child from File...";
			// 
			// menuActionNewChildFileFrame
			// 
			this.menuActionNewChildFileFrame.Enabled = false;
			this.menuActionNewChildFileFrame.Index = 0;
			this.menuActionNewChildFileFrame.Text = "Frame";
			this.menuActionNewChildFileFrame.Click += new System.EventHandler(this.menuActionNewChildFileFrame_Click);
			// 
			// menuActionNewChildFileModel
			// 
			this.menuActionNewChildFileModel.Enabled = false;
			this.menuActionNewChildFileModel.Index = 1;
			this.menuActionNewChildFileModel.Text = "Model";
			this.menuActionNewChildFileModel.Click += new System.EventHandler(this.menuActionNewChildFileModel_Click);
			// 
			// menuActionNewChildFileMesh
			// 
			this.menuActionNewChildFileMesh.Enabled = false;
			this.menuActionNewChildFileMesh.Index = 2;
			this.menuActionNewChildFileMesh.Text = "Mesh";
			this.menuActionNewChildFileMesh.Click += new System.EventHandler(this.menuActionNewChildFileMesh_Click);
			// 
			// menuActionNewChildFileMaterial
			// 
			this.menuActionNewChildFileMaterial.Enabled = false;
			this.menuActionNewChildFileMaterial.Index = 3;
			this.menuActionNewChildFileMaterial.Text = "Material";
			this.menuActionNewChildFileMaterial.Click += new System.EventHandler(this.menuActionNewChildFileMaterial_Click);
			// 
			// menuActionNewChildFileLight
			// 
			this.menuActionNewChildFileLight.Enabled = false;
			this.menuActionNewChildFileLight.Index = 4;
			this.menuActionNewChildFileLight.Text = "Light";
			this.menuActionNewChildFileLight.Click += new System.EventHandler(this.menuActionNewChildFileLight_Click);
			// 
			// menuActionNewChildFileCamera
			// 
			this.menuActionNewChildFileCamera.Enabled = false;
			this.menuActionNewChildFileCamera.Index = 5;
			this.menuActionNewChildFileCamera.Text = "Camera";
			this.menuActionNewChildFileCamera.Click += new System.EventHandler(this.menuActionNewChildFileCamera_Click);
			// 
			// menuActionReplaceFromFile
			// 
			this.menuActionReplaceFromFile.Index = 5;
			this.menuActionReplaceFromFile.Text = "Replace Selection with File...";
			this.menuActionReplaceFromFile.Click += new System.EventHandler(this.menuActionReplaceFromFile_Click);
			// 
			// menuMouseMode
			// 
			this.menuMouseMode.Index = 4;
			this.menuMouseMode.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuMouseModeSelect,
																						  this.menuMouseModeSelectMove,
																						  this.menuMouseModeSelectRotate,
																						  this.menuMouseModeZoomCamera,
																						  this.menuMouseModePanCamera,
																						  this.menuMouseModeRotateCamera,
																						  this.menuItem20,
																						  this.menuMouseModeSnapGrid,
																						  this.menuItem6,
																						  this.menuMouseModeLockX,
																						  this.menuMouseModeLockY,
																						  this.menuMouseModeLockZ});
			this.menuMouseMode.Text = "Mouse Mode";
			// 
			// menuMouseModeSelect
			// 
			this.menuMouseModeSelect.Index = 0;
			this.menuMouseModeSelect.Text = "Select";
			this.menuMouseModeSelect.Click += new System.EventHandler(this.menuMouseModeSelect_Click);
			// 
			// menuMouseModeSelectMove
			// 
			this.menuMouseModeSelectMove.Index = 1;
			this.menuMouseModeSelectMove.Text = "Select and Move";
			this.menuMouseModeSelectMove.Click += new System.EventHandler(this.menuMouseModeSelectMove_Click);
			// 
			// menuMouseModeSelectRotate
			// 
			this.menuMouseModeSelectRotate.Index = 2;
			this.menuMouseModeSelectRotate.Text = "Select and Rotate";
			this.menuMouseModeSelectRotate.Click += new System.EventHandler(this.menuMouseModeSelectRotate_Click);
			// 
			// menuMouseModeZoomCamera
			// 
			this.menuMouseModeZoomCamera.Index = 3;
			this.menuMouseModeZoomCamera.Text = "Zoom Camera";
			this.menuMouseModeZoomCamera.Click += new System.EventHandler(this.menuMouseModeZoomCamera_Click);
			// 
			// menuMouseModePanCamera
			// 
			this.menuMouseModePanCamera.Index = 4;
			this.menuMouseModePanCamera.Text = "Pan Camera";
			this.menuMouseModePanCamera.Click += new System.EventHandler(this.menuMouseModePanCamera_Click);
			// 
			// menuMouseModeRotateCamera
			// 
			this.menuMouseModeRotateCamera.Checked = true;
			this.menuMouseModeRotateCamera.Index = 5;
			this.menuMouseModeRotateCamera.Text = "Rotate Camera";
			this.menuMouseModeRotateCamera.Click += new System.EventHandler(this.menuMouseModeRotateCamera_Click);
			// 
			// menuItem20
			// 
			this.menuItem20.Index = 6;
			this.menuItem20.Text = "-";
			// 
			// menuMouseModeSnapGrid
			// 
			this.menuMouseModeSnapGrid.Index = 7;
			this.menuMouseModeSnapGrid.Text = "Snap to Grid";
			this.menuMouseModeSnapGrid.Click += new System.EventHandler(this.menuMouseModeSnapGrid_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 8;
			this.menuItem6.Text = "-";
			// 
			// menuMouseModeLockX
			// 
			this.menuMouseModeLockX.Index = 9;
			this.menuMouseModeLockX.Text = "Lock X";
			this.menuMouseModeLockX.Click += new System.EventHandler(this.menuMouseModeLockX_Click);
			// 
			// menuMouseModeLockY
			// 
			this.menuMouseModeLockY.Index = 10;
			this.menuMouseModeLockY.Text = "Lock Y";
			this.menuMouseModeLockY.Click += new System.EventHandler(this.menuMouseModeLockY_Click);
			// 
			// menuMouseModeLockZ
			// 
			this.menuMouseModeLockZ.Index = 11;
			this.menuMouseModeLockZ.Text = "Lock Z";
			this.menuMouseModeLockZ.Click += new System.EventHandler(this.menuMouseModeLockZ_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 5;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuHelpAbout});
			this.menuHelp.Text = "Help";
			// 
			// menuHelpAbout
			// 
			this.menuHelpAbout.Index = 0;
			this.menuHelpAbout.Text = "About Scene Editor";
			this.menuHelpAbout.Click += new System.EventHandler(this.menuHelpAbout_Click);
			// 
			// open3DFileDialog
			// 
			this.open3DFileDialog.Filter = "XDX files|*.xdx|X files|*.x|All files|*.*";
			this.open3DFileDialog.Title = "Open 3D Source File";
			// 
			// save3DFileDialog
			// 
			this.save3DFileDialog.Filter = "XeDX files|*.xedx|All files|*.*";
			this.save3DFileDialog.RestoreDirectory = true;
			this.save3DFileDialog.Title = "Save 3D Scene File";
			// 
			// panelSceneInfo
			// 
			this.panelSceneInfo.Location = new System.Drawing.Point(416, 96);
			this.panelSceneInfo.Name = "panelSceneInfo";
			this.panelSceneInfo.Size = new System.Drawing.Size(440, 640);
			this.panelSceneInfo.TabIndex = 3;
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.toolBarNewScene,
																						this.toolBarOpenScene,
																						this.toolBarSave,
																						this.toolBarSep1,
																						this.toolBarCut,
																						this.toolBarCopy,
																						this.toolBarPaste,
																						this.toolBarSep2,
																						this.toolBarSearch,
																						this.toolBarSep3,
																						this.toolBarSelect,
																						this.toolBarSelectMove,
																						this.toolBarSelectRotate,
																						this.toolBarCameraZoom,
																						this.toolBarCameraPan,
																						this.toolBarCameraRotate,
																						this.toolBarSep4,
																						this.toolBarSnapGrid,
																						this.toolBarSep5,
																						this.toolBarLockX,
																						this.toolBarLockY,
																						this.toolBarLockZ,
																						this.toolBarSep6,
																						this.toolBarDrawWireframe,
																						this.toolBarDrawNormal,
																						this.toolBarSep7,
																						this.toolBarDrawBounds,
																						this.toolBarDrawLights,
																						this.toolBarDrawCameras,
																						this.toolBarDrawShadowVolumes,
																						this.toolBarShowPerfStats,
																						this.toolBarSep8,
																						this.toolBarZoomDefault,
																						this.toolBarZoomActiveObj,
																						this.toolBarZoomVisibleObjs,
																						this.toolBarZoomAllObjs});
			this.toolBar1.ButtonSize = new System.Drawing.Size(27, 24);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.sceneViewImageList;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(864, 30);
			this.toolBar1.TabIndex = 4;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// toolBarNewScene
			// 
			this.toolBarNewScene.ImageIndex = 0;
			this.toolBarNewScene.ToolTipText = "New Scene";
			// 
			// toolBarOpenScene
			// 
			this.toolBarOpenScene.ImageIndex = 1;
			this.toolBarOpenScene.ToolTipText = "Open Scene";
			// 
			// toolBarSave
			// 
			this.toolBarSave.ImageIndex = 2;
			this.toolBarSave.ToolTipText = "Save Scene";
			// 
			// toolBarSep1
			// 
			this.toolBarSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarCut
			// 
			this.toolBarCut.ImageIndex = 3;
			this.toolBarCut.ToolTipText = "Cut";
			// 
			// toolBarCopy
			// 
			this.toolBarCopy.ImageIndex = 4;
			this.toolBarCopy.ToolTipText = "Copy";
			// 
			// toolBarPaste
			// 
			this.toolBarPaste.ImageIndex = 5;
			this.toolBarPaste.ToolTipText = "Paste";
			// 
			// toolBarSep2
			// 
			this.toolBarSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarSearch
			// 
			this.toolBarSearch.ImageIndex = 6;
			this.toolBarSearch.ToolTipText = "Search";
			// 
			// toolBarSep3
			// 
			this.toolBarSep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarSelect
			// 
			this.toolBarSelect.ImageIndex = 7;
			this.toolBarSelect.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarSelect.ToolTipText = "Select Mode";
			// 
			// toolBarSelectMove
			// 
			this.toolBarSelectMove.ImageIndex = 8;
			this.toolBarSelectMove.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarSelectMove.ToolTipText = "Select and Move Mode";
			// 
			// toolBarSelectRotate
			// 
			this.toolBarSelectRotate.ImageIndex = 9;
			this.toolBarSelectRotate.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarSelectRotate.ToolTipText = "Select and Rotate Mode";
			// 
			// toolBarCameraZoom
			// 
			this.toolBarCameraZoom.ImageIndex = 10;
			this.toolBarCameraZoom.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarCameraZoom.ToolTipText = "Zoom Mode";
			// 
			// toolBarCameraPan
			// 
			this.toolBarCameraPan.ImageIndex = 22;
			this.toolBarCameraPan.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarCameraPan.ToolTipText = "Pan Mode";
			// 
			// toolBarCameraRotate
			// 
			this.toolBarCameraRotate.ImageIndex = 37;
			this.toolBarCameraRotate.Pushed = true;
			this.toolBarCameraRotate.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarCameraRotate.ToolTipText = "Rotate Mode";
			// 
			// toolBarSep4
			// 
			this.toolBarSep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarSnapGrid
			// 
			this.toolBarSnapGrid.ImageIndex = 46;
			this.toolBarSnapGrid.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarSnapGrid.ToolTipText = "Snap to Grid Mode";
			// 
			// toolBarSep5
			// 
			this.toolBarSep5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarLockX
			// 
			this.toolBarLockX.ImageIndex = 12;
			this.toolBarLockX.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarLockX.ToolTipText = "Lock X";
			// 
			// toolBarLockY
			// 
			this.toolBarLockY.ImageIndex = 13;
			this.toolBarLockY.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarLockY.ToolTipText = "Lock Y";
			// 
			// toolBarLockZ
			// 
			this.toolBarLockZ.ImageIndex = 14;
			this.toolBarLockZ.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarLockZ.ToolTipText = "LockZ";
			// 
			// toolBarSep6
			// 
			this.toolBarSep6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarDrawWireframe
			// 
			this.toolBarDrawWireframe.ImageIndex = 15;
			this.toolBarDrawWireframe.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarDrawWireframe.ToolTipText = "Draw Wireframe Mode";
			// 
			// toolBarDrawNormal
			// 
			this.toolBarDrawNormal.ImageIndex = 16;
			this.toolBarDrawNormal.Pushed = true;
			this.toolBarDrawNormal.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarDrawNormal.ToolTipText = "Draw Normal Mode";
			// 
			// toolBarSep7
			// 
			this.toolBarSep7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarDrawBounds
			// 
			this.toolBarDrawBounds.ImageIndex = 17;
			this.toolBarDrawBounds.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarDrawBounds.ToolTipText = "Draw Bounds Mode";
			// 
			// toolBarDrawLights
			// 
			this.toolBarDrawLights.ImageIndex = 18;
			this.toolBarDrawLights.ToolTipText = "Draw Lights";
			// 
			// toolBarDrawCameras
			// 
			this.toolBarDrawCameras.ImageIndex = 19;
			this.toolBarDrawCameras.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarDrawCameras.ToolTipText = "Draw Cameras";
			// 
			// toolBarDrawShadowVolumes
			// 
			this.toolBarDrawShadowVolumes.ImageIndex = 20;
			this.toolBarDrawShadowVolumes.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarDrawShadowVolumes.ToolTipText = "Draw Shadow Volumes";
			// 
			// toolBarShowPerfStats
			// 
			this.toolBarShowPerfStats.ImageIndex = 21;
			this.toolBarShowPerfStats.Pushed = true;
			this.toolBarShowPerfStats.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarShowPerfStats.ToolTipText = "Show Performance Stats";
			// 
			// toolBarSep8
			// 
			this.toolBarSep8.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarZoomDefault
			// 
			this.toolBarZoomDefault.ImageIndex = 24;
			this.toolBarZoomDefault.ToolTipText = "Default Zoom";
			// 
			// toolBarZoomActiveObj
			// 
			this.toolBarZoomActiveObj.ImageIndex = 25;
			this.toolBarZoomActiveObj.ToolTipText = "Zoom to Active Object";
			// 
			// toolBarZoomVisibleObjs
			// 
			this.toolBarZoomVisibleObjs.ImageIndex = 26;
			this.toolBarZoomVisibleObjs.ToolTipText = "Zoom to Visible Objects";
			// 
			// toolBarZoomAllObjs
			// 
			this.toolBarZoomAllObjs.ImageIndex = 27;
			this.toolBarZoomAllObjs.ToolTipText = "Zoom to All Objects";
			// 
			// panelMaterialEdit
			// 
			this.panelMaterialEdit.BackColor = System.Drawing.Color.Transparent;
			this.panelMaterialEdit.Location = new System.Drawing.Point(8, 392);
			this.panelMaterialEdit.Name = "panelMaterialEdit";
			this.panelMaterialEdit.Size = new System.Drawing.Size(848, 352);
			this.panelMaterialEdit.TabIndex = 5;
			this.panelMaterialEdit.Visible = false;
			// 
			// buttonPreview
			// 
			this.buttonPreview.Image = ((System.Drawing.Image)(resources.GetObject("buttonPreview.Image")));
			this.buttonPreview.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.buttonPreview.Location = new System.Drawing.Point(800, 32);
			this.buttonPreview.Name = "buttonPreview";
			this.buttonPreview.Size = new System.Drawing.Size(57, 57);
			this.buttonPreview.TabIndex = 6;
			this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
			// 
			// mainView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(864, 790);
			this.Controls.Add(this.buttonPreview);
			this.Controls.Add(this.panelMaterialEdit);
			this.Controls.Add(this.toolBar1);
			this.Controls.Add(this.panelSceneInfo);
			this.Controls.Add(this.mainTabControl);
			this.Controls.Add(this.mainStatus);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(872, 824);
			this.Name = "mainView";
			this.Text = "Scene Editor";
			this.mainTabControl.ResumeLayout(false);
			this.sceneGraphView.ResumeLayout(false);
			this.resourceView.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Called once per pass by Main. It skips drawing while the preview window is closed,
		/// because a closed form reports Created as false.
		/// </summary>
		private void Render()
		{
			if(D3DWindow.Created)
			{
				D3DWindow.Render();
			}
		}

		/// <summary>
		/// Each light panel class declares its own delegate type, so one overload exists per class.
		/// Every overload routes the panel's type-change event to ApplyLightType, which rebuilds
		/// the right-hand panel for the light's new type.
		/// </summary>
		public void Subscribe(DirectionalLight lightDialog)
		{
			lightDialog.OnLightTypeChanged += new DirectionalLight.LightChangedTypeHandler(ApplyLightType);
		}

		public void Subscribe(PointLight lightDialog)
		{
			lightDialog.OnLightTypeChanged += new PointLight.LightChangedTypeHandler(ApplyLightType);
		}

		public void Subscribe(SpotLight lightDialog)
		{
			lightDialog.OnLightTypeChanged += new SpotLight.LightChangedTypeHandler(ApplyLightType);
		}

		public void Subscribe(AmbientLight lightDialog)
		{
			lightDialog.OnLightTypeChanged += new AmbientLight.LightChangedTypeHandler(ApplyLightType);
		}

		public void Subscribe(ProjectedLight lightDialog)
		{
			lightDialog.OnLightTypeChanged += new ProjectedLight.LightChangedTypeHandler(ApplyLightType);
		}

		public static void ShowNotImplemented(string message)
		{
			System.Windows.Forms.MessageBox.Show(message, "Feature Not Implemented");
		}

		/// <summary>
		/// Static, so Main can report errors before any form exists. It shows a modal box with an
		/// OK button and an error icon.
		/// </summary>
		public static void ErrorMessage(string message, string caption)
		{
			System.Windows.Forms.MessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Error);
		}

		/// <summary>
		/// The caption is "Exception" joined directly to the given text. For example, " Loading"
		/// gives "Exception Loading", so callers supply their own leading space.
		/// </summary>
		public static void ExceptionHandler(Exception ex, string caption)
		{
			System.Windows.Forms.MessageBox.Show(ex.Message, "Exception" + caption, System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Error);
		}

		/// <summary>
		/// Returns true only when the user answers Yes. Closing the box counts as No.
		/// </summary>
		public static bool Question(string question)
		{
			DialogResult result = MessageBox.Show(question, "Question",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question);

			return result == DialogResult.Yes;
		}

		/// <summary>
		/// Walks node and its whole subtree and adds one to count for each node whose Text equals
		/// tNode's Text and whose Tag matches as well. Two Tags match when both are null, or when
		/// both are non-null with exactly the same runtime type, so subclasses do not match. String
		/// comparison is ordinal and case-sensitive.
		/// </summary>
		static void CheckForDuplicateName(TreeNode tNode, TreeNode node, ref int count)
		{
			// Text alone is not enough: a frame and a light with the same name do not collide,
			// because their Tag types differ.
			if(tNode.Text == node.Text)
			{
				if(tNode.Tag == null && node.Tag == null)
				{
					count++;
				}
				else if(tNode.Tag != null &&
					node.Tag != null &&
					tNode.Tag.GetType() == node.Tag.GetType())
				{
					count++;
				}
			}
			// Recursion covers every descendant, so the search reaches the full depth of the tree.
			foreach(TreeNode child in node.Nodes)
			{
				CheckForDuplicateName(tNode, child, ref count);
			}
		}

		/// <summary>
		/// Used while renaming, when tNode is already in the tree. Its own match counts once, so
		/// only a count above one means another node has the name. For example, renaming a light to
		/// "Sun" while another GEMLight is called "Sun" gives a count of 2, which returns true.
		/// </summary>
		public static bool CheckForDuplicateName(TreeNode tNode, TreeNode root)
		{
			int count = 0;
			CheckForDuplicateName(tNode, root, ref count);
			// A count of exactly one is the node itself, which is not a duplicate.
			return (count > 1);
		}

		/// <summary>
		/// For a name that is not in the tree yet. It builds a detached node carrying the given
		/// name and tag, so any single match counts as a duplicate.
		/// </summary>
		public static bool CheckForDuplicateName(string name, object tag, TreeNode root)
		{
			TreeNode tNode = new TreeNode(name);
			tNode.Tag = tag;
			int count = 0;
			CheckForDuplicateName(tNode, root, ref count);
			// Unlike the overload above, one match is enough here, because the probe node is not
			// part of the tree.
			return !(count == 0);
		}

		/// <summary>
		/// Counts the checked lights of each type, and how many of them cast shadows, then writes
		/// those counts as selectors into every instance material and every base material. Only
		/// instance materials are marked for shader recompilation. Ambient lights are not counted.
		/// For example, two checked directional lights of which one casts shadows, plus one
		/// unchecked point light, give num_dir_lights 2, num_dir_light_shadow_casters 1,
		/// num_point_lights 0 and bool_shadow_casters true.
		/// </summary>
		private void UpdateMaterialInstancesWithLight()
		{
			int dLight = 0;
			int dLightSC = 0;
			int sLight = 0;
			int sLightSC = 0;
			int pLight = 0;
			int pLightSC = 0;
			int cLight = 0;
			int cLightSC = 0;

			// Every entry in DXWindow.lights is expected to carry a GEMLight in its Tag, because
			// the cast applies before the Checked test.
			foreach(TreeNode lightNode in DXWindow.lights)
			{
				GEMLight gLight = (GEMLight)lightNode.Tag;
				// Unchecked lights are left out of every count, so turning a light off in the tree
				// changes the shader selectors once this method runs again.
				if(lightNode.Checked)
				{
					XmlLightNode baseLight = gLight.baseLight;
					if(baseLight.type == XmlLightType.Directional)
					{
						dLight++;
						if(baseLight.shadowcaster) dLightSC++;
					}
					if(baseLight.type == XmlLightType.Point)
					{
						pLight++;
						if(baseLight.shadowcaster) pLightSC++;
					}
					if(baseLight.type == XmlLightType.Spotlight)
					{
						sLight++;
						if(baseLight.shadowcaster) sLightSC++;
					}
					if(baseLight.type == XmlLightType.Projected)
					{
						cLight++;
						if(baseLight.shadowcaster) cLightSC++;
					}
				}
			}

			// Either static list may be null before anything has been loaded; in that case it is
			// skipped.
			if(XmlMaterialNode.InstanceMaterialList != null)
			{
				foreach(DictionaryEntry dEntry in XmlMaterialNode.InstanceMaterialList)
				{
					XmlMaterialNode instanceMaterial = (XmlMaterialNode)dEntry.Value;

					instanceMaterial.SetSelector("num_dir_lights", dLight);
					instanceMaterial.SetSelector("num_dir_light_shadow_casters", dLightSC);
					instanceMaterial.SetSelector("num_spot_lights", sLight);
					instanceMaterial.SetSelector("num_spot_light_shadow_casters", sLightSC);
					instanceMaterial.SetSelector("num_point_lights", pLight);
					instanceMaterial.SetSelector("num_point_light_shadow_casters", pLightSC);
					instanceMaterial.SetSelector("num_projected_lights", cLight);
					instanceMaterial.SetSelector("num_projected_light_shadow_casters", cLightSC);
					// One shadow caster of any type is enough to turn the shared shadow selector
					// on.
					if(dLightSC + sLightSC + pLightSC + cLightSC > 0)
						instanceMaterial.SetSelector("bool_shadow_casters", true);
					else
						instanceMaterial.SetSelector("bool_shadow_casters", false);
					// Only instance materials are flagged for recompilation after their selectors
					// change.
					instanceMaterial.MarkForShaderRecompile();
				}
			}

			// Base materials get the same selector values but no recompile mark.
			if(XmlMaterialNode.BaseMaterialList != null)
			{
				foreach(DictionaryEntry dEntry in XmlMaterialNode.BaseMaterialList)
				{
					XmlMaterialNode gemMaterial = (XmlMaterialNode)dEntry.Value;

					gemMaterial.SetSelector("num_dir_lights", dLight);
					gemMaterial.SetSelector("num_dir_light_shadow_casters", dLightSC);
					gemMaterial.SetSelector("num_spot_lights", sLight);
					gemMaterial.SetSelector("num_spot_light_shadow_casters", sLightSC);
					gemMaterial.SetSelector("num_point_lights", pLight);
					gemMaterial.SetSelector("num_point_light_shadow_casters", pLightSC);
					gemMaterial.SetSelector("num_projected_lights", cLight);
					gemMaterial.SetSelector("num_projected_light_shadow_casters", cLightSC);
					if(dLightSC + sLightSC + pLightSC + cLightSC > 0)
						gemMaterial.SetSelector("bool_shadow_casters", true);
					else
						gemMaterial.SetSelector("bool_shadow_casters", false);
				}
			}

			// for ffp mode to update
			DXWindow.ffpLightingChanged = true;
		}

		/// <summary>
		/// Adds a child under the matching branch for each entry in the four static resource lists
		/// that is not yet shown there, matching by the entry's id. It never removes a child, so a
		/// caller that needs stale entries gone calls ResetResourceView first, as the delete
		/// handler does. Entries are read with GetByIndex, so they appear in the lists' key order.
		/// </summary>
		private void UpdateResourceView()
		{
			foreach(TreeNode branch in resourceTreeView.Nodes)
			{
				switch(branch.Text)
				{
					case "Textures":
						// A null list leaves its branch untouched.
						if(XmlTextureNode.TextureList == null) break;

						for(int depth = 0; depth < XmlTextureNode.TextureList.Count; depth++)
						{
							XmlTextureNode xmlTexture = (XmlTextureNode)XmlTextureNode.TextureList.GetByIndex(depth);

							bool bFound = false;
							// Linear scan of the branch for each entry, so the cost grows with
							// branch size times list size. Any id already shown is skipped.
							foreach(TreeNode resNode in branch.Nodes)
							{
								if(resNode.Text == xmlTexture.textureId)
								{
									bFound = true;
									break;
								}
							}

							if(!bFound)
							{
								TreeNode newNode = new TreeNode(xmlTexture.textureId);
								newNode.ImageIndex = 41;
								newNode.SelectedImageIndex = 41;
								newNode.Checked = true;
								// The Tag holds the resource itself; resourceTreeView_AfterSelect
								// picks the right editor from the Tag's type.
								newNode.Tag = xmlTexture;
								branch.Nodes.Add(newNode);
							}
						}
						break;
					case "Meshes":
						if(XmlMeshNode.MeshList == null) break;

						for(int depth = 0; depth < XmlMeshNode.MeshList.Count; depth++)
						{
							XmlMeshNode gemMesh = (XmlMeshNode)XmlMeshNode.MeshList.GetByIndex(depth);

							bool bFound = false;
							foreach(TreeNode resNode in branch.Nodes)
							{
								if(resNode.Text == gemMesh.meshId)
								{
									bFound = true;
									break;
								}
							}

							if(!bFound)
							{
								TreeNode newNode = new TreeNode(gemMesh.meshId);
								newNode.ImageIndex = 47;
								newNode.SelectedImageIndex = 47;
								newNode.Checked = true;
								newNode.Tag = gemMesh;
								branch.Nodes.Add(newNode);
							}
						}
						break;
					case "Materials":
						// Only base materials are listed in this branch; instance materials never
						// appear in the resource tree.
						if(XmlMaterialNode.BaseMaterialList == null) break;

						for(int depth = 0; depth < XmlMaterialNode.BaseMaterialList.Count; depth++)
						{
							XmlMaterialNode gemMaterial = (XmlMaterialNode)XmlMaterialNode.BaseMaterialList.GetByIndex(depth);

							bool bFound = false;
							foreach(TreeNode resNode in branch.Nodes)
							{
								if(resNode.Text == gemMaterial.materialId)
								{
									bFound = true;
									break;
								}
							}

							if(!bFound)
							{
								TreeNode newNode = new TreeNode(gemMaterial.materialId);
								newNode.ImageIndex = 44;
								newNode.SelectedImageIndex = 44;
								newNode.Checked = true;
								newNode.Tag = gemMaterial;
								branch.Nodes.Add(newNode);
							}
						}
						break;
					case "Shaders":
						if(XmlShaderNode.ShaderList != null)
						{
							for(int depth = 0; depth < XmlShaderNode.ShaderList.Count; depth++)
							{
								XmlShaderNode gemShader = (XmlShaderNode)XmlShaderNode.ShaderList.GetByIndex(depth);

								bool bFound = false;
								foreach(TreeNode resNode in branch.Nodes)
								{
									if(resNode.Text == gemShader.shaderId)
									{
										bFound = true;
										break;
									}
								}

								if(!bFound)
								{
									TreeNode newNode = new TreeNode(gemShader.shaderId);
									newNode.ImageIndex = 45;
									newNode.SelectedImageIndex = 45;
									newNode.Checked = true;
									newNode.Tag = gemShader;
									branch.Nodes.Add(newNode);
								}
							}
						}
						break;
				}
			}
		}

		private void UpdateLightMenu()
		{
		}

		private void UpdateCameraMenu()
		{
		}

		/// <summary>
		/// Recursively releases what each node's Tag holds, for frames, models and meshes. Camera,
		/// light and subset tags are not touched. It must run while the nodes are still in place,
		/// because a mesh looks at its parent to unregister itself.
		/// </summary>
		private void CleanupResources(TreeNode node)
		{
			TOOLFrame xmlFrame = node.Tag as TOOLFrame;
			if(xmlFrame != null)
			{
				xmlFrame.CleanupResources();
			}
			TOOLModel xmlModel = node.Tag as TOOLModel;
			if(xmlModel != null)
			{
				xmlModel.CleanupResources();
			}
			// A mesh is also removed from the mesh table of its parent model under its meshId, so
			// the model does not keep a released mesh.
			GEMMesh gemMesh = node.Tag as GEMMesh;
			if(gemMesh != null)
			{
				gemMesh.CleanupResources();
				// A mesh node is expected to have a parent. If that parent is not a TOOLModel,
				// nothing is unregistered.
				TOOLModel tParent = node.Parent.Tag as TOOLModel;
				if(tParent != null && tParent.meshes.Contains(gemMesh.meshId))
				{
					tParent.meshes.Remove(gemMesh.meshId);
				}
			}
			// Children are cleaned after their parent, and the order is depth-first.
			foreach(TreeNode child in node.Nodes)
			{
				CleanupResources(child);
			}
		}

		/// <summary>
		/// Empties the resource tree and recreates the four branches in the same form the
		/// constructor uses. Entries come back only through UpdateResourceView.
		/// </summary>
		private void ResetResourceView()
		{
			resourceTreeView.Nodes.Clear();
			// create branches in the registry
			TreeNode textureBranch = new TreeNode("Textures");
			textureBranch.ImageIndex = 41;
			textureBranch.SelectedImageIndex = 41;
			textureBranch.Checked = true;

			resourceTreeView.Nodes.Add(textureBranch);

			TreeNode meshBranch = new TreeNode("Meshes");
			meshBranch.ImageIndex = 47;
			meshBranch.SelectedImageIndex = 47;
			meshBranch.Checked = true;

			resourceTreeView.Nodes.Add(meshBranch);

			TreeNode materialBranch = new TreeNode("Materials");
			materialBranch.ImageIndex = 44;
			materialBranch.SelectedImageIndex = 44;
			materialBranch.Checked = true;

			resourceTreeView.Nodes.Add(materialBranch);

			TreeNode shaderBranch = new TreeNode("Shaders");
			shaderBranch.ImageIndex = 45;
			shaderBranch.SelectedImageIndex = 45;
			shaderBranch.Checked = true;

			resourceTreeView.Nodes.Add(shaderBranch);
		}

		/// <summary>
		/// Clears the current scene and every shared resource list. With complete set to false it
		/// also reseeds Root with a default camera and a default light, and resets the preview.
		/// With complete set to true it leaves the tree empty for the caller to fill, as Open does.
		/// In both cases it ends with nothing selected and an empty info panel.
		/// </summary>
		public void ResetTool(bool complete)
		{
			// The resource tree is reset first, while the static lists still exist.
			ResetResourceView();
			// Runs before the tree and the lists are cleared, so every Tag can still be reached.
			if(sceneGraphTree.Nodes.Count != 0)
				CleanupResources(sceneGraphTree.Nodes[0]);

			if(XmlMaterialNode.BaseMaterialList != null)
			{
				XmlMaterialNode.BaseMaterialList.Clear();
			}
			if(XmlMaterialNode.InstanceMaterialList != null)
			{
				XmlMaterialNode.InstanceMaterialList.Clear();
			}
			if(XmlTextureNode.TextureList != null)
			{
				XmlTextureNode.TextureList.Clear();
			}
			if(XmlMeshNode.MeshList != null)
			{
				XmlMeshNode.MeshList.Clear();
			}
			if(XmlShaderNode.ShaderList != null)
			{
				XmlShaderNode.ShaderList.Clear();
			}

			strDefaultFilename = "";
			// Removes the file name from the title. For "Scene Editor - C:\a.xedx" the first '-'
			// is at index 13, and Substring(0, 12) leaves "Scene Editor" without the space before
			// the dash.
			int pos = Text.IndexOf("-");
			if(pos != -1)
			{
				// Only the first '-' matters, so a dash inside the saved path plays no part.
				Text = Text.Substring(0, pos - 1);
			}

			// clear scene
			sceneGraphTree.Nodes.Clear();
			// Switches off every light slot on the shared device, so no light from the old scene
			// stays lit. The device must already exist.
			for(int i = 0; i < DXWindow.d3dDevice.Lights.Count; i++)
			{
				DXWindow.d3dDevice.Lights[i].Enabled = false;
			}
			// Both the preview's light and camera lists and the XML light and camera lists are
			// emptied, so nothing from the old scene remains.
			DXWindow.lights.Clear();
			XmlLightNode.LightList.Clear();
			DXWindow.cameras.Clear();
			XmlCameraNode.CameraList.Clear();

			// Reseeds the same defaults that the constructor builds.
			if(!complete)
			{
				// seed the scene graph tree with a root note
				// and a default camera and default light
				TreeNode newNode = new TreeNode("Root");
				newNode.ImageIndex = 35;
				newNode.SelectedImageIndex = 35;
				newNode.Checked = true;
				sceneGraphTree.Nodes.Add(newNode);

				// default camera
				TreeNode defCameraNode = new TreeNode("Default");
				defCameraNode.ImageIndex = 36;
				defCameraNode.SelectedImageIndex = 36;
				defCameraNode.Checked = true;

				XmlCameraNode defCameraXmlNode = new XmlCameraNode("Default");
				defCameraXmlNode.SetCameraParameters((float)(Math.PI / 4.0f), 1.33333f, 0.1f, 10000.0f);

				GEMCamera defCameraRuntimeNode = new GEMCamera("Default");
				defCameraNode.Tag = defCameraRuntimeNode;

				// add default camera to scene graph and to cameras registry
				newNode.Nodes.Add(defCameraNode);
				currentCameraNode = defCameraNode;

				// default light
				TreeNode defLightNode = new TreeNode("Default");
				defLightNode.ImageIndex = 33;
				defLightNode.SelectedImageIndex = 33;
				defLightNode.Checked = true;

				XmlLightNode defLightXmlNode = new XmlLightNode("Default");
				Vector3 lightDir = new Vector3(-(float)(Math.PI / 4.0f), (float)(Math.PI / 4.0f), 0.0f);
				defLightXmlNode.SetDirectionalLight(lightDir, Color.White);

				GEMLight defLightRuntimeNode = new GEMLight("Default");
				defLightNode.Tag = defLightRuntimeNode;

				// add default light to scene graph and to lights registry
				newNode.Nodes.Add(defLightNode);

				// Unlike the constructor, this path registers the default light and camera with
				// DXWindow directly.
				DXWindow.lights.Add(defLightNode);
				DXWindow.cameras.Add(defCameraNode);

				// The preview rebuilds its scene from the freshly seeded tree.
				D3DWindow.ResetScene(sceneGraphTree);
			}

			// Clear selection
			sceneGraphTree.SelectedNode = null;
			// A null node makes sceneGraphTree_AfterSelect empty the info panel and return, which
			// leaves no stale editor for a removed node.
			TreeViewEventArgs e = new TreeViewEventArgs(null);
			sceneGraphTree_AfterSelect(this, e);
		}

		/// <summary>
		/// Walks the children of treeNode, not treeNode itself, and recurses into each. For every
		/// GEMMesh child of type Basic, it adds each vertex position after calling
		/// TransformCoordinate with the worldTransform of the nearest TOOLFrame ancestor. With
		/// selected true, only checked mesh nodes contribute, but unchecked nodes are still
		/// descended into.
		/// </summary>
		private void FindCombinedPoints(TreeNode treeNode, ref ArrayList Points, bool selected)
		{
			foreach(TreeNode child in treeNode.Nodes)
			{
				// Every child is expected to have a non-null Tag, because GetType is called on it
				// directly.
				if(child.Tag.GetType() == typeof(GEMMesh) &&
					(!selected || child.Checked))
				{
					GEMMesh gemMesh = (GEMMesh)child.Tag;
					if(gemMesh.meshType == XmlMeshType.Basic)
					{
						// Walks up from the mesh itself to the closest frame. At least one
						// TOOLFrame ancestor must exist.
						TreeNode parent = child;
						while(parent.Tag.GetType() != typeof(TOOLFrame))
						{
							parent = parent.Parent;
						}
						TOOLFrame frame = (TOOLFrame)parent.Tag;

						ArrayList pos = gemMesh.baseMesh.GetPositions();
						foreach(Vector3 pos3 in pos)
						{
							pos3.TransformCoordinate(frame.worldTransform);
							Points.Add(pos3);
						}
					}
				}
				// Recursion reaches meshes nested at any depth, including those below a model.
				if(child.Nodes.Count != 0)
				{
					FindCombinedPoints(child, ref Points, selected);
				}
			}
		}

		/// <summary>
		/// Yes saves through Save As and then resets; No resets; Cancel keeps the scene as it is.
		/// </summary>
		private void menuFileNewScene_Click(object sender, System.EventArgs e)
		{
			// Matches the summary above. With no unsaved edits, it resets without asking.
			if(IsEdited == true)
			{
				DialogResult result = MessageBox.Show("Current Scene will be lost!\nDo you want to save it?\n",
					"WARNING", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
				// The reset still follows even if the Save As dialog is cancelled, because only
				// Cancel on this prompt stops it.
				if(result == DialogResult.Yes) menuFileSaveAsScene_Click(this, e);

				if(result != DialogResult.Cancel)
				{
					// reset the tool
					ResetTool(false);
				}
				else return;
			}
			else
			{
				// reset the tool
				ResetTool(false);
			}

			// Tears down the material editor and restores the full-height tree layout that a
			// selected subset may have shrunk.
			if(panelMaterialEdit.Visible == true)
			{
				int controlCount = panelMaterialEdit.Controls.Count;
				for(int i = 0; i < controlCount; i++)
				{
					panelMaterialEdit.Controls.RemoveAt(0);
				}

				panelMaterialEdit.Visible = false;
				mainTabControl.Size = new Size(400, 696);
				sceneGraphTree.Size = new Size(392, 672);
				resourceTreeView.Size = new Size(392, 672);
			}

			IsEdited = false;
		}

		/// <summary>
		/// Asks about unsaved edits, then lets the user pick a file. Files that do not contain
		/// ".xdx" are parsed by XDX20FileParser and replace the tree. ".xdx" files are loaded by
		/// TOOLFrame under a freshly seeded default scene. Afterwards the preview, the resource
		/// tree and the light selectors are refreshed.
		/// </summary>
		private void menuFileOpenScene_Click(object sender, System.EventArgs e)
		{
			if(IsEdited == true)
			{
				DialogResult result = MessageBox.Show("Current Scene will be lost!\nDo you want to save it?\n",
					"WARNING", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
				if(result == DialogResult.Yes) menuFileSaveAsScene_Click(this, e);

				if(result == DialogResult.Cancel) return;
			}

			// The open dialog is shared with other handlers, so each one sets its own filter
			// before showing it.
			open3DFileDialog.Filter = "XeDX files|*.xedx|XDX files|*.xdx";
			if(open3DFileDialog.ShowDialog() == DialogResult.OK)
			{
				string fileName = open3DFileDialog.FileName;
				if(fileName.Length != 0)
				{
					// Removes the material editor left over from the previous scene.
					if(panelMaterialEdit.Visible == true)
					{
						int controlCount = panelMaterialEdit.Controls.Count;
						for(int i = 0; i < controlCount; i++)
						{
							panelMaterialEdit.Controls.RemoveAt(0);
						}

						panelMaterialEdit.Visible = false;
						mainTabControl.Size = new Size(400, 696);
						sceneGraphTree.Size = new Size(392, 672);
						resourceTreeView.Size = new Size(392, 672);
					}

					menuHelpBar.Text = "Loading...";
					Cursor.Current = Cursors.WaitCursor;

					// The complete reset leaves the tree empty; each branch below must add a root
					// before AddToScene reads Nodes[0].
					ResetTool(true);
					// The test is made on the lower-cased name. For example, "Scene.XDX" takes the
					// .xdx branch, while "scene.xedx" does not contain ".xdx" and goes to the
					// parser.
					if(fileName.ToLower().IndexOf(".xdx") == -1)
					{
						XDX20FileParser newParser = new XDX20FileParser();
						// The parser fills a temporary holder node, and the holder's first child
						// becomes the scene root, so a successful load must produce at least one
						// top node.
						TreeNode rootNode = new TreeNode("Temp");
						bool bRet = newParser.Load(fileName, rootNode);
						if(bRet)
						{
							// Moves the loaded root into the tree. The temporary holder is not
							// used again.
							sceneGraphTree.Nodes.Add(rootNode.Nodes[0]);
							strDefaultFilename = fileName;
							int pos = Text.IndexOf("-");
							if(pos != -1)
							{
								Text = Text.Substring(0, pos - 1);
							}
							Text = Text + " - " + strDefaultFilename;

							menuHelpBar.Text = "Ready";
						}
						else
						{
							// seed the scene graph tree with a root note
							// and a default camera and default light
							TreeNode newNode = new TreeNode("Root");
							newNode.ImageIndex = 35;
							newNode.SelectedImageIndex = 35;
							// This seed gives the root a TOOLFrame Tag, which the other default
							// seeds do not.
							newNode.Tag = new TOOLFrame();
							newNode.Checked = true;
							sceneGraphTree.Nodes.Add(newNode);

							// default camera
							TreeNode defCameraNode = new TreeNode("Default");
							defCameraNode.ImageIndex = 36;
							defCameraNode.SelectedImageIndex = 36;
							defCameraNode.Checked = true;

							XmlCameraNode defCameraXmlNode = new XmlCameraNode("Default");
							defCameraXmlNode.SetCameraParameters((float)(Math.PI / 4.0f), 1.33333f, 0.1f, 10000.0f);

							GEMCamera defCameraRuntimeNode = new GEMCamera("Default");
							defCameraNode.Tag = defCameraRuntimeNode;

							// add default camera to scene graph and to cameras registry
							newNode.Nodes.Add(defCameraNode);
							currentCameraNode = defCameraNode;

							// default light
							TreeNode defLightNode = new TreeNode("Default");
							defLightNode.ImageIndex = 33;
							defLightNode.SelectedImageIndex = 33;
							defLightNode.Checked = true;

							XmlLightNode defLightXmlNode = new XmlLightNode("Default");
							Vector3 lightDir = new Vector3(-(float)(Math.PI / 4.0f), (float)(Math.PI / 4.0f), 0.0f);
							defLightXmlNode.SetDirectionalLight(lightDir, Color.White);

							GEMLight defLightRuntimeNode = new GEMLight("Default");
							defLightNode.Tag = defLightRuntimeNode;

							// add default light to scene graph and to lights registry
							newNode.Nodes.Add(defLightNode);

							DXWindow.lights.Add(defLightNode);
							DXWindow.cameras.Add(defCameraNode);
							menuHelpBar.Text = "Ready";

							// On a failed parse it returns after seeding, skipping AddToScene and
							// the resource, light and material refreshes below.
							return;
						}
					}
					else
					{
						// seed the scene graph tree with a root note
						// and a default camera and default light
						TreeNode newNode = new TreeNode("Root");
						newNode.ImageIndex = 35;
						newNode.SelectedImageIndex = 35;
						newNode.Checked = true;
						sceneGraphTree.Nodes.Add(newNode);

						// default camera
						TreeNode defCameraNode = new TreeNode("Default");
						defCameraNode.ImageIndex = 36;
						defCameraNode.SelectedImageIndex = 36;
						defCameraNode.Checked = true;

						XmlCameraNode defCameraXmlNode = new XmlCameraNode("Default");
						defCameraXmlNode.SetCameraParameters((float)(Math.PI / 4.0f), 1.33333f, 0.1f, 10000.0f);

						GEMCamera defCameraRuntimeNode = new GEMCamera("Default");
						defCameraNode.Tag = defCameraRuntimeNode;

						// add default camera to scene graph and to cameras registry
						newNode.Nodes.Add(defCameraNode);
						currentCameraNode = defCameraNode;

						// default light
						TreeNode defLightNode = new TreeNode("Default");
						defLightNode.ImageIndex = 33;
						defLightNode.SelectedImageIndex = 33;
						defLightNode.Checked = true;

						XmlLightNode defLightXmlNode = new XmlLightNode("Default");
						Vector3 lightDir = new Vector3(-(float)(Math.PI / 4.0f), (float)(Math.PI / 4.0f), 0.0f);
						defLightXmlNode.SetDirectionalLight(lightDir, Color.White);

						GEMLight defLightRuntimeNode = new GEMLight("Default");
						defLightNode.Tag = defLightRuntimeNode;

						// add default light to scene graph and to lights registry
						newNode.Nodes.Add(defLightNode);

						DXWindow.lights.Add(defLightNode);
						DXWindow.cameras.Add(defCameraNode);

						D3DWindow.ResetScene(sceneGraphTree);

						// TOOLFrame's constructor loads the file into this new node, and receives
						// newNode as an extra argument.
						TreeNode root = new TreeNode();
						// Only the constructor's effect on root is used; the TOOLFrame object
						// itself is not kept.
						new TOOLFrame(root, fileName, newNode);
						// A load that produced no children adds nothing to the tree.
						if(root.Nodes.Count != 0)
						{
							root.ImageIndex = 35;
							root.SelectedImageIndex = 35;
							root.Checked = true;

							sceneGraphTree.Nodes[0].Nodes.Add(root);
						}
					}

					// Both load branches end here, so the preview receives the whole root,
					// including the defaults.
					D3DWindow.AddToScene(sceneGraphTree.Nodes[0]);

					// Runs after loading because the parser and TOOLFrame fill the static lists
					// that these refreshes read.
					UpdateResourceView();
					UpdateLightMenu();
					UpdateCameraMenu();
					UpdateMaterialInstancesWithLight();

					Cursor.Current = Cursors.Default;
					menuHelpBar.Text = "Ready";
				}
			}
		}

		/// <summary>
		/// Overwrites the remembered file, or falls through to Save As when there is none yet. The
		/// edited flag is cleared before the write.
		/// </summary>
		private void menuFileSave_Click(object sender, System.EventArgs e)
		{
			// A scene that was never saved, or was reset, has no path yet, so Save As asks for
			// one.
			if(strDefaultFilename == null || strDefaultFilename == "")
			{
				menuFileSaveAsScene_Click(sender, e);
				return;
			}
			IsEdited = false;

			menuHelpBar.Text = "Saving...";
			Cursor.Current = Cursors.WaitCursor;

			// The current directory is set to the scene's folder, so relative paths used while
			// saving resolve there.
			string dir = Path.GetDirectoryName(strDefaultFilename);
			Directory.SetCurrentDirectory(dir);

			// Saves the tree from its first top-level node.
			XDX20FileParser newParser = new XDX20FileParser();
			newParser.Save(strDefaultFilename, sceneGraphTree.Nodes[0]);

			Cursor.Current = Cursors.Default;
			menuHelpBar.Text = "Ready";
		}

		/// <summary>
		/// Remembers the chosen file and shows it in the title after the first '-'. A cancelled
		/// dialog changes nothing.
		/// </summary>
		private void menuFileSaveAsScene_Click(object sender, System.EventArgs e)
		{
			if(save3DFileDialog.ShowDialog() == DialogResult.OK)
			{
				string fileName = save3DFileDialog.FileName;
				if(fileName.Length != 0)
				{
					IsEdited = false;
					menuHelpBar.Text = "Saving...";
					Cursor.Current = Cursors.WaitCursor;

					// CopySceneFiles runs with the target folder before the directory change and
					// the save.
					string dir = Path.GetDirectoryName(fileName);
					// Plain Save does not make this call; only Save As does.
					XDX20FileParser.CopySceneFiles(dir);
					Directory.SetCurrentDirectory(dir);

					XDX20FileParser newParser = new XDX20FileParser();
					newParser.Save(fileName, sceneGraphTree.Nodes[0]);

					strDefaultFilename = fileName;
					int pos = Text.IndexOf("-");
					if(pos != -1)
					{
						Text = Text.Substring(0, pos - 1);
					}
					Text = Text + " - " + strDefaultFilename;

					Cursor.Current = Cursors.Default;
					menuHelpBar.Text = "Ready";
				}
			}
		}

		/// <summary>
		/// Existing prompt logic. Save As runs on Yes even if its dialog is then cancelled, and
		/// only Cancel stops the exit.
		/// </summary>
		private void menuFileExit_Click(object sender, System.EventArgs e)
		{
			if(IsEdited == true)
			{
				DialogResult result = MessageBox.Show("Current Scene will be lost!\nDo you want to save it?\n",
					"WARNING", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
				if(result == DialogResult.Yes) menuFileSaveAsScene_Click(this, e);

				if(result == DialogResult.Cancel) return;
				// Application.Exit closes the form, and OnClosing is not to ask again.
				IsEdited = false;
			}

			// Closing the forms makes Created false, which ends Main's render loop, and Main then
			// deletes the temp files.
			Application.Exit();
		}

		/// <summary>
		/// Asks about unsaved changes when the window is closed by any means. Exit clears IsEdited
		/// first, so this prompt is not shown a second time.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if(IsEdited == true)
			{
				DialogResult result = MessageBox.Show("Current Scene will be lost!\nDo you want to save it?\n",
					"WARNING", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
				if(result == DialogResult.Yes) menuFileSaveAsScene_Click(this, e);
				// Cancel keeps the window open; Yes and No let it close.
				if(result == DialogResult.Cancel) e.Cancel = true;
			}
		}

		/// <summary>
		/// The using block disposes the modal About dialog after it closes.
		/// </summary>
		private void menuHelpAbout_Click(object sender, System.EventArgs e)
		{
			using(helpAboutDialog dialog = new helpAboutDialog())
			{
				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// Toggles the preview window. A closed form cannot be shown again, so reopening builds a
		/// new DXWindow from the current tree. Main rewrites the check from D3DWindow.Created on
		/// every pass, which keeps the two conditions here in step.
		/// </summary>
		private void menuViewPCPreview_Click(object sender, System.EventArgs e)
		{
			if(menuViewPCPreview.Checked == true && D3DWindow.Created == true)
			{
				D3DWindow.Close();
				menuViewPCPreview.Checked = false;
				return;
			}

			// Reopens the preview only when it is really closed, so a second window is never
			// created.
			if(menuViewPCPreview.Checked == false && D3DWindow.Created == false)
			{
				D3DWindow = new DXWindow(sceneGraphTree);
				D3DWindow.Show();
				menuViewPCPreview.Checked = true;
			}
		}

		/// <summary>
		/// The three preview settings act as radio items. This one selects vertex plus pixel
		/// shaders.
		/// </summary>
		private void menuViewPCPreviewSettingsDrawShaders_Click(object sender, System.EventArgs e)
		{
			menuViewPCPreviewSettingsDrawShaders.Checked = true;
			menuViewPCPreviewSettingsDrawVSOnly.Checked = false;
			menuViewPCPreviewSettingsDrawFixedFunction.Checked = false;
			DXWindow.currentRenderMode = DXWindow.RenderMode.PixelAndVertexShader;
		}

		/// <summary>
		/// Uses the fixed-function pipeline with the performance mode off. The next item differs
		/// only in setting ffpPerfMode to true.
		/// </summary>
		private void menuViewPCPreviewSettingsDrawVSOnly_Click(object sender, System.EventArgs e)
		{
			menuViewPCPreviewSettingsDrawShaders.Checked = false;
			menuViewPCPreviewSettingsDrawVSOnly.Checked = true;
			menuViewPCPreviewSettingsDrawFixedFunction.Checked = false;
			DXWindow.currentRenderMode = DXWindow.RenderMode.FixedFunctionPipeline;
			DXWindow.ffpPerfMode = false;
		}

		/// <summary>
		/// Same pipeline as the previous item, but with ffpPerfMode set to true.
		/// </summary>
		private void menuViewPCPreviewSettingsDrawFixedFunction_Click(object sender, System.EventArgs e)
		{
			menuViewPCPreviewSettingsDrawShaders.Checked = false;
			menuViewPCPreviewSettingsDrawVSOnly.Checked = false;
			menuViewPCPreviewSettingsDrawFixedFunction.Checked = true;
			DXWindow.currentRenderMode = DXWindow.RenderMode.FixedFunctionPipeline;
			DXWindow.ffpPerfMode = true;
		}

		/// <summary>
		/// Sets the preview fill mode, mirrors the choice on both the menu and the toolbar, and
		/// then sends a command string to the console.
		/// </summary>
		private void menuViewDrawStyleWireframe_Click(object sender, System.EventArgs e)
		{
			// Applies to every mesh drawn by the preview.
			DXWindow.debugFillMode = FillMode.WireFrame;
			menuViewDrawStyleWireframe.Checked = true;
			menuViewDrawStyleNormal.Checked = false;
			this.toolBar1.Buttons[(int)toolBarButtons.DrawWireframe].Pushed = true;
			this.toolBar1.Buttons[(int)toolBarButtons.DrawNormal].Pushed = false;
			// Each send opens its own connection and closes it afterwards.
			XboxConsole.Connect();
			XboxConsole.SendCommand("D W");
			XboxConsole.Disconnect();
		}

		private void menuViewDrawStyleNormal_Click(object sender, System.EventArgs e)
		{
			DXWindow.debugFillMode = FillMode.Solid;
			menuViewDrawStyleWireframe.Checked = false;
			menuViewDrawStyleNormal.Checked = true;
			this.toolBar1.Buttons[(int)toolBarButtons.DrawWireframe].Pushed = false;
			this.toolBar1.Buttons[(int)toolBarButtons.DrawNormal].Pushed = true;
			XboxConsole.Connect();
			XboxConsole.SendCommand("D W");
			XboxConsole.Disconnect();
		}

		/// <summary>
		/// XOR with true flips the flag. The menu check, the toolbar button and DebugDraw all take
		/// the new value, and Main's loop picks it up on the next pass.
		/// </summary>
		private void menuViewPerformanceStats_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			// The flip happens here, so the menu, the toolbar and DebugDraw copy one shared value.
			bShowPerformanceStats ^= flip;
			menuViewPerformanceStats.Checked = bShowPerformanceStats;
			this.toolBar1.Buttons[(int)toolBarButtons.ShowPerfStats].Pushed = bShowPerformanceStats;
			DebugDraw.drawPerfStats = bShowPerformanceStats;
			XboxConsole.Connect();
			XboxConsole.SendCommand("D S");
			XboxConsole.Disconnect();
		}

		/// <summary>
		/// Opens the background dialog once, then only shows and raises that same instance.
		/// SetBackground.DlgVisible is static, so it stays set across calls.
		/// </summary>
		private void menuViewSetBackground_Click(object sender, System.EventArgs e)
		{
			// Once the flag is set, the stored dialog is reused rather than a new one being built.
			if(!SetBackground.DlgVisible)
			{
				setBackground = new SetBackground();
				setBackground.Show();
				SetBackground.DlgVisible = true;
			}
			else
			{
				setBackground.Show();
				setBackground.BringToFront();
			}
		}

		/// <summary>
		/// Flips the menu check, and DebugDraw and the toolbar button copy it, so all three agree
		/// whichever control was clicked.
		/// </summary>
		private void menuViewDebugDrawBounds_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			menuViewDebugDrawBounds.Checked ^= flip;
			DebugDraw.drawBoundingSpheres = menuViewDebugDrawBounds.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.DrawBounds].Pushed = DebugDraw.drawBoundingSpheres;
			XboxConsole.Connect();
			XboxConsole.SendCommand("D OB");
			XboxConsole.Disconnect();
    }

		/// <summary>
		/// Normals, tangents and binormals have no toolbar button, so only the menu check and
		/// DebugDraw change.
		/// </summary>
		private void menuViewDebugDrawNormals_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			menuViewDebugDrawNormals.Checked ^= flip;
			DebugDraw.drawNormals = menuViewDebugDrawNormals.Checked;
			XboxConsole.Connect();
			XboxConsole.SendCommand("D RM");
			XboxConsole.Disconnect();
		}

		private void menuViewDebugDrawTangents_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			menuViewDebugDrawTangents.Checked ^= flip;
			DebugDraw.drawTangents = menuViewDebugDrawTangents.Checked;
			XboxConsole.Connect();
			XboxConsole.SendCommand("D RM");
			XboxConsole.Disconnect();
		}

		private void menuViewDebugDrawBinormals_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			menuViewDebugDrawBinormals.Checked ^= flip;
			DebugDraw.drawBinormals = menuViewDebugDrawBinormals.Checked;
			XboxConsole.Connect();
			XboxConsole.SendCommand("D RM");
			XboxConsole.Disconnect();
		}

		/// <summary>
		/// Puts the camera at the origin looking along +Z, with up pointing along -Y. The arguments
		/// are passed in the order look-at, eye, up.
		/// </summary>
		private void menuViewZoomDefault_Click(object sender, System.EventArgs e)
		{
			Vector3 vUp = new Vector3(0.0f, -1.0f, 0.0f);
			Vector3 vEye = new Vector3(0.0f, 0.0f, 0.0f);
			Vector3 vAt = new Vector3(0.0f, 0.0f, 1.0f);
			D3DWindow.SetCameraView(vAt, vEye, vUp);
		}

		/// <summary>
		/// Frames the selected node. For a subset it uses the bounding sphere of the nearest
		/// GEMMesh above it. For a mesh it uses the mesh's own sphere. In both cases the centre is
		/// transformed by the nearest frame's world matrix. For any other node it uses a sphere
		/// around all descendant mesh points, checked or not. The camera then backs off to 2.5
		/// times the radius, so a radius of 4 gives a distance of 10.
		/// </summary>
		private void menuViewZoomActiveObj_Click(object sender, System.EventArgs e)
		{
			if(sceneGraphTree.SelectedNode != null)
			{
				Vector3 vNew = new Vector3();
				float distance = 0.0f;
				// A subset has no sphere of its own, so the owning mesh supplies one.
				if(sceneGraphTree.SelectedNode.Tag.GetType() == typeof(IndexBufferSubset))
				{
					// Walks upward until it reaches a mesh.
					TreeNode meshNode = sceneGraphTree.SelectedNode.Parent;
					while(meshNode != null && meshNode.Tag.GetType() != typeof(GEMMesh))
					{
						meshNode = meshNode.Parent;
					}
					vNew = ((GEMMesh)meshNode.Tag).baseMesh.boundingSphere.center;
					distance = ((GEMMesh)meshNode.Tag).baseMesh.boundingSphere.radius;
					TreeNode parent = sceneGraphTree.SelectedNode;
					// The sphere centre is in mesh space, so it is moved into world space with the
					// nearest frame's transform.
					while(parent.Tag.GetType() != typeof(TOOLFrame))
					{
						parent = parent.Parent;
					}
					TOOLFrame frame = (TOOLFrame)parent.Tag;
					vNew.TransformCoordinate(frame.worldTransform);
				}
				else if(sceneGraphTree.SelectedNode.Tag.GetType() == typeof(GEMMesh))
				{
					vNew = ((GEMMesh)sceneGraphTree.SelectedNode.Tag).baseMesh.boundingSphere.center;
					distance = ((GEMMesh)sceneGraphTree.SelectedNode.Tag).baseMesh.boundingSphere.radius;
					TreeNode parent = sceneGraphTree.SelectedNode;
					while(parent.Tag.GetType() != typeof(TOOLFrame))
					{
						parent = parent.Parent;
					}
					TOOLFrame frame = (TOOLFrame)parent.Tag;
					vNew.TransformCoordinate(frame.worldTransform);
				}
				else
				{
					// Passing false includes unchecked meshes under the selected node.
					ArrayList points = new ArrayList();
					FindCombinedPoints(sceneGraphTree.SelectedNode, ref points, false);
					BoundingSphere sphere = BoundingSphere.ComputeBoundingSphere(points);
					vNew = sphere.center;
					distance = sphere.radius;
				}
				// The 2.5 factor leaves a margin around the sphere so the whole object stays in
				// view.
				D3DWindow.SetCameraView(vNew, distance * 2.5f);
			}
		}

		/// <summary>
		/// Frames only the checked meshes of the whole scene, with the same 2.5 times radius
		/// margin.
		/// </summary>
		private void menuViewZoomVisibleObj_Click(object sender, System.EventArgs e)
		{
			Vector3 vNew = new Vector3();
			float distance = 0.0f;
			ArrayList points = new ArrayList();
			// Passing true keeps only checked meshes, which are the ones shown in the preview.
			FindCombinedPoints(sceneGraphTree.Nodes[0], ref points, true);
			BoundingSphere sphere = BoundingSphere.ComputeBoundingSphere(points);
			vNew = sphere.center;
			distance = sphere.radius;
			D3DWindow.SetCameraView(vNew, distance * 2.5f);
		}

		/// <summary>
		/// Frames every mesh in the scene whether checked or not. The preset view handlers call
		/// this after changing the orientation.
		/// </summary>
		private void menuViewZoomAll_Click(object sender, System.EventArgs e)
		{
			Vector3 vNew = new Vector3();
			float distance = 0.0f;
			ArrayList points = new ArrayList();
			FindCombinedPoints(sceneGraphTree.Nodes[0], ref points, false);
			BoundingSphere sphere = BoundingSphere.ComputeBoundingSphere(points);
			vNew = sphere.center;
			distance = sphere.radius;
			D3DWindow.SetCameraView(vNew, distance * 2.5f);
		}

		/// <summary>
		/// Loads a file under the selected node, or under the root when nothing is selected. Files
		/// whose name contains ".xdx" go to the preview's AddToScene; all others go to the parser.
		/// The views and light selectors are then refreshed, and the scene is marked edited.
		/// </summary>
		private void menuActionNewChildFileFrame_Click(object sender, System.EventArgs e)
		{
			open3DFileDialog.Filter = "XeDX files|*.xedx|XDX Files|*.xdx";
			if(open3DFileDialog.ShowDialog() == DialogResult.OK)
			{
				string fileName = open3DFileDialog.FileName;
				if(fileName.Length != 0)
				{
					// Selecting the root here also fires AfterSelect, which rebuilds the info
					// panel for the root.
					if(sceneGraphTree.SelectedNode == null)
					{
						sceneGraphTree.SelectedNode = sceneGraphTree.Nodes[0];
					}

					menuHelpBar.Text = "Loading...";
					// This test is case-sensitive, so only a lowercase ".xdx" takes the AddToScene
					// branch.
					if(fileName.IndexOf(".xdx") == -1)
					{
						XDX20FileParser newParser = new XDX20FileParser();
						bool bRet = newParser.Load(fileName, sceneGraphTree.SelectedNode);
						// A failed parse returns without refreshing the views or marking the scene
						// edited.
						if(!bRet) return;
					}
					else
					{
						D3DWindow.AddToScene(fileName, sceneGraphTree.SelectedNode);
					}
					UpdateResourceView();
					UpdateLightMenu();
					UpdateCameraMenu();
					UpdateMaterialInstancesWithLight();

					menuHelpBar.Text = "Ready";
					IsEdited = true;
				}
			}
		}

		/// <summary>
		/// Copies the six mouse-mode toolbar states onto the menu checks.
		/// UpdateToolBarMouseModeButtons does the reverse. The lock and snap items are not part of
		/// this set.
		/// </summary>
		private void UpdateMenuMouseModeChecks()
		{
			menuMouseModeSelect.Checked = this.toolBar1.Buttons[(int)toolBarButtons.Select].Pushed;
			menuMouseModeSelectMove.Checked = this.toolBar1.Buttons[(int)toolBarButtons.SelectMove].Pushed;
			menuMouseModeSelectRotate.Checked = this.toolBar1.Buttons[(int)toolBarButtons.SelectRotate].Pushed;
			menuMouseModePanCamera.Checked = this.toolBar1.Buttons[(int)toolBarButtons.CameraPan].Pushed;
			menuMouseModeZoomCamera.Checked = this.toolBar1.Buttons[(int)toolBarButtons.CameraZoom].Pushed;
			menuMouseModeRotateCamera.Checked = this.toolBar1.Buttons[(int)toolBarButtons.CameraRotate].Pushed;
		}

		/// <summary>
		/// The six mouse-mode items behave as radio items. Each handler checks its own item, clears
		/// the other five, sets DXWindow.currentMouseMode, and then copies the result onto the
		/// toolbar.
		/// </summary>
		private void menuMouseModeSelect_Click(object sender, System.EventArgs e)
		{
			menuMouseModeSelect.Checked = true;
			menuMouseModeSelectMove.Checked = false;
			menuMouseModeSelectRotate.Checked = false;
			menuMouseModeZoomCamera.Checked = false;
			menuMouseModePanCamera.Checked = false;
			menuMouseModeRotateCamera.Checked = false;

			DXWindow.currentMouseMode = DXWindow.MouseMode.Select;
			UpdateToolBarMouseModeButtons();
		}

		private void menuMouseModeSelectMove_Click(object sender, System.EventArgs e)
		{
			menuMouseModeSelect.Checked = false;
			menuMouseModeSelectMove.Checked = true;
			menuMouseModeSelectRotate.Checked = false;
			menuMouseModeZoomCamera.Checked = false;
			menuMouseModePanCamera.Checked = false;
			menuMouseModeRotateCamera.Checked = false;

			DXWindow.currentMouseMode = DXWindow.MouseMode.SelectAndMove;
			UpdateToolBarMouseModeButtons();
		}

		private void menuMouseModeSelectRotate_Click(object sender, System.EventArgs e)
		{
			menuMouseModeSelect.Checked = false;
			menuMouseModeSelectMove.Checked = false;
			menuMouseModeSelectRotate.Checked = true;
			menuMouseModeZoomCamera.Checked = false;
			menuMouseModePanCamera.Checked = false;
			menuMouseModeRotateCamera.Checked = false;

			DXWindow.currentMouseMode = DXWindow.MouseMode.SelectAndRotate;
			UpdateToolBarMouseModeButtons();
		}

		private void menuMouseModeZoomCamera_Click(object sender, System.EventArgs e)
		{
			menuMouseModeSelect.Checked = false;
			menuMouseModeSelectMove.Checked = false;
			menuMouseModeSelectRotate.Checked = false;
			menuMouseModeZoomCamera.Checked = true;
			menuMouseModePanCamera.Checked = false;
			menuMouseModeRotateCamera.Checked = false;

			DXWindow.currentMouseMode = DXWindow.MouseMode.ZoomCamera;
			UpdateToolBarMouseModeButtons();
		}

		private void menuMouseModePanCamera_Click(object sender, System.EventArgs e)
		{
			menuMouseModeSelect.Checked = false;
			menuMouseModeSelectMove.Checked = false;
			menuMouseModeSelectRotate.Checked = false;
			menuMouseModeZoomCamera.Checked = false;
			menuMouseModePanCamera.Checked = true;
			menuMouseModeRotateCamera.Checked = false;

			DXWindow.currentMouseMode = DXWindow.MouseMode.PanCamera;
			UpdateToolBarMouseModeButtons();
		}

		private void menuMouseModeRotateCamera_Click(object sender, System.EventArgs e)
		{
			menuMouseModeSelect.Checked = false;
			menuMouseModeSelectMove.Checked = false;
			menuMouseModeSelectRotate.Checked = false;
			menuMouseModeZoomCamera.Checked = false;
			menuMouseModePanCamera.Checked = false;
			menuMouseModeRotateCamera.Checked = true;

			DXWindow.currentMouseMode = DXWindow.MouseMode.RotateCamera;
			UpdateToolBarMouseModeButtons();
		}

		/// <summary>
		/// Flips the snap check with XOR, copies it to DXWindow and to the toolbar button, and then
		/// shows a message box.
		/// </summary>
		private void menuMouseModeSnapGrid_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			menuMouseModeSnapGrid.Checked ^= flip;
			DXWindow.snapToGrid = menuMouseModeSnapGrid.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.SnapGrid].Pushed = DXWindow.snapToGrid;
			mainView.ShowNotImplemented("Snap to grid functionality coming SOON!");
		}

		/// <summary>
		/// Each axis lock toggles on its own. The menu check is the source, and DXWindow and the
		/// toolbar button copy it.
		/// </summary>
		private void menuMouseModeLockX_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			menuMouseModeLockX.Checked ^= flip;
			DXWindow.lockX = menuMouseModeLockX.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.LockX].Pushed = DXWindow.lockX;
		}

		private void menuMouseModeLockY_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			menuMouseModeLockY.Checked ^= flip;
			DXWindow.lockY = menuMouseModeLockY.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.LockY].Pushed = DXWindow.lockY;
		}

		private void menuMouseModeLockZ_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			menuMouseModeLockZ.Checked ^= flip;
			DXWindow.lockZ = menuMouseModeLockZ.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.LockZ].Pushed = DXWindow.lockZ;
		}

		/// <summary>
		/// Sets every descendant of node to the given check state. Both AfterCheck handlers call
		/// it, so checking or unchecking any node carries down its whole subtree.
		/// </summary>
		private void SetCheck(TreeNode node, bool check)
		{
			foreach(TreeNode child in node.Nodes)
			{
				child.Checked = check;
				if(child.Nodes.Count != 0)
				{
					SetCheck(child, check);
				}
			}
		}

		/// <summary>
		/// e.Node.Checked already holds the new state when this event fires.
		/// </summary>
		private void sceneGraphTree_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			SetCheck(e.Node, e.Node.Checked);
		}

		/// <summary>
		/// A right click selects the node under the cursor, so the context menu's Popup and its
		/// handlers act on that node. Clicking empty space selects null, and the menu then disables
		/// every item.
		/// </summary>
		private void sceneGraphTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				// GetNodeAt returns null over empty space, which clears the selection.
				sceneGraphTree.SelectedNode = sceneGraphTree.GetNodeAt(e.X, e.Y);
			}
		}

		/// <summary>
		/// Validates a finished rename and applies it. A duplicate or blank name reopens the
		/// editor. An accepted name is cut to 128 characters, copied into the id of the runtime
		/// object in the Tag, and the info panel is rebuilt. Any finished edit marks the scene
		/// edited.
		/// </summary>
		private void sceneGraphTree_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			IsEdited = true;
			// Climbs to the top-level node so the duplicate search covers the whole tree.
			TreeNode root = e.Node.Parent;
			if(root == null)
				root = e.Node;
			while(root.Parent != null)
			{
				root = root.Parent;
			}
			// Label is null when the user cancels the edit or leaves the text unchanged; nothing
			// more happens then.
			if(e.Label != null)
			{
				if(e.Label.Length > 0)
				{
					// The new name is put on the node for a moment so the duplicate check compares
					// it; the old text is kept for restoring.
					string temp = e.Node.Text;
					e.Node.Text = e.Label;
					// This is the two-argument overload, in which the node counts itself once.
					if(mainView.CheckForDuplicateName(e.Node, root))
					{
						System.Windows.Forms.MessageBox.Show("Node name '" + e.Node.Text + "' is already in scene tree.");
						e.CancelEdit = true;
						e.Node.Text = temp;
						e.Node.BeginEdit();
						return;
					}
					// Text longer than 128 characters is cut to its first 128 before it is copied
					// into the runtime id below.
					if(e.Node.Text.Length > 128)
						e.Node.Text = e.Node.Text.Substring(0, 128);
					e.Node.EndEdit(false);

					// Frames take their name from the node text, so only the other tag types need
					// their stored id updated.
					if(e.Node.Tag != null)
					{
						// Exact type tests are used, so a subclass of these types would not get
						// its id updated.
						if(e.Node.Tag.GetType() != typeof(TOOLFrame))
						{
							if(e.Node.Tag.GetType() == typeof(TOOLModel))
							{
								TOOLModel model = (TOOLModel)e.Node.Tag;
								model.modelId = e.Node.Text;
							}
							else if(e.Node.Tag.GetType() == typeof(GEMMesh))
							{
								GEMMesh mesh = (GEMMesh)e.Node.Tag;
								mesh.meshId = e.Node.Text;
							}
							else if(e.Node.Tag.GetType() == typeof(IndexBufferSubset))
							{
								IndexBufferSubset subset = (IndexBufferSubset)e.Node.Tag;
								subset.id = e.Node.Text;
							}
							else if(e.Node.Tag.GetType() == typeof(GEMCamera))
							{
								GEMCamera cam = (GEMCamera)e.Node.Tag;
								cam.baseCamera.cameraId = e.Node.Text;
							}
							else if(e.Node.Tag.GetType() == typeof(GEMLight))
							{
								GEMLight light = (GEMLight)e.Node.Tag;
								light.baseLight.lightId = e.Node.Text;
							}

						}

						// Rebuilds the info panel so it shows the new name.
						TreeViewEventArgs arg = new TreeViewEventArgs(e.Node, TreeViewAction.ByMouse);
						sceneGraphTree_AfterSelect(this, arg);
					}
				}
				else
				{
					// A blank name is refused and the editor reopens on the old text.
					e.CancelEdit = true;
					System.Windows.Forms.MessageBox.Show("Node name cannot be blank.");
					e.Node.BeginEdit();
				}
			}
		}

		private void menuSceneGraphContextSelect_Click(object sender, System.EventArgs e)
		{
		}

		private void menuSceneGraphContextFind_Click(object sender, System.EventArgs e)
		{
			menuEditSearch_Click(this, e);
		}

		/// <summary>
		/// Deletes the selected node. Root can never be deleted. A light is also removed from the
		/// preview's light list and from XmlLightNode.LightList. The node's resources are then
		/// cleaned up, the node is removed, the resource tree is rebuilt from empty, and the light
		/// counts are recomputed.
		/// </summary>
		private void menuSceneGraphContextDelete_Click(object sender, System.EventArgs e)
		{
			// Comparing with Nodes[0] keeps the root in place.
			if(sceneGraphTree.SelectedNode != sceneGraphTree.Nodes[0])
			{
				// Lights also live in two shared lists, which must be updated together with the
				// tree.
				if(sceneGraphTree.SelectedNode.Tag.GetType() == typeof(GEMLight))
				{
					int count = 0;
					// Finds the first registered light whose text equals the selected node's text.
					// Removing inside the loop is safe because the loop breaks right after the
					// removal.
					foreach(TreeNode lightNode in DXWindow.lights)
					{
						if(lightNode.Text == sceneGraphTree.SelectedNode.Text)
						{
							DXWindow.lights.RemoveAt(count);
							XmlLightNode.LightList.Remove(lightNode.Text);
							break;
						}
						count++;
					}

					count = 0;
					// Switches off every device light slot after the removal.
					for(; count < DXWindow.d3dDevice.Lights.Count; count++)
					{
						DXWindow.d3dDevice.Lights[count].Enabled = false;
					}
				}
				// Cleanup runs before Remove, while the node still has its parent, which mesh
				// cleanup reads.
				CleanupResources(sceneGraphTree.SelectedNode);
				sceneGraphTree.SelectedNode.Remove();
				sceneGraphTree.SelectedNode = null;

				// Rebuilding from empty, rather than only adding, lets the resource tree follow
				// the static lists after cleanup.
				ResetResourceView();
				UpdateResourceView();
				UpdateLightMenu();
				UpdateCameraMenu();
				UpdateMaterialInstancesWithLight();
				IsEdited = true;
			}
		}

		/// <summary>
		/// Opening the editor works because the tree has LabelEdit enabled. AfterLabelEdit then
		/// validates the new name.
		/// </summary>
		private void menuSceneGraphContextRename_Click(object sender, System.EventArgs e)
		{
			if(!sceneGraphTree.SelectedNode.IsEditing)
				sceneGraphTree.SelectedNode.BeginEdit();
		}

		/// <summary>
		/// Context-menu items forward to the main-menu handlers, so both paths share one
		/// implementation.
		/// </summary>
		private void menuSceneGraphContextCut_Click(object sender, System.EventArgs e)
		{
			menuEditCut_Click(this, e);
		}

		private void menuSceneGraphContextCopy_Click(object sender, System.EventArgs e)
		{
			menuEditCopy_Click(this, e);
		}

		private void menuSceneGraphContextPaste_Click(object sender, System.EventArgs e)
		{
			menuEditPaste_Click(this, e);
		}

		private void menuSceneGraphContextSaveAs_Click(object sender, System.EventArgs e)
		{
			menuFileSaveSelectionAs_Click(this, e);
		}

		private void menuSceneGraphContextNewFrame_Click(object sender, System.EventArgs e)
		{
			menuActionNewChildFrame_Click(this, e);
		}

		private void menuSceneGraphContextNewCamera_Click(object sender, System.EventArgs e)
		{
			menuActionNewChildCamera_Click(this, e);
		}

		private void menuSceneGraphContextNewLight_Click(object sender, System.EventArgs e)
		{
			menuActionNewChildLight_Click(this, e);
		}

		private void menuSceneGraphContextFrameFile_Click(object sender, System.EventArgs e)
		{
			menuActionNewChildFileFrame_Click(this, e);
		}

		private void menuSceneGraphContextCameraFile_Click(object sender, System.EventArgs e)
		{
			menuActionNewChildFileCamera_Click(this, e);
		}

		private void menuSceneGraphContextLightFile_Click(object sender, System.EventArgs e)
		{
			menuActionNewChildFileLight_Click(this, e);
		}

		private void menuSceneGraphContextModelFile_Click(object sender, System.EventArgs e)
		{
			menuActionNewChildFileModel_Click(this, e);
		}

		private void menuSceneGraphContextReplaceFile_Click(object sender, System.EventArgs e)
		{
			menuActionReplaceFromFile_Click(this, e);
		}

		private void menuSceneGraphContextOptimizeMesh_Click(object sender, System.EventArgs e)
		{
			menuActionOptimizeMesh_Click(this, e);
		}

		private void menuSceneGraphContextCheckManifold_Click(object sender, System.EventArgs e)
		{
			menuActionCheckManifold_Click(this, e);
		}

		/// <summary>
		/// Enables the context items that suit the selected node's Tag type: frames, models,
		/// cameras, lights, meshes, or subsets. With nothing selected, every item is disabled. Each
		/// type gets its own if-block, and only one can match a given node. Paste also depends on
		/// the formats currently on the clipboard.
		/// </summary>
		private void sceneGraphFrameContextMenu_Popup(object sender, System.EventArgs e)
		{
			if(sceneGraphTree.SelectedNode != null)
			{
				menuSceneGraphContextRename.Enabled = true;
				menuSceneGraphContextSelect.Enabled = true;
				// Frames allow every structural action. The root frame is the only node whose
				// Delete is disabled.
				if(sceneGraphTree.SelectedNode.Tag.GetType() == typeof(TOOLFrame))
				{
					// Matches the guard in the delete handler, which also keeps the root.
					if(sceneGraphTree.SelectedNode == sceneGraphTree.Nodes[0])
						menuSceneGraphContextDelete.Enabled = false;
					else
						menuSceneGraphContextDelete.Enabled = true;
					menuSceneGraphContextCut.Enabled = true;
					menuSceneGraphContextCopy.Enabled = true;
					menuSceneGraphContextPaste.Enabled = true;
					menuSceneGraphContextReplaceFile.Enabled = true;
					menuSceneGraphContextFind.Enabled = true;
					menuSceneGraphContextSaveAs.Enabled = true;
					menuSceneGraphContextNewChild.Enabled = true;
					menuSceneGraphContextChildFile.Enabled = true;
					// A frame can paste only when the clipboard holds one of the four formats
					// named below.
					IDataObject clibBoardData = Clipboard.GetDataObject();
					if(clibBoardData == null)
					{
						menuSceneGraphContextPaste.Enabled = false;
					}
					else
					{
						// GetFormats(true) also lists formats the data can be converted to. The
						// loop stops at the first match.
						string[] dataFormats = clibBoardData.GetFormats(true);
						for(int i = 0; i < dataFormats.Length; i++)
						{
							if(dataFormats[i] == "TOOLFrame" ||
								dataFormats[i] == "TOOLModel" ||
								dataFormats[i] == "GEMCamera" ||
								dataFormats[i] == "GEMLight")
							{
								menuSceneGraphContextPaste.Enabled = true;
								break;
							}
							else
							{
								menuSceneGraphContextPaste.Enabled = false;
							}
						}
					}

					menuSceneGraphContextViewFromNode.Enabled = false;
					menuSceneGraphContextOptimizeMesh.Enabled = true;
					menuSceneGraphContextCheckManifold.Enabled = true;
				}
				// A model accepts only a mesh from the clipboard, and cannot take new children or
				// be saved on its own.
				if(sceneGraphTree.SelectedNode.Tag.GetType() == typeof(TOOLModel))
				{
					menuSceneGraphContextDelete.Enabled = true;
					menuSceneGraphContextCut.Enabled = true;
					menuSceneGraphContextCopy.Enabled = true;
					menuSceneGraphContextPaste.Enabled = true;
					menuSceneGraphContextReplaceFile.Enabled = true;
					menuSceneGraphContextFind.Enabled = false;
					IDataObject clibBoardData = Clipboard.GetDataObject();
					if(clibBoardData == null)
					{
						menuSceneGraphContextPaste.Enabled = false;
					}
					else
					{
						string[] dataFormats = clibBoardData.GetFormats(true);
						foreach(string dataFormat in dataFormats)
						{
							// Only the "GEMMesh" format is tested for a model.
							if(dataFormat == "GEMMesh")
							{
								menuSceneGraphContextPaste.Enabled = true;
							}
							else
							{
								menuSceneGraphContextPaste.Enabled = false;
							}
						}
					}
					menuSceneGraphContextSaveAs.Enabled = false;
					menuSceneGraphContextNewChild.Enabled = false;
					menuSceneGraphContextChildFile.Enabled = false;
					menuSceneGraphContextViewFromNode.Enabled = false;
					menuSceneGraphContextOptimizeMesh.Enabled = true;
					menuSceneGraphContextCheckManifold.Enabled = true;
				}
				// Cameras allow delete, cut, copy and View From Node, but no paste or new
				// children.
				if(sceneGraphTree.SelectedNode.Tag.GetType() == typeof(GEMCamera))
				{
					menuSceneGraphContextDelete.Enabled = true;
					menuSceneGraphContextCut.Enabled = true;
					menuSceneGraphContextCopy.Enabled = true;
					menuSceneGraphContextPaste.Enabled = true;
					menuSceneGraphContextReplaceFile.Enabled = true;
					menuSceneGraphContextFind.Enabled = false;
					menuSceneGraphContextPaste.Enabled = false;
					menuSceneGraphContextSaveAs.Enabled = false;
					menuSceneGraphContextNewChild.Enabled = false;
					menuSceneGraphContextChildFile.Enabled = false;
					menuSceneGraphContextViewFromNode.Enabled = true;
					menuSceneGraphContextOptimizeMesh.Enabled = false;
					menuSceneGraphContextCheckManifold.Enabled = false;
				}
				if(sceneGraphTree.SelectedNode.Tag.GetType() == typeof(GEMLight))
				{
					menuSceneGraphContextDelete.Enabled = true;
					menuSceneGraphContextCut.Enabled = true;
					menuSceneGraphContextCopy.Enabled = true;
					menuSceneGraphContextPaste.Enabled = true;
					menuSceneGraphContextReplaceFile.Enabled = true;
					menuSceneGraphContextFind.Enabled = false;
					menuSceneGraphContextPaste.Enabled = false;
					menuSceneGraphContextSaveAs.Enabled = false;
					menuSceneGraphContextNewChild.Enabled = false;
					menuSceneGraphContextChildFile.Enabled = false;
					GEMLight node = (GEMLight)sceneGraphTree.SelectedNode.Tag;
					// View From Node is enabled only for the light types listed here; point and
					// ambient lights leave it off.
					if(node.baseLight.type == XmlLightType.Directional ||
						node.baseLight.type == XmlLightType.Projected ||
						node.baseLight.type == XmlLightType.Spotlight)
						menuSceneGraphContextViewFromNode.Enabled = true;
					else
						menuSceneGraphContextViewFromNode.Enabled = false;
					menuSceneGraphContextOptimizeMesh.Enabled = false;
					menuSceneGraphContextCheckManifold.Enabled = false;
				}
				if(sceneGraphTree.SelectedNode.Tag.GetType() == typeof(GEMMesh))
				{
					menuSceneGraphContextDelete.Enabled = true;
					menuSceneGraphContextCut.Enabled = true;
					menuSceneGraphContextCopy.Enabled = true;
					menuSceneGraphContextPaste.Enabled = true;
					menuSceneGraphContextReplaceFile.Enabled = true;
					menuSceneGraphContextFind.Enabled = false;
					menuSceneGraphContextPaste.Enabled = false;
					menuSceneGraphContextSaveAs.Enabled = false;
					menuSceneGraphContextNewChild.Enabled = false;
					menuSceneGraphContextChildFile.Enabled = false;
					menuSceneGraphContextViewFromNode.Enabled = false;
					menuSceneGraphContextOptimizeMesh.Enabled = true;
					menuSceneGraphContextCheckManifold.Enabled = true;
				}
				// A subset allows nothing except Select; even Rename is disabled.
				if(sceneGraphTree.SelectedNode.Tag.GetType() == typeof(IndexBufferSubset))
				{
					menuSceneGraphContextRename.Enabled = false;
					menuSceneGraphContextFind.Enabled = false;
					menuSceneGraphContextPaste.Enabled = false;
					menuSceneGraphContextSaveAs.Enabled = false;
					menuSceneGraphContextNewChild.Enabled = false;
					menuSceneGraphContextChildFile.Enabled = false;
					menuSceneGraphContextViewFromNode.Enabled = false;
					menuSceneGraphContextOptimizeMesh.Enabled = false;
					menuSceneGraphContextCheckManifold.Enabled = false;
					menuSceneGraphContextDelete.Enabled = false;
					menuSceneGraphContextCut.Enabled = false;
					menuSceneGraphContextCopy.Enabled = false;
					menuSceneGraphContextPaste.Enabled = false;
					menuSceneGraphContextReplaceFile.Enabled = false;
				}
			}
			else
			{
				// With no selection, every item is disabled, including Select and Rename.
				menuSceneGraphContextFind.Enabled = false;
				menuSceneGraphContextPaste.Enabled = false;
				menuSceneGraphContextSaveAs.Enabled = false;
				menuSceneGraphContextNewChild.Enabled = false;
				menuSceneGraphContextChildFile.Enabled = false;
				menuSceneGraphContextViewFromNode.Enabled = false;
				menuSceneGraphContextOptimizeMesh.Enabled = false;
				menuSceneGraphContextCheckManifold.Enabled = false;
				menuSceneGraphContextDelete.Enabled = false;
				menuSceneGraphContextCut.Enabled = false;
				menuSceneGraphContextCopy.Enabled = false;
				menuSceneGraphContextPaste.Enabled = false;
				menuSceneGraphContextReplaceFile.Enabled = false;
				menuSceneGraphContextRename.Enabled = false;
				menuSceneGraphContextSelect.Enabled = false;
			}
		}

		private void menuSceneGraphContextViewFromNode_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Switching view nodes coming SOON!");
		}

		/// <summary>
		/// Carries a branch check change down to its entries, as the scene tree does.
		/// </summary>
		private void resourceTreeView_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			SetCheck(e.Node, e.Node.Checked);
		}

		/// <summary>
		/// Returns a bitmap preview of an image file, or null. A null or empty name returns null
		/// silently. A missing file reports an error. Otherwise the file is loaded as a Direct3D
		/// texture on the shared device, saved as a BMP stream, and read into a GDI+ Image. Any
		/// failure along that chain is reported as an unsupported format.
		/// </summary>
		public static System.Drawing.Image CheckImageFileValid(string fileName)
		{
			// Null and empty names return null without a message.
			if(fileName != null && fileName != "")
			{
				if(File.Exists(fileName))
				{
					try
					{
						// Loading through the texture loader means any format it reads is
						// accepted, not only the formats GDI+ reads.
						Texture temp = TextureLoader.FromFile(DXWindow.d3dDevice, fileName);
						GraphicsStream dstStream = TextureLoader.SaveToStream(ImageFileFormat.Bmp, temp);
						System.Drawing.Image img = System.Drawing.Image.FromStream(dstStream);
						return img;
					}
					catch
					{
						ErrorMessage("File '" + fileName + "' is not a valid image format.\n" +
							"Scene Editor supports image files of type bmp, " +
							"dds, tga, jpg, png and ppm.", "Error");
						return null;
					}
				}
				else
				{
					ErrorMessage("Cannot Find File '" + fileName + "'",
						"Error");
					return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Same steps as CheckImageFileValid, but the file is loaded with FromCubeFile, and a
		/// failure is reported as a bad cube map.
		/// </summary>
		public static System.Drawing.Image CheckCubeFileValid(string fileName)
		{
			if(fileName != null && fileName != "")
			{
				if(File.Exists(fileName))
				{
					try
					{
						// The device from DXWindow must exist before this is called.
						BaseTexture temp = TextureLoader.FromCubeFile(DXWindow.d3dDevice, fileName);
						GraphicsStream dstStream = TextureLoader.SaveToStream(ImageFileFormat.Bmp, temp);
						System.Drawing.Image img = System.Drawing.Image.FromStream(dstStream);
						return img;
					}
					catch
					{
						ErrorMessage("File '" + fileName + "' is not a valid Cube Map format.\n" +
							"Scene Editor supports cube files of type dds only!", "Error");
						return null;
					}
				}
				else
				{
					ErrorMessage("Cannot Find File '" + fileName + "'",
						"Error");
					return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Rebuilds the info panel for the selected scene node and sets which Action &gt; New Child
		/// entries are enabled. Frames allow frames, models, lights and cameras. Models allow
		/// meshes. Meshes allow materials. Subsets, cameras and lights allow nothing. A subset also
		/// opens the material editor under a shortened tree.
		/// </summary>
		private void sceneGraphTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Removing at index 0, count times, empties the collection. The count is read first
			// because it shrinks with each removal.
			int controlCount = panelSceneInfo.Controls.Count;
			for(int i = 0; i < controlCount; i++)
			{
				panelSceneInfo.Controls.RemoveAt(0);
			}
			// ResetTool passes a null node just to empty the panel.
			if(e.Node == null)
			{
				return;
			}
			// Any earlier material editor is removed first, so only a subset selection leaves the
			// panel visible.
			if(panelMaterialEdit.Visible == true)
			{
				int pmControlCount = panelMaterialEdit.Controls.Count;
				for(int i = 0; i < pmControlCount; i++)
				{
					panelMaterialEdit.Controls.RemoveAt(0);
				}

				panelMaterialEdit.Visible = false;
				mainTabControl.Size = new Size(400, 696);
				sceneGraphTree.Size = new Size(392, 672);
				resourceTreeView.Size = new Size(392, 672);
			}

			// Exact type tests are used, so a Tag whose type matches none of these branches leaves
			// the panel empty.
			if(e.Node.Tag.GetType() == typeof(TOOLFrame))
			{
				TOOLFrame newFrame = (TOOLFrame)e.Node.Tag;

				FrameInfoPanel panel = new FrameInfoPanel(e.Node);

				panelSceneInfo.Controls.Add(panel.frameGlobalTransform);
				panelSceneInfo.Controls.Add(panel.frameLocalTransform);
				panelSceneInfo.Controls.Add(panel.frameName);
				panelSceneInfo.Controls.Add(panel.nameLabel);

				// The same enable choices apply to the New Child and New Child From File submenus.
				menuActionNewChildFrame.Enabled = true;
				menuActionNewChildModel.Enabled = true;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = true;
				menuActionNewChildCamera.Enabled = true;

				menuActionNewChildFileFrame.Enabled = true;
				menuActionNewChildFileModel.Enabled = true;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = true;
				menuActionNewChildFileCamera.Enabled = true;
			}
			else if(e.Node.Tag.GetType() == typeof(TOOLModel))
			{
				TOOLModel newModel = (TOOLModel)e.Node.Tag;

				// The model panel is followed by a LightGroup box, placed beneath it by the same
				// offset rule used for lights.
				ModelInfoPanel panel = new ModelInfoPanel(e.Node);

				panelSceneInfo.Controls.Add(panel.modelBox);

				LightGroup lGroup = new LightGroup();

				// The group box's Y is moved down by the panel's height. For example, a designed Y
				// of 8 under a 200-pixel panel gives 208.
				Point locationPoint = lGroup.lightGroupBox.Location;
				locationPoint.Y += panel.modelBox.Size.Height;
				lGroup.lightGroupBox.Location = locationPoint;

				panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = true;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = true;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;
			}
			else if(e.Node.Tag.GetType() == typeof(GEMMesh))
			{
				GEMMesh newMesh = (GEMMesh)e.Node.Tag;

				MeshInfoPanel panel = new MeshInfoPanel(e.Node);

				panelSceneInfo.Controls.Add(panel.meshBox);

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = true;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = true;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;
			}
			else if(e.Node.Tag.GetType() == typeof(IndexBufferSubset))
			{
				// Shrinks the tree to half height so the material editor panel below can show.
				mainTabControl.Size = new Size(400, 352);
				sceneGraphTree.Size = new Size(392, 344);
				resourceTreeView.Size = new Size(392, 344);

				IndexBufferSubset newSubset = (IndexBufferSubset)e.Node.Tag;

				SubsetInfoPanel panel = new SubsetInfoPanel(newSubset);

				panelSceneInfo.Controls.Add(panel.subsetBox);
				panelSceneInfo.Controls.Add(panel.materialBox);

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;

				// The material is looked up in InstanceMaterialList by the subset's materialId, so
				// every subset's id must be a key in that list.
				panelMaterialEdit.Visible = true;
				XmlMaterialNode gMaterial = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList[newSubset.materialId];
				MaterialEdit mEdit = new MaterialEdit(gMaterial);

				panelMaterialEdit.Controls.Add(mEdit.materialBox);
			}
			else if(e.Node.Tag.GetType() == typeof(GEMCamera))
			{
				GEMCamera newCamera = (GEMCamera)e.Node.Tag;

				CameraInfoForm cameraForm = new CameraInfoForm(e.Node);

				panelSceneInfo.Controls.Add(cameraForm.cameraBox);

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;
			}
			else if(e.Node.Tag.GetType() == typeof(GEMLight))
			{
				GEMLight newLight = (GEMLight)e.Node.Tag;
				XmlLightNode xmlLight = newLight.baseLight;

				// One panel class exists per light type. Each is followed by a LightGroup box and
				// subscribed, so a type change rebuilds it through ApplyLightType.
				if(xmlLight.type == XmlLightType.Directional)
				{
					DirectionalLight panel = new DirectionalLight(e.Node);

					panelSceneInfo.Controls.Add(panel.directionalBox);

					LightGroup lGroup = new LightGroup();

					Point locationPoint = lGroup.lightGroupBox.Location;
					locationPoint.Y += panel.directionalBox.Size.Height;
					lGroup.lightGroupBox.Location = locationPoint;

					panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

					// Without this subscription, changing the light type in the panel would not
					// rebuild the right-hand side.
					Subscribe(panel);
				}
				else if(xmlLight.type == XmlLightType.Point)
				{
					PointLight panel = new PointLight(e.Node);

					panelSceneInfo.Controls.Add(panel.pointBox);

					LightGroup lGroup = new LightGroup();

					Point locationPoint = lGroup.lightGroupBox.Location;
					locationPoint.Y += panel.pointBox.Size.Height;
					lGroup.lightGroupBox.Location = locationPoint;

					panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

					Subscribe(panel);
				}
				else if(xmlLight.type == XmlLightType.Spotlight)
				{
					SpotLight panel = new SpotLight(e.Node);

					panelSceneInfo.Controls.Add(panel.spotLightBox);

					LightGroup lGroup = new LightGroup();

					Point locationPoint = lGroup.lightGroupBox.Location;
					locationPoint.Y += panel.spotLightBox.Size.Height;
					lGroup.lightGroupBox.Location = locationPoint;

					panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

					Subscribe(panel);
				}
				else if(xmlLight.type == XmlLightType.Ambient)
				{
					AmbientLight panel = new AmbientLight(e.Node);

					panelSceneInfo.Controls.Add(panel.ambientLightBox);

					LightGroup lGroup = new LightGroup();

					Point locationPoint = lGroup.lightGroupBox.Location;
					locationPoint.Y += panel.ambientLightBox.Size.Height;
					lGroup.lightGroupBox.Location = locationPoint;

					panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

					Subscribe(panel);
				}
				else if(xmlLight.type == XmlLightType.Projected)
				{
					ProjectedLight panel = new ProjectedLight(e.Node);

					panelSceneInfo.Controls.Add(panel.projectedBox);

					LightGroup lGroup = new LightGroup();

					Point locationPoint = lGroup.lightGroupBox.Location;
					locationPoint.Y += panel.projectedBox.Size.Height;
					lGroup.lightGroupBox.Location = locationPoint;

					panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

					Subscribe(panel);
				}

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;
			}
		}

		/// <summary>
		/// Raised by a light panel after the user changes a light's type. It marks the scene
		/// edited, rebuilds the panel for the new type from the event's light data and tree node,
		/// subscribes the new panel, and recounts lights. For example, turning a directional light
		/// into a spotlight lowers num_dir_lights by one and raises num_spot_lights by one.
		/// </summary>
		public void  ApplyLightType(object lightDialog, LightInfoEventArgs lightEvent)
		{
			// A type change counts as an edit.
			IsEdited = true;
			int controlCount = panelSceneInfo.Controls.Count;
			for(int i = 0; i < controlCount; i++)
			{
				panelSceneInfo.Controls.RemoveAt(0);
			}

			// LightNode supplies the light's new type, and LNode is the tree node that the new
			// panel edits.
			if(lightEvent.LightNode.type == XmlLightType.Directional)
			{
				DirectionalLight panel = new DirectionalLight(lightEvent.LNode);

				panelSceneInfo.Controls.Add(panel.directionalBox);

				LightGroup lGroup = new LightGroup();

				Point locationPoint = lGroup.lightGroupBox.Location;
				locationPoint.Y += panel.directionalBox.Size.Height;
				lGroup.lightGroupBox.Location = locationPoint;

				panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

				Subscribe(panel);
			}
			else if(lightEvent.LightNode.type == XmlLightType.Point)
			{
				PointLight panel = new PointLight(lightEvent.LNode);

				panelSceneInfo.Controls.Add(panel.pointBox);

				LightGroup lGroup = new LightGroup();

				Point locationPoint = lGroup.lightGroupBox.Location;
				locationPoint.Y += panel.pointBox.Size.Height;
				lGroup.lightGroupBox.Location = locationPoint;

				panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

				Subscribe(panel);
			}
			else if(lightEvent.LightNode.type == XmlLightType.Spotlight)
			{
				SpotLight panel = new SpotLight(lightEvent.LNode);

				panelSceneInfo.Controls.Add(panel.spotLightBox);

				LightGroup lGroup = new LightGroup();

				Point locationPoint = lGroup.lightGroupBox.Location;
				locationPoint.Y += panel.spotLightBox.Size.Height;
				lGroup.lightGroupBox.Location = locationPoint;

				panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

				Subscribe(panel);
			}
			else if(lightEvent.LightNode.type == XmlLightType.Ambient)
			{
				AmbientLight panel = new AmbientLight(lightEvent.LNode);

				panelSceneInfo.Controls.Add(panel.ambientLightBox);

				LightGroup lGroup = new LightGroup();

				Point locationPoint = lGroup.lightGroupBox.Location;
				locationPoint.Y += panel.ambientLightBox.Size.Height;
				lGroup.lightGroupBox.Location = locationPoint;

				panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

				Subscribe(panel);
			}
			else if(lightEvent.LightNode.type == XmlLightType.Projected)
			{
				ProjectedLight panel = new ProjectedLight(lightEvent.LNode);

				panelSceneInfo.Controls.Add(panel.projectedBox);

				LightGroup lGroup = new LightGroup();

				Point locationPoint = lGroup.lightGroupBox.Location;
				locationPoint.Y += panel.projectedBox.Size.Height;
				lGroup.lightGroupBox.Location = locationPoint;

				panelSceneInfo.Controls.Add(lGroup.lightGroupBox);

				Subscribe(panel);
			}
			// The counts must be redone because the light has moved from one type's count to
			// another's.
			UpdateMaterialInstancesWithLight();
		}

		/// <summary>
		/// Copies the six mouse-mode menu checks onto the toolbar buttons; it is the reverse of
		/// UpdateMenuMouseModeChecks.
		/// </summary>
		private void UpdateToolBarMouseModeButtons()
		{
			this.toolBar1.Buttons[(int)toolBarButtons.Select].Pushed = menuMouseModeSelect.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.SelectMove].Pushed = menuMouseModeSelectMove.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.SelectRotate].Pushed = menuMouseModeSelectRotate.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.CameraPan].Pushed = menuMouseModePanCamera.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.CameraZoom].Pushed = menuMouseModeZoomCamera.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.CameraRotate].Pushed = menuMouseModeRotateCamera.Checked;
		}

		/// <summary>
		/// Maps the clicked button to its enum value by position and forwards the click to the
		/// matching menu handler. The mouse modes are handled here directly. Separators are never
		/// clicked, so they have no case.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The cast works only while the enum order equals the toolbar order.
			switch((toolBarButtons)this.toolBar1.Buttons.IndexOf(e.Button))
			{
				case toolBarButtons.NewScene:
					menuFileNewScene_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.OpenScene:
					menuFileOpenScene_Click(sender, (EventArgs)e);
					break;
				case toolBarButtons.Save:
					menuFileSave_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.Cut:
					menuEditCut_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.Copy:
					menuEditCopy_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.Paste:
					menuEditPaste_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.Search:
					menuEditSearch_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.Select:
					// ToggleButton flips Pushed on each click, so clicking the active mode would
					// release it. Writing all six states keeps exactly one mode pressed.
					this.toolBar1.Buttons[(int)toolBarButtons.Select].Pushed = true;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectMove].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraPan].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraZoom].Pushed = false;
					DXWindow.currentMouseMode = DXWindow.MouseMode.Select;
					UpdateMenuMouseModeChecks();
					break;
				case toolBarButtons.SelectMove:
					this.toolBar1.Buttons[(int)toolBarButtons.Select].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectMove].Pushed = true;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraPan].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraZoom].Pushed = false;
					DXWindow.currentMouseMode = DXWindow.MouseMode.SelectAndMove;
					UpdateMenuMouseModeChecks();
					break;
				case toolBarButtons.SelectRotate:
					this.toolBar1.Buttons[(int)toolBarButtons.Select].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectMove].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectRotate].Pushed = true;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraPan].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraZoom].Pushed = false;
					DXWindow.currentMouseMode = DXWindow.MouseMode.SelectAndRotate;
					UpdateMenuMouseModeChecks();
					break;
				case toolBarButtons.CameraZoom:
					this.toolBar1.Buttons[(int)toolBarButtons.Select].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectMove].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraPan].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraZoom].Pushed = true;
					DXWindow.currentMouseMode = DXWindow.MouseMode.ZoomCamera;
					UpdateMenuMouseModeChecks();
					break;
				case toolBarButtons.CameraPan:
					this.toolBar1.Buttons[(int)toolBarButtons.Select].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectMove].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraPan].Pushed = true;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraZoom].Pushed = false;
					DXWindow.currentMouseMode = DXWindow.MouseMode.PanCamera;
					UpdateMenuMouseModeChecks();
					break;
				case toolBarButtons.CameraRotate:
					this.toolBar1.Buttons[(int)toolBarButtons.Select].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectMove].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.SelectRotate].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraPan].Pushed = false;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraRotate].Pushed = true;
					this.toolBar1.Buttons[(int)toolBarButtons.CameraZoom].Pushed = false;
					DXWindow.currentMouseMode = DXWindow.MouseMode.RotateCamera;
					UpdateMenuMouseModeChecks();
					break;
				case toolBarButtons.SnapGrid:
					this.menuMouseModeSnapGrid_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.LockX:
					this.menuMouseModeLockX_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.LockY:
					this.menuMouseModeLockY_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.LockZ:
					this.menuMouseModeLockZ_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.DrawWireframe:
					this.menuViewDrawStyleWireframe_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.DrawNormal:
					this.menuViewDrawStyleNormal_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.DrawBounds:
					this.menuViewDebugDrawBounds_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.DrawLights:
					this.menuViewDebugDrawLights_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.DrawCameras:
					this.menuViewDebugDrawCameras_Click(this, (EventArgs)e);
					// The button is released again after the handler runs.
					this.toolBar1.Buttons[(int)toolBarButtons.DrawCameras].Pushed = false;
					break;
				case toolBarButtons.DrawShadowVolumes:
					this.menuViewDebugDrawShadowVolume_Click(this, (EventArgs)e);
					this.toolBar1.Buttons[(int)toolBarButtons.DrawShadowVolumes].Pushed = false;
					break;
				case toolBarButtons.ShowPerfStats:
					this.menuViewPerformanceStats_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.ZoomDefault:
					this.menuViewZoomDefault_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.ZoomActiveObj:
					this.menuViewZoomActiveObj_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.ZoomVisibleObjs:
					this.menuViewZoomVisibleObj_Click(this, (EventArgs)e);
					break;
				case toolBarButtons.ZoomAllObjs:
					this.menuViewZoomAll_Click(this, (EventArgs)e);
					break;
			}
		}

		/// <summary>
		/// Flips the light drawing check; DebugDraw and the toolbar button copy it, and a command
		/// is sent to the console.
		/// </summary>
		private void menuViewDebugDrawLights_Click(object sender, System.EventArgs e)
		{
			bool flip = true;
			menuViewDebugDrawLights.Checked ^= flip;
			DebugDraw.drawLights = menuViewDebugDrawLights.Checked;
			this.toolBar1.Buttons[(int)toolBarButtons.DrawLights].Pushed = DebugDraw.drawLights;
			XboxConsole.Connect();
			XboxConsole.SendCommand("D L");
			XboxConsole.Disconnect();
		}

		private void menuEditUndo_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Undo functionality coming SOON!");
		}

		private void menuEditRedo_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Redo functionality coming SOON!");
		}

		private void menuEditCut_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Clipboard functionality coming SOON!");
		}

		private void menuEditCopy_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Clipboard functionality coming SOON!");
		}

		private void menuEditPaste_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Clipboard functionality coming SOON!");
		}

		private void menuEditSortResourcesByName_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Sort Ability coming SOON!");
		}

		private void menuEditSortResourcesByType_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Sort Ability coming SOON!");
		}

		private void menuEditSearch_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Search Ability coming SOON!");
		}

		private void menuEditSettings_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Global Settings functionality coming SOON!");
		}

		private void menuFileSaveSelectionAs_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Saving a piece of a scene coming SOON!");
		}

		private void menuViewDebugDrawCameras_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Showing cameras coming SOON!");
		}

		private void menuViewDebugDrawShadowVolume_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Showing Shadow volumes coming SOON!");
		}

		/// <summary>
		/// Each preset view sets an orientation on the preview and then calls Zoom All, so the
		/// whole scene fits the new view.
		/// </summary>
		private void menuViewPerspective_Click(object sender, System.EventArgs e)
		{
			D3DWindow.SetPerspectiveView();
			this.menuViewZoomAll_Click(this, (EventArgs)e);
		}

		private void menuViewTop_Click(object sender, System.EventArgs e)
		{
			D3DWindow.SetTopView();
			this.menuViewZoomAll_Click(this, (EventArgs)e);
		}

		private void menuViewBottom_Click(object sender, System.EventArgs e)
		{
			D3DWindow.SetBottomView();
			this.menuViewZoomAll_Click(this, (EventArgs)e);
		}

		private void menuViewFront_Click(object sender, System.EventArgs e)
		{
			D3DWindow.SetFrontView();
			this.menuViewZoomAll_Click(this, (EventArgs)e);
		}

		private void menuViewBack_Click(object sender, System.EventArgs e)
		{
			D3DWindow.SetBackView();
			this.menuViewZoomAll_Click(this, (EventArgs)e);
		}

		private void menuViewRight_Click(object sender, System.EventArgs e)
		{
			D3DWindow.SetRightView();
			this.menuViewZoomAll_Click(this, (EventArgs)e);
		}

		private void menuViewLeft_Click(object sender, System.EventArgs e)
		{
			D3DWindow.SetLeftView();
			this.menuViewZoomAll_Click(this, (EventArgs)e);
		}

		private void menuActionOptimizeMesh_Click(object sender, System.EventArgs e)
		{
			ShowNotImplemented("Stripification of primitives coming SOON!");
		}

		private void menuActionCheckManifold_Click(object sender, System.EventArgs e)
		{
			// The scene is marked edited before the selection check, so even the error path sets
			// the flag.
			IsEdited = true;
			if(sceneGraphTree.SelectedNode != null && sceneGraphTree.SelectedNode.Tag != null &&
				sceneGraphTree.SelectedNode.Tag.GetType() == typeof(GEMMesh))
			{
				GEMMesh mesh = (GEMMesh)sceneGraphTree.Tag;
				TreeNode meshNode = sceneGraphTree.SelectedNode;
				// MakeShadowMesh receives the mesh node by reference. Its boolean result chooses
				// which of the two messages is shown.
				bool bReturn = GEMMesh.MakeShadowMesh(ref meshNode);

				// Both outcomes are reported through ErrorMessage, only with different text and
				// captions.
				if(bReturn == true)
				{
					mainView.ErrorMessage("Mesh data in node '" + meshNode.Text
						+ "' is Manifold\n",
						"Mesh is Manifold!");
				}
				else
				{
					mainView.ErrorMessage("Mesh data in node '" + meshNode.Text
						+ "' is not Manifold.\nNode mesh data cannot be a GPU Stencil",
						"Manifold Shadow Error");
				}
			}
			else
			{
				mainView.ErrorMessage("Cannot check manifold unless a mesh node is " +
					"selected in the Scene Tree View",
					"Error");
			}
		}

		/// <summary>
		/// Adds an empty, unnamed frame under the selection, or under the root, and opens its label
		/// for editing right away. Naming then goes through AfterLabelEdit's duplicate check.
		/// </summary>
		private void menuActionNewChildFrame_Click(object sender, System.EventArgs e)
		{
			IsEdited = true;
			TreeNode newNode = new TreeNode();
			newNode.ImageIndex = 35;
			newNode.SelectedImageIndex = 35;
			newNode.Checked = true;
			// New frames are drawn in dark cyan, unlike loaded nodes.
			newNode.ForeColor = Color.DarkCyan;
			// TOOLFrame receives its own tree node. The Tag is set on the next line.
			TOOLFrame newFrame = new TOOLFrame(newNode);
			newNode.Tag = newFrame;
			// With nothing selected, the frame goes under the root.
			if(sceneGraphTree.SelectedNode == null)
				sceneGraphTree.Nodes[0].Nodes.Add(newNode);
			else
				sceneGraphTree.SelectedNode.Nodes.Add(newNode);
			newNode.EnsureVisible();
			// Opens the rename editor straight away, so the user names the frame at once.
			newNode.BeginEdit();
		}

		private void menuActionNewChildModel_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Adding a new Model is coming SOON!");
		}

		private void menuActionNewChildMesh_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Adding a new Mesh is coming SOON!");
		}

		private void menuActionNewChildMaterial_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Adding a new Material is coming SOON!");
		}

		/// <summary>
		/// Adds a white directional light under the selection, or under the root, registers it with
		/// the preview, and recounts lights for the materials. The parent node's type is not
		/// checked here.
		/// </summary>
		private void menuActionNewChildLight_Click(object sender, System.EventArgs e)
		{
			IsEdited = true;
			TreeNode node = sceneGraphTree.SelectedNode;
			if(node == null)
				node = sceneGraphTree.Nodes[0];

			// The name is built from the list's count, not by searching the tree. For example, two
			// existing lights give "New Light 3".
			int count = XmlLightNode.LightList.Count;
			count++;
			// The same name is given to the tree node, the XmlLightNode and the GEMLight.
			string name = "New Light " + count.ToString();
			TreeNode newNode = new TreeNode(name);
			newNode.ImageIndex = 33;
			newNode.SelectedImageIndex = 33;
			newNode.Checked = true;

			XmlLightNode xmlLight = new XmlLightNode(name);
			Vector3 lightDir = new Vector3(-(float)(Math.PI / 4.0f), (float)(Math.PI / 4.0f), 0.0f);
			xmlLight.SetDirectionalLight(lightDir, Color.White);

			GEMLight gemLight = new GEMLight(name);
			newNode.Tag = gemLight;

			node.Nodes.Add(newNode);

			// Registering the node makes the preview and UpdateMaterialInstancesWithLight see the
			// new light.
			DXWindow.lights.Add(newNode);

			// Adding a checked directional light raises num_dir_lights for every material.
			UpdateMaterialInstancesWithLight();
		}

		private void menuActionNewChildCamera_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Adding a new Camera is coming SOON!");
		}

		private void menuActionNewChildFileModel_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Adding a Model from a file is coming SOON!");
		}

		/// <summary>
		/// Depth-first search returning the first node tagged GEMMesh, or null.
		/// </summary>
		public static TreeNode FindMeshNode(TreeNode Node)
		{
			// The 'is' test also accepts subclasses, unlike the exact GetType tests used elsewhere
			// in this form.
			if(Node.Tag is GEMMesh)
			{
				return Node;
			}

			// Children are searched in order, and the first hit ends the search.
			foreach(TreeNode child in Node.Nodes)
			{
				TreeNode temp = FindMeshNode(child);
				if(temp != null) return temp;
			}
			return null;
		}

		/// <summary>
		/// Loads a file and attaches its first mesh node under the selected model, registering it
		/// in the model's mesh table under its meshId. Anything else the file contains is dropped.
		/// The scene is marked edited as soon as the handler runs.
		/// </summary>
		private void menuActionNewChildFileMesh_Click(object sender, System.EventArgs e)
		{
			IsEdited = true;
			// The handler works only when a TOOLModel node is selected; otherwise it does nothing
			// beyond marking the scene edited.
			if(sceneGraphTree.SelectedNode != null &&
				sceneGraphTree.SelectedNode.Tag != null &&
				sceneGraphTree.SelectedNode.Tag.GetType() == typeof(TOOLModel))
			{
				open3DFileDialog.Filter = "XDX files|*.xdx|XeDX files|*.XeDX";
				if(open3DFileDialog.ShowDialog() == DialogResult.OK)
				{
					string fileName = open3DFileDialog.FileName;
					if(fileName.Length != 0)
					{
						TreeNode newNode = new TreeNode();

						// Files whose name contains ".xdx" are loaded by TOOLFrame; all others go
						// to the parser.
						if(fileName.IndexOf(".xdx") != -1)
						{
							new TOOLFrame(newNode, fileName, rootNode);
						}
						else
						{
							XDX20FileParser newParser = new XDX20FileParser();
							bool bRet = newParser.Load(fileName, newNode);
							if(!bRet) return;
						}

						// Only the first mesh found depth-first is used; a file without one adds
						// nothing.
						TreeNode meshNode = FindMeshNode(newNode);
						if(meshNode == null) return;

						sceneGraphTree.SelectedNode.Nodes.Add(meshNode);
						TOOLModel model = (TOOLModel)sceneGraphTree.SelectedNode.Tag;
						GEMMesh mesh = (GEMMesh)meshNode.Tag;
						// The model's table is keyed by meshId. CleanupResources removes the entry
						// again when the mesh is deleted.
						model.meshes.Add(mesh.meshId, mesh);
					}
				}
			}
		}

		private void menuActionNewChildFileMaterial_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Adding a Material from a file is coming SOON!");
		}

		private void menuActionNewChildFileLight_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Adding a Light from a file is coming SOON!");
		}

		private void menuActionNewChildFileCamera_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Adding a Camera from a file is coming SOON!");
		}

		private void menuActionReplaceFromFile_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Replacing a node from a file coming SOON!");
		}

		/// <summary>
		/// Fills the info panel for a resource entry and disables every New Child action. Branch
		/// nodes, which have no Tag, get a generic description box. Entries get the editor that
		/// matches their Tag type. Manifold check is re-enabled only for mesh resources.
		/// </summary>
		private void resourceTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			int controlCount = panelSceneInfo.Controls.Count;
			for(int i = 0; i < controlCount; i++)
			{
				panelSceneInfo.Controls.RemoveAt(0);
			}

			// Disabled first, so any selection other than a mesh resource leaves it off.
			this.menuActionCheckManifold.Enabled = false;

			// Only the four branch nodes have no Tag, because entries are always tagged by
			// UpdateResourceView.
			if(e.Node.Tag == null)
			{
				if(e.Node.Text == "Textures")
				{
					GenericRHS generic = new GenericRHS();
					generic.labelText = "This branch contains texture resources";
					generic.groupText = "Textures Branch";

					panelSceneInfo.Controls.Add(generic.boxGeneric);
				}
				else if(e.Node.Text == "Meshes")
				{
					GenericRHS generic = new GenericRHS();
					generic.labelText = "This branch contains mesh resources";
					generic.groupText = "Meshes Branch";

					panelSceneInfo.Controls.Add(generic.boxGeneric);
				}
				else if(e.Node.Text == "Materials")
				{
					GenericRHS generic = new GenericRHS();
					generic.labelText = "This branch contains material resources";
					generic.groupText = "Materials Branch";

					panelSceneInfo.Controls.Add(generic.boxGeneric);
				}
				else if(e.Node.Text == "Shaders")
				{
					GenericRHS generic = new GenericRHS();
					generic.labelText = "This branch contains shader resources";
					generic.groupText = "Shaders Branch";

					panelSceneInfo.Controls.Add(generic.boxGeneric);
				}

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;

				return;
			}

			// Exact type tests pick one of four editors.
			if(e.Node.Tag.GetType() == typeof(XmlTextureNode))
			{
				XmlTextureNode xmlTexture = (XmlTextureNode)e.Node.Tag;
				TextureEdit edit = new TextureEdit(xmlTexture);
				panelSceneInfo.Controls.Add(edit.textureControl);

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;
			}
			else if(e.Node.Tag.GetType() == typeof(XmlMeshNode))
			{
				XmlMeshNode gemMesh = (XmlMeshNode)e.Node.Tag;
				ResourceMesh edit = new ResourceMesh(gemMesh);
				panelSceneInfo.Controls.Add(edit.meshBox);

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;

				// Mesh resources are the only case that turns the manifold check back on.
				this.menuActionCheckManifold.Enabled = true;
			}
			else if(e.Node.Tag.GetType() == typeof(XmlMaterialNode))
			{
				XmlMaterialNode gemMaterial = (XmlMaterialNode)e.Node.Tag;
				ResourceMaterial edit = new ResourceMaterial(gemMaterial);
				panelSceneInfo.Controls.Add(edit.materialBox);

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;
			}
			else if(e.Node.Tag.GetType() == typeof(XmlShaderNode))
			{
				XmlShaderNode gemShader = (XmlShaderNode)e.Node.Tag;
				ResourceShader edit = new ResourceShader(gemShader);
				panelSceneInfo.Controls.Add(edit.shaderBox);

				menuActionNewChildFrame.Enabled = false;
				menuActionNewChildModel.Enabled = false;
				menuActionNewChildMesh.Enabled = false;
				menuActionNewChildMaterial.Enabled = false;
				menuActionNewChildLight.Enabled = false;
				menuActionNewChildCamera.Enabled = false;

				menuActionNewChildFileFrame.Enabled = false;
				menuActionNewChildFileModel.Enabled = false;
				menuActionNewChildFileMesh.Enabled = false;
				menuActionNewChildFileMaterial.Enabled = false;
				menuActionNewChildFileLight.Enabled = false;
				menuActionNewChildFileCamera.Enabled = false;
			}
		}

		/// <summary>
		/// Switching tabs clears the selection in both trees, empties the info panel, and restores
		/// the full layout if a material editor was open.
		/// </summary>
		private void mainTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Setting SelectedNode to null here does not rebuild the info panel, so the next lines
			// empty it directly.
			this.sceneGraphTree.SelectedNode = null;
			this.resourceTreeView.SelectedNode = null;
			int controlCount = panelSceneInfo.Controls.Count;
			for(int i = 0; i < controlCount; i++)
			{
				panelSceneInfo.Controls.RemoveAt(0);
			}

			if(panelMaterialEdit.Visible == true)
			{
				controlCount = panelMaterialEdit.Controls.Count;
				for(int i = 0; i < controlCount; i++)
				{
					panelMaterialEdit.Controls.RemoveAt(0);
				}

				panelMaterialEdit.Visible = false;
				mainTabControl.Size = new Size(400, 696);
				sceneGraphTree.Size = new Size(392, 672);
				resourceTreeView.Size = new Size(392, 672);
			}
		}

		/// <summary>
		/// Copies the viewer folder under the given bin path to the target path named here through
		/// the console object. A result of zero counts as failure.
		/// </summary>
		private void UpdateSceneViewer(string xenonPath)
		{
			string prefix = xenonPath + @"xbox\graphics\sceneviewer\";
			string targetDir = @"xE:\samples\sceneviewer";
			// CopyDirectory returns a number, and zero is treated as failure.
			if(XboxConsole.CopyDirectory(prefix, targetDir) == 0)
			{
				mainView.ErrorMessage("Could not copy SceneViewer application to Xenon Devkit.\n" +
					"Have you set a default Xenon Development Kit in the Xenon Neighborhood?",
					"Error");
			}
		}

		/// <summary>
		/// Copies the scene to the development kit and starts a viewer there. The steps are: make
		/// sure the scene is saved, create the media folder on the kit, copy the scene as
		/// default.xedx, copy every texture and both files of every shader, update the viewer, and
		/// start it through the reboot tool. Each failure shows an error, closes the progress
		/// dialog and clears IsPreviewing.
		/// </summary>
		private void buttonPreview_Click(object sender, System.EventArgs e)
		{
			// A second click during a preview is ignored.
			if(IsPreviewing == true)
			{
				return;
			}

			IsPreviewing = true;

			// The progress bar runs from 0 to 5 in steps of 1. There is one step per stage after
			// the scene copy.
			ProgressBar progressDialog = new ProgressBar("Previewing on Xenon Dev Kit", 0, 5, 1);
			progressDialog.Show();
			progressDialog.labelText = "Copying Scene File...";

			bool bFound = false;
			// With no scene path, the user is asked to save. This save runs directly rather than
			// through Save As, so it does not call CopySceneFiles.
			if(strDefaultFilename == null || strDefaultFilename.Length == 0)
			{
				mainView.ErrorMessage("No Scene to Preview!\nPlease save the current scene.", "Message");
				// Cancelling this dialog leaves bFound false, and the preview stops.
				if(save3DFileDialog.ShowDialog() == DialogResult.OK)
				{
					string fileName = save3DFileDialog.FileName;
					if(fileName.Length != 0)
					{
						menuHelpBar.Text = "Saving...";
						Cursor.Current = Cursors.WaitCursor;

						string dir = Path.GetDirectoryName(fileName);
						Directory.SetCurrentDirectory(dir);

						XDX20FileParser newParser = new XDX20FileParser();
						newParser.Save(fileName, sceneGraphTree.Nodes[0]);

						strDefaultFilename = fileName;
						int pos = Text.IndexOf("-");
						if(pos != -1)
						{
							Text = Text.Substring(0, pos);
						}
						Text = Text + " - " + strDefaultFilename;

						Cursor.Current = Cursors.Default;
						menuHelpBar.Text = "Ready";

						bFound = true;
					}
				}
			}
			else
			{
				// A scene with a path always proceeds. Unsaved edits are saved only if the user
				// agrees.
				bFound = true;
				if(mainView.bIsEdited)
				{
					if(mainView.Question("Current Scene has not been saved.\n" +
						"Preview on Xenon may not match Editor Content.\nShould we save now?") == true)
					{
						menuFileSave_Click(this, e);
					}
				}
			}

			// Stops before any copying when there is still no saved file.
			if(bFound == false)
			{
				progressDialog.Close();
				IsPreviewing = false;
				return;
			}

			string prefix;
			string targetDir;
			string targetMedia;
			string targetFileName;

			// The install path is read from the registry again for the viewer and reboot-tool
			// paths.
			RegistryKey newKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Xbox\\2.0\\SDK");
			string xenonPath = (string)newKey.GetValue("InstallPath");
			xenonPath = xenonPath + @"\bin\";
			targetDir = @"xE:\samples\sceneviewer\";
			targetMedia = targetDir + @"media\";
			// The prefix is the scene's folder with its trailing separator. For example,
			// "C:\scenes\a.xedx" gives "C:\scenes\", and texture and shader sources are read
			// relative to it.
			prefix = strDefaultFilename.Substring(0, strDefaultFilename.LastIndexOf(Path.DirectorySeparatorChar) + 1);
			// The scene is always copied to the kit under this fixed name, whatever its name on
			// disk.
			targetFileName = "default.xedx";

			// The media folder must exist before any file is copied into it.
			if(XboxConsole.MakeDir(targetMedia) == false)
			{
				mainView.ErrorMessage("Could not make directory '" + targetMedia + "' on Xenon Devkit.\n" +
					"Have you set a default Xenon Development Kit in the Xenon Neighborhood?",
					"Error");
				progressDialog.Close();
				IsPreviewing = false;
				return;
			}
			// The final argument true is passed to each CopyFile call.
			if(XboxConsole.CopyFile(strDefaultFilename, targetMedia + targetFileName, true) == false)
			{
				mainView.ErrorMessage("Could not copy file '" + strDefaultFilename + "' to Xenon Devkit.\n" +
					"Have you set a default Xenon Development Kit in the Xenon Neighborhood?",
					"Error");
				progressDialog.Close();
				IsPreviewing = false;
				return;
			}

			// Each stage updates the label and advances the bar before its work starts.
			progressDialog.labelText = "Copying Textures...";
			progressDialog.PerformStep();
			if(XmlTextureNode.TextureList != null)
			{
				foreach(DictionaryEntry dEntry in XmlTextureNode.TextureList)
				{
					XmlTextureNode xmlTexture = (XmlTextureNode)dEntry.Value;
					// A texture with no source file is skipped rather than treated as an error.
					if(xmlTexture.source == null || xmlTexture.source.Length == 0) continue;

					// Each texture keeps its relative path under the kit's media folder.
					if(XboxConsole.CopyFile(prefix + xmlTexture.source, targetMedia + xmlTexture.source, true) == false)
					{
						mainView.ErrorMessage("Could not copy file '" + prefix + xmlTexture.source + "' to Xenon Devkit.\n" +
							"Have you set a default Xenon Development Kit in the Xenon Neighborhood?",
							"Error");
						progressDialog.Close();
						IsPreviewing = false;
						return;
					}
				}
			}

			progressDialog.labelText = "Copying Shaders...";
			progressDialog.PerformStep();
			if(XmlShaderNode.ShaderList != null)
			{
				foreach(DictionaryEntry dEntry in XmlShaderNode.shaderList)
				{
					XmlShaderNode shader = (XmlShaderNode)dEntry.Value;

					// Both the vertex and the pixel shader file of each shader are copied, and
					// either failure stops the preview.
					if(XboxConsole.CopyFile(prefix + shader.vertexShaderFile, targetMedia + shader.vertexShaderFile, true) == false)
					{
						mainView.ErrorMessage("Could not copy file '" + prefix + shader.vertexShaderFile + "' to Xenon Devkit.\n" +
							"Have you set a default Xenon Development Kit in the Xenon Neighborhood?",
							"Error");
						progressDialog.Close();
						IsPreviewing = false;
						return;
					}
					if(XboxConsole.CopyFile(prefix + shader.pixelShaderFile, targetMedia + shader.pixelShaderFile, true) == false)
					{
						mainView.ErrorMessage("Could not copy file '" + prefix + shader.pixelShaderFile + "' to Xenon Devkit.\n" +
							"Havew you set a default Xenon Development Kit in the Xenon Neighborhood?",
							"Error");
						progressDialog.Close();
						IsPreviewing = false;
						return;
					}
				}
			}

			// Refreshes the viewer program on the kit before starting it.
			progressDialog.labelText = "Updating SceneViewer...";
			progressDialog.PerformStep();
			this.UpdateSceneViewer(xenonPath);

			progressDialog.labelText = "Booting SceneViewer...";
			progressDialog.PerformStep();
			System.Diagnostics.Process xenonApp = new System.Diagnostics.Process();
			// Runs the reboot tool from the SDK's win32 folder with the viewer path quoted as its
			// argument, and without a console window.
			System.Diagnostics.ProcessStartInfo instProc = new System.Diagnostics.ProcessStartInfo(
				xenonPath + @"win32\xbreboot.exe",
				@"""xE:\samples\sceneviewer\sceneviewer.exe""");
			instProc.CreateNoWindow = true;
			xenonApp.StartInfo = instProc;
			xenonApp.Start();
			while(xenonApp.HasExited == false);
			// Read once the process has exited.
			int result = xenonApp.ExitCode;

			// Any nonzero exit code is reported with its value, and the preview stops.
			if(result != 0)
			{
				mainView.ErrorMessage("Could not start Xenon Process.\n" +
					"Error Code was " + xenonApp.ExitCode.ToString() + "\n" +
					"Have you set a default Xenon Development Kit in the Xenon Neighborhood?",
					"Error");
				progressDialog.Close();
				IsPreviewing = false;
				return;
			}

			progressDialog.Close();
			IsPreviewing = false;
		}

		private void menuViewCameras_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Switching cameras is coming SOON!");
		}

		private void menuViewLights_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Switching lights is coming SOON!");
		}

		#endregion methods
		#region properties

		/// <summary>
		/// Static wrapper over IsEdited, so other classes can read the flag and mark the scene
		/// edited.
		/// </summary>
		public static bool bIsEdited
		{
			get { return IsEdited; }
			set { IsEdited = value; }
		}
		#endregion properties
	}
}
