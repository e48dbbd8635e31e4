/*
 * Edits one vector parameter taken from a tree node's Tag, using four numeric boxes (W, X, Y, Z),
 * an optional clamp range, a normalize button and a button that marks the parameter as a color.
 * The constructor copies the parameter into the controls with UpdateEnable off, so the
 * ValueChanged handlers that fire while loading write nothing back. After loading, each edit
 * writes into parameter.vValue[0] or the clamp fields, sets mainView.bIsEdited, stores the
 * parameter back on the node and raises OnParameterValueChanged. The color button raises
 * OnParameterTypeChanged instead. Clamping works by narrowing the Minimum and Maximum of the
 * component boxes, which the control then enforces on typed and stepped values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// An editor bound to one tree node for its whole life; the node and its parameter are fixed in
	/// the constructor and never replaced.
	/// </summary>
	public class MaterialVector : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxInformation;
		private System.Windows.Forms.Label labelCommentData;
		private System.Windows.Forms.Label labelComments;
		private System.Windows.Forms.GroupBox groupBoxValue;
		private System.Windows.Forms.Label labelVectorW;
		private System.Windows.Forms.Label labelVectorX;
		private System.Windows.Forms.Label labelVectorY;
		private System.Windows.Forms.Label labelVectorZ;
		private System.Windows.Forms.NumericUpDown numericUpDownVectorW;
		private System.Windows.Forms.NumericUpDown numericUpDownVectorX;
		private System.Windows.Forms.NumericUpDown numericUpDownVectorY;
		private System.Windows.Forms.NumericUpDown numericUpDownVectorZ;
		private System.Windows.Forms.Button buttonNormalize;
		private System.Windows.Forms.CheckBox checkBoxClamp;
		private System.Windows.Forms.Label labelTo;
		private System.Windows.Forms.NumericUpDown numericUpDownMaxClamp;
		private System.Windows.Forms.NumericUpDown numericUpDownMinClamp;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The parameter being edited, taken from tNode.Tag; the handlers change it and then assign
		/// it back to the node's Tag.
		/// </summary>
		Parameter parameter;
		TreeNode  tNode;
		private System.Windows.Forms.Button buttonMakeColor;

		/// <summary>
		/// False only while the constructor loads the controls; every ValueChanged, CheckedChanged
		/// and Click handler checks it, but the Leave and Enter handlers do not.
		/// </summary>
		bool UpdateEnable = true;

		public delegate void ParameterChangedTypeHandler(object parameter, ParameterInfoEventArgs e);
		public delegate void ParameterChangedValueHandler(object parameter, ParameterInfoEventArgs e);

		/// <summary>
		/// Public delegate fields, not events, so outside code assigns or combines handlers
		/// directly and each raise checks for null first. Value handlers receive the tree node as
		/// sender from the ValueChanged and clamp paths, but the parameter itself from Normalize
		/// and the component Leave handlers.
		/// </summary>
		public  ParameterChangedTypeHandler  OnParameterTypeChanged;
		public  ParameterChangedValueHandler OnParameterValueChanged;

		public MaterialVector(TreeNode sNode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			UpdateEnable = false;

			tNode        = sNode;
			// Tag must hold a Parameter, or this cast throws.
			parameter    = (Parameter) tNode.Tag;

			labelCommentData.Text = parameter.comment;

			// A three-column vector has W zeroed and locked, and a four-column one shows its
			// stored W; any other class leaves W enabled at its designer default.
			if (parameter.Class == ParameterClass.Vector)
			{
				if(parameter.constDescription.Columns == 3)
				{
					numericUpDownVectorW.Value = 0;
					numericUpDownVectorW.Enabled = false;
				}
			}
			if (parameter.Class == ParameterClass.Vector)
			{
				if(parameter.constDescription.Columns == 4)
				{
					numericUpDownVectorW.Value = (decimal) parameter.vValue[0].W;
					numericUpDownVectorW.Enabled = true;
				}
			}
			// Only the first element of vValue is shown; a stored component outside the boxes'
			// designer range makes the Value assignment throw.
			numericUpDownVectorX.Value = (decimal) parameter.vValue[0].X;
			numericUpDownVectorY.Value = (decimal) parameter.vValue[0].Y;
			numericUpDownVectorZ.Value = (decimal) parameter.vValue[0].Z;

			// The clamp bounds are loaded, and when clamping is on the component controls are
			// narrowed to them.
			numericUpDownMinClamp.Value = (decimal) parameter.MinClamp;
			numericUpDownMaxClamp.Value = (decimal) parameter.MaxClamp;
			checkBoxClamp.Checked = parameter.useClamp;

			if(!parameter.useClamp) 
			{
				numericUpDownMinClamp.Enabled = false;
				numericUpDownMaxClamp.Enabled = false;
			}
			else 
			{
				numericUpDownMinClamp.Enabled = true;
				numericUpDownMaxClamp.Enabled = true;

				// Narrowing comes after the components are loaded, so the control pulls
				// out-of-range values to the nearest bound; UpdateEnable is still off, so the
				// parameter keeps its unclamped values.
				SetComponentRange(numericUpDownMinClamp.Value, numericUpDownMaxClamp.Value);
			}

			UpdateEnable = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.groupBoxInformation = new System.Windows.Forms.GroupBox();
			this.labelCommentData = new System.Windows.Forms.Label();
			this.labelComments = new System.Windows.Forms.Label();
			this.groupBoxValue = new System.Windows.Forms.GroupBox();
			this.buttonMakeColor = new System.Windows.Forms.Button();
			this.labelTo = new System.Windows.Forms.Label();
			this.numericUpDownMaxClamp = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownMinClamp = new System.Windows.Forms.NumericUpDown();
			this.checkBoxClamp = new System.Windows.Forms.CheckBox();
			this.buttonNormalize = new System.Windows.Forms.Button();
			this.numericUpDownVectorZ = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownVectorY = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownVectorX = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownVectorW = new System.Windows.Forms.NumericUpDown();
			this.labelVectorZ = new System.Windows.Forms.Label();
			this.labelVectorY = new System.Windows.Forms.Label();
			this.labelVectorX = new System.Windows.Forms.Label();
			this.labelVectorW = new System.Windows.Forms.Label();
			this.groupBoxInformation.SuspendLayout();
			this.groupBoxValue.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxClamp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinClamp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVectorZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVectorY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVectorX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVectorW)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxInformation
			// 
			this.groupBoxInformation.Controls.Add(this.labelCommentData);
			this.groupBoxInformation.Controls.Add(this.labelComments);
			this.groupBoxInformation.Location = new System.Drawing.Point(8, 8);
			this.groupBoxInformation.Name = "groupBoxInformation";
			this.groupBoxInformation.Size = new System.Drawing.Size(352, 48);
			this.groupBoxInformation.TabIndex = 1;
			this.groupBoxInformation.TabStop = false;
			this.groupBoxInformation.Text = "Information";
			// 
			// labelCommentData
			// 
			this.labelCommentData.Location = new System.Drawing.Point(88, 24);
			this.labelCommentData.Name = "labelCommentData";
			this.labelCommentData.Size = new System.Drawing.Size(256, 16);
			this.labelCommentData.TabIndex = 4;
			// 
			// labelComments
			// 
			this.labelComments.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelComments.Location = new System.Drawing.Point(16, 24);
			this.labelComments.Name = "labelComments";
			this.labelComments.Size = new System.Drawing.Size(64, 16);
			this.labelComments.TabIndex = 3;
			this.labelComments.Text = "Comments:";
			// 
			// groupBoxValue
			// 
			this.groupBoxValue.Controls.Add(this.buttonMakeColor);
			this.groupBoxValue.Controls.Add(this.labelTo);
			this.groupBoxValue.Controls.Add(this.numericUpDownMaxClamp);
			this.groupBoxValue.Controls.Add(this.numericUpDownMinClamp);
			this.groupBoxValue.Controls.Add(this.checkBoxClamp);
			this.groupBoxValue.Controls.Add(this.buttonNormalize);
			this.groupBoxValue.Controls.Add(this.numericUpDownVectorZ);
			this.groupBoxValue.Controls.Add(this.numericUpDownVectorY);
			this.groupBoxValue.Controls.Add(this.numericUpDownVectorX);
			this.groupBoxValue.Controls.Add(this.numericUpDownVectorW);
			this.groupBoxValue.Controls.Add(this.labelVectorZ);
			this.groupBoxValue.Controls.Add(this.labelVectorY);
			this.groupBoxValue.Controls.Add(this.labelVectorX);
			this.groupBoxValue.Controls.Add(this.labelVectorW);
			this.groupBoxValue.Location = new System.Drawing.Point(8, 64);
			this.groupBoxValue.Name = "groupBoxValue";
			this.groupBoxValue.Size = new System.Drawing.Size(352, 136);
			this.groupBoxValue.TabIndex = 2;
			this.groupBoxValue.TabStop = false;
			this.groupBoxValue.Text = "Value";
			// 
			// buttonMakeColor
			// 
			this.buttonMakeColor.Location = new System.Drawing.Point(168, 104);
			this.buttonMakeColor.Name = "buttonMakeColor";
			this.buttonMakeColor.Size = new System.Drawing.Size(112, 23);
			this.buttonMakeColor.TabIndex = 13;
			this.buttonMakeColor.Text = "Treat as Color";
			this.buttonMakeColor.Click += new System.EventHandler(this.buttonMakeColor_Click);
			// 
			// labelTo
			// 
			this.labelTo.Location = new System.Drawing.Point(232, 48);
			this.labelTo.Name = "labelTo";
			this.labelTo.Size = new System.Drawing.Size(24, 16);
			this.labelTo.TabIndex = 12;
			this.labelTo.Text = "to:";
			// 
			// numericUpDownMaxClamp
			// 
			this.numericUpDownMaxClamp.DecimalPlaces = 4;
			this.numericUpDownMaxClamp.Location = new System.Drawing.Point(264, 48);
			this.numericUpDownMaxClamp.Maximum = new System.Decimal(new int[] {
																				  1000000,
																				  0,
																				  0,
																				  0});
			this.numericUpDownMaxClamp.Minimum = new System.Decimal(new int[] {
																				  1000000,
																				  0,
																				  0,
																				  -2147483648});
			this.numericUpDownMaxClamp.Name = "numericUpDownMaxClamp";
			this.numericUpDownMaxClamp.Size = new System.Drawing.Size(80, 20);
			this.numericUpDownMaxClamp.TabIndex = 11;
			this.numericUpDownMaxClamp.Value = new System.Decimal(new int[] {
																				1,
																				0,
																				0,
																				0});
			this.numericUpDownMaxClamp.Enter += new System.EventHandler(this.numericUpDownMaxClamp_Enter);
			this.numericUpDownMaxClamp.ValueChanged += new System.EventHandler(this.numericUpDownMaxClamp_ValueChanged);
			this.numericUpDownMaxClamp.Leave += new System.EventHandler(this.numericUpDownMaxClamp_Leave);
			// 
			// numericUpDownMinClamp
			// 
			this.numericUpDownMinClamp.DecimalPlaces = 4;
			this.numericUpDownMinClamp.Location = new System.Drawing.Point(264, 24);
			this.numericUpDownMinClamp.Maximum = new System.Decimal(new int[] {
																				  1000000,
																				  0,
																				  0,
																				  0});
			this.numericUpDownMinClamp.Minimum = new System.Decimal(new int[] {
																				  1000000,
																				  0,
																				  0,
																				  -2147483648});
			this.numericUpDownMinClamp.Name = "numericUpDownMinClamp";
			this.numericUpDownMinClamp.Size = new System.Drawing.Size(80, 20);
			this.numericUpDownMinClamp.TabIndex = 10;
			this.numericUpDownMinClamp.Enter += new System.EventHandler(this.numericUpDownMinClamp_Enter);
			this.numericUpDownMinClamp.ValueChanged += new System.EventHandler(this.numericUpDownMinClamp_ValueChanged);
			this.numericUpDownMinClamp.Leave += new System.EventHandler(this.numericUpDownMinClamp_Leave);
			// 
			// checkBoxClamp
			// 
			this.checkBoxClamp.Location = new System.Drawing.Point(176, 24);
			this.checkBoxClamp.Name = "checkBoxClamp";
			this.checkBoxClamp.Size = new System.Drawing.Size(88, 16);
			this.checkBoxClamp.TabIndex = 9;
			this.checkBoxClamp.Text = "Clamp from:";
			this.checkBoxClamp.CheckedChanged += new System.EventHandler(this.checkBoxClamp_CheckedChanged);
			// 
			// buttonNormalize
			// 
			this.buttonNormalize.Location = new System.Drawing.Point(168, 72);
			this.buttonNormalize.Name = "buttonNormalize";
			this.buttonNormalize.Size = new System.Drawing.Size(112, 24);
			this.buttonNormalize.TabIndex = 8;
			this.buttonNormalize.Text = "Normalize";
			this.buttonNormalize.Click += new System.EventHandler(this.buttonNormalize_Click);
			// 
			// numericUpDownVectorZ
			// 
			this.numericUpDownVectorZ.DecimalPlaces = 4;
			this.numericUpDownVectorZ.Location = new System.Drawing.Point(40, 96);
			this.numericUpDownVectorZ.Maximum = new System.Decimal(new int[] {
																				 1000000,
																				 0,
																				 0,
																				 0});
			this.numericUpDownVectorZ.Minimum = new System.Decimal(new int[] {
																				 1000000,
																				 0,
																				 0,
																				 -2147483648});
			this.numericUpDownVectorZ.Name = "numericUpDownVectorZ";
			this.numericUpDownVectorZ.TabIndex = 7;
			this.numericUpDownVectorZ.ValueChanged += new System.EventHandler(this.numericUpDownVectorZ_ValueChanged);
			this.numericUpDownVectorZ.Enter += new System.EventHandler(this.numericUpDownVectorZ_Enter);
			this.numericUpDownVectorZ.Leave += new System.EventHandler(this.numericUpDownVectorZ_Leave);
			// 
			// numericUpDownVectorY
			// 
			this.numericUpDownVectorY.DecimalPlaces = 4;
			this.numericUpDownVectorY.Location = new System.Drawing.Point(40, 72);
			this.numericUpDownVectorY.Maximum = new System.Decimal(new int[] {
																				 1000000,
																				 0,
																				 0,
																				 0});
			this.numericUpDownVectorY.Minimum = new System.Decimal(new int[] {
																				 1000000,
																				 0,
																				 0,
																				 -2147483648});
			this.numericUpDownVectorY.Name = "numericUpDownVectorY";
			this.numericUpDownVectorY.TabIndex = 6;
			this.numericUpDownVectorY.ValueChanged += new System.EventHandler(this.numericUpDownVectorY_ValueChanged);
			this.numericUpDownVectorY.Enter += new System.EventHandler(this.numericUpDownVectorY_Enter);
			this.numericUpDownVectorY.Leave += new System.EventHandler(this.numericUpDownVectorY_Leave);
			// 
			// numericUpDownVectorX
			// 
			this.numericUpDownVectorX.DecimalPlaces = 4;
			this.numericUpDownVectorX.Location = new System.Drawing.Point(40, 48);
			this.numericUpDownVectorX.Maximum = new System.Decimal(new int[] {
																				 1000000,
																				 0,
																				 0,
																				 0});
			this.numericUpDownVectorX.Minimum = new System.Decimal(new int[] {
																				 1000000,
																				 0,
																				 0,
																				 -2147483648});
			this.numericUpDownVectorX.Name = "numericUpDownVectorX";
			this.numericUpDownVectorX.TabIndex = 5;
			this.numericUpDownVectorX.ValueChanged += new System.EventHandler(this.numericUpDownVectorX_ValueChanged);
			this.numericUpDownVectorX.Enter += new System.EventHandler(this.numericUpDownVectorX_Enter);
			this.numericUpDownVectorX.Leave += new System.EventHandler(this.numericUpDownVectorX_Leave);
			// 
			// numericUpDownVectorW
			// 
			this.numericUpDownVectorW.DecimalPlaces = 4;
			this.numericUpDownVectorW.Location = new System.Drawing.Point(40, 24);
			this.numericUpDownVectorW.Maximum = new System.Decimal(new int[] {
																				 1000000,
																				 0,
																				 0,
																				 0});
			this.numericUpDownVectorW.Minimum = new System.Decimal(new int[] {
																				 1000000,
																				 0,
																				 0,
																				 -2147483648});
			this.numericUpDownVectorW.Name = "numericUpDownVectorW";
			this.numericUpDownVectorW.TabIndex = 4;
			this.numericUpDownVectorW.ValueChanged += new System.EventHandler(this.numericUpDownVectorW_ValueChanged);
			this.numericUpDownVectorW.Enter += new System.EventHandler(this.numericUpDownVectorW_Enter);
			this.numericUpDownVectorW.Leave += new System.EventHandler(this.numericUpDownVectorW_Leave);
			// 
			// labelVectorZ
			// 
			this.labelVectorZ.Location = new System.Drawing.Point(8, 96);
			this.labelVectorZ.Name = "labelVectorZ";
			this.labelVectorZ.Size = new System.Drawing.Size(16, 16);
			this.labelVectorZ.TabIndex = 3;
			this.labelVectorZ.Text = "Z:";
			// 
			// labelVectorY
			// 
			this.labelVectorY.Location = new System.Drawing.Point(8, 72);
			this.labelVectorY.Name = "labelVectorY";
			this.labelVectorY.Size = new System.Drawing.Size(16, 16);
			this.labelVectorY.TabIndex = 2;
			this.labelVectorY.Text = "Y:";
			// 
			// labelVectorX
			// 
			this.labelVectorX.Location = new System.Drawing.Point(8, 48);
			this.labelVectorX.Name = "labelVectorX";
			this.labelVectorX.Size = new System.Drawing.Size(16, 16);
			this.labelVectorX.TabIndex = 1;
			this.labelVectorX.Text = "X:";
			// 
			// labelVectorW
			// 
			this.labelVectorW.Location = new System.Drawing.Point(8, 24);
			this.labelVectorW.Name = "labelVectorW";
			this.labelVectorW.Size = new System.Drawing.Size(24, 16);
			this.labelVectorW.TabIndex = 0;
			this.labelVectorW.Text = "W:";
			// 
			// MaterialVector
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 766);
			this.Controls.Add(this.groupBoxValue);
			this.Controls.Add(this.groupBoxInformation);
			this.Name = "MaterialVector";
			this.Text = "Material Vector";
			this.groupBoxInformation.ResumeLayout(false);
			this.groupBoxValue.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxClamp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinClamp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVectorZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVectorY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVectorX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVectorW)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Copies the W box into the parameter on any value change, including ones the control
		/// makes itself when its range narrows or when Normalize sets it. The X, Y and Z handlers
		/// below do the same for their components.
		/// </summary>
		private void numericUpDownVectorW_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				parameter.vValue[0].W = (float) numericUpDownVectorW.Value;
				tNode.Tag = parameter;
				ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
				if( OnParameterValueChanged != null)
				{	
					OnParameterValueChanged(tNode, evargs);	
				}
			}
		}

		private void numericUpDownVectorX_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				parameter.vValue[0].X = (float) numericUpDownVectorX.Value;
				tNode.Tag = parameter;
				ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
				if( OnParameterValueChanged != null)
				{	
					OnParameterValueChanged(tNode, evargs);	
				}
			}
		}

		private void numericUpDownVectorY_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				parameter.vValue[0].Y = (float) numericUpDownVectorY.Value;
				tNode.Tag = parameter;
				ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
				if( OnParameterValueChanged != null)
				{	
					OnParameterValueChanged(tNode, evargs);	
				}
			}
		}

		private void numericUpDownVectorZ_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				parameter.vValue[0].Z = (float) numericUpDownVectorZ.Value;
				tNode.Tag = parameter;
				ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
				if( OnParameterValueChanged != null)
				{	
					OnParameterValueChanged(tNode, evargs);	
				}
			}
		}

		/// <summary>
		/// Sets the range of all four component boxes.
		/// </summary>
		private void SetComponentRange(decimal min, decimal max)
		{
			// Maximum is set before Minimum. The control drags Minimum down if Maximum goes below
			// it, and clamps Value into the range. For example, range 0 to 1 with value 0.5, then
			// SetComponentRange(2, 3): Maximum becomes 3, Minimum becomes 2 and the value rises to
			// 2, firing its ValueChanged handler.
			numericUpDownVectorX.Maximum = numericUpDownVectorY.Maximum = 
				numericUpDownVectorZ.Maximum = numericUpDownVectorW.Maximum = 
				max;
			numericUpDownVectorX.Minimum = numericUpDownVectorY.Minimum = 
				numericUpDownVectorZ.Minimum = numericUpDownVectorW.Minimum = 
				min;
		}

		/// <summary>
		/// Turning clamping on applies the stored bounds to the components; turning it off resets
		/// them to ±100000 but keeps MinClamp and MaxClamp. Values moved by either change reach the
		/// parameter through the component handlers, since UpdateEnable is on.
		/// </summary>
		private void checkBoxClamp_CheckedChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				parameter.useClamp = checkBoxClamp.Checked;
				tNode.Tag = parameter;
				ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
				if( OnParameterValueChanged != null)
				{	
					OnParameterValueChanged(tNode, evargs);	
				}
				if (checkBoxClamp.Checked)
				{
					numericUpDownMinClamp.Enabled = true;
					numericUpDownMaxClamp.Enabled = true;

					SetComponentRange(numericUpDownMinClamp.Value, numericUpDownMaxClamp.Value);
				}
				else
				{
					numericUpDownMinClamp.Enabled = false;
					numericUpDownMaxClamp.Enabled = false;

					SetComponentRange(new decimal(-100000), new decimal(100000));
				}
				
				parameter.useClamp = checkBoxClamp.Checked;
			}
		}

		/// <summary>
		/// Ignored while clamping is off, so the bound is stored only when it is in effect.
		/// </summary>
		private void numericUpDownMinClamp_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable && checkBoxClamp.Checked)
			{
				mainView.bIsEdited = true;
				numericUpDownVectorX.Minimum = numericUpDownVectorY.Minimum = 
					numericUpDownVectorZ.Minimum = numericUpDownVectorW.Minimum = 
					numericUpDownMinClamp.Value;
				// Raising Minimum above the current Maximum makes the control raise Maximum to
				// match, so the max box is synced to it, and that assignment runs the max handler,
				// which stores MaxClamp. Example: bounds 0 to 1 and min set to 2 gives components
				// 2 to 2 and MaxClamp 2.
				numericUpDownMaxClamp.Value = numericUpDownVectorX.Maximum;
				parameter.MinClamp = (float)numericUpDownMinClamp.Value;
				tNode.Tag = parameter;
				ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
				if( OnParameterValueChanged != null)
				{	
					OnParameterValueChanged(tNode, evargs);	
				}
			}
		}

		private void numericUpDownMaxClamp_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable && checkBoxClamp.Checked)
			{
				mainView.bIsEdited = true;
				numericUpDownVectorX.Maximum = numericUpDownVectorY.Maximum = 
					numericUpDownVectorZ.Maximum = numericUpDownVectorW.Maximum = 
					numericUpDownMaxClamp.Value;
				// Mirror of the min handler: lowering Maximum below Minimum drags Minimum down,
				// and syncing the min box stores it through the min handler. Example: bounds 0 to
				// 1 and max set to -1 gives both bounds -1.
				numericUpDownMinClamp.Value = numericUpDownVectorX.Minimum;
				parameter.MaxClamp = (float)numericUpDownMaxClamp.Value;
				tNode.Tag = parameter;
				ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
				if( OnParameterValueChanged != null)
				{	
					OnParameterValueChanged(tNode, evargs);	
				}
			}
		}

		private void buttonNormalize_Click(object sender, System.EventArgs e)
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				if (checkBoxClamp.Checked)
				{
					// With clamping on, the bounds are widened to include -1 and 1 so a unit
					// vector fits; setting the clamp boxes runs their handlers, which store the
					// new bounds. Bounds that are already wider are left alone.
					if (numericUpDownVectorX.Minimum > -1)
					{
						numericUpDownVectorX.Minimum = -1;
						numericUpDownVectorY.Minimum = -1;
						numericUpDownVectorZ.Minimum = -1;
						numericUpDownVectorW.Minimum = -1;
						numericUpDownMinClamp.Value = -1;
					}
					if (numericUpDownVectorX.Maximum < 1)
					{
						numericUpDownVectorX.Maximum = 1;
						numericUpDownVectorY.Maximum = 1;
						numericUpDownVectorZ.Maximum = 1;
						numericUpDownVectorW.Maximum = 1;
						numericUpDownMaxClamp.Value = 1;
					}
				}
						
				// The component count comes from vectorCount here, not from the column count the
				// constructor used. For any count other than 3 or 4, nothing is normalized, but
				// the event is still raised.
				if (parameter.Class == ParameterClass.Vector  && parameter.vectorCount == 4)
				{
					Vector4 v = new Vector4((float)numericUpDownVectorX.Value, (float)numericUpDownVectorY.Value,
						(float)numericUpDownVectorZ.Value, (float)numericUpDownVectorW.Value);
					// A zero-length vector is left as it is rather than normalized. Example: (3,
					// 4, 0, 0) becomes (0.6, 0.8, 0, 0).
					if(v.Length() != 0)
						v.Normalize();
					numericUpDownVectorX.Value = (decimal) v.X;
					numericUpDownVectorY.Value = (decimal) v.Y;
					numericUpDownVectorZ.Value = (decimal) v.Z;
					numericUpDownVectorW.Value = (decimal) v.W;
					// Setting the boxes already writes through their ValueChanged handlers, but
					// only after a round trip through decimal; these lines store the float results
					// directly.
					parameter.vValue[0].X = v.X;
					parameter.vValue[0].Y = v.Y;
					parameter.vValue[0].Z = v.Z;
					parameter.vValue[0].W = v.W;
				}
				else if (parameter.Class == ParameterClass.Vector  && parameter.vectorCount == 3)
				{
					Vector3 v = new Vector3((float)numericUpDownVectorX.Value, (float)numericUpDownVectorY.Value,
						(float)numericUpDownVectorZ.Value);
					if(v.Length() != 0)
						v.Normalize();
					numericUpDownVectorX.Value = (decimal) v.X;
					numericUpDownVectorY.Value = (decimal) v.Y;
					numericUpDownVectorZ.Value = (decimal) v.Z;
					parameter.vValue[0].X = v.X;
					parameter.vValue[0].Y = v.Y;
					parameter.vValue[0].Z = v.Z;
				}
				tNode.Tag = parameter;
				ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
				if( OnParameterValueChanged != null)
				{	
					OnParameterValueChanged(parameter, evargs);	
				}
			}
		}

		/// <summary>
		/// Calling UpButton with Increment at zero makes the control take in typed text that is not
		/// yet committed, without stepping the value, so a typed edit reaches ValueChanged when
		/// focus leaves. The real increment is restored afterwards. X, Y, Z and both clamp boxes
		/// repeat this, but the clamp versions raise no event of their own.
		/// </summary>
		private void numericUpDownVectorW_Leave(object sender, System.EventArgs e)
		{
			decimal realVal = numericUpDownVectorW.Increment;
			numericUpDownVectorW.Increment = 0;
			numericUpDownVectorW.UpButton();
			numericUpDownVectorW.Increment = realVal;
			// Raised on every leave, whether or not the value changed.
			ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
			if( OnParameterValueChanged != null)
			{	
				OnParameterValueChanged(parameter, evargs);	
			}
		}

		private void numericUpDownVectorX_Leave(object sender, System.EventArgs e)
		{
			decimal realVal = numericUpDownVectorX.Increment;
			numericUpDownVectorX.Increment = 0;
			numericUpDownVectorX.UpButton();
			numericUpDownVectorX.Increment = realVal;
			ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
			if( OnParameterValueChanged != null)
			{	
				OnParameterValueChanged(parameter, evargs);	
			}
		}

		private void numericUpDownVectorY_Leave(object sender, System.EventArgs e)
		{
			decimal realVal = numericUpDownVectorY.Increment;
			numericUpDownVectorY.Increment = 0;
			numericUpDownVectorY.UpButton();
			numericUpDownVectorY.Increment = realVal;
			ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
			if( OnParameterValueChanged != null)
			{	
				OnParameterValueChanged(parameter, evargs);	
			}
		}

		private void numericUpDownVectorZ_Leave(object sender, System.EventArgs e)
		{
			decimal realVal = numericUpDownVectorZ.Increment;
			numericUpDownVectorZ.Increment = 0;
			numericUpDownVectorZ.UpButton();
			numericUpDownVectorZ.Increment = realVal;
			ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
			if( OnParameterValueChanged != null)
			{	
				OnParameterValueChanged(parameter, evargs);	
			}
		}

		private void numericUpDownMinClamp_Leave(object sender, System.EventArgs e)
		{
			decimal realVal = numericUpDownMinClamp.Increment;
			numericUpDownMinClamp.Increment = 0;
			numericUpDownMinClamp.UpButton();
			numericUpDownMinClamp.Increment = realVal;
		}

		private void numericUpDownMaxClamp_Leave(object sender, System.EventArgs e)
		{
			decimal realVal = numericUpDownMaxClamp.Increment;
			numericUpDownMaxClamp.Increment = 0;
			numericUpDownMaxClamp.UpButton();
			numericUpDownMaxClamp.Increment = realVal;
		}

		/// <summary>
		/// Marks the parameter as a color and raises the type event instead of the value event; the
		/// node's Tag is not reassigned here.
		/// </summary>
		private void buttonMakeColor_Click(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				parameter.isColor = true;
				ParameterInfoEventArgs evargs = new ParameterInfoEventArgs(parameter);
				if( OnParameterTypeChanged != null)
				{	
					OnParameterTypeChanged(tNode, evargs);	
				}
			}
		}

		/// <summary>
		/// Selects the whole text on entry so that typing replaces the value; the other Enter
		/// handlers do the same for their boxes.
		/// </summary>
		private void numericUpDownVectorW_Enter(object sender, System.EventArgs e)
		{
			numericUpDownVectorW.Select(0, this.numericUpDownVectorW.Text.Length);
		}

		private void numericUpDownVectorX_Enter(object sender, System.EventArgs e)
		{
			numericUpDownVectorX.Select(0, this.numericUpDownVectorX.Text.Length);
		}

		private void numericUpDownVectorY_Enter(object sender, System.EventArgs e)
		{
			numericUpDownVectorY.Select(0, this.numericUpDownVectorY.Text.Length);
		}

		private void numericUpDownVectorZ_Enter(object sender, System.EventArgs e)
		{
			numericUpDownVectorZ.Select(0, this.numericUpDownVectorZ.Text.Length);
		}

		private void numericUpDownMinClamp_Enter(object sender, System.EventArgs e)
		{
			numericUpDownMinClamp.Select(0, this.numericUpDownMinClamp.Text.Length);
		}

		private void numericUpDownMaxClamp_Enter(object sender, System.EventArgs e)
		{
			numericUpDownMaxClamp.Select(0, this.numericUpDownMaxClamp.Text.Length);
		}

		/// <summary>
		/// Give outside code the two group boxes of this form.
		/// </summary>
		public GroupBox infoBox
		{
			get {return groupBoxInformation;}
		}

		public GroupBox valueBox
		{
			get {return groupBoxValue;}
		}
	}
}
