/*
 * Provides a window form that edits one directional light, attached to a tree node whose Tag holds
 * a GEMLight. The constructor copies the light's XmlLightNode values into the controls, converting
 * the stored direction from radians to degrees. It then subscribes to the node's change event so
 * outside edits refresh the position and rotation fields. Each control handler writes its value
 * back to the same XmlLightNode and sets mainView.bIsEdited. Picking another light type in the
 * combo box stores the new type and raises OnLightTypeChanged so a listener can swap this editor
 * for another one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL 
{
	public class DirectionalLight : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox comboBoxLightType;
		private System.Windows.Forms.GroupBox groupBoxDirectional;
		private System.Windows.Forms.Label labelDirectionalName;
		private System.Windows.Forms.Label labelDirectionalPosZ;
		private System.Windows.Forms.Label labelDirectionalPosY;
		private System.Windows.Forms.Label labelDirectionalPosX;
		private System.Windows.Forms.NumericUpDown numericUpDownDirectionalPosZ;
		private System.Windows.Forms.NumericUpDown numericUpDownDirectionalPosY;
		private System.Windows.Forms.NumericUpDown numericUpDownDirectionalPosX;
		private System.Windows.Forms.Label labelDirectionalPos;
		private System.Windows.Forms.Button buttonDirectionalColor;
		private System.Windows.Forms.Panel panelDirectionalColor;
		private System.Windows.Forms.Label labelDirectionalType;
		private System.Windows.Forms.TextBox textDirectionalName;
		private System.Windows.Forms.CheckBox checkDirectionalShadow;
		private System.Windows.Forms.Label labelDirectionalRotation;
		private System.Windows.Forms.Label labelDirectionalYaw;
		private System.Windows.Forms.Label labelDirectionalPitch;
		private System.Windows.Forms.NumericUpDown numericUpDownDirectionalYaw;
		private System.Windows.Forms.NumericUpDown numericUpDownDirectionalPitch;
		private System.Windows.Forms.ColorDialog colorDialogDirectional;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The light data this form reads and writes; it is taken from the GEMLight in the tree
		/// node's Tag.
		/// </summary>
		private XmlLightNode lightNode = null;
		public delegate void LightChangedTypeHandler(object lightNode, LightInfoEventArgs lightType);
		/// <summary>
		/// Raised by UpdateEvent after the combo box switches the light away from Directional; the
		/// args carry both the tree node and the light data.
		/// </summary>
		public LightChangedTypeHandler OnLightTypeChanged;
		/// <summary>
		/// Tree node shown in the scene tree; its Text mirrors the name box while typing.
		/// </summary>
		private TreeNode lNode = null;

		/// <summary>
		/// While false, the value handlers skip writing back, so loading controls one at a time
		/// does not store half-updated vectors.
		/// </summary>
		private bool UpdateEnable = true;

		/// <summary>
		/// Expects node.Tag to be a GEMLight; any other Tag makes the cast throw.
		/// </summary>
		public DirectionalLight(TreeNode node)
		{
			InitializeComponent();

			lNode = node;
			GEMLight light = (GEMLight)lNode.Tag;
			this.lightNode = light.baseLight;
			// Index 2 is "Directional"; the SelectedIndexChanged handler ignores index 2, so this
			// preset does not raise a type change.
			this.comboBoxLightType.SelectedIndex = 2;
			this.comboBoxLightType.Text = this.comboBoxLightType.SelectedItem.ToString();

			// Without this guard, setting X first would store position (X, old Y, old Z) and then
			// keep rewriting it as each field loads.
			this.UpdateEnable = false;
			this.textDirectionalName.Text = this.lightNode.lightId;
			this.numericUpDownDirectionalPosX.Value = (decimal) this.lightNode.position.X;
			this.numericUpDownDirectionalPosY.Value = (decimal) this.lightNode.position.Y;
			this.numericUpDownDirectionalPosZ.Value = (decimal) this.lightNode.position.Z;
			this.panelDirectionalColor.BackColor = this.lightNode.lightColor;
			// 57.295776 is degrees per radian, so a stored Y of 1.5708 shows as 90. Setting Value
			// outside the control's range (yaw 0..360, pitch -90..90) throws.
			this.numericUpDownDirectionalYaw.Value = (decimal) (this.lightNode.direction.Y*57.295776f);
			this.numericUpDownDirectionalPitch.Value = (decimal) (this.lightNode.direction.X*57.295776f);
			this.checkDirectionalShadow.Checked = this.lightNode.shadowcaster;
			this.UpdateEnable = true;

			Subscribe(this.lightNode);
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
			this.groupBoxDirectional = new System.Windows.Forms.GroupBox();
			this.labelDirectionalYaw = new System.Windows.Forms.Label();
			this.labelDirectionalPitch = new System.Windows.Forms.Label();
			this.numericUpDownDirectionalYaw = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownDirectionalPitch = new System.Windows.Forms.NumericUpDown();
			this.labelDirectionalRotation = new System.Windows.Forms.Label();
			this.checkDirectionalShadow = new System.Windows.Forms.CheckBox();
			this.labelDirectionalPosZ = new System.Windows.Forms.Label();
			this.labelDirectionalPosY = new System.Windows.Forms.Label();
			this.labelDirectionalPosX = new System.Windows.Forms.Label();
			this.numericUpDownDirectionalPosZ = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownDirectionalPosY = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownDirectionalPosX = new System.Windows.Forms.NumericUpDown();
			this.labelDirectionalPos = new System.Windows.Forms.Label();
			this.buttonDirectionalColor = new System.Windows.Forms.Button();
			this.panelDirectionalColor = new System.Windows.Forms.Panel();
			this.comboBoxLightType = new System.Windows.Forms.ComboBox();
			this.labelDirectionalType = new System.Windows.Forms.Label();
			this.textDirectionalName = new System.Windows.Forms.TextBox();
			this.labelDirectionalName = new System.Windows.Forms.Label();
			this.colorDialogDirectional = new System.Windows.Forms.ColorDialog();
			this.groupBoxDirectional.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalYaw)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalPitch)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalPosZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalPosY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalPosX)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxDirectional
			// 
			this.groupBoxDirectional.Controls.Add(this.labelDirectionalYaw);
			this.groupBoxDirectional.Controls.Add(this.labelDirectionalPitch);
			this.groupBoxDirectional.Controls.Add(this.numericUpDownDirectionalYaw);
			this.groupBoxDirectional.Controls.Add(this.numericUpDownDirectionalPitch);
			this.groupBoxDirectional.Controls.Add(this.labelDirectionalRotation);
			this.groupBoxDirectional.Controls.Add(this.checkDirectionalShadow);
			this.groupBoxDirectional.Controls.Add(this.labelDirectionalPosZ);
			this.groupBoxDirectional.Controls.Add(this.labelDirectionalPosY);
			this.groupBoxDirectional.Controls.Add(this.labelDirectionalPosX);
			this.groupBoxDirectional.Controls.Add(this.numericUpDownDirectionalPosZ);
			this.groupBoxDirectional.Controls.Add(this.numericUpDownDirectionalPosY);
			this.groupBoxDirectional.Controls.Add(this.numericUpDownDirectionalPosX);
			this.groupBoxDirectional.Controls.Add(this.labelDirectionalPos);
			this.groupBoxDirectional.Controls.Add(this.buttonDirectionalColor);
			this.groupBoxDirectional.Controls.Add(this.panelDirectionalColor);
			this.groupBoxDirectional.Controls.Add(this.comboBoxLightType);
			this.groupBoxDirectional.Controls.Add(this.labelDirectionalType);
			this.groupBoxDirectional.Controls.Add(this.textDirectionalName);
			this.groupBoxDirectional.Controls.Add(this.labelDirectionalName);
			this.groupBoxDirectional.Location = new System.Drawing.Point(8, 8);
			this.groupBoxDirectional.Name = "groupBoxDirectional";
			this.groupBoxDirectional.Size = new System.Drawing.Size(432, 240);
			this.groupBoxDirectional.TabIndex = 2;
			this.groupBoxDirectional.TabStop = false;
			this.groupBoxDirectional.Text = "Directional Light";
			// 
			// labelDirectionalYaw
			// 
			this.labelDirectionalYaw.Location = new System.Drawing.Point(224, 184);
			this.labelDirectionalYaw.Name = "labelDirectionalYaw";
			this.labelDirectionalYaw.Size = new System.Drawing.Size(32, 16);
			this.labelDirectionalYaw.TabIndex = 20;
			this.labelDirectionalYaw.Text = "Yaw:";
			// 
			// labelDirectionalPitch
			// 
			this.labelDirectionalPitch.Location = new System.Drawing.Point(224, 160);
			this.labelDirectionalPitch.Name = "labelDirectionalPitch";
			this.labelDirectionalPitch.Size = new System.Drawing.Size(40, 16);
			this.labelDirectionalPitch.TabIndex = 19;
			this.labelDirectionalPitch.Text = "Pitch:";
			// 
			// numericUpDownDirectionalYaw
			// 
			this.numericUpDownDirectionalYaw.DecimalPlaces = 5;
			this.numericUpDownDirectionalYaw.Location = new System.Drawing.Point(272, 184);
			this.numericUpDownDirectionalYaw.Maximum = new decimal(new int[] {
																				 360,
																				 0,
																				 0,
																				 0});
			this.numericUpDownDirectionalYaw.Name = "numericUpDownDirectionalYaw";
			this.numericUpDownDirectionalYaw.TabIndex = 17;
			this.numericUpDownDirectionalYaw.Enter += new System.EventHandler(this.numericUpDownDirectionalYaw_Enter);
			this.numericUpDownDirectionalYaw.ValueChanged += new System.EventHandler(this.numericUpDownDirectionalYaw_ValueChanged);
			this.numericUpDownDirectionalYaw.Leave += new System.EventHandler(this.numericUpDownDirectionalYaw_Leave);
			// 
			// numericUpDownDirectionalPitch
			// 
			this.numericUpDownDirectionalPitch.DecimalPlaces = 5;
			this.numericUpDownDirectionalPitch.Location = new System.Drawing.Point(272, 160);
			this.numericUpDownDirectionalPitch.Maximum = new decimal(new int[] {
																				   90,
																				   0,
																				   0,
																				   0});
			this.numericUpDownDirectionalPitch.Minimum = new decimal(new int[] {
																				   90,
																				   0,
																				   0,
																				   -2147483648});
			this.numericUpDownDirectionalPitch.Name = "numericUpDownDirectionalPitch";
			this.numericUpDownDirectionalPitch.TabIndex = 16;
			this.numericUpDownDirectionalPitch.Enter += new System.EventHandler(this.numericUpDownDirectionalPitch_Enter);
			this.numericUpDownDirectionalPitch.ValueChanged += new System.EventHandler(this.numericUpDownDirectionalPitch_ValueChanged);
			this.numericUpDownDirectionalPitch.Leave += new System.EventHandler(this.numericUpDownDirectionalPitch_Leave);
			// 
			// labelDirectionalRotation
			// 
			this.labelDirectionalRotation.Location = new System.Drawing.Point(216, 136);
			this.labelDirectionalRotation.Name = "labelDirectionalRotation";
			this.labelDirectionalRotation.Size = new System.Drawing.Size(56, 16);
			this.labelDirectionalRotation.TabIndex = 14;
			this.labelDirectionalRotation.Text = "Rotation:";
			// 
			// checkDirectionalShadow
			// 
			this.checkDirectionalShadow.Location = new System.Drawing.Point(16, 80);
			this.checkDirectionalShadow.Name = "checkDirectionalShadow";
			this.checkDirectionalShadow.TabIndex = 13;
			this.checkDirectionalShadow.Text = "Shadow Caster";
			this.checkDirectionalShadow.CheckedChanged += new System.EventHandler(this.checkDirectionalShadow_CheckedChanged);
			// 
			// labelDirectionalPosZ
			// 
			this.labelDirectionalPosZ.Location = new System.Drawing.Point(240, 96);
			this.labelDirectionalPosZ.Name = "labelDirectionalPosZ";
			this.labelDirectionalPosZ.Size = new System.Drawing.Size(16, 16);
			this.labelDirectionalPosZ.TabIndex = 12;
			this.labelDirectionalPosZ.Text = "Z:";
			// 
			// labelDirectionalPosY
			// 
			this.labelDirectionalPosY.Location = new System.Drawing.Point(240, 72);
			this.labelDirectionalPosY.Name = "labelDirectionalPosY";
			this.labelDirectionalPosY.Size = new System.Drawing.Size(16, 16);
			this.labelDirectionalPosY.TabIndex = 11;
			this.labelDirectionalPosY.Text = "Y:";
			// 
			// labelDirectionalPosX
			// 
			this.labelDirectionalPosX.Location = new System.Drawing.Point(240, 48);
			this.labelDirectionalPosX.Name = "labelDirectionalPosX";
			this.labelDirectionalPosX.Size = new System.Drawing.Size(24, 16);
			this.labelDirectionalPosX.TabIndex = 10;
			this.labelDirectionalPosX.Text = "X:";
			// 
			// numericUpDownDirectionalPosZ
			// 
			this.numericUpDownDirectionalPosZ.DecimalPlaces = 5;
			this.numericUpDownDirectionalPosZ.Location = new System.Drawing.Point(272, 96);
			this.numericUpDownDirectionalPosZ.Maximum = new decimal(new int[] {
																				  100000,
																				  0,
																				  0,
																				  0});
			this.numericUpDownDirectionalPosZ.Minimum = new decimal(new int[] {
																				  100000,
																				  0,
																				  0,
																				  -2147483648});
			this.numericUpDownDirectionalPosZ.Name = "numericUpDownDirectionalPosZ";
			this.numericUpDownDirectionalPosZ.TabIndex = 9;
			this.numericUpDownDirectionalPosZ.Enter += new System.EventHandler(this.numericUpDownDirectionalPosZ_Enter);
			this.numericUpDownDirectionalPosZ.ValueChanged += new System.EventHandler(this.numericUpDownDirectionalPosZ_ValueChanged);
			this.numericUpDownDirectionalPosZ.Leave += new System.EventHandler(this.numericUpDownDirectionalPosZ_Leave);
			// 
			// numericUpDownDirectionalPosY
			// 
			this.numericUpDownDirectionalPosY.DecimalPlaces = 5;
			this.numericUpDownDirectionalPosY.Location = new System.Drawing.Point(272, 72);
			this.numericUpDownDirectionalPosY.Maximum = new decimal(new int[] {
																				  100000,
																				  0,
																				  0,
																				  0});
			this.numericUpDownDirectionalPosY.Minimum = new decimal(new int[] {
																				  100000,
																				  0,
																				  0,
																				  -2147483648});
			this.numericUpDownDirectionalPosY.Name = "numericUpDownDirectionalPosY";
			this.numericUpDownDirectionalPosY.TabIndex = 8;
			this.numericUpDownDirectionalPosY.Enter += new System.EventHandler(this.numericUpDownDirectionalPosY_Enter);
			this.numericUpDownDirectionalPosY.ValueChanged += new System.EventHandler(this.numericUpDownDirectionalPosY_ValueChanged);
			this.numericUpDownDirectionalPosY.Leave += new System.EventHandler(this.numericUpDownDirectionalPosY_Leave);
			// 
			// numericUpDownDirectionalPosX
			// 
			this.numericUpDownDirectionalPosX.DecimalPlaces = 5;
			this.numericUpDownDirectionalPosX.Location = new System.Drawing.Point(272, 48);
			this.numericUpDownDirectionalPosX.Maximum = new decimal(new int[] {
																				  100000,
																				  0,
																				  0,
																				  0});
			this.numericUpDownDirectionalPosX.Minimum = new decimal(new int[] {
																				  100000,
																				  0,
																				  0,
																				  -2147483648});
			this.numericUpDownDirectionalPosX.Name = "numericUpDownDirectionalPosX";
			this.numericUpDownDirectionalPosX.TabIndex = 7;
			this.numericUpDownDirectionalPosX.Enter += new System.EventHandler(this.numericUpDownDirectionalPosX_Enter);
			this.numericUpDownDirectionalPosX.ValueChanged += new System.EventHandler(this.numericUpDownDirectionalPosX_ValueChanged);
			this.numericUpDownDirectionalPosX.Leave += new System.EventHandler(this.numericUpDownDirectionalPosX_Leave);
			// 
			// labelDirectionalPos
			// 
			this.labelDirectionalPos.Location = new System.Drawing.Point(216, 24);
			this.labelDirectionalPos.Name = "labelDirectionalPos";
			this.labelDirectionalPos.Size = new System.Drawing.Size(48, 16);
			this.labelDirectionalPos.TabIndex = 6;
			this.labelDirectionalPos.Text = "Position:";
			// 
			// buttonDirectionalColor
			// 
			this.buttonDirectionalColor.Location = new System.Drawing.Point(80, 160);
			this.buttonDirectionalColor.Name = "buttonDirectionalColor";
			this.buttonDirectionalColor.TabIndex = 5;
			this.buttonDirectionalColor.Text = "Color";
			this.buttonDirectionalColor.Click += new System.EventHandler(this.buttonDirectionalColor_Click);
			// 
			// panelDirectionalColor
			// 
			this.panelDirectionalColor.BackColor = System.Drawing.Color.White;
			this.panelDirectionalColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelDirectionalColor.Location = new System.Drawing.Point(8, 136);
			this.panelDirectionalColor.Name = "panelDirectionalColor";
			this.panelDirectionalColor.Size = new System.Drawing.Size(64, 64);
			this.panelDirectionalColor.TabIndex = 4;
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
			// labelDirectionalType
			// 
			this.labelDirectionalType.Location = new System.Drawing.Point(8, 48);
			this.labelDirectionalType.Name = "labelDirectionalType";
			this.labelDirectionalType.Size = new System.Drawing.Size(40, 16);
			this.labelDirectionalType.TabIndex = 2;
			this.labelDirectionalType.Text = "Type:";
			// 
			// textDirectionalName
			// 
			this.textDirectionalName.Location = new System.Drawing.Point(48, 24);
			this.textDirectionalName.MaxLength = 128;
			this.textDirectionalName.Name = "textDirectionalName";
			this.textDirectionalName.Size = new System.Drawing.Size(144, 20);
			this.textDirectionalName.TabIndex = 1;
			this.textDirectionalName.Text = "";
			this.textDirectionalName.TextChanged += new System.EventHandler(this.textDirectionalName_TextChanged);
			this.textDirectionalName.Leave += new System.EventHandler(this.textDirectionalName_Leave);
			// 
			// labelDirectionalName
			// 
			this.labelDirectionalName.Location = new System.Drawing.Point(8, 24);
			this.labelDirectionalName.Name = "labelDirectionalName";
			this.labelDirectionalName.Size = new System.Drawing.Size(40, 16);
			this.labelDirectionalName.TabIndex = 0;
			this.labelDirectionalName.Text = "Name:";
			// 
			// colorDialogDirectional
			// 
			this.colorDialogDirectional.FullOpen = true;
			// 
			// DirectionalLight
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.Add(this.groupBoxDirectional);
			this.Name = "DirectionalLight";
			this.Text = "DirectionalLight";
			this.groupBoxDirectional.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalYaw)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalPitch)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalPosZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalPosY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDirectionalPosX)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		public void UpdateEvent()
		{
			// Marks the scene as changed before notifying, so a listener that replaces this form
			// still sees the edited flag.
			mainView.bIsEdited = true;
			LightInfoEventArgs e = new LightInfoEventArgs(this.lNode, this.lightNode);
			if (OnLightTypeChanged != null)
				OnLightTypeChanged(this, e);
		}
		/// <summary>
		/// Handler for XmlLightNode.OnLightChanged. It runs with UpdateEnable left true, so each
		/// assignment fires the matching ValueChanged handler, which writes the same values back
		/// into the light.
		/// </summary>
		public void ApplyLightNode(Object lightNode, LightInfoEventArgs lightEvent)
		{
			this.numericUpDownDirectionalPosX.Value = (decimal) lightEvent.LightNode.position.X;
			this.numericUpDownDirectionalPosY.Value = (decimal) lightEvent.LightNode.position.Y;
			this.numericUpDownDirectionalPosZ.Value = (decimal) lightEvent.LightNode.position.Z;

			this.numericUpDownDirectionalYaw.Value = (decimal) (lightEvent.LightNode.direction.Y*57.295776f);
			this.numericUpDownDirectionalPitch.Value = (decimal) (lightEvent.LightNode.direction.X*57.295776f);
		}
		/// <summary>
		/// Seeds the dialog with the current swatch colour. On cancel the swatch is unchanged and
		/// that same colour is still written to lightColor.
		/// </summary>
		private void buttonDirectionalColor_Click(object sender, System.EventArgs e)
		{
			this.colorDialogDirectional.Color = this.panelDirectionalColor.BackColor;
			if (this.colorDialogDirectional.ShowDialog() == DialogResult.OK)
			{
				mainView.bIsEdited = true;
				this.panelDirectionalColor.BackColor = this.colorDialogDirectional.Color;
			}
			this.lightNode.lightColor = this.panelDirectionalColor.BackColor;
		}

		private void numericUpDownDirectionalPosX_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.UpdateEnable)
			{
				mainView.bIsEdited = true;
				// Rebuilds the whole vector from all three boxes, so the X, Y and Z handlers
				// produce identical results.
				Vector3 Pos = new Vector3((float)numericUpDownDirectionalPosX.Value, 
										 (float)numericUpDownDirectionalPosY.Value, 
										 (float)numericUpDownDirectionalPosZ.Value);
				lightNode.position = Pos;
			}
		}

		private void numericUpDownDirectionalPosY_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.UpdateEnable)
			{
				mainView.bIsEdited = true;
				Vector3 Pos = new Vector3((float)numericUpDownDirectionalPosX.Value, 
										 (float)numericUpDownDirectionalPosY.Value, 
										 (float)numericUpDownDirectionalPosZ.Value);
				lightNode.position = Pos;
			}
		}

		private void numericUpDownDirectionalPosZ_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.UpdateEnable)
			{
				mainView.bIsEdited = true;
				Vector3 Pos = new Vector3((float)numericUpDownDirectionalPosX.Value, 
										 (float)numericUpDownDirectionalPosY.Value, 
										 (float)numericUpDownDirectionalPosZ.Value);
				lightNode.position = Pos;
			}
		}

		private void numericUpDownDirectionalPitch_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.UpdateEnable)
			{
				mainView.bIsEdited = true;
				// Converts degrees back to radians: pitch goes to X, yaw to Y, and Z is always 0.
				// For example, pitch 45 becomes about 0.7854.
				Vector3 dir = new Vector3((float)numericUpDownDirectionalPitch.Value / 57.295776f, 
										  (float)numericUpDownDirectionalYaw.Value / 57.295776f, 
										  0);
				lightNode.direction = dir;
			}
		}

		private void numericUpDownDirectionalYaw_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.UpdateEnable)
			{
				mainView.bIsEdited = true;
				Vector3 dir = new Vector3((float)numericUpDownDirectionalPitch.Value / 57.295776f, 
										  (float)numericUpDownDirectionalYaw.Value / 57.295776f, 
										  0);
				lightNode.direction = dir;
			}
		}

		/// <summary>
		/// Not guarded by UpdateEnable, so the constructor's load of the checkbox also sets
		/// bIsEdited when the value differs.
		/// </summary>
		private void checkDirectionalShadow_CheckedChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;
			lightNode.shadowcaster = this.checkDirectionalShadow.Checked;
		}

		private void comboBoxLightType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The selected index is cast straight to XmlLightType, so the item order ("Ambient" at
			// 0 through "Projected Light" at 4) must match the enum's values.
			if (this.comboBoxLightType.SelectedIndex != 2)
			{
				mainView.bIsEdited = true;
				lightNode.type = (XmlLightType)this.comboBoxLightType.SelectedIndex;
				UpdateEvent();
			}
		}

		/// <summary>
		/// Only the tree label changes while typing; lightId is committed or reverted in
		/// textDirectionalName_Leave.
		/// </summary>
		private void textDirectionalName_TextChanged(object sender, System.EventArgs e)
		{
			if (this.UpdateEnable)
			{
				mainView.bIsEdited = true;
				lNode.Text = this.textDirectionalName.Text;
			}
		}

		/// <summary>
		/// Each call adds another handler, so calling it twice makes ApplyLightNode run twice per
		/// change.
		/// </summary>
		public void Subscribe(XmlLightNode lightNode)			
		{
			lightNode.OnLightChanged += new XmlLightNode.LightChangedHandler(this.ApplyLightNode);
		}

		#region leave
		/// <summary>
		/// With Increment set to 0, UpButton makes the control parse the typed text and commit it
		/// without stepping, which fires ValueChanged if the number changed. The original step is
		/// restored afterwards.
		/// </summary>
		private void numericUpDownDirectionalPosX_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownDirectionalPosX.Increment;
			numericUpDownDirectionalPosX.Increment = 0;
			numericUpDownDirectionalPosX.UpButton();			
			numericUpDownDirectionalPosX.Increment = temp;
		}

		private void numericUpDownDirectionalPosY_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownDirectionalPosY.Increment;
			numericUpDownDirectionalPosY.Increment = 0;
			numericUpDownDirectionalPosY.UpButton();			
			numericUpDownDirectionalPosY.Increment = temp;
		}

		private void numericUpDownDirectionalPosZ_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownDirectionalPosZ.Increment;
			numericUpDownDirectionalPosZ.Increment = 0;
			numericUpDownDirectionalPosZ.UpButton();			
			numericUpDownDirectionalPosZ.Increment = temp;
		}

		private void numericUpDownDirectionalPitch_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownDirectionalPitch.Increment;
			numericUpDownDirectionalPitch.Increment = 0;
			numericUpDownDirectionalPitch.UpButton();			
			numericUpDownDirectionalPitch.Increment = temp;
		}

		private void numericUpDownDirectionalYaw_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownDirectionalYaw.Increment;
			numericUpDownDirectionalYaw.Increment = 0;
			numericUpDownDirectionalYaw.UpButton();			
			numericUpDownDirectionalYaw.Increment = temp;
		}

		/// <summary>
		/// Climbs to the tree root so that the duplicate check covers the whole scene tree. This
		/// requires lNode to have a parent.
		/// </summary>
		private void textDirectionalName_Leave(object sender, System.EventArgs e)
		{
			TreeNode tn = lNode.Parent;
			while (tn.Parent != null)
				tn = tn.Parent;

			// On a duplicate name, focus returns to the text box and the tree label reverts to the
			// stored lightId. The box itself keeps the rejected text so it can be edited.
			if (mainView.CheckForDuplicateName(lNode, tn))
			{
				MessageBox.Show("Light Node name '" + lNode.Text + "' is already in scene tree.");
				this.textDirectionalName.Focus();
				this.textDirectionalName.SelectAll();
				lNode.Text = this.lightNode.lightId;
			}
			else
			{
				// An empty name is not stored; both the tree label and the box are restored to the
				// previous lightId.
				if (lNode.Text != "")
				{
					lightNode.lightId = lNode.Text;
				}
				else
				{
					lNode.Text = lightNode.lightId;
					this.textDirectionalName.Text = lNode.Text;
				}
			}
		}
		#endregion
		#region enter
		/// <summary>
		/// Selects all the text on entry so typing replaces the value instead of inserting into it.
		/// </summary>
		private void numericUpDownDirectionalPosX_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownDirectionalPosX.Select(0, this.numericUpDownDirectionalPosX.Text.Length);
		}

		private void numericUpDownDirectionalPosY_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownDirectionalPosY.Select(0, this.numericUpDownDirectionalPosY.Text.Length);
		}

		private void numericUpDownDirectionalPosZ_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownDirectionalPosZ.Select(0, this.numericUpDownDirectionalPosZ.Text.Length);
		}

		private void numericUpDownDirectionalPitch_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownDirectionalPitch.Select(0, this.numericUpDownDirectionalPitch.Text.Length);
		}

		private void numericUpDownDirectionalYaw_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownDirectionalYaw.Select(0, this.numericUpDownDirectionalYaw.Text.Length);
		}
		#endregion

		#region get
		/// <summary>
		/// Exposes the group box so other code can reuse the configured controls.
		/// </summary>
		public GroupBox directionalBox
		{
			get{return this.groupBoxDirectional;}
		}
		#endregion
	}
}
