/*
 * Edits one XmlTextureNode through a two-tab dialog: an RGB image and an alpha image, each with a
 * file, a stretched preview, size, offset, scale and tile-mode controls. Reset copies the node
 * into the controls while UpdateEnable is false, so that loading fires no edit logic. After that,
 * handlers write file names, the alpha toggle, the transparent color and the bump height straight
 * into the node, and set mainView.bIsEdited. Size, offset, scale and tile-mode controls are only
 * kept in step between the two tabs. Browse, clear and normal-map actions refresh the preview,
 * call textureNode.Update and raise OnTextureChanged; the normal-map action derives per-texel
 * normals from the source image's red channel through Direct3D and saves them as a new DDS file
 * that becomes the RGB source.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TOOL
{
	/// <summary>
	/// Summary description for TextureEdit.
	/// </summary>
	public class TextureEdit : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabControlTexture;
		private System.Windows.Forms.TabPage tabPageRGB;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TabPage tabPageAlpha;
		private System.Windows.Forms.CheckBox checkBoxAlphaEnable;
		private System.Windows.Forms.GroupBox groupBoxTransparentColor;
		private System.Windows.Forms.RadioButton radioButtonBlack;
		private System.Windows.Forms.RadioButton radioButtonWhite;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ComboBox comboBoxRGBFormat;
		private System.Windows.Forms.Label labelRGBFormat;
		private System.Windows.Forms.Button buttonRGBRemove;
		private System.Windows.Forms.Button buttonRGBBrowse;
		private System.Windows.Forms.Label labelRGBFilename;
		private System.Windows.Forms.TextBox textBoxRGBFilename;
		private System.Windows.Forms.ComboBox comboBoxAlphaFormat;
		private System.Windows.Forms.Label labelAlphaFormat;
		private System.Windows.Forms.Button buttonAlphaRemove;
		private System.Windows.Forms.Button buttonAlphaBrowse;
		private System.Windows.Forms.Label labelAlphaFilename;
		private System.Windows.Forms.TextBox textBoxAlphaFilename;
		private System.Windows.Forms.Panel panelRGBTexture;
		private System.Windows.Forms.Panel panelAlphaTexture;
		private System.Windows.Forms.Label labelRGBWidth;
		private System.Windows.Forms.Label labelRGBHeight;
		private System.Windows.Forms.NumericUpDown numericUpDownRGBWidth;
		private System.Windows.Forms.NumericUpDown numericUpDownRGBHeight;
		private System.Windows.Forms.Label labelRGBOffsetU;
		private System.Windows.Forms.Label labelRGBOffsetV;
		private System.Windows.Forms.Label labelRGBScaleU;
		private System.Windows.Forms.Label labelRGBScale;
		private System.Windows.Forms.RadioButton radioButtonRGBTile;
		private System.Windows.Forms.Label labelRGBTile;
		private System.Windows.Forms.RadioButton radioButtonRGBCrop;
		private System.Windows.Forms.RadioButton radioButtonRGBMirror;
		private System.Windows.Forms.RadioButton radioButtonRGBEdge;
		private System.Windows.Forms.NumericUpDown numericUpDownRGBOffsetU;
		private System.Windows.Forms.NumericUpDown numericUpDownRGBOffsetV;
		private System.Windows.Forms.NumericUpDown numericUpDownRGBScaleU;
		private System.Windows.Forms.NumericUpDown numericUpDownRGBScaleV;
		private System.Windows.Forms.NumericUpDown numericUpDownAlphaScaleV;
		private System.Windows.Forms.NumericUpDown numericUpDownAlphaScaleU;
		private System.Windows.Forms.NumericUpDown numericUpDownAlphaOffsetV;
		private System.Windows.Forms.NumericUpDown numericUpDownAlphaOffsetU;
		private System.Windows.Forms.RadioButton radioButtonAlphaEdge;
		private System.Windows.Forms.RadioButton radioButtonAlphaMirror;
		private System.Windows.Forms.RadioButton radioButtonAlphaCrop;
		private System.Windows.Forms.Label labelAlphaTile;
		private System.Windows.Forms.RadioButton radioButtonAlphaTile;
		private System.Windows.Forms.Label labelAlphaScaleV;
		private System.Windows.Forms.Label labelAlphaScaleU;
		private System.Windows.Forms.Label labelAlphaOffsetV;
		private System.Windows.Forms.Label labelAlphaOffsetU;
		private System.Windows.Forms.NumericUpDown numericUpDownAlphaHeight;
		private System.Windows.Forms.NumericUpDown numericUpDownAlphaWidth;
		private System.Windows.Forms.Label labelAlphaHeight;
		private System.Windows.Forms.Label labelAlphaWidth;
		private System.Windows.Forms.OpenFileDialog openFileTextureDialog;
		/// <summary>
		/// Signature for listeners told that the node's texture files changed; the first argument
		/// is the same node carried inside the event args.
		/// </summary>
		public delegate void TextureChangedHandler(object textureNode, TextureInfoEventArgs e);
		/// <summary>
		/// Public delegate field rather than an event, so callers assign or combine handlers
		/// directly; it may be null when nobody listens, hence the null checks before each call.
		/// </summary>
		public TextureChangedHandler OnTextureChanged;

		/// <summary>
		/// Node being edited; set only by Reset and written to directly by the handlers, so every
		/// edit lands in it at once with no separate apply step.
		/// </summary>
		private XmlTextureNode textureNode = null;

		private Button buttonMakeNormalMap;
		private Label label1;
		private NumericUpDown numericUpDownBumpHeight;

		public TextureEdit(XmlTextureNode tNode)
		{
			// Controls must exist before Reset writes node values into them.
			InitializeComponent();
			this.Reset(tNode);
		}

		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControlTexture = new System.Windows.Forms.TabControl();
			this.tabPageRGB = new System.Windows.Forms.TabPage();
			this.label1 = new System.Windows.Forms.Label();
			this.numericUpDownBumpHeight = new System.Windows.Forms.NumericUpDown();
			this.buttonMakeNormalMap = new System.Windows.Forms.Button();
			this.numericUpDownRGBScaleV = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownRGBScaleU = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownRGBOffsetV = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownRGBOffsetU = new System.Windows.Forms.NumericUpDown();
			this.radioButtonRGBEdge = new System.Windows.Forms.RadioButton();
			this.radioButtonRGBMirror = new System.Windows.Forms.RadioButton();
			this.radioButtonRGBCrop = new System.Windows.Forms.RadioButton();
			this.labelRGBTile = new System.Windows.Forms.Label();
			this.radioButtonRGBTile = new System.Windows.Forms.RadioButton();
			this.labelRGBScale = new System.Windows.Forms.Label();
			this.labelRGBScaleU = new System.Windows.Forms.Label();
			this.labelRGBOffsetV = new System.Windows.Forms.Label();
			this.labelRGBOffsetU = new System.Windows.Forms.Label();
			this.numericUpDownRGBHeight = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownRGBWidth = new System.Windows.Forms.NumericUpDown();
			this.labelRGBHeight = new System.Windows.Forms.Label();
			this.labelRGBWidth = new System.Windows.Forms.Label();
			this.panelRGBTexture = new System.Windows.Forms.Panel();
			this.comboBoxRGBFormat = new System.Windows.Forms.ComboBox();
			this.labelRGBFormat = new System.Windows.Forms.Label();
			this.buttonRGBRemove = new System.Windows.Forms.Button();
			this.buttonRGBBrowse = new System.Windows.Forms.Button();
			this.labelRGBFilename = new System.Windows.Forms.Label();
			this.textBoxRGBFilename = new System.Windows.Forms.TextBox();
			this.tabPageAlpha = new System.Windows.Forms.TabPage();
			this.numericUpDownAlphaScaleV = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAlphaScaleU = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAlphaOffsetV = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAlphaOffsetU = new System.Windows.Forms.NumericUpDown();
			this.radioButtonAlphaEdge = new System.Windows.Forms.RadioButton();
			this.radioButtonAlphaMirror = new System.Windows.Forms.RadioButton();
			this.radioButtonAlphaCrop = new System.Windows.Forms.RadioButton();
			this.labelAlphaTile = new System.Windows.Forms.Label();
			this.radioButtonAlphaTile = new System.Windows.Forms.RadioButton();
			this.labelAlphaScaleV = new System.Windows.Forms.Label();
			this.labelAlphaScaleU = new System.Windows.Forms.Label();
			this.labelAlphaOffsetV = new System.Windows.Forms.Label();
			this.labelAlphaOffsetU = new System.Windows.Forms.Label();
			this.numericUpDownAlphaHeight = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAlphaWidth = new System.Windows.Forms.NumericUpDown();
			this.labelAlphaHeight = new System.Windows.Forms.Label();
			this.labelAlphaWidth = new System.Windows.Forms.Label();
			this.panelAlphaTexture = new System.Windows.Forms.Panel();
			this.groupBoxTransparentColor = new System.Windows.Forms.GroupBox();
			this.radioButtonBlack = new System.Windows.Forms.RadioButton();
			this.radioButtonWhite = new System.Windows.Forms.RadioButton();
			this.checkBoxAlphaEnable = new System.Windows.Forms.CheckBox();
			this.comboBoxAlphaFormat = new System.Windows.Forms.ComboBox();
			this.labelAlphaFormat = new System.Windows.Forms.Label();
			this.buttonAlphaRemove = new System.Windows.Forms.Button();
			this.buttonAlphaBrowse = new System.Windows.Forms.Button();
			this.labelAlphaFilename = new System.Windows.Forms.Label();
			this.textBoxAlphaFilename = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.openFileTextureDialog = new System.Windows.Forms.OpenFileDialog();
			this.tabControlTexture.SuspendLayout();
			this.tabPageRGB.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBumpHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBScaleV)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBScaleU)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBOffsetV)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBOffsetU)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBWidth)).BeginInit();
			this.tabPageAlpha.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaScaleV)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaScaleU)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaOffsetV)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaOffsetU)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaWidth)).BeginInit();
			this.groupBoxTransparentColor.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControlTexture
			// 
			this.tabControlTexture.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this.tabPageRGB,
																							this.tabPageAlpha});
			this.tabControlTexture.Location = new System.Drawing.Point(8, 8);
			this.tabControlTexture.Name = "tabControlTexture";
			this.tabControlTexture.SelectedIndex = 0;
			this.tabControlTexture.Size = new System.Drawing.Size(432, 440);
			this.tabControlTexture.TabIndex = 0;
			// 
			// tabPageRGB
			// 
			this.tabPageRGB.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label1,
																					this.numericUpDownBumpHeight,
																					this.buttonMakeNormalMap,
																					this.numericUpDownRGBScaleV,
																					this.numericUpDownRGBScaleU,
																					this.numericUpDownRGBOffsetV,
																					this.numericUpDownRGBOffsetU,
																					this.radioButtonRGBEdge,
																					this.radioButtonRGBMirror,
																					this.radioButtonRGBCrop,
																					this.labelRGBTile,
																					this.radioButtonRGBTile,
																					this.labelRGBScale,
																					this.labelRGBScaleU,
																					this.labelRGBOffsetV,
																					this.labelRGBOffsetU,
																					this.numericUpDownRGBHeight,
																					this.numericUpDownRGBWidth,
																					this.labelRGBHeight,
																					this.labelRGBWidth,
																					this.panelRGBTexture,
																					this.comboBoxRGBFormat,
																					this.labelRGBFormat,
																					this.buttonRGBRemove,
																					this.buttonRGBBrowse,
																					this.labelRGBFilename,
																					this.textBoxRGBFilename});
			this.tabPageRGB.Location = new System.Drawing.Point(4, 22);
			this.tabPageRGB.Name = "tabPageRGB";
			this.tabPageRGB.Size = new System.Drawing.Size(424, 414);
			this.tabPageRGB.TabIndex = 0;
			this.tabPageRGB.Text = "RGB";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(272, 248);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 34;
			this.label1.Text = "Bump Height";
			// 
			// numericUpDownBumpHeight
			// 
			this.numericUpDownBumpHeight.Location = new System.Drawing.Point(272, 264);
			this.numericUpDownBumpHeight.Minimum = new System.Decimal(new int[] {
																					1,
																					0,
																					0,
																					0});
			this.numericUpDownBumpHeight.Name = "numericUpDownBumpHeight";
			this.numericUpDownBumpHeight.Size = new System.Drawing.Size(136, 20);
			this.numericUpDownBumpHeight.TabIndex = 33;
			this.numericUpDownBumpHeight.Value = new System.Decimal(new int[] {
																				  1,
																				  0,
																				  0,
																				  0});
			this.numericUpDownBumpHeight.Enter += new System.EventHandler(this.numericUpDownBumpHeight_Enter);
			this.numericUpDownBumpHeight.ValueChanged += new System.EventHandler(this.numericUpDownBumpHeight_ValueChanged);
			this.numericUpDownBumpHeight.Leave += new System.EventHandler(this.numericUpDownBumpHeight_Leave);
			// 
			// buttonMakeNormalMap
			// 
			this.buttonMakeNormalMap.Location = new System.Drawing.Point(272, 224);
			this.buttonMakeNormalMap.Name = "buttonMakeNormalMap";
			this.buttonMakeNormalMap.Size = new System.Drawing.Size(136, 23);
			this.buttonMakeNormalMap.TabIndex = 32;
			this.buttonMakeNormalMap.Text = "Make Normal Map";
			this.buttonMakeNormalMap.Click += new System.EventHandler(this.buttonMakeNormalMap_Click);
			// 
			// numericUpDownRGBScaleV
			// 
			this.numericUpDownRGBScaleV.Enabled = false;
			this.numericUpDownRGBScaleV.Location = new System.Drawing.Point(328, 160);
			this.numericUpDownRGBScaleV.Minimum = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   0});
			this.numericUpDownRGBScaleV.Name = "numericUpDownRGBScaleV";
			this.numericUpDownRGBScaleV.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownRGBScaleV.TabIndex = 31;
			this.numericUpDownRGBScaleV.Value = new System.Decimal(new int[] {
																				 1,
																				 0,
																				 0,
																				 0});
			this.numericUpDownRGBScaleV.ValueChanged += new System.EventHandler(this.numericUpDownRGBScaleV_ValueChanged);
			this.numericUpDownRGBScaleV.Leave += new System.EventHandler(this.numericUpDownRGBScaleV_Leave);
			// 
			// numericUpDownRGBScaleU
			// 
			this.numericUpDownRGBScaleU.Enabled = false;
			this.numericUpDownRGBScaleU.Location = new System.Drawing.Point(328, 136);
			this.numericUpDownRGBScaleU.Minimum = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   0});
			this.numericUpDownRGBScaleU.Name = "numericUpDownRGBScaleU";
			this.numericUpDownRGBScaleU.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownRGBScaleU.TabIndex = 30;
			this.numericUpDownRGBScaleU.Value = new System.Decimal(new int[] {
																				 1,
																				 0,
																				 0,
																				 0});
			this.numericUpDownRGBScaleU.ValueChanged += new System.EventHandler(this.numericUpDownRGBScaleU_ValueChanged);
			this.numericUpDownRGBScaleU.Leave += new System.EventHandler(this.numericUpDownRGBScaleU_Leave);
			// 
			// numericUpDownRGBOffsetV
			// 
			this.numericUpDownRGBOffsetV.Enabled = false;
			this.numericUpDownRGBOffsetV.Location = new System.Drawing.Point(328, 112);
			this.numericUpDownRGBOffsetV.Name = "numericUpDownRGBOffsetV";
			this.numericUpDownRGBOffsetV.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownRGBOffsetV.TabIndex = 29;
			this.numericUpDownRGBOffsetV.ValueChanged += new System.EventHandler(this.numericUpDownRGBOffsetV_ValueChanged);
			this.numericUpDownRGBOffsetV.Leave += new System.EventHandler(this.numericUpDownRGBOffsetV_Leave);
			// 
			// numericUpDownRGBOffsetU
			// 
			this.numericUpDownRGBOffsetU.Enabled = false;
			this.numericUpDownRGBOffsetU.Location = new System.Drawing.Point(328, 88);
			this.numericUpDownRGBOffsetU.Name = "numericUpDownRGBOffsetU";
			this.numericUpDownRGBOffsetU.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownRGBOffsetU.TabIndex = 28;
			this.numericUpDownRGBOffsetU.ValueChanged += new System.EventHandler(this.numericUpDownRGBOffsetU_ValueChanged);
			this.numericUpDownRGBOffsetU.Leave += new System.EventHandler(this.numericUpDownRGBOffsetU_Leave);
			// 
			// radioButtonRGBEdge
			// 
			this.radioButtonRGBEdge.Enabled = false;
			this.radioButtonRGBEdge.Location = new System.Drawing.Point(360, 200);
			this.radioButtonRGBEdge.Name = "radioButtonRGBEdge";
			this.radioButtonRGBEdge.Size = new System.Drawing.Size(56, 16);
			this.radioButtonRGBEdge.TabIndex = 27;
			this.radioButtonRGBEdge.Text = "Edge";
			this.radioButtonRGBEdge.CheckedChanged += new System.EventHandler(this.radioButtonRGBEdge_CheckedChanged);
			// 
			// radioButtonRGBMirror
			// 
			this.radioButtonRGBMirror.Enabled = false;
			this.radioButtonRGBMirror.Location = new System.Drawing.Point(360, 184);
			this.radioButtonRGBMirror.Name = "radioButtonRGBMirror";
			this.radioButtonRGBMirror.Size = new System.Drawing.Size(56, 16);
			this.radioButtonRGBMirror.TabIndex = 26;
			this.radioButtonRGBMirror.Text = "Mirror";
			this.radioButtonRGBMirror.CheckedChanged += new System.EventHandler(this.radioButtonRGBMirror_CheckedChanged);
			// 
			// radioButtonRGBCrop
			// 
			this.radioButtonRGBCrop.Enabled = false;
			this.radioButtonRGBCrop.Location = new System.Drawing.Point(304, 200);
			this.radioButtonRGBCrop.Name = "radioButtonRGBCrop";
			this.radioButtonRGBCrop.Size = new System.Drawing.Size(48, 16);
			this.radioButtonRGBCrop.TabIndex = 25;
			this.radioButtonRGBCrop.Text = "Crop";
			this.radioButtonRGBCrop.CheckedChanged += new System.EventHandler(this.radioButtonRGBCrop_CheckedChanged);
			// 
			// labelRGBTile
			// 
			this.labelRGBTile.Location = new System.Drawing.Point(264, 184);
			this.labelRGBTile.Name = "labelRGBTile";
			this.labelRGBTile.Size = new System.Drawing.Size(32, 16);
			this.labelRGBTile.TabIndex = 24;
			this.labelRGBTile.Text = "Tile:";
			// 
			// radioButtonRGBTile
			// 
			this.radioButtonRGBTile.Enabled = false;
			this.radioButtonRGBTile.Location = new System.Drawing.Point(304, 184);
			this.radioButtonRGBTile.Name = "radioButtonRGBTile";
			this.radioButtonRGBTile.Size = new System.Drawing.Size(48, 16);
			this.radioButtonRGBTile.TabIndex = 23;
			this.radioButtonRGBTile.Text = "Tile";
			this.radioButtonRGBTile.CheckedChanged += new System.EventHandler(this.radioButtonRGBTile_CheckedChanged);
			// 
			// labelRGBScale
			// 
			this.labelRGBScale.Location = new System.Drawing.Point(264, 160);
			this.labelRGBScale.Name = "labelRGBScale";
			this.labelRGBScale.Size = new System.Drawing.Size(48, 16);
			this.labelRGBScale.TabIndex = 22;
			this.labelRGBScale.Text = "Scale V:";
			// 
			// labelRGBScaleU
			// 
			this.labelRGBScaleU.Location = new System.Drawing.Point(264, 136);
			this.labelRGBScaleU.Name = "labelRGBScaleU";
			this.labelRGBScaleU.Size = new System.Drawing.Size(48, 16);
			this.labelRGBScaleU.TabIndex = 21;
			this.labelRGBScaleU.Text = "Scale U:";
			// 
			// labelRGBOffsetV
			// 
			this.labelRGBOffsetV.Location = new System.Drawing.Point(264, 112);
			this.labelRGBOffsetV.Name = "labelRGBOffsetV";
			this.labelRGBOffsetV.Size = new System.Drawing.Size(48, 16);
			this.labelRGBOffsetV.TabIndex = 20;
			this.labelRGBOffsetV.Text = "Offset V:";
			// 
			// labelRGBOffsetU
			// 
			this.labelRGBOffsetU.Location = new System.Drawing.Point(264, 88);
			this.labelRGBOffsetU.Name = "labelRGBOffsetU";
			this.labelRGBOffsetU.Size = new System.Drawing.Size(56, 16);
			this.labelRGBOffsetU.TabIndex = 19;
			this.labelRGBOffsetU.Text = "Offset U:";
			// 
			// numericUpDownRGBHeight
			// 
			this.numericUpDownRGBHeight.Location = new System.Drawing.Point(328, 64);
			this.numericUpDownRGBHeight.Maximum = new System.Decimal(new int[] {
																				   8192,
																				   0,
																				   0,
																				   0});
			this.numericUpDownRGBHeight.Minimum = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   0});
			this.numericUpDownRGBHeight.Name = "numericUpDownRGBHeight";
			this.numericUpDownRGBHeight.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownRGBHeight.TabIndex = 18;
			this.numericUpDownRGBHeight.Value = new System.Decimal(new int[] {
																				 1,
																				 0,
																				 0,
																				 0});
			this.numericUpDownRGBHeight.ValueChanged += new System.EventHandler(this.numericUpDownRGBHeight_ValueChanged);
			this.numericUpDownRGBHeight.Leave += new System.EventHandler(this.numericUpDownRGBHeight_Leave);
			// 
			// numericUpDownRGBWidth
			// 
			this.numericUpDownRGBWidth.Location = new System.Drawing.Point(328, 40);
			this.numericUpDownRGBWidth.Maximum = new System.Decimal(new int[] {
																				  8192,
																				  0,
																				  0,
																				  0});
			this.numericUpDownRGBWidth.Minimum = new System.Decimal(new int[] {
																				  1,
																				  0,
																				  0,
																				  0});
			this.numericUpDownRGBWidth.Name = "numericUpDownRGBWidth";
			this.numericUpDownRGBWidth.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownRGBWidth.TabIndex = 17;
			this.numericUpDownRGBWidth.Value = new System.Decimal(new int[] {
																				1,
																				0,
																				0,
																				0});
			this.numericUpDownRGBWidth.ValueChanged += new System.EventHandler(this.numericUpDownRGBWidth_ValueChanged);
			this.numericUpDownRGBWidth.Leave += new System.EventHandler(this.numericUpDownRGBWidth_Leave);
			// 
			// labelRGBHeight
			// 
			this.labelRGBHeight.Location = new System.Drawing.Point(264, 64);
			this.labelRGBHeight.Name = "labelRGBHeight";
			this.labelRGBHeight.Size = new System.Drawing.Size(40, 16);
			this.labelRGBHeight.TabIndex = 16;
			this.labelRGBHeight.Text = "Height:";
			// 
			// labelRGBWidth
			// 
			this.labelRGBWidth.Location = new System.Drawing.Point(264, 40);
			this.labelRGBWidth.Name = "labelRGBWidth";
			this.labelRGBWidth.Size = new System.Drawing.Size(40, 16);
			this.labelRGBWidth.TabIndex = 15;
			this.labelRGBWidth.Text = "Width:";
			// 
			// panelRGBTexture
			// 
			this.panelRGBTexture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelRGBTexture.Location = new System.Drawing.Point(8, 40);
			this.panelRGBTexture.Name = "panelRGBTexture";
			this.panelRGBTexture.Size = new System.Drawing.Size(248, 248);
			this.panelRGBTexture.TabIndex = 14;
			this.panelRGBTexture.Paint += new System.Windows.Forms.PaintEventHandler(this.panelRGBTexture_Paint);
			// 
			// comboBoxRGBFormat
			// 
			this.comboBoxRGBFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRGBFormat.Enabled = false;
			this.comboBoxRGBFormat.Location = new System.Drawing.Point(128, 296);
			this.comboBoxRGBFormat.Name = "comboBoxRGBFormat";
			this.comboBoxRGBFormat.Size = new System.Drawing.Size(288, 21);
			this.comboBoxRGBFormat.TabIndex = 13;
			// 
			// labelRGBFormat
			// 
			this.labelRGBFormat.Location = new System.Drawing.Point(8, 296);
			this.labelRGBFormat.Name = "labelRGBFormat";
			this.labelRGBFormat.Size = new System.Drawing.Size(112, 16);
			this.labelRGBFormat.TabIndex = 12;
			this.labelRGBFormat.Text = "D3D Texture Format:";
			// 
			// buttonRGBRemove
			// 
			this.buttonRGBRemove.Location = new System.Drawing.Point(336, 8);
			this.buttonRGBRemove.Name = "buttonRGBRemove";
			this.buttonRGBRemove.Size = new System.Drawing.Size(80, 23);
			this.buttonRGBRemove.TabIndex = 10;
			this.buttonRGBRemove.Text = "Clear";
			this.buttonRGBRemove.Click += new System.EventHandler(this.buttonRGBRemove_Click);
			// 
			// buttonRGBBrowse
			// 
			this.buttonRGBBrowse.Location = new System.Drawing.Point(256, 8);
			this.buttonRGBBrowse.Name = "buttonRGBBrowse";
			this.buttonRGBBrowse.Size = new System.Drawing.Size(72, 23);
			this.buttonRGBBrowse.TabIndex = 9;
			this.buttonRGBBrowse.Text = "Browse...";
			this.buttonRGBBrowse.Click += new System.EventHandler(this.buttonRGBBrowse_Click);
			// 
			// labelRGBFilename
			// 
			this.labelRGBFilename.Location = new System.Drawing.Point(8, 8);
			this.labelRGBFilename.Name = "labelRGBFilename";
			this.labelRGBFilename.Size = new System.Drawing.Size(32, 16);
			this.labelRGBFilename.TabIndex = 8;
			this.labelRGBFilename.Text = "File:";
			// 
			// textBoxRGBFilename
			// 
			this.textBoxRGBFilename.Location = new System.Drawing.Point(40, 8);
			this.textBoxRGBFilename.Name = "textBoxRGBFilename";
			this.textBoxRGBFilename.Size = new System.Drawing.Size(208, 20);
			this.textBoxRGBFilename.TabIndex = 7;
			this.textBoxRGBFilename.Text = "";
			this.textBoxRGBFilename.TextChanged += new System.EventHandler(this.textBoxRGBFilename_TextChanged);
			// 
			// tabPageAlpha
			// 
			this.tabPageAlpha.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.numericUpDownAlphaScaleV,
																					   this.numericUpDownAlphaScaleU,
																					   this.numericUpDownAlphaOffsetV,
																					   this.numericUpDownAlphaOffsetU,
																					   this.radioButtonAlphaEdge,
																					   this.radioButtonAlphaMirror,
																					   this.radioButtonAlphaCrop,
																					   this.labelAlphaTile,
																					   this.radioButtonAlphaTile,
																					   this.labelAlphaScaleV,
																					   this.labelAlphaScaleU,
																					   this.labelAlphaOffsetV,
																					   this.labelAlphaOffsetU,
																					   this.numericUpDownAlphaHeight,
																					   this.numericUpDownAlphaWidth,
																					   this.labelAlphaHeight,
																					   this.labelAlphaWidth,
																					   this.panelAlphaTexture,
																					   this.groupBoxTransparentColor,
																					   this.checkBoxAlphaEnable,
																					   this.comboBoxAlphaFormat,
																					   this.labelAlphaFormat,
																					   this.buttonAlphaRemove,
																					   this.buttonAlphaBrowse,
																					   this.labelAlphaFilename,
																					   this.textBoxAlphaFilename});
			this.tabPageAlpha.Location = new System.Drawing.Point(4, 22);
			this.tabPageAlpha.Name = "tabPageAlpha";
			this.tabPageAlpha.Size = new System.Drawing.Size(424, 414);
			this.tabPageAlpha.TabIndex = 1;
			this.tabPageAlpha.Text = "Alpha";
			// 
			// numericUpDownAlphaScaleV
			// 
			this.numericUpDownAlphaScaleV.Location = new System.Drawing.Point(328, 160);
			this.numericUpDownAlphaScaleV.Minimum = new System.Decimal(new int[] {
																					 1,
																					 0,
																					 0,
																					 0});
			this.numericUpDownAlphaScaleV.Name = "numericUpDownAlphaScaleV";
			this.numericUpDownAlphaScaleV.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownAlphaScaleV.TabIndex = 49;
			this.numericUpDownAlphaScaleV.Value = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   0});
			this.numericUpDownAlphaScaleV.ValueChanged += new System.EventHandler(this.numericUpDownAlphaScaleV_ValueChanged);
			this.numericUpDownAlphaScaleV.Leave += new System.EventHandler(this.numericUpDownAlphaScaleV_Leave);
			// 
			// numericUpDownAlphaScaleU
			// 
			this.numericUpDownAlphaScaleU.Location = new System.Drawing.Point(328, 136);
			this.numericUpDownAlphaScaleU.Minimum = new System.Decimal(new int[] {
																					 1,
																					 0,
																					 0,
																					 0});
			this.numericUpDownAlphaScaleU.Name = "numericUpDownAlphaScaleU";
			this.numericUpDownAlphaScaleU.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownAlphaScaleU.TabIndex = 48;
			this.numericUpDownAlphaScaleU.Value = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   0});
			this.numericUpDownAlphaScaleU.ValueChanged += new System.EventHandler(this.numericUpDownAlphaScaleU_ValueChanged);
			this.numericUpDownAlphaScaleU.Leave += new System.EventHandler(this.numericUpDownAlphaScaleU_Leave);
			// 
			// numericUpDownAlphaOffsetV
			// 
			this.numericUpDownAlphaOffsetV.Location = new System.Drawing.Point(328, 112);
			this.numericUpDownAlphaOffsetV.Name = "numericUpDownAlphaOffsetV";
			this.numericUpDownAlphaOffsetV.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownAlphaOffsetV.TabIndex = 47;
			this.numericUpDownAlphaOffsetV.ValueChanged += new System.EventHandler(this.numericUpDownAlphaOffsetV_ValueChanged);
			this.numericUpDownAlphaOffsetV.Leave += new System.EventHandler(this.numericUpDownAlphaOffsetV_Leave);
			// 
			// numericUpDownAlphaOffsetU
			// 
			this.numericUpDownAlphaOffsetU.Location = new System.Drawing.Point(328, 88);
			this.numericUpDownAlphaOffsetU.Name = "numericUpDownAlphaOffsetU";
			this.numericUpDownAlphaOffsetU.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownAlphaOffsetU.TabIndex = 46;
			this.numericUpDownAlphaOffsetU.ValueChanged += new System.EventHandler(this.numericUpDownAlphaOffsetU_ValueChanged);
			this.numericUpDownAlphaOffsetU.Leave += new System.EventHandler(this.numericUpDownAlphaOffsetU_Leave);
			// 
			// radioButtonAlphaEdge
			// 
			this.radioButtonAlphaEdge.Location = new System.Drawing.Point(328, 232);
			this.radioButtonAlphaEdge.Name = "radioButtonAlphaEdge";
			this.radioButtonAlphaEdge.Size = new System.Drawing.Size(56, 16);
			this.radioButtonAlphaEdge.TabIndex = 45;
			this.radioButtonAlphaEdge.Text = "Edge";
			this.radioButtonAlphaEdge.CheckedChanged += new System.EventHandler(this.radioButtonAlphaEdge_CheckedChanged);
			// 
			// radioButtonAlphaMirror
			// 
			this.radioButtonAlphaMirror.Location = new System.Drawing.Point(328, 216);
			this.radioButtonAlphaMirror.Name = "radioButtonAlphaMirror";
			this.radioButtonAlphaMirror.Size = new System.Drawing.Size(56, 16);
			this.radioButtonAlphaMirror.TabIndex = 44;
			this.radioButtonAlphaMirror.Text = "Mirror";
			this.radioButtonAlphaMirror.CheckedChanged += new System.EventHandler(this.radioButtonAlphaMirror_CheckedChanged);
			// 
			// radioButtonAlphaCrop
			// 
			this.radioButtonAlphaCrop.Location = new System.Drawing.Point(328, 200);
			this.radioButtonAlphaCrop.Name = "radioButtonAlphaCrop";
			this.radioButtonAlphaCrop.Size = new System.Drawing.Size(48, 16);
			this.radioButtonAlphaCrop.TabIndex = 43;
			this.radioButtonAlphaCrop.Text = "Crop";
			this.radioButtonAlphaCrop.CheckedChanged += new System.EventHandler(this.radioButtonAlphaCrop_CheckedChanged);
			// 
			// labelAlphaTile
			// 
			this.labelAlphaTile.Location = new System.Drawing.Point(264, 184);
			this.labelAlphaTile.Name = "labelAlphaTile";
			this.labelAlphaTile.Size = new System.Drawing.Size(32, 16);
			this.labelAlphaTile.TabIndex = 42;
			this.labelAlphaTile.Text = "Tile:";
			// 
			// radioButtonAlphaTile
			// 
			this.radioButtonAlphaTile.Location = new System.Drawing.Point(328, 184);
			this.radioButtonAlphaTile.Name = "radioButtonAlphaTile";
			this.radioButtonAlphaTile.Size = new System.Drawing.Size(48, 16);
			this.radioButtonAlphaTile.TabIndex = 41;
			this.radioButtonAlphaTile.Text = "Tile";
			this.radioButtonAlphaTile.CheckedChanged += new System.EventHandler(this.radioButtonAlphaTile_CheckedChanged);
			// 
			// labelAlphaScaleV
			// 
			this.labelAlphaScaleV.Location = new System.Drawing.Point(264, 160);
			this.labelAlphaScaleV.Name = "labelAlphaScaleV";
			this.labelAlphaScaleV.Size = new System.Drawing.Size(48, 16);
			this.labelAlphaScaleV.TabIndex = 40;
			this.labelAlphaScaleV.Text = "Scale V:";
			// 
			// labelAlphaScaleU
			// 
			this.labelAlphaScaleU.Location = new System.Drawing.Point(264, 136);
			this.labelAlphaScaleU.Name = "labelAlphaScaleU";
			this.labelAlphaScaleU.Size = new System.Drawing.Size(48, 16);
			this.labelAlphaScaleU.TabIndex = 39;
			this.labelAlphaScaleU.Text = "Scale U:";
			// 
			// labelAlphaOffsetV
			// 
			this.labelAlphaOffsetV.Location = new System.Drawing.Point(264, 112);
			this.labelAlphaOffsetV.Name = "labelAlphaOffsetV";
			this.labelAlphaOffsetV.Size = new System.Drawing.Size(48, 16);
			this.labelAlphaOffsetV.TabIndex = 38;
			this.labelAlphaOffsetV.Text = "Offset V:";
			// 
			// labelAlphaOffsetU
			// 
			this.labelAlphaOffsetU.Location = new System.Drawing.Point(264, 88);
			this.labelAlphaOffsetU.Name = "labelAlphaOffsetU";
			this.labelAlphaOffsetU.Size = new System.Drawing.Size(56, 16);
			this.labelAlphaOffsetU.TabIndex = 37;
			this.labelAlphaOffsetU.Text = "Offset U:";
			// 
			// numericUpDownAlphaHeight
			// 
			this.numericUpDownAlphaHeight.Location = new System.Drawing.Point(328, 64);
			this.numericUpDownAlphaHeight.Maximum = new System.Decimal(new int[] {
																					 8192,
																					 0,
																					 0,
																					 0});
			this.numericUpDownAlphaHeight.Minimum = new System.Decimal(new int[] {
																					 1,
																					 0,
																					 0,
																					 0});
			this.numericUpDownAlphaHeight.Name = "numericUpDownAlphaHeight";
			this.numericUpDownAlphaHeight.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownAlphaHeight.TabIndex = 36;
			this.numericUpDownAlphaHeight.Value = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   0});
			this.numericUpDownAlphaHeight.ValueChanged += new System.EventHandler(this.numericUpDownAlphaHeight_ValueChanged);
			this.numericUpDownAlphaHeight.Leave += new System.EventHandler(this.numericUpDownAlphaHeight_Leave);
			// 
			// numericUpDownAlphaWidth
			// 
			this.numericUpDownAlphaWidth.Location = new System.Drawing.Point(328, 40);
			this.numericUpDownAlphaWidth.Maximum = new System.Decimal(new int[] {
																					8192,
																					0,
																					0,
																					0});
			this.numericUpDownAlphaWidth.Minimum = new System.Decimal(new int[] {
																					1,
																					0,
																					0,
																					0});
			this.numericUpDownAlphaWidth.Name = "numericUpDownAlphaWidth";
			this.numericUpDownAlphaWidth.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownAlphaWidth.TabIndex = 35;
			this.numericUpDownAlphaWidth.Value = new System.Decimal(new int[] {
																				  1,
																				  0,
																				  0,
																				  0});
			this.numericUpDownAlphaWidth.ValueChanged += new System.EventHandler(this.numericUpDownAlphaWidth_ValueChanged);
			this.numericUpDownAlphaWidth.Leave += new System.EventHandler(this.numericUpDownAlphaWidth_Leave);
			// 
			// labelAlphaHeight
			// 
			this.labelAlphaHeight.Location = new System.Drawing.Point(264, 64);
			this.labelAlphaHeight.Name = "labelAlphaHeight";
			this.labelAlphaHeight.Size = new System.Drawing.Size(40, 16);
			this.labelAlphaHeight.TabIndex = 34;
			this.labelAlphaHeight.Text = "Height:";
			// 
			// labelAlphaWidth
			// 
			this.labelAlphaWidth.Location = new System.Drawing.Point(264, 40);
			this.labelAlphaWidth.Name = "labelAlphaWidth";
			this.labelAlphaWidth.Size = new System.Drawing.Size(40, 16);
			this.labelAlphaWidth.TabIndex = 33;
			this.labelAlphaWidth.Text = "Width:";
			// 
			// panelAlphaTexture
			// 
			this.panelAlphaTexture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAlphaTexture.Location = new System.Drawing.Point(8, 40);
			this.panelAlphaTexture.Name = "panelAlphaTexture";
			this.panelAlphaTexture.Size = new System.Drawing.Size(248, 248);
			this.panelAlphaTexture.TabIndex = 23;
			this.panelAlphaTexture.Paint += new System.Windows.Forms.PaintEventHandler(this.panelAlphaTexture_Paint);
			// 
			// groupBoxTransparentColor
			// 
			this.groupBoxTransparentColor.Controls.AddRange(new System.Windows.Forms.Control[] {
																								   this.radioButtonBlack,
																								   this.radioButtonWhite});
			this.groupBoxTransparentColor.Location = new System.Drawing.Point(8, 352);
			this.groupBoxTransparentColor.Name = "groupBoxTransparentColor";
			this.groupBoxTransparentColor.Size = new System.Drawing.Size(248, 56);
			this.groupBoxTransparentColor.TabIndex = 22;
			this.groupBoxTransparentColor.TabStop = false;
			this.groupBoxTransparentColor.Text = "Transparent Color";
			// 
			// radioButtonBlack
			// 
			this.radioButtonBlack.Location = new System.Drawing.Point(8, 16);
			this.radioButtonBlack.Name = "radioButtonBlack";
			this.radioButtonBlack.Size = new System.Drawing.Size(104, 16);
			this.radioButtonBlack.TabIndex = 23;
			this.radioButtonBlack.Text = "Black";
			this.radioButtonBlack.CheckedChanged += new System.EventHandler(this.radioButtonBlack_CheckedChanged);
			// 
			// radioButtonWhite
			// 
			this.radioButtonWhite.Location = new System.Drawing.Point(8, 32);
			this.radioButtonWhite.Name = "radioButtonWhite";
			this.radioButtonWhite.Size = new System.Drawing.Size(104, 16);
			this.radioButtonWhite.TabIndex = 23;
			this.radioButtonWhite.Text = "White";
			this.radioButtonWhite.CheckedChanged += new System.EventHandler(this.radioButtonWhite_CheckedChanged);
			// 
			// checkBoxAlphaEnable
			// 
			this.checkBoxAlphaEnable.Location = new System.Drawing.Point(8, 328);
			this.checkBoxAlphaEnable.Name = "checkBoxAlphaEnable";
			this.checkBoxAlphaEnable.Size = new System.Drawing.Size(128, 16);
			this.checkBoxAlphaEnable.TabIndex = 21;
			this.checkBoxAlphaEnable.Text = "Use Alpha Channel";
			this.checkBoxAlphaEnable.CheckedChanged += new System.EventHandler(this.checkBoxAlphaEnable_CheckedChanged);
			// 
			// comboBoxAlphaFormat
			// 
			this.comboBoxAlphaFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAlphaFormat.Location = new System.Drawing.Point(128, 296);
			this.comboBoxAlphaFormat.Name = "comboBoxAlphaFormat";
			this.comboBoxAlphaFormat.Size = new System.Drawing.Size(288, 21);
			this.comboBoxAlphaFormat.TabIndex = 20;
			// 
			// labelAlphaFormat
			// 
			this.labelAlphaFormat.Location = new System.Drawing.Point(8, 296);
			this.labelAlphaFormat.Name = "labelAlphaFormat";
			this.labelAlphaFormat.Size = new System.Drawing.Size(112, 16);
			this.labelAlphaFormat.TabIndex = 19;
			this.labelAlphaFormat.Text = "D3D Texture Format:";
			// 
			// buttonAlphaRemove
			// 
			this.buttonAlphaRemove.Location = new System.Drawing.Point(336, 8);
			this.buttonAlphaRemove.Name = "buttonAlphaRemove";
			this.buttonAlphaRemove.Size = new System.Drawing.Size(80, 23);
			this.buttonAlphaRemove.TabIndex = 17;
			this.buttonAlphaRemove.Text = "Remove";
			this.buttonAlphaRemove.Click += new System.EventHandler(this.buttonAlphaRemove_Click);
			// 
			// buttonAlphaBrowse
			// 
			this.buttonAlphaBrowse.Location = new System.Drawing.Point(256, 8);
			this.buttonAlphaBrowse.Name = "buttonAlphaBrowse";
			this.buttonAlphaBrowse.Size = new System.Drawing.Size(72, 23);
			this.buttonAlphaBrowse.TabIndex = 16;
			this.buttonAlphaBrowse.Text = "Browse...";
			this.buttonAlphaBrowse.Click += new System.EventHandler(this.buttonAlphaBrowse_Click);
			// 
			// labelAlphaFilename
			// 
			this.labelAlphaFilename.Location = new System.Drawing.Point(8, 8);
			this.labelAlphaFilename.Name = "labelAlphaFilename";
			this.labelAlphaFilename.Size = new System.Drawing.Size(32, 16);
			this.labelAlphaFilename.TabIndex = 15;
			this.labelAlphaFilename.Text = "File:";
			// 
			// textBoxAlphaFilename
			// 
			this.textBoxAlphaFilename.Location = new System.Drawing.Point(40, 8);
			this.textBoxAlphaFilename.Name = "textBoxAlphaFilename";
			this.textBoxAlphaFilename.Size = new System.Drawing.Size(208, 20);
			this.textBoxAlphaFilename.TabIndex = 14;
			this.textBoxAlphaFilename.Text = "";
			this.textBoxAlphaFilename.TextChanged += new System.EventHandler(this.textBoxAlphaFilename_TextChanged);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(280, 456);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Enabled = false;
			this.buttonCancel.Location = new System.Drawing.Point(360, 456);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// openFileTextureDialog
			// 
			this.openFileTextureDialog.Filter = "Bitmap Files|*.bmp|JPEG Files|*.jpg|All Files|*.*";
			this.openFileTextureDialog.RestoreDirectory = true;
			// 
			// TextureEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(448, 486);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.buttonCancel,
																		  this.buttonOK,
																		  this.tabControlTexture});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TextureEdit";
			this.ShowInTaskbar = false;
			this.Text = "Texture";
			this.tabControlTexture.ResumeLayout(false);
			this.tabPageRGB.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownBumpHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBScaleV)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBScaleU)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBOffsetV)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBOffsetU)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRGBWidth)).EndInit();
			this.tabPageAlpha.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaScaleV)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaScaleU)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaOffsetV)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaOffsetU)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAlphaWidth)).EndInit();
			this.groupBoxTransparentColor.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion		
		/// <summary>
		/// Guard for the ValueChanged, CheckedChanged and TextChanged handlers: Reset clears it
		/// while filling controls so that loading neither marks the document edited nor writes
		/// values back into the node, then sets it again.
		/// </summary>
		private bool UpdateEnable = true;

		/// <summary>
		/// Pairs a display string with a Direct3D format; ToString returns the string, so a
		/// ComboBox holding these items lists the names.
		/// </summary>
		public class TextureFormats 
		{
			public TextureFormats(string format, Microsoft.DirectX.Direct3D.Format d3d) 
			{
				strFormat = format;
				d3dFormat = d3d;
			}
			public override string ToString() 
			{
				return strFormat;
			}
			public readonly String strFormat;
			public readonly Microsoft.DirectX.Direct3D.Format d3dFormat;
		}

		/// <summary>
		/// Shared by every dialog instance; index 0 is R8G8B8 and index 1 is A8R8G8B8, and Reset
		/// relies on that order when it selects index 1.
		/// </summary>
		public static TextureFormats[] D3DFormats = 
			{
				new TextureFormats("R8G8B8", Microsoft.DirectX.Direct3D.Format.R8G8B8),
				new TextureFormats("A8R8G8B8", Microsoft.DirectX.Direct3D.Format.A8R8G8B8)
			};

		/// <summary>
		/// Loads a node into the dialog; may be called again on an existing form to switch nodes.
		/// All control writes happen between clearing and restoring UpdateEnable.
		/// </summary>
		public void Reset(XmlTextureNode tNode)
		{
			UpdateEnable = false;
			this.textureNode = tNode;

			this.textBoxRGBFilename.Text = textureNode.source;
			this.textBoxAlphaFilename.Text = textureNode.alphaSource;
			this.Text = "Texture - Resource ID '" + textureNode.textureId + "'";

			// A null result leaves the preview empty and skips the size update below.
			panelRGBTexture.BackgroundImage = mainView.CheckImageFileValid(textureNode.source);
			panelAlphaTexture.BackgroundImage = mainView.CheckImageFileValid(textureNode.alphaSource);

			// Selecting index 1 picks A8R8G8B8, and the alpha combo copies that choice.
			comboBoxRGBFormat.Items.AddRange(D3DFormats);
			comboBoxRGBFormat.SelectedIndex = 1;
			comboBoxAlphaFormat.Items.AddRange(D3DFormats);
			comboBoxAlphaFormat.SelectedIndex = comboBoxRGBFormat.SelectedIndex;

			// The control's range is 1 up to the NumericUpDown default maximum of 100, so a node
			// bumpHeight outside that range makes the Value setter throw.
			numericUpDownBumpHeight.Value = (decimal)textureNode.bumpHeight;

			// Width and height controls accept 1 to 8192; an image larger than that in either
			// direction makes the Value setter throw.
			if (panelRGBTexture.BackgroundImage != null)
			{
				numericUpDownRGBWidth.Value = panelRGBTexture.BackgroundImage.Width;
				numericUpDownRGBHeight.Value = panelRGBTexture.BackgroundImage.Height;
			}
			if (panelAlphaTexture.BackgroundImage != null)
			{
				numericUpDownAlphaWidth.Value = panelAlphaTexture.BackgroundImage.Width;
				numericUpDownAlphaHeight.Value = panelAlphaTexture.BackgroundImage.Height;
			}

			checkBoxAlphaEnable.Checked = textureNode.useAlpha;
			// Any color that does not compare equal to Color.Black under Color's == operator
			// selects White.
			if (textureNode.transparentColor == Color.Black)
			{
				radioButtonBlack.Checked = true;
				radioButtonWhite.Checked = false;
			}
			else
			{
				radioButtonBlack.Checked = false;
				radioButtonWhite.Checked = true;
			}
			// Restored last so that every assignment above ran with the handlers suppressed.
			UpdateEnable = true;
		}

		//// ------------------------------------------
		//// Private Functions
		//// ------------------------------------------
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Edits are already written into the node as they are made, so closing applies or
			// discards nothing.
			this.Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Stretches the whole image over the panel's size instead of drawing it at its native
		/// size.
		/// </summary>
		private void panelRGBTexture_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (panelRGBTexture.BackgroundImage != null)
				e.Graphics.DrawImage(panelRGBTexture.BackgroundImage, 0, 0, panelRGBTexture.Size.Width, panelRGBTexture.Size.Height);
		}

		private void panelAlphaTexture_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (panelAlphaTexture.BackgroundImage != null)
				e.Graphics.DrawImage(panelAlphaTexture.BackgroundImage, 0, 0, panelAlphaTexture.Size.Width, panelRGBTexture.Size.Height);
		}

		/// <summary>
		/// Shares the dialog with the RGB browse, which replaces its Filter; whatever filter was
		/// set last stays in effect here.
		/// </summary>
		private void buttonAlphaBrowse_Click(object sender, System.EventArgs e)
		{	
			if (this.openFileTextureDialog.ShowDialog() == DialogResult.OK)
			{
				string filename = this.openFileTextureDialog.FileName;
				Image newAlpha = mainView.CheckImageFileValid(filename);
				if (newAlpha != null)
				{
					this.panelAlphaTexture.BackgroundImage = newAlpha;
					this.textBoxAlphaFilename.Text = filename;
					mainView.bIsEdited = true;
					textureNode.Update();
					numericUpDownAlphaWidth.Value = panelAlphaTexture.BackgroundImage.Width;
					numericUpDownAlphaHeight.Value = panelAlphaTexture.BackgroundImage.Height;
				}
				// Raised whenever a file was chosen, even when the image failed to load and the
				// preview was left unchanged.
				TextureInfoEventArgs e1 = new TextureInfoEventArgs(textureNode);
				if (OnTextureChanged != null)
					OnTextureChanged(textureNode, e1);
			}
		}

		/// <summary>
		/// Clearing the text box routes through textBoxAlphaFilename_TextChanged, which stores the
		/// empty name in alphaSource while UpdateEnable is set.
		/// </summary>
		private void buttonAlphaRemove_Click(object sender, System.EventArgs e)
		{
			textBoxAlphaFilename.Text = "";
			mainView.bIsEdited = true;
		}

		/// <summary>
		/// Cube textures accept only DDS files and are checked with CheckCubeFileValid; every other
		/// type accepts several image formats and is checked with CheckImageFileValid.
		/// </summary>
		private void buttonRGBBrowse_Click(object sender, System.EventArgs e)
		{
			if (textureNode.textureType == XmlTextureType.TextureCube) 
				openFileTextureDialog.Filter = "DDS files|*.dds";
			else
				openFileTextureDialog.Filter = "DDS files|*.dds|BMP files|*.bmp|JPG files|*.jpg|TGA files|*.tga|PNG files|*.png|PPM files|*.ppm";

			if (this.openFileTextureDialog.ShowDialog() == DialogResult.OK)
			{
				string filename = this.openFileTextureDialog.FileName;

				Image newRGB = null;
				if (textureNode.textureType == XmlTextureType.TextureCube) 
					newRGB = mainView.CheckCubeFileValid(filename);
				else
					newRGB = mainView.CheckImageFileValid(filename);
				if (newRGB != null)
				{
					this.panelRGBTexture.BackgroundImage = newRGB;
					// Setting the text first lets textBoxRGBFilename_TextChanged store the new
					// path in textureNode.source before Update runs.
					this.textBoxRGBFilename.Text = filename;
					mainView.bIsEdited = true;
					textureNode.Update();
					numericUpDownRGBWidth.Value = panelRGBTexture.BackgroundImage.Width;
					numericUpDownRGBHeight.Value = panelRGBTexture.BackgroundImage.Height;
				}
				TextureInfoEventArgs e1 = new TextureInfoEventArgs(textureNode);
				if (OnTextureChanged != null)
					OnTextureChanged(textureNode, e1);
			}
			
		}

		/// <summary>
		/// Empties the source on the node, the text box and the preview, then notifies listeners
		/// the same way a browse does.
		/// </summary>
		private void buttonRGBRemove_Click(object sender, System.EventArgs e)
		{
			textureNode.source = "";
			textBoxRGBFilename.Text = "";
			this.panelRGBTexture.BackgroundImage = null;
			mainView.bIsEdited = true;
			textureNode.Update();
			TextureInfoEventArgs e1 = new TextureInfoEventArgs(textureNode);
			if (OnTextureChanged != null)
				OnTextureChanged(textureNode, e1);
		}

		/// <summary>
		/// The NumericUpDown Value setter raises ValueChanged only when the value really changes,
		/// so the alpha handler's copy back finds an equal value and the mirroring stops after one
		/// round.
		/// </summary>
		private void numericUpDownRGBWidth_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownAlphaWidth.Value = numericUpDownRGBWidth.Value;
			}
		}

		private void numericUpDownRGBHeight_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownAlphaHeight.Value = numericUpDownRGBHeight.Value;
			}
		}

		private void numericUpDownRGBOffsetU_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownAlphaOffsetU.Value = numericUpDownRGBOffsetU.Value;
			}
		}

		private void numericUpDownRGBOffsetV_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownAlphaOffsetV.Value = numericUpDownRGBOffsetV.Value;
			}
		}

		private void numericUpDownRGBScaleU_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownAlphaScaleU.Value = numericUpDownRGBScaleU.Value;
			}
		}

		private void numericUpDownRGBScaleV_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownAlphaScaleV.Value = numericUpDownRGBScaleV.Value;
			}
		}

		/// <summary>
		/// Each change of checked state fires this handler, once on uncheck and once on check; only
		/// the check does any work. These RGB handlers run whether or not UpdateEnable is set.
		/// </summary>
		private void radioButtonRGBTile_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!radioButtonRGBTile.Checked) return;
			mainView.bIsEdited = true;
			// The chained assignment unchecks the other three; their own handlers return at once
			// because they are now unchecked.
			radioButtonRGBCrop.Checked = radioButtonRGBMirror.Checked = radioButtonRGBEdge.Checked = false;
			// Copies all four states to the alpha tab; the alpha handler this triggers mirrors
			// back, but the RGB buttons already match, so nothing changes further.
			radioButtonAlphaEdge.Checked = radioButtonRGBEdge.Checked;
			radioButtonAlphaCrop.Checked = radioButtonRGBCrop.Checked;
			radioButtonAlphaMirror.Checked = radioButtonRGBMirror.Checked;
			radioButtonAlphaTile.Checked = radioButtonRGBTile.Checked;
		}

		private void radioButtonRGBCrop_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!radioButtonRGBCrop.Checked) return;
			mainView.bIsEdited = true;
			radioButtonRGBEdge.Checked = radioButtonRGBMirror.Checked = radioButtonRGBTile.Checked = false;
			radioButtonAlphaEdge.Checked = radioButtonRGBEdge.Checked;
			radioButtonAlphaCrop.Checked = radioButtonRGBCrop.Checked;
			radioButtonAlphaMirror.Checked = radioButtonRGBMirror.Checked;
			radioButtonAlphaTile.Checked = radioButtonRGBTile.Checked;
		}

		private void radioButtonRGBMirror_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!radioButtonRGBMirror.Checked) return;
			mainView.bIsEdited = true;
			radioButtonRGBCrop.Checked = radioButtonRGBEdge.Checked = radioButtonRGBTile.Checked = false;
			radioButtonAlphaEdge.Checked = radioButtonRGBEdge.Checked;
			radioButtonAlphaCrop.Checked = radioButtonRGBCrop.Checked;
			radioButtonAlphaMirror.Checked = radioButtonRGBMirror.Checked;
			radioButtonAlphaTile.Checked = radioButtonRGBTile.Checked;
		}

		private void radioButtonRGBEdge_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!radioButtonRGBEdge.Checked) return;
			mainView.bIsEdited = true;
			radioButtonRGBCrop.Checked = radioButtonRGBMirror.Checked = radioButtonRGBTile.Checked = false;
			radioButtonAlphaEdge.Checked = radioButtonRGBEdge.Checked;
			radioButtonAlphaCrop.Checked = radioButtonRGBCrop.Checked;
			radioButtonAlphaMirror.Checked = radioButtonRGBMirror.Checked;
			radioButtonAlphaTile.Checked = radioButtonRGBTile.Checked;
		}

		/// <summary>
		/// Same mirroring as the RGB size handlers, in the other direction.
		/// </summary>
		private void numericUpDownAlphaWidth_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownRGBWidth.Value = numericUpDownAlphaWidth.Value;
			}
		}

		private void numericUpDownAlphaHeight_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownRGBHeight.Value = numericUpDownAlphaHeight.Value;
			}
		}

		private void numericUpDownAlphaOffsetU_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownRGBOffsetU.Value = numericUpDownAlphaOffsetU.Value;
			}
		}

		private void numericUpDownAlphaOffsetV_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownRGBOffsetV.Value = numericUpDownAlphaOffsetV.Value;
			}
		}

		private void numericUpDownAlphaScaleU_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownRGBScaleU.Value = numericUpDownAlphaScaleU.Value;
			}
		}

		private void numericUpDownAlphaScaleV_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				numericUpDownRGBScaleV.Value = numericUpDownAlphaScaleV.Value;
			}
		}

		/// <summary>
		/// Alpha counterpart of the RGB tile-mode handlers; it also requires UpdateEnable, so it
		/// stays idle while Reset runs.
		/// </summary>
		private void radioButtonAlphaTile_CheckedChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable && radioButtonAlphaTile.Checked)
			{
				mainView.bIsEdited = true;
				radioButtonAlphaCrop.Checked = radioButtonAlphaMirror.Checked = radioButtonAlphaEdge.Checked = false;
				radioButtonRGBEdge.Checked = radioButtonAlphaEdge.Checked;
				radioButtonRGBCrop.Checked = radioButtonAlphaCrop.Checked;
				radioButtonRGBMirror.Checked = radioButtonAlphaMirror.Checked;
				radioButtonRGBTile.Checked = radioButtonAlphaTile.Checked;
			}
		}

		private void radioButtonAlphaMirror_CheckedChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable && radioButtonAlphaMirror.Checked)
			{
				mainView.bIsEdited = true;
				radioButtonAlphaCrop.Checked = radioButtonAlphaEdge.Checked = radioButtonAlphaTile.Checked = false;
				radioButtonRGBEdge.Checked = radioButtonAlphaEdge.Checked;
				radioButtonRGBCrop.Checked = radioButtonAlphaCrop.Checked;
				radioButtonRGBMirror.Checked = radioButtonAlphaMirror.Checked;
				radioButtonRGBTile.Checked = radioButtonAlphaTile.Checked;
			}
		}

		private void radioButtonAlphaCrop_CheckedChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable && radioButtonAlphaCrop.Checked)
			{
				mainView.bIsEdited = true;
				radioButtonAlphaEdge.Checked = radioButtonAlphaMirror.Checked = radioButtonAlphaTile.Checked = false;
				radioButtonRGBEdge.Checked = radioButtonAlphaEdge.Checked;
				radioButtonRGBCrop.Checked = radioButtonAlphaCrop.Checked;
				radioButtonRGBMirror.Checked = radioButtonAlphaMirror.Checked;
				radioButtonRGBTile.Checked = radioButtonAlphaTile.Checked;
			}
		}

		private void radioButtonAlphaEdge_CheckedChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable && radioButtonAlphaEdge.Checked)
			{
				mainView.bIsEdited = true;
				radioButtonAlphaCrop.Checked = radioButtonAlphaMirror.Checked = radioButtonAlphaTile.Checked = false;
				radioButtonRGBEdge.Checked = radioButtonAlphaEdge.Checked;
				radioButtonRGBCrop.Checked = radioButtonAlphaCrop.Checked;
				radioButtonRGBMirror.Checked = radioButtonAlphaMirror.Checked;
				radioButtonRGBTile.Checked = radioButtonAlphaTile.Checked;
			}
		}

		/// <summary>
		/// Stores the checkbox state directly in the node's useAlpha flag.
		/// </summary>
		private void checkBoxAlphaEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				textureNode.useAlpha = checkBoxAlphaEnable.Checked;
			}
		}

		/// <summary>
		/// Forces the White button to the opposite state and stores the chosen color. The White
		/// handler this triggers settles on the same color, so both paths agree.
		/// </summary>
		private void radioButtonBlack_CheckedChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				radioButtonWhite.Checked = !radioButtonBlack.Checked;
				if (radioButtonBlack.Checked)
					textureNode.transparentColor = Color.Black;
				else 
					textureNode.transparentColor = Color.White;
			}
		}

		/// <summary>
		/// Derives the stored color from Black's state after setting Black to the opposite of
		/// White, so both handlers end with the same rule.
		/// </summary>
		private void radioButtonWhite_CheckedChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				radioButtonBlack.Checked = !radioButtonWhite.Checked;
				if (radioButtonBlack.Checked)
					textureNode.transparentColor = Color.Black;
				else
					textureNode.transparentColor = Color.White;
			}
		}

		/// <summary>
		/// Every keystroke updates the node's alphaSource; the preview image is not reloaded here.
		/// </summary>
		private void textBoxAlphaFilename_TextChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				textureNode.alphaSource = this.textBoxAlphaFilename.Text;
			}
		}

		/// <summary>
		/// Also the path by which browse, clear and normal-map actions store the RGB source, since
		/// they set this text box while UpdateEnable is true.
		/// </summary>
		private void textBoxRGBFilename_TextChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				textureNode.source = this.textBoxRGBFilename.Text;
			}
		}

		/// <summary>
		/// Calling UpButton with a zero increment makes the control parse any typed text into Value
		/// without stepping it. A value typed and then left is therefore committed, and its
		/// ValueChanged mirror runs. The original increment is restored afterwards; the same
		/// pattern repeats for every numeric control below.
		/// </summary>
		private void numericUpDownRGBWidth_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownRGBWidth.Increment;
			this.numericUpDownRGBWidth.Increment = 0;
			this.numericUpDownRGBWidth.UpButton();
			this.numericUpDownRGBWidth.Increment = temp;
		}

		private void numericUpDownRGBHeight_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownRGBHeight.Increment;
			this.numericUpDownRGBHeight.Increment = 0;
			this.numericUpDownRGBHeight.UpButton();
			this.numericUpDownRGBHeight.Increment = temp;
		}

		private void numericUpDownRGBOffsetU_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownRGBOffsetU.Increment;
			this.numericUpDownRGBOffsetU.Increment = 0;
			this.numericUpDownRGBOffsetU.UpButton();
			this.numericUpDownRGBOffsetU.Increment = temp;
		}

		private void numericUpDownRGBOffsetV_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownRGBOffsetV.Increment;
			this.numericUpDownRGBOffsetV.Increment = 0;
			this.numericUpDownRGBOffsetV.UpButton();
			this.numericUpDownRGBOffsetV.Increment = temp;
		}

		private void numericUpDownRGBScaleU_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownRGBScaleU.Increment;
			this.numericUpDownRGBScaleU.Increment = 0;
			this.numericUpDownRGBScaleU.UpButton();
			this.numericUpDownRGBScaleU.Increment = temp;
		}

		private void numericUpDownRGBScaleV_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownRGBScaleV.Increment;
			this.numericUpDownRGBScaleV.Increment = 0;
			this.numericUpDownRGBScaleV.UpButton();
			this.numericUpDownRGBScaleV.Increment = temp;
		}

		private void numericUpDownAlphaWidth_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownAlphaWidth.Increment;
			this.numericUpDownAlphaWidth.Increment = 0;
			this.numericUpDownAlphaWidth.UpButton();
			this.numericUpDownAlphaWidth.Increment = temp;
		}

		private void numericUpDownAlphaHeight_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownAlphaHeight.Increment;
			this.numericUpDownAlphaHeight.Increment = 0;
			this.numericUpDownAlphaHeight.UpButton();
			this.numericUpDownAlphaHeight.Increment = temp;
		}

		private void numericUpDownAlphaOffsetU_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownAlphaOffsetU.Increment;
			this.numericUpDownAlphaOffsetU.Increment = 0;
			this.numericUpDownAlphaOffsetU.UpButton();
			this.numericUpDownAlphaOffsetU.Increment = temp;
		}

		private void numericUpDownAlphaOffsetV_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownAlphaOffsetV.Increment;
			this.numericUpDownAlphaOffsetV.Increment = 0;
			this.numericUpDownAlphaOffsetV.UpButton();
			this.numericUpDownAlphaOffsetV.Increment = temp;
		}

		private void numericUpDownAlphaScaleU_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownAlphaScaleU.Increment;
			this.numericUpDownAlphaScaleU.Increment = 0;
			this.numericUpDownAlphaScaleU.UpButton();
			this.numericUpDownAlphaScaleU.Increment = temp;
		}

		private void numericUpDownAlphaScaleV_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownAlphaScaleV.Increment;
			this.numericUpDownAlphaScaleV.Increment = 0;
			this.numericUpDownAlphaScaleV.UpButton();
			this.numericUpDownAlphaScaleV.Increment = temp;
		}

		/// <summary>
		/// Packs a unit normal and a height into one 32-bit texel in A8R8G8B8 order: height in the
		/// top byte, then X, Y and Z.
		/// </summary>
		private uint VectorToRGBA(Microsoft.DirectX.Vector3 v, float fHeight) 
		{
			// Maps a component from -1..1 onto 0..255: -1 gives 0, 0 gives 127.5 truncated to 127,
			// and 1 gives 255.
			byte yx = (byte)((v.X + 1.0f) * 127.5f);
			byte zx = (byte)((v.Y + 1.0f) * 127.5f);
			byte xx = (byte)((v.Z + 1.0f) * 127.5f);
			// A height of 1.0 gives 255, the only value passed by ComputeNormalMap.
			byte hx = (byte)((255.0f) * fHeight);

			// Example: the flat normal (0,0,1) with height 1.0 packs to 0xFF7F7FFF.
			uint dwNormalColor = (uint)(
					((byte)hx << 24) | 
					((byte)yx << 16) |
					((byte)zx << 8)  |
					((byte)xx << 0)
					);
			return dwNormalColor;
		}
		
		/// <summary>
		/// Reads a height field from srcData and writes one packed normal per texel into dstData in
		/// row-major order. Both streams must be locked, 4-byte texels with rows exactly width*4
		/// bytes apart. The progress bar steps once per row.
		/// </summary>
		private void ComputeNormalMap(
				Microsoft.DirectX.Direct3D.GraphicsStream dstData,
				Microsoft.DirectX.Direct3D.GraphicsStream srcData, 
				float bumpHeight, 
				int width, int height) 
		{
			ProgressBar pb = new ProgressBar("Computing Normal Map", 0, height, 1);
			pb.Show();
			pb.labelText = "Calculating...";
			// Horizontal spacing between neighbouring samples: bumpHeight 1 gives 1.09, 10 gives
			// 1.0 and 100 gives about 0.1. A smaller spacing tilts the normals more for the same
			// gray difference.
			float TEXEL_SIZE = 1.1f - bumpHeight*0.01f;

			for (uint y = 0; y < (uint)height; y++) 
			{
				for (uint x = 0; x < (uint)width; x++) 
				{
					uint color = 0u, colorX = 0u, colorY = 0u;
					uint x1 = x;
					uint y1 = y;
					// At the last column or row the neighbour wraps to index 0; for width 256, x =
					// 255 compares against x = 0.
					uint x2 = (uint)((x + 1 < width) ? x + 1 : 0);
					uint y2 = (uint)((y + 1 < height) ? y + 1 : 0);

					// Byte offset of texel (x, y) assuming 4 bytes per texel, for example (3, 2)
					// in a 256-wide image is 3*4 + 2*1024 = 2060.
					srcData.Seek( (long)(x1 * 4 + y1 * width * 4) , System.IO.SeekOrigin.Begin);
					color = (uint)srcData.Read(typeof(uint));

					srcData.Seek( (long)(x2 *4 + y1* width*4) , System.IO.SeekOrigin.Begin);
					colorX = (uint)srcData.Read(typeof(uint));

					srcData.Seek( (long) (x1*4 + y2*width*4) , System.IO.SeekOrigin.Begin);
					colorY = (uint)srcData.Read(typeof(uint));

					
					// Only bits 16 to 23, the red byte in A8R8G8B8 layout, are used as height,
					// scaled into 0..1.
					float gray    = (float)((color & 0x00FF0000) >> 16) / 255.0f;
					float grayByX = (float)((colorX & 0x00FF0000) >> 16) / 255.0f;
					float grayByY = (float)((colorY & 0x00FF0000) >> 16) / 255.0f;
		
					// Builds the texel and its right and lower neighbours as 3D points; the two
					// edge vectors are (T, 0, gx - g) and (0, T, gy - g), where T is TEXEL_SIZE.
					Microsoft.DirectX.Vector3 v1 = new Microsoft.DirectX.Vector3((float)x + 0, (float)y + 0, gray);
					Microsoft.DirectX.Vector3 v2 = new Microsoft.DirectX.Vector3((float)x + TEXEL_SIZE, (float)y + 0, grayByX);
					Microsoft.DirectX.Vector3 v3 = new Microsoft.DirectX.Vector3((float)x + 0, (float)y + TEXEL_SIZE, grayByY);
					Microsoft.DirectX.Vector3 vec1 = v2 - v1;
					Microsoft.DirectX.Vector3 vec2 = v3 - v1;

					// The cross product is (-T*(gx - g), -T*(gy - g), T*T), so equal grays give
					// (0,0,T*T), which normalizes to (0,0,1).
					Microsoft.DirectX.Vector3 vCross = Microsoft.DirectX.Vector3.Cross(vec1, vec2);
					vCross.Normalize();
					// Write advances the destination stream, so texels land in the same row-major
					// order as the loops.
					dstData.Write(VectorToRGBA(vCross, 1.0f));
		
				}
				pb.PerformStep();

			}
			
			pb.Close();
		}

		/// <summary>
		/// Builds a normal map from the current RGB source. The document is marked edited even when
		/// the source fails the validity check and nothing else happens.
		/// </summary>
		private void buttonMakeNormalMap_Click(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;
			if (mainView.CheckImageFileValid(textureNode.source) != null)
			{
				Microsoft.DirectX.Direct3D.Texture sourceTexture = 
					Microsoft.DirectX.Direct3D.TextureLoader.FromFile(DXWindow.d3dDevice, textureNode.source);
				Microsoft.DirectX.Direct3D.SurfaceDescription desc = sourceTexture.GetLevelDescription(0);
				// One mip level, A8R8G8B8, same size as the source's top level, in the managed
				// pool so that it can be locked.
				Microsoft.DirectX.Direct3D.Texture normalTexture = new Microsoft.DirectX.Direct3D.Texture(DXWindow.d3dDevice, 
					desc.Width, desc.Height, 1, 0,
					Microsoft.DirectX.Direct3D.Format.A8R8G8B8, Microsoft.DirectX.Direct3D.Pool.Managed);

				// Both textures stay locked only for the duration of ComputeNormalMap and are
				// unlocked before saving.
				Microsoft.DirectX.Direct3D.GraphicsStream source = 
					sourceTexture.LockRectangle(0, Microsoft.DirectX.Direct3D.LockFlags.NoSystemLock);
				Microsoft.DirectX.Direct3D.GraphicsStream normal = 
					normalTexture.LockRectangle(0, Microsoft.DirectX.Direct3D.LockFlags.NoSystemLock);
				ComputeNormalMap(normal, source, textureNode.bumpHeight, desc.Width, desc.Height);

				sourceTexture.UnlockRectangle(0);
				normalTexture.UnlockRectangle(0);

				// Replaces the extension, so "rock.bmp" becomes "rock_norm.dds". The path must
				// contain a dot, since LastIndexOf returns -1 otherwise and Substring then throws.
				string filename = textureNode.source.Substring(0, textureNode.source.LastIndexOf("."));
				filename += "_norm.dds";
				// Saving overwrites any existing file with that name.
				Microsoft.DirectX.Direct3D.TextureLoader.Save(filename, Microsoft.DirectX.Direct3D.ImageFileFormat.Dds, normalTexture);
				Image newRGB = mainView.CheckImageFileValid(filename);
				if (newRGB != null)
				{
					this.panelRGBTexture.BackgroundImage = newRGB;
					// The TextChanged handler makes the new DDS file the node's source before
					// Update runs.
					this.textBoxRGBFilename.Text = filename;
					textureNode.Update();
					numericUpDownRGBWidth.Value = panelRGBTexture.BackgroundImage.Width;
					numericUpDownRGBHeight.Value = panelRGBTexture.BackgroundImage.Height;
				}
				TextureInfoEventArgs e1 = new TextureInfoEventArgs(textureNode);
				if (OnTextureChanged != null)
					OnTextureChanged(textureNode, e1);

			}
		}

		private void numericUpDownBumpHeight_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				float newVal = (float)(decimal)numericUpDownBumpHeight.Value;
				// The cast to int truncates any fraction before the value is stored in the node.
				textureNode.bumpHeight = (int)newVal;
			}
		}

		/// <summary>
		/// Selects all the text on entry so that typing replaces the value instead of inserting
		/// into it.
		/// </summary>
		private void numericUpDownBumpHeight_Enter(object sender, System.EventArgs e)
		{
			numericUpDownBumpHeight.Select(0, numericUpDownBumpHeight.Text.Length); 		
		}

		private void numericUpDownBumpHeight_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownBumpHeight.Increment;
			this.numericUpDownBumpHeight.Increment = 0;
			this.numericUpDownBumpHeight.UpButton();
			this.numericUpDownBumpHeight.Increment = temp;
		}

		/// <summary>
		/// Exposes the tab control so that a host can reach the RGB and Alpha pages.
		/// </summary>
		public TabControl textureControl
		{
			get { return this.tabControlTexture; }
		}
	}
}
