/*
 * Edits one spotlight held in a scene tree node. The constructor takes the light from the node's
 * tag and fills the controls, turning stored radians into degrees. It then subscribes to the
 * light's change event so that outside moves refresh the position and rotation boxes. Each control
 * handler writes its value back to the light and sets mainView.bIsEdited. The UpdateEnable flag
 * keeps the position and rotation handlers from writing back while code fills those boxes.
 * Choosing a type other than Spotlight raises OnLightTypeChanged, and a name is checked for
 * duplicates across the whole tree only when the name box loses focus.
 */
using System;
using Microsoft.DirectX;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace TOOL
{
	/// <summary>
	/// Summary description for SpotLight.
	/// </summary>
	public class SpotLight : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxSpotlight;
		private System.Windows.Forms.ComboBox comboBoxLightType;
		private System.Windows.Forms.Label labelSpotlightType;
		private System.Windows.Forms.TextBox textSpotlightName;
		private System.Windows.Forms.Label labelSpotlightName;
		private System.Windows.Forms.Label labelSpotlightRotation;
		private System.Windows.Forms.CheckBox checkSpotlightShadow;
		private System.Windows.Forms.Label labelSpotlightPosZ;
		private System.Windows.Forms.Label labelSpotlightPosY;
		private System.Windows.Forms.Label labelSpotlightPosX;
		private System.Windows.Forms.NumericUpDown numericUpDownSpotlightPosZ;
		private System.Windows.Forms.NumericUpDown numericUpDownSpotlightPosY;
		private System.Windows.Forms.NumericUpDown numericUpDownSpotlightPosX;
		private System.Windows.Forms.Label labelSpotlightPos;
		private System.Windows.Forms.Button buttonSpotlightColor;
		private System.Windows.Forms.Panel panelSpotlightColor;
		private System.Windows.Forms.Label labelSpotlightYaw;
		private System.Windows.Forms.Label labelSpotlightPitch;
		private System.Windows.Forms.NumericUpDown numericUpDownSpotlightYaw;
		private System.Windows.Forms.NumericUpDown numericUpDownSpotlightPitch;
        
		private System.Windows.Forms.Label labelSpotlightRange;
		private System.Windows.Forms.Label labelSpotlightFalloff;
		private System.Windows.Forms.Label labelSpotlight1Falloff;
		private System.Windows.Forms.NumericUpDown numericUpDownSpotlightRange;
		private System.Windows.Forms.ComboBox comboBoxSpotlightFalloff;
		private System.Windows.Forms.ComboBox comboBoxSpotlightFalloff2;
		private System.Windows.Forms.Label labelSpotlightInnerAngle;
		private System.Windows.Forms.Label labelSpotlightOuterAngle;
		private System.Windows.Forms.NumericUpDown numericUpDownSpotlightInnerAngle;
		private System.Windows.Forms.NumericUpDown numericUpDownSpotlightOuterAngle;
		private System.Windows.Forms.ColorDialog colorDialogSpotlight;
		
		/// <summary>
		/// Signature for type-change notifications: UpdateEvent passes this form as the first
		/// argument and wraps the tree node and light in the event args.
		/// </summary>
		public delegate void LightChangedTypeHandler(object lightNode, LightInfoEventArgs lightType);
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Light being edited, taken from the GEMLight in the tree node's Tag; every handler writes
		/// into this object.
		/// </summary>
		private XmlLightNode lightNode = null;
		/// <summary>
		/// Tree node whose Text follows the name box on each keystroke.
		/// </summary>
		private TreeNode lNode = null;
		/// <summary>
		/// Cleared while code sets the position and rotation boxes. Setting X alone would otherwise
		/// fire its handler, which rebuilds the vector from the new X and the not-yet-updated Y and
		/// Z and writes that mix to the light. Only the five position and rotation handlers check
		/// it.
		/// </summary>
		private bool UpdateEnable = true;
		/// <summary>
		/// Public delegate field that stays null until a listener assigns it; UpdateEvent checks
		/// for null before calling it.
		/// </summary>
		public LightChangedTypeHandler OnLightTypeChanged;

		/// <summary>
		/// Precondition: node.Tag must be a GEMLight, or the cast below throws
		/// InvalidCastException.
		/// </summary>
		public SpotLight(TreeNode node)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			lNode = node;
			GEMLight light = (GEMLight)lNode.Tag;
			lightNode = light.baseLight;

			// Index 3 is "Spotlight". The type handler ignores index 3, so this selection raises
			// no type-change event.
			comboBoxLightType.SelectedIndex = 3;
			comboBoxLightType.Text = comboBoxLightType.SelectedItem.ToString();

			UpdateEnable = false;
			textSpotlightName.Text = lightNode.lightId;
			numericUpDownSpotlightPosX.Value = (decimal)lightNode.position.X;
			numericUpDownSpotlightPosY.Value = (decimal)lightNode.position.Y;
			numericUpDownSpotlightPosZ.Value = (decimal)lightNode.position.Z;
			panelSpotlightColor.BackColor = lightNode.lightColor;
			// Yaw is stored in radians in direction.Y. It is wrapped into [0, 360) because the box
			// only accepts 0 to 360, and NumericUpDown throws when given a value outside its
			// range; -π/2 gives -90, which wraps to 270.
			numericUpDownSpotlightYaw.Value = (decimal)WrapDegrees(lightNode.direction.Y * (180 / (float)System.Math.PI));
			// Pitch is not wrapped, and its box accepts -90 to 90, so direction.X must lie within
			// ±π/2 radians.
			numericUpDownSpotlightPitch.Value = (decimal)(lightNode.direction.X * (180 / (float)System.Math.PI));
			checkSpotlightShadow.Checked = lightNode.shadowcaster;
			numericUpDownSpotlightRange.Value = (decimal)lightNode.range;
			// The enum values are used as combo indices; each combo has three items, so they must
			// be 0 to 2.
			comboBoxSpotlightFalloff.SelectedIndex = (int)lightNode.falloff;
			comboBoxSpotlightFalloff2.SelectedIndex = (int)lightNode.spotlightFalloff;
            comboBoxSpotlightFalloff.Text = comboBoxSpotlightFalloff.SelectedItem.ToString();
            comboBoxSpotlightFalloff2.Text = comboBoxSpotlightFalloff2.SelectedItem.ToString();
			// Cone angles are converted to degrees. These boxes accept 0 to 360 with the default
			// minimum of 0, so a negative angle would throw.
			numericUpDownSpotlightOuterAngle.Value = (decimal)(lightNode.outerConeAngle * (180 / (float)System.Math.PI));
			numericUpDownSpotlightInnerAngle.Value = (decimal)(lightNode.innerConeAngle * (180 / (float)System.Math.PI));
			UpdateEnable = true;
			// Registers ApplyLightNode so that later changes to the light, made outside this form,
			// update the boxes.
			Subscribe(lightNode);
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
			this.groupBoxSpotlight = new System.Windows.Forms.GroupBox();
			this.numericUpDownSpotlightOuterAngle = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownSpotlightInnerAngle = new System.Windows.Forms.NumericUpDown();
			this.comboBoxSpotlightFalloff2 = new System.Windows.Forms.ComboBox();
			this.comboBoxSpotlightFalloff = new System.Windows.Forms.ComboBox();
			this.numericUpDownSpotlightRange = new System.Windows.Forms.NumericUpDown();
			this.labelSpotlightOuterAngle = new System.Windows.Forms.Label();
			this.labelSpotlightInnerAngle = new System.Windows.Forms.Label();
			this.labelSpotlight1Falloff = new System.Windows.Forms.Label();
			this.labelSpotlightFalloff = new System.Windows.Forms.Label();
			this.labelSpotlightRange = new System.Windows.Forms.Label();
			this.labelSpotlightYaw = new System.Windows.Forms.Label();
			this.labelSpotlightPitch = new System.Windows.Forms.Label();
			this.numericUpDownSpotlightYaw = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownSpotlightPitch = new System.Windows.Forms.NumericUpDown();
			this.labelSpotlightRotation = new System.Windows.Forms.Label();
			this.checkSpotlightShadow = new System.Windows.Forms.CheckBox();
			this.labelSpotlightPosZ = new System.Windows.Forms.Label();
			this.labelSpotlightPosY = new System.Windows.Forms.Label();
			this.labelSpotlightPosX = new System.Windows.Forms.Label();
			this.numericUpDownSpotlightPosZ = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownSpotlightPosY = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownSpotlightPosX = new System.Windows.Forms.NumericUpDown();
			this.labelSpotlightPos = new System.Windows.Forms.Label();
			this.buttonSpotlightColor = new System.Windows.Forms.Button();
			this.panelSpotlightColor = new System.Windows.Forms.Panel();
			this.comboBoxLightType = new System.Windows.Forms.ComboBox();
			this.labelSpotlightType = new System.Windows.Forms.Label();
			this.textSpotlightName = new System.Windows.Forms.TextBox();
			this.labelSpotlightName = new System.Windows.Forms.Label();
			this.colorDialogSpotlight = new System.Windows.Forms.ColorDialog();
			this.groupBoxSpotlight.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightOuterAngle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightInnerAngle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightRange)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightYaw)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightPitch)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightPosZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightPosY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightPosX)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxSpotlight
			// 
			this.groupBoxSpotlight.Controls.Add(this.numericUpDownSpotlightOuterAngle);
			this.groupBoxSpotlight.Controls.Add(this.numericUpDownSpotlightInnerAngle);
			this.groupBoxSpotlight.Controls.Add(this.comboBoxSpotlightFalloff2);
			this.groupBoxSpotlight.Controls.Add(this.comboBoxSpotlightFalloff);
			this.groupBoxSpotlight.Controls.Add(this.numericUpDownSpotlightRange);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightOuterAngle);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightInnerAngle);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlight1Falloff);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightFalloff);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightRange);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightYaw);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightPitch);
			this.groupBoxSpotlight.Controls.Add(this.numericUpDownSpotlightYaw);
			this.groupBoxSpotlight.Controls.Add(this.numericUpDownSpotlightPitch);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightRotation);
			this.groupBoxSpotlight.Controls.Add(this.checkSpotlightShadow);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightPosZ);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightPosY);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightPosX);
			this.groupBoxSpotlight.Controls.Add(this.numericUpDownSpotlightPosZ);
			this.groupBoxSpotlight.Controls.Add(this.numericUpDownSpotlightPosY);
			this.groupBoxSpotlight.Controls.Add(this.numericUpDownSpotlightPosX);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightPos);
			this.groupBoxSpotlight.Controls.Add(this.buttonSpotlightColor);
			this.groupBoxSpotlight.Controls.Add(this.panelSpotlightColor);
			this.groupBoxSpotlight.Controls.Add(this.comboBoxLightType);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightType);
			this.groupBoxSpotlight.Controls.Add(this.textSpotlightName);
			this.groupBoxSpotlight.Controls.Add(this.labelSpotlightName);
			this.groupBoxSpotlight.Location = new System.Drawing.Point(8, 8);
			this.groupBoxSpotlight.Name = "groupBoxSpotlight";
			this.groupBoxSpotlight.Size = new System.Drawing.Size(432, 320);
			this.groupBoxSpotlight.TabIndex = 3;
			this.groupBoxSpotlight.TabStop = false;
			this.groupBoxSpotlight.Text = "Spot Light";
			// 
			// numericUpDownSpotlightOuterAngle
			// 
			this.numericUpDownSpotlightOuterAngle.DecimalPlaces = 5;
			this.numericUpDownSpotlightOuterAngle.Location = new System.Drawing.Point(96, 288);
			this.numericUpDownSpotlightOuterAngle.Maximum = new System.Decimal(new int[] {
																							 360,
																							 0,
																							 0,
																							 0});
			this.numericUpDownSpotlightOuterAngle.Name = "numericUpDownSpotlightOuterAngle";
			this.numericUpDownSpotlightOuterAngle.TabIndex = 30;
			this.numericUpDownSpotlightOuterAngle.Enter += new System.EventHandler(this.numericUpDownSpotlightOuterAngle_Enter);
			this.numericUpDownSpotlightOuterAngle.ValueChanged += new System.EventHandler(this.numericUpDownSpotlightOuterAngle_ValueChanged);
			this.numericUpDownSpotlightOuterAngle.Leave += new System.EventHandler(this.numericUpDownSpotlightOuterAngle_Leave);
			// 
			// numericUpDownSpotlightInnerAngle
			// 
			this.numericUpDownSpotlightInnerAngle.DecimalPlaces = 5;
			this.numericUpDownSpotlightInnerAngle.Location = new System.Drawing.Point(96, 264);
			this.numericUpDownSpotlightInnerAngle.Maximum = new System.Decimal(new int[] {
																							 360,
																							 0,
																							 0,
																							 0});
			this.numericUpDownSpotlightInnerAngle.Name = "numericUpDownSpotlightInnerAngle";
			this.numericUpDownSpotlightInnerAngle.TabIndex = 29;
			this.numericUpDownSpotlightInnerAngle.Enter += new System.EventHandler(this.numericUpDownSpotlightInnerAngle_Enter);
			this.numericUpDownSpotlightInnerAngle.ValueChanged += new System.EventHandler(this.numericUpDownSpotlightInnerAngle_ValueChanged);
			this.numericUpDownSpotlightInnerAngle.Leave += new System.EventHandler(this.numericUpDownSpotlightInnerAngle_Leave);
			// 
			// comboBoxSpotlightFalloff2
			// 
			this.comboBoxSpotlightFalloff2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSpotlightFalloff2.Items.AddRange(new object[] {
																		   "None",
																		   "Linear",
																		   "Squared"});
			this.comboBoxSpotlightFalloff2.Location = new System.Drawing.Point(96, 240);
			this.comboBoxSpotlightFalloff2.Name = "comboBoxSpotlightFalloff2";
			this.comboBoxSpotlightFalloff2.Size = new System.Drawing.Size(120, 21);
			this.comboBoxSpotlightFalloff2.TabIndex = 28;
			this.comboBoxSpotlightFalloff2.SelectedIndexChanged += new System.EventHandler(this.comboBoxSpotlightFalloff2_SelectedIndexChanged);
			// 
			// comboBoxSpotlightFalloff
			// 
			this.comboBoxSpotlightFalloff.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSpotlightFalloff.Items.AddRange(new object[] {
																		  "None",
																		  "Linear",
																		  "Squared"});
			this.comboBoxSpotlightFalloff.Location = new System.Drawing.Point(56, 200);
			this.comboBoxSpotlightFalloff.Name = "comboBoxSpotlightFalloff";
			this.comboBoxSpotlightFalloff.Size = new System.Drawing.Size(120, 21);
			this.comboBoxSpotlightFalloff.TabIndex = 27;
			this.comboBoxSpotlightFalloff.SelectedIndexChanged += new System.EventHandler(this.comboBoxSpotlightFalloff_SelectedIndexChanged);
			// 
			// numericUpDownSpotlightRange
			// 
			this.numericUpDownSpotlightRange.DecimalPlaces = 5;
			this.numericUpDownSpotlightRange.Location = new System.Drawing.Point(56, 176);
			this.numericUpDownSpotlightRange.Maximum = new System.Decimal(new int[] {
																						100000,
																						0,
																						0,
																						0});
			this.numericUpDownSpotlightRange.Name = "numericUpDownSpotlightRange";
			this.numericUpDownSpotlightRange.TabIndex = 26;
			this.numericUpDownSpotlightRange.Enter += new System.EventHandler(this.numericUpDownSpotlightRange_Enter);
			this.numericUpDownSpotlightRange.ValueChanged += new System.EventHandler(this.numericUpDownSpotlightRange_ValueChanged);
			this.numericUpDownSpotlightRange.Leave += new System.EventHandler(this.numericUpDownSpotlightRange_Leave);
			// 
			// labelSpotlightOuterAngle
			// 
			this.labelSpotlightOuterAngle.Location = new System.Drawing.Point(8, 288);
			this.labelSpotlightOuterAngle.Name = "labelSpotlightOuterAngle";
			this.labelSpotlightOuterAngle.Size = new System.Drawing.Size(72, 16);
			this.labelSpotlightOuterAngle.TabIndex = 25;
			this.labelSpotlightOuterAngle.Text = "Outer Angle:";
			// 
			// labelSpotlightInnerAngle
			// 
			this.labelSpotlightInnerAngle.Location = new System.Drawing.Point(8, 264);
			this.labelSpotlightInnerAngle.Name = "labelSpotlightInnerAngle";
			this.labelSpotlightInnerAngle.Size = new System.Drawing.Size(72, 16);
			this.labelSpotlightInnerAngle.TabIndex = 24;
			this.labelSpotlightInnerAngle.Text = "Inner Angle:";
			// 
			// labelSpotlight1Falloff
			// 
			this.labelSpotlight1Falloff.Location = new System.Drawing.Point(8, 240);
			this.labelSpotlight1Falloff.Name = "labelSpotlight1Falloff";
			this.labelSpotlight1Falloff.Size = new System.Drawing.Size(88, 16);
			this.labelSpotlight1Falloff.TabIndex = 23;
			this.labelSpotlight1Falloff.Text = "Spotlight Falloff:";
			// 
			// labelSpotlightFalloff
			// 
			this.labelSpotlightFalloff.Location = new System.Drawing.Point(8, 200);
			this.labelSpotlightFalloff.Name = "labelSpotlightFalloff";
			this.labelSpotlightFalloff.Size = new System.Drawing.Size(40, 16);
			this.labelSpotlightFalloff.TabIndex = 22;
			this.labelSpotlightFalloff.Text = "Falloff:";
			// 
			// labelSpotlightRange
			// 
			this.labelSpotlightRange.Location = new System.Drawing.Point(8, 176);
			this.labelSpotlightRange.Name = "labelSpotlightRange";
			this.labelSpotlightRange.Size = new System.Drawing.Size(48, 16);
			this.labelSpotlightRange.TabIndex = 21;
			this.labelSpotlightRange.Text = "Range:";
			// 
			// labelSpotlightYaw
			// 
			this.labelSpotlightYaw.Location = new System.Drawing.Point(224, 184);
			this.labelSpotlightYaw.Name = "labelSpotlightYaw";
			this.labelSpotlightYaw.Size = new System.Drawing.Size(32, 16);
			this.labelSpotlightYaw.TabIndex = 20;
			this.labelSpotlightYaw.Text = "Yaw:";
			// 
			// labelSpotlightPitch
			// 
			this.labelSpotlightPitch.Location = new System.Drawing.Point(224, 160);
			this.labelSpotlightPitch.Name = "labelSpotlightPitch";
			this.labelSpotlightPitch.Size = new System.Drawing.Size(40, 16);
			this.labelSpotlightPitch.TabIndex = 19;
			this.labelSpotlightPitch.Text = "Pitch:";
			// 
			// numericUpDownSpotlightYaw
			// 
			this.numericUpDownSpotlightYaw.DecimalPlaces = 5;
			this.numericUpDownSpotlightYaw.Location = new System.Drawing.Point(272, 184);
			this.numericUpDownSpotlightYaw.Maximum = new System.Decimal(new int[] {
																					  360,
																					  0,
																					  0,
																					  0});
			this.numericUpDownSpotlightYaw.Name = "numericUpDownSpotlightYaw";
			this.numericUpDownSpotlightYaw.TabIndex = 17;
			this.numericUpDownSpotlightYaw.Enter += new System.EventHandler(this.numericUpDownSpotlightYaw_Enter);
			this.numericUpDownSpotlightYaw.ValueChanged += new System.EventHandler(this.numericUpDownSpotlightYaw_ValueChanged);
			this.numericUpDownSpotlightYaw.Leave += new System.EventHandler(this.numericUpDownSpotlightYaw_Leave);
			// 
			// numericUpDownSpotlightPitch
			// 
			this.numericUpDownSpotlightPitch.DecimalPlaces = 5;
			this.numericUpDownSpotlightPitch.Location = new System.Drawing.Point(272, 160);
			this.numericUpDownSpotlightPitch.Maximum = new System.Decimal(new int[] {
																						90,
																						0,
																						0,
																						0});
			this.numericUpDownSpotlightPitch.Minimum = new System.Decimal(new int[] {
																						90,
																						0,
																						0,
																						-2147483648});
			this.numericUpDownSpotlightPitch.Name = "numericUpDownSpotlightPitch";
			this.numericUpDownSpotlightPitch.TabIndex = 16;
			this.numericUpDownSpotlightPitch.Enter += new System.EventHandler(this.numericUpDownSpotlightPitch_Enter);
			this.numericUpDownSpotlightPitch.ValueChanged += new System.EventHandler(this.numericUpDownSpotlightPitch_ValueChanged);
			this.numericUpDownSpotlightPitch.Leave += new System.EventHandler(this.numericUpDownSpotlightPitch_Leave);
			// 
			// labelSpotlightRotation
			// 
			this.labelSpotlightRotation.Location = new System.Drawing.Point(216, 136);
			this.labelSpotlightRotation.Name = "labelSpotlightRotation";
			this.labelSpotlightRotation.Size = new System.Drawing.Size(56, 16);
			this.labelSpotlightRotation.TabIndex = 14;
			this.labelSpotlightRotation.Text = "Rotation:";
			// 
			// checkSpotlightShadow
			// 
			this.checkSpotlightShadow.Location = new System.Drawing.Point(16, 80);
			this.checkSpotlightShadow.Name = "checkSpotlightShadow";
			this.checkSpotlightShadow.TabIndex = 13;
			this.checkSpotlightShadow.Text = "Shadow Caster";
			this.checkSpotlightShadow.CheckedChanged += new System.EventHandler(this.checkSpotlightShadow_CheckedChanged);
			// 
			// labelSpotlightPosZ
			// 
			this.labelSpotlightPosZ.Location = new System.Drawing.Point(240, 96);
			this.labelSpotlightPosZ.Name = "labelSpotlightPosZ";
			this.labelSpotlightPosZ.Size = new System.Drawing.Size(16, 16);
			this.labelSpotlightPosZ.TabIndex = 12;
			this.labelSpotlightPosZ.Text = "Z:";
			// 
			// labelSpotlightPosY
			// 
			this.labelSpotlightPosY.Location = new System.Drawing.Point(240, 72);
			this.labelSpotlightPosY.Name = "labelSpotlightPosY";
			this.labelSpotlightPosY.Size = new System.Drawing.Size(16, 16);
			this.labelSpotlightPosY.TabIndex = 11;
			this.labelSpotlightPosY.Text = "Y:";
			// 
			// labelSpotlightPosX
			// 
			this.labelSpotlightPosX.Location = new System.Drawing.Point(240, 48);
			this.labelSpotlightPosX.Name = "labelSpotlightPosX";
			this.labelSpotlightPosX.Size = new System.Drawing.Size(24, 16);
			this.labelSpotlightPosX.TabIndex = 10;
			this.labelSpotlightPosX.Text = "X:";
			// 
			// numericUpDownSpotlightPosZ
			// 
			this.numericUpDownSpotlightPosZ.DecimalPlaces = 5;
			this.numericUpDownSpotlightPosZ.Location = new System.Drawing.Point(272, 96);
			this.numericUpDownSpotlightPosZ.Maximum = new System.Decimal(new int[] {
																					   100000,
																					   0,
																					   0,
																					   0});
			this.numericUpDownSpotlightPosZ.Minimum = new System.Decimal(new int[] {
																					   100000,
																					   0,
																					   0,
																					   -2147483648});
			this.numericUpDownSpotlightPosZ.Name = "numericUpDownSpotlightPosZ";
			this.numericUpDownSpotlightPosZ.TabIndex = 9;
			this.numericUpDownSpotlightPosZ.Enter += new System.EventHandler(this.numericUpDownSpotlightPosZ_Enter);
			this.numericUpDownSpotlightPosZ.ValueChanged += new System.EventHandler(this.numericUpDownSpotlightPosZ_ValueChanged);
			this.numericUpDownSpotlightPosZ.Leave += new System.EventHandler(this.numericUpDownSpotlightPosZ_Leave);
			// 
			// numericUpDownSpotlightPosY
			// 
			this.numericUpDownSpotlightPosY.DecimalPlaces = 5;
			this.numericUpDownSpotlightPosY.Location = new System.Drawing.Point(272, 72);
			this.numericUpDownSpotlightPosY.Maximum = new System.Decimal(new int[] {
																					   100000,
																					   0,
																					   0,
																					   0});
			this.numericUpDownSpotlightPosY.Minimum = new System.Decimal(new int[] {
																					   100000,
																					   0,
																					   0,
																					   -2147483648});
			this.numericUpDownSpotlightPosY.Name = "numericUpDownSpotlightPosY";
			this.numericUpDownSpotlightPosY.TabIndex = 8;
			this.numericUpDownSpotlightPosY.Enter += new System.EventHandler(this.numericUpDownSpotlightPosY_Enter);
			this.numericUpDownSpotlightPosY.ValueChanged += new System.EventHandler(this.numericUpDownSpotlightPosY_ValueChanged);
			this.numericUpDownSpotlightPosY.Leave += new System.EventHandler(this.numericUpDownSpotlightPosY_Leave);
			// 
			// numericUpDownSpotlightPosX
			// 
			this.numericUpDownSpotlightPosX.DecimalPlaces = 5;
			this.numericUpDownSpotlightPosX.Location = new System.Drawing.Point(272, 48);
			this.numericUpDownSpotlightPosX.Maximum = new System.Decimal(new int[] {
																					   100000,
																					   0,
																					   0,
																					   0});
			this.numericUpDownSpotlightPosX.Minimum = new System.Decimal(new int[] {
																					   100000,
																					   0,
																					   0,
																					   -2147483648});
			this.numericUpDownSpotlightPosX.Name = "numericUpDownSpotlightPosX";
			this.numericUpDownSpotlightPosX.TabIndex = 7;
			this.numericUpDownSpotlightPosX.Enter += new System.EventHandler(this.numericUpDownSpotlightPosX_Enter);
			this.numericUpDownSpotlightPosX.ValueChanged += new System.EventHandler(this.numericUpDownSpotlightPosX_ValueChanged);
			this.numericUpDownSpotlightPosX.Leave += new System.EventHandler(this.numericUpDownSpotlightPosX_Leave);
			// 
			// labelSpotlightPos
			// 
			this.labelSpotlightPos.Location = new System.Drawing.Point(216, 24);
			this.labelSpotlightPos.Name = "labelSpotlightPos";
			this.labelSpotlightPos.Size = new System.Drawing.Size(48, 16);
			this.labelSpotlightPos.TabIndex = 6;
			this.labelSpotlightPos.Text = "Position:";
			// 
			// buttonSpotlightColor
			// 
			this.buttonSpotlightColor.Location = new System.Drawing.Point(80, 128);
			this.buttonSpotlightColor.Name = "buttonSpotlightColor";
			this.buttonSpotlightColor.TabIndex = 5;
			this.buttonSpotlightColor.Text = "Color";
			this.buttonSpotlightColor.Click += new System.EventHandler(this.buttonSpotlightColor_Click);
			// 
			// panelSpotlightColor
			// 
			this.panelSpotlightColor.BackColor = System.Drawing.Color.White;
			this.panelSpotlightColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelSpotlightColor.Location = new System.Drawing.Point(8, 104);
			this.panelSpotlightColor.Name = "panelSpotlightColor";
			this.panelSpotlightColor.Size = new System.Drawing.Size(64, 64);
			this.panelSpotlightColor.TabIndex = 4;
			// 
			// comboBoxLightType
			// 
			this.comboBoxLightType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLightType.Items.AddRange(new object[] {
																   "Ambient",
																   "Point",
																   "Directional",
																   "Spotlight",
																   "Projected Light"});
			this.comboBoxLightType.Location = new System.Drawing.Point(48, 48);
			this.comboBoxLightType.Name = "comboBoxLightType";
			this.comboBoxLightType.Size = new System.Drawing.Size(144, 21);
			this.comboBoxLightType.TabIndex = 3;
			this.comboBoxLightType.SelectedIndexChanged += new System.EventHandler(this.comboBoxLightType_SelectedIndexChanged);
			// 
			// labelSpotlightType
			// 
			this.labelSpotlightType.Location = new System.Drawing.Point(8, 48);
			this.labelSpotlightType.Name = "labelSpotlightType";
			this.labelSpotlightType.Size = new System.Drawing.Size(40, 16);
			this.labelSpotlightType.TabIndex = 2;
			this.labelSpotlightType.Text = "Type:";
			// 
			// textSpotlightName
			// 
			this.textSpotlightName.Location = new System.Drawing.Point(48, 24);
			this.textSpotlightName.MaxLength = 128;
			this.textSpotlightName.Name = "textSpotlightName";
			this.textSpotlightName.Size = new System.Drawing.Size(144, 20);
			this.textSpotlightName.TabIndex = 1;
			this.textSpotlightName.Text = "";
			this.textSpotlightName.TextChanged += new System.EventHandler(this.textSpotlightName_TextChanged);
			this.textSpotlightName.Leave += new System.EventHandler(this.textSpotlightName_Leave);
			// 
			// labelSpotlightName
			// 
			this.labelSpotlightName.Location = new System.Drawing.Point(8, 24);
			this.labelSpotlightName.Name = "labelSpotlightName";
			this.labelSpotlightName.Size = new System.Drawing.Size(40, 16);
			this.labelSpotlightName.TabIndex = 0;
			this.labelSpotlightName.Text = "Name:";
			// 
			// colorDialogSpotlight
			// 
			this.colorDialogSpotlight.FullOpen = true;
			// 
			// SpotLight
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.Add(this.groupBoxSpotlight);
			this.Name = "SpotLight";
			this.Text = "SpotLight";
			this.groupBoxSpotlight.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightOuterAngle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightInnerAngle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightRange)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightYaw)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightPitch)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightPosZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightPosY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpotlightPosX)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Sets the edit flag and tells any listener that the light's type field has changed.
		/// </summary>
		public void UpdateEvent()
		{
			mainView.bIsEdited = true;
			LightInfoEventArgs lightInfoEvent = new LightInfoEventArgs(lNode, lightNode);
			if (OnLightTypeChanged != null) OnLightTypeChanged(this, lightInfoEvent);
		}

		/// <summary>
		/// Handler for moves made outside the panel, such as in the viewport. The position and
		/// rotation handlers are held off while the boxes are set, since the light already holds
		/// these values.
		/// </summary>
		public void ApplyLightNode(object lightNode, LightInfoEventArgs lightEvent)
		{
			UpdateEnable = false;
			numericUpDownSpotlightPosX.Value = (decimal)lightEvent.LightNode.position.X;
			numericUpDownSpotlightPosY.Value = (decimal)lightEvent.LightNode.position.Y;
			numericUpDownSpotlightPosZ.Value = (decimal)lightEvent.LightNode.position.Z;
			// Same wrapping and conversion as in the constructor.
			numericUpDownSpotlightYaw.Value = (decimal)WrapDegrees(lightEvent.LightNode.direction.Y * (180 / (float)System.Math.PI));
			numericUpDownSpotlightPitch.Value = (decimal)(lightEvent.LightNode.direction.X * (180 / (float)System.Math.PI));
			UpdateEnable = true;
		}

		/// <summary>
		/// C# % keeps the sign of the dividend, so adding 360 and taking % again maps any input
		/// into [0, 360). Example: -90 % 360 = -90, then +360 = 270, then % 360 = 270. For 450: 90
		/// + 360 = 450, and 450 % 360 = 90.
		/// </summary>
		private static float WrapDegrees(float degrees)
		{
			return ((degrees % 360) + 360) % 360;
		}

		public void Subscribe(XmlLightNode lightNode)
		{
			lightNode.OnLightChanged += new XmlLightNode.LightChangedHandler(ApplyLightNode);
		}
		
		/// <summary>
		/// Only the tree label changes while typing; the light's lightId is updated in
		/// textSpotlightName_Leave after the duplicate check.
		/// </summary>
		private void textSpotlightName_TextChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;

			lNode.Text = textSpotlightName.Text;
		}

		private void comboBoxLightType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 3 is this panel's own type, so it needs no change. Other indices are cast
			// directly to XmlLightType, which relies on the combo's item order matching the enum
			// values.
			if (comboBoxLightType.SelectedIndex != 3)
			{
				mainView.bIsEdited = true;

				lightNode.type = (XmlLightType)comboBoxLightType.SelectedIndex;

				UpdateEvent();
			}
		}

		private void buttonSpotlightColor_Click(object sender, System.EventArgs e)
		{
			// Opens the dialog on the current color. On cancel the panel keeps its color, and the
			// line after the if writes that same color back to the light.
			colorDialogSpotlight.Color = panelSpotlightColor.BackColor;
			DialogResult result = colorDialogSpotlight.ShowDialog();
			if (result == DialogResult.OK)
			{
				mainView.bIsEdited = true;

				panelSpotlightColor.BackColor = colorDialogSpotlight.Color;
			}
			lightNode.lightColor = panelSpotlightColor.BackColor;
		}

		private void checkSpotlightShadow_CheckedChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;

			lightNode.shadowcaster = checkSpotlightShadow.Checked;
		}

		private void numericUpDownSpotlightRange_ValueChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;

			// Converts decimal to float; the box limits range to 0 to 100000.
			lightNode.range = (float)numericUpDownSpotlightRange.Value;
		}

		private void comboBoxSpotlightFalloff_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;
			
			// The index is cast to XmlFalloffType, which relies on the None, Linear, Squared
			// order.
			lightNode.falloff = (XmlFalloffType)comboBoxSpotlightFalloff.SelectedIndex;
		}

		private void comboBoxSpotlightFalloff2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;

			lightNode.spotlightFalloff = (XmlFalloffType)comboBoxSpotlightFalloff2.SelectedIndex;
		}

		private void numericUpDownSpotlightInnerAngle_ValueChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;

			// Converts degrees to radians by dividing by 180/π; 45 degrees gives about 0.7854.
			lightNode.innerConeAngle = (float)numericUpDownSpotlightInnerAngle.Value / (180 / (float)System.Math.PI);
		}

		private void numericUpDownSpotlightOuterAngle_ValueChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;
						
			lightNode.outerConeAngle = (float)numericUpDownSpotlightOuterAngle.Value / (180 / (float)System.Math.PI);
		}

		private void numericUpDownSpotlightPosX_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				// All three boxes are read, because each handler fires for only one axis and the
				// light takes the whole vector at once.
				Vector3 pos = new Vector3((float)numericUpDownSpotlightPosX.Value,(float)numericUpDownSpotlightPosY.Value,(float)numericUpDownSpotlightPosZ.Value);
				
				lightNode.position = pos;
			}
		}

		private void numericUpDownSpotlightPosY_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				Vector3 pos = new Vector3((float)numericUpDownSpotlightPosX.Value,(float)numericUpDownSpotlightPosY.Value,(float)numericUpDownSpotlightPosZ.Value);
		
				lightNode.position = pos;
			}
		}

		private void numericUpDownSpotlightPosZ_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				Vector3 pos = new Vector3((float)numericUpDownSpotlightPosX.Value,(float)numericUpDownSpotlightPosY.Value,(float)numericUpDownSpotlightPosZ.Value);
			
				lightNode.position = pos;
			}
		}

		private void numericUpDownSpotlightPitch_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				// Builds (pitch, yaw, 0) in radians, mirroring how the constructor reads
				// direction.X and direction.Y. Pitch 30 and yaw 270 give about (0.5236, 4.7124,
				// 0).
				Vector3 rot = new Vector3((float)numericUpDownSpotlightPitch.Value / (180 / (float)System.Math.PI), (float)numericUpDownSpotlightYaw.Value / (180 / (float)System.Math.PI), 0);
												
				lightNode.direction = rot;
			}
		}

		private void numericUpDownSpotlightYaw_ValueChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				Vector3 rot = new Vector3((float)numericUpDownSpotlightPitch.Value / (180 / (float)System.Math.PI), (float)numericUpDownSpotlightYaw.Value / (180 / (float)System.Math.PI), 0);
												
				lightNode.direction = rot;
			}
		}

		private void numericUpDownSpotlightPosX_Leave(object sender, System.EventArgs e)
		{
			// With a zero step, UpButton leaves the number unchanged but makes the control parse
			// any text the user typed into Value. That raises ValueChanged, so the light gets the
			// typed value before focus moves. The step is then restored.
			decimal Temp = numericUpDownSpotlightPosX.Increment;
			numericUpDownSpotlightPosX.Increment = 0;
			numericUpDownSpotlightPosX.UpButton();
			numericUpDownSpotlightPosX.Increment = Temp;
		}

		private void numericUpDownSpotlightPosY_Leave(object sender, System.EventArgs e)
		{
			// Same commit of typed text as for X.
			decimal Temp = numericUpDownSpotlightPosY.Increment;
			numericUpDownSpotlightPosY.Increment = 0;
			numericUpDownSpotlightPosY.UpButton();
			numericUpDownSpotlightPosY.Increment = Temp;
		}

		private void numericUpDownSpotlightPosZ_Leave(object sender, System.EventArgs e)
		{
			// Same commit of typed text as for X.
			decimal Temp = numericUpDownSpotlightPosZ.Increment;
			numericUpDownSpotlightPosZ.Increment = 0;
			numericUpDownSpotlightPosZ.UpButton();
			numericUpDownSpotlightPosZ.Increment = Temp;
		}

		private void numericUpDownSpotlightPitch_Leave(object sender, System.EventArgs e)
		{
			// Same commit of typed text as for X.
			decimal Temp = numericUpDownSpotlightPitch.Increment;
			numericUpDownSpotlightPitch.Increment = 0;
			numericUpDownSpotlightPitch.UpButton();
			numericUpDownSpotlightPitch.Increment = Temp;
		}

		private void numericUpDownSpotlightYaw_Leave(object sender, System.EventArgs e)
		{
			// Same commit of typed text as for X.
			decimal Temp = numericUpDownSpotlightYaw.Increment;
			numericUpDownSpotlightYaw.Increment = 0;
			numericUpDownSpotlightYaw.UpButton();
			numericUpDownSpotlightYaw.Increment = Temp;
		}

		private void numericUpDownSpotlightRange_Leave(object sender, System.EventArgs e)
		{
			// Same commit of typed text as for X.
			decimal Temp = numericUpDownSpotlightRange.Increment;
			numericUpDownSpotlightRange.Increment = 0;
			numericUpDownSpotlightRange.UpButton();
			numericUpDownSpotlightRange.Increment = Temp;
		}

		private void numericUpDownSpotlightInnerAngle_Leave(object sender, System.EventArgs e)
		{
			// Same commit of typed text as for X.
			decimal Temp = numericUpDownSpotlightInnerAngle.Increment;
			numericUpDownSpotlightInnerAngle.Increment = 0;
			numericUpDownSpotlightInnerAngle.UpButton();
			numericUpDownSpotlightInnerAngle.Increment = Temp;
		}

		private void numericUpDownSpotlightOuterAngle_Leave(object sender, System.EventArgs e)
		{
			// Same commit of typed text as for X.
			decimal Temp = numericUpDownSpotlightOuterAngle.Increment;
			numericUpDownSpotlightOuterAngle.Increment = 0;
			numericUpDownSpotlightOuterAngle.UpButton();
			numericUpDownSpotlightOuterAngle.Increment = Temp;
		}

		private void textSpotlightName_Leave(object sender, System.EventArgs e)
		{
			// Walks up to the root so the duplicate check covers the whole scene tree.
			// Precondition: lNode has a parent, or rootNode.Parent throws.
			TreeNode rootNode = lNode.Parent;
			while (rootNode.Parent != null)
			{
				rootNode = rootNode.Parent;
			}
			if (mainView.CheckForDuplicateName(lNode, rootNode))
			{
				// On a duplicate, focus returns to the name box with its text selected, and the
				// tree label reverts to the stored lightId; the light itself is not renamed.
				MessageBox.Show("Light Node name '" + lNode.Text + "' is already in scene tree.");
				textSpotlightName.Focus();
				textSpotlightName.SelectAll();
				lNode.Text = lightNode.lightId;
			}
			else
			{
				// An empty name is refused: the stored lightId is put back into both the node and
				// the box. Setting the box's Text fires TextChanged, which sets the same label
				// again.
				if (lNode.Text != "")
				{	
					lightNode.lightId = lNode.Text;			
				}
				else
				{
					lNode.Text = lightNode.lightId;
					textSpotlightName.Text = lNode.Text;
				}
			}
		}

		private void numericUpDownSpotlightPosX_Enter(object sender, System.EventArgs e)
		{
			// Selects all the text on entry so that typing replaces the value rather than
			// inserting into it.
			numericUpDownSpotlightPosX.Select(0, numericUpDownSpotlightPosX.Text.Length);
		}

		private void numericUpDownSpotlightPosY_Enter(object sender, System.EventArgs e)
		{
			numericUpDownSpotlightPosY.Select(0, numericUpDownSpotlightPosY.Text.Length);
		}

		private void numericUpDownSpotlightPosZ_Enter(object sender, System.EventArgs e)
		{
			numericUpDownSpotlightPosZ.Select(0, numericUpDownSpotlightPosZ.Text.Length);
		}

		private void numericUpDownSpotlightPitch_Enter(object sender, System.EventArgs e)
		{
			numericUpDownSpotlightPitch.Select(0, numericUpDownSpotlightPitch.Text.Length);
		}

		private void numericUpDownSpotlightYaw_Enter(object sender, System.EventArgs e)
		{
			numericUpDownSpotlightYaw.Select(0, numericUpDownSpotlightYaw.Text.Length);
		}

		private void numericUpDownSpotlightRange_Enter(object sender, System.EventArgs e)
		{
			numericUpDownSpotlightRange.Select(0, numericUpDownSpotlightRange.Text.Length);
		}

		private void numericUpDownSpotlightInnerAngle_Enter(object sender, System.EventArgs e)
		{
			numericUpDownSpotlightInnerAngle.Select(0, numericUpDownSpotlightInnerAngle.Text.Length);
		}

		private void numericUpDownSpotlightOuterAngle_Enter(object sender, System.EventArgs e)
		{
			numericUpDownSpotlightOuterAngle.Select(0, numericUpDownSpotlightOuterAngle.Text.Length);
		}

		/// <summary>
		/// Exposes the group box that holds every control on this form.
		/// </summary>
		public GroupBox spotLightBox
		{
			get{return this.groupBoxSpotlight;}
		}
	}
}
