/*
 * Edits one float Parameter held in a tree node's Tag through three NumericUpDown boxes: the value
 * itself and an optional min/max clamp switched on by a check box. The constructor loads the
 * controls while UpdateEnable is off. After that, each value or check box handler writes its field
 * into the parameter, stores it back in the node's Tag, sets mainView.bIsEdited and calls
 * OnParameterValueChanged. While clamping is on, the clamp boxes also set the scalar box's Minimum
 * and Maximum. So changing one range box can move the other boxes and fire their handlers in turn.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TOOL;

namespace TOOL
{
	/// <summary>
	/// Summary description for MaterialScalar.
	/// </summary>
	public class MaterialScalar : System.Windows.Forms.Form
	{
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.GroupBox groupBoxInformation;
		private System.Windows.Forms.Label labelCommentData;
		private System.Windows.Forms.Label labelComments;
		private System.Windows.Forms.CheckBox checkBoxClamp;
		private System.Windows.Forms.Label labelScalar;
		private System.Windows.Forms.GroupBox groupBoxValue;
		private System.Windows.Forms.NumericUpDown numericUpDownMinClamp;
		private System.Windows.Forms.NumericUpDown numericUpDownMaxClamp;
		
		private System.Windows.Forms.NumericUpDown numericUpDownScalar;
		/// <summary>
		/// Read by the value and check box handlers; while false, assigning control values only
		/// changes the display and neither writes to parameter nor notifies listeners.
		/// </summary>
		private bool UpdateEnable = true;
		private Parameter parameter;
		private System.Windows.Forms.TreeNode tNode;
		private System.Windows.Forms.Label labelTo;
		public delegate void ParameterChangedValueHandler(object parameter, ParameterInfoEventArgs e);
		/// <summary>
		/// A public delegate field rather than an event, so it is null until someone assigns it,
		/// which is why every handler checks it before calling.
		/// </summary>
		public ParameterChangedValueHandler OnParameterValueChanged;

		public MaterialScalar(System.Windows.Forms.TreeNode sNode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			UpdateEnable = false;						//don't update listeners yet

			// Each assignment below raises ValueChanged or CheckedChanged, and the guard set above
			// keeps loading from marking the document edited.
			tNode = sNode;
			parameter = (Parameter)sNode.Tag;
			this.labelCommentData.Text = parameter.comment;
			// The scalar is assigned while the box still has the wide designer range; clamp
			// bounds, if any, are applied only afterwards.
			this.numericUpDownScalar.Value = (decimal)parameter.fValue;
			this.numericUpDownMinClamp.Value = (decimal)parameter.MinClamp;
			this.numericUpDownMaxClamp.Value = (decimal)parameter.MaxClamp;
			this.checkBoxClamp.Checked = parameter.useClamp;
			if(this.checkBoxClamp.Checked)					//if useClamp is on, enable clamp boundaries
			{
				this.numericUpDownMinClamp.Enabled = true;
				this.numericUpDownMaxClamp.Enabled = true;
				// Setting Maximum or Minimum pulls the displayed Value into the new range, but
				// with UpdateEnable off parameter.fValue keeps its stored number.
				numericUpDownScalar.Maximum = numericUpDownMaxClamp.Value;
				numericUpDownScalar.Minimum = numericUpDownMinClamp.Value;
			}else
			{
				this.numericUpDownMinClamp.Enabled = false;
				this.numericUpDownMaxClamp.Enabled = false;
			}

			UpdateEnable = true;						//OK, update listeners now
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
			this.groupBoxInformation = new System.Windows.Forms.GroupBox();
			this.labelCommentData = new System.Windows.Forms.Label();
			this.labelComments = new System.Windows.Forms.Label();
			this.checkBoxClamp = new System.Windows.Forms.CheckBox();
			this.numericUpDownScalar = new System.Windows.Forms.NumericUpDown();
			this.labelScalar = new System.Windows.Forms.Label();
			this.groupBoxValue = new System.Windows.Forms.GroupBox();
			this.labelTo = new System.Windows.Forms.Label();
			this.numericUpDownMaxClamp = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownMinClamp = new System.Windows.Forms.NumericUpDown();
			this.groupBoxInformation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScalar)).BeginInit();
			this.groupBoxValue.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxClamp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinClamp)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxInformation
			// 
			this.groupBoxInformation.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.labelCommentData,
																							  this.labelComments});
			this.groupBoxInformation.Location = new System.Drawing.Point(8, 8);
			this.groupBoxInformation.Name = "groupBoxInformation";
			this.groupBoxInformation.Size = new System.Drawing.Size(352, 48);
			this.groupBoxInformation.TabIndex = 2;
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
			// checkBoxClamp
			// 
			this.checkBoxClamp.Location = new System.Drawing.Point(8, 56);
			this.checkBoxClamp.Name = "checkBoxClamp";
			this.checkBoxClamp.Size = new System.Drawing.Size(88, 16);
			this.checkBoxClamp.TabIndex = 9;
			this.checkBoxClamp.Text = "Clamp from:";
			this.checkBoxClamp.CheckedChanged += new System.EventHandler(this.checkBoxClamp_CheckedChanged);
			// 
			// numericUpDownScalar
			// 
			this.numericUpDownScalar.DecimalPlaces = 4;
			this.numericUpDownScalar.Location = new System.Drawing.Point(56, 24);
			this.numericUpDownScalar.Maximum = new System.Decimal(new int[] {
																				1000000,
																				0,
																				0,
																				0});
			this.numericUpDownScalar.Minimum = new System.Decimal(new int[] {
																				1000000,
																				0,
																				0,
																				-2147483648});
			this.numericUpDownScalar.Name = "numericUpDownScalar";
			this.numericUpDownScalar.TabIndex = 4;
			this.numericUpDownScalar.Enter += new System.EventHandler(this.numericUpDownScalar_Enter);
			this.numericUpDownScalar.ValueChanged += new System.EventHandler(this.numericUpDownScalar_ValueChanged);
			this.numericUpDownScalar.Leave += new System.EventHandler(this.numericUpDownScalar_Leave);
			// 
			// labelScalar
			// 
			this.labelScalar.Location = new System.Drawing.Point(8, 24);
			this.labelScalar.Name = "labelScalar";
			this.labelScalar.Size = new System.Drawing.Size(40, 16);
			this.labelScalar.TabIndex = 0;
			this.labelScalar.Text = "Scalar:";
			// 
			// groupBoxValue
			// 
			this.groupBoxValue.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.labelTo,
																						this.numericUpDownMaxClamp,
																						this.numericUpDownMinClamp,
																						this.checkBoxClamp,
																						this.numericUpDownScalar,
																						this.labelScalar});
			this.groupBoxValue.Location = new System.Drawing.Point(8, 64);
			this.groupBoxValue.Name = "groupBoxValue";
			this.groupBoxValue.Size = new System.Drawing.Size(352, 112);
			this.groupBoxValue.TabIndex = 3;
			this.groupBoxValue.TabStop = false;
			this.groupBoxValue.Text = "Value";
			// 
			// labelTo
			// 
			this.labelTo.Location = new System.Drawing.Point(64, 80);
			this.labelTo.Name = "labelTo";
			this.labelTo.Size = new System.Drawing.Size(24, 16);
			this.labelTo.TabIndex = 13;
			this.labelTo.Text = "to:";
			// 
			// numericUpDownMaxClamp
			// 
			this.numericUpDownMaxClamp.DecimalPlaces = 4;
			this.numericUpDownMaxClamp.Location = new System.Drawing.Point(96, 80);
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
			this.numericUpDownMaxClamp.Size = new System.Drawing.Size(96, 20);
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
			this.numericUpDownMinClamp.Location = new System.Drawing.Point(96, 56);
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
			this.numericUpDownMinClamp.Size = new System.Drawing.Size(96, 20);
			this.numericUpDownMinClamp.TabIndex = 10;
			this.numericUpDownMinClamp.Enter += new System.EventHandler(this.numericUpDownMinClamp_Enter);
			this.numericUpDownMinClamp.ValueChanged += new System.EventHandler(this.numericUpDownMinClamp_ValueChanged);
			this.numericUpDownMinClamp.Leave += new System.EventHandler(this.numericUpDownMinClamp_Leave);
			// 
			// MaterialScalar
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 766);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBoxValue,
																		  this.groupBoxInformation});
			this.Name = "MaterialScalar";
			this.Text = "MaterialScalar";
			this.groupBoxInformation.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownScalar)).EndInit();
			this.groupBoxValue.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxClamp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinClamp)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region event handlers
		/// <summary>
		/// The cast to float may round; a box value of 0.1000 is stored as the nearest float.
		/// </summary>
		private void numericUpDownScalar_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				parameter.fValue = (float)this.numericUpDownScalar.Value;
				tNode.Tag = parameter;
				ParameterInfoEventArgs paramInfForm = new ParameterInfoEventArgs(parameter);
				if(OnParameterValueChanged != null)
				{
					OnParameterValueChanged(parameter, paramInfForm);
				}
			}
		}

		/// <summary>
		/// Acts only while clamping is on. With clamps 0 to 2, typing 3 here makes NumericUpDown
		/// raise the scalar's Maximum to 3 as well, and copying that Maximum into the max box fires
		/// its handler, which sets MaxClamp to 3. If the scalar's Minimum moves past its Value, the
		/// Value moves too and the scalar handler stores it.
		/// </summary>
		private void numericUpDownMinClamp_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				if(this.checkBoxClamp.Checked)
				{
					mainView.bIsEdited = true;
					numericUpDownScalar.Minimum = numericUpDownMinClamp.Value;
					numericUpDownMaxClamp.Value = numericUpDownScalar.Maximum;
					parameter.MinClamp = (float)numericUpDownMinClamp.Value;
					tNode.Tag = parameter;
					ParameterInfoEventArgs paramInfForm = new ParameterInfoEventArgs(parameter);
					if(OnParameterValueChanged != null)
					{
						OnParameterValueChanged(parameter, paramInfForm);
					}
				}
			}
		}

		/// <summary>
		/// Mirror of the min handler: lowering the max clamp below the scalar's Minimum drags
		/// Minimum down with it, and copying Minimum back keeps the min box and MinClamp in step;
		/// in the usual case that copy changes nothing and raises no event.
		/// </summary>
		private void numericUpDownMaxClamp_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				if(this.checkBoxClamp.Checked)
				{
					mainView.bIsEdited = true;
					numericUpDownScalar.Maximum = numericUpDownMaxClamp.Value;
					numericUpDownMinClamp.Value = numericUpDownScalar.Minimum;
					parameter.MaxClamp = (float)numericUpDownMaxClamp.Value;
					tNode.Tag = parameter;
					ParameterInfoEventArgs paramInfForm = new ParameterInfoEventArgs(parameter);
					if(OnParameterValueChanged != null)
					{
						OnParameterValueChanged(parameter, paramInfForm);
					}
				}
			}
		}

		/// <summary>
		/// Listeners get the new useClamp before the scalar's range changes. The range change can
		/// then move the value: with value 5 and clamps 0 to 1, checking sets Maximum to 1, the
		/// value drops to 1, and the scalar handler stores 1 and notifies a second time.
		/// </summary>
		private void checkBoxClamp_CheckedChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				parameter.useClamp = this.checkBoxClamp.Checked;
				tNode.Tag = parameter;
				ParameterInfoEventArgs paramInfForm = new ParameterInfoEventArgs(parameter);
				if(OnParameterValueChanged != null)
				{
					OnParameterValueChanged(parameter, paramInfForm);
				}
				if(this.checkBoxClamp.Checked == false)		//if useClamp is off, make sliders bigger
				{
					this.numericUpDownMinClamp.Enabled = false;
					this.numericUpDownMaxClamp.Enabled = false;
					// Unchecking widens the range but leaves the value and the parameter's
					// MinClamp and MaxClamp untouched, so re-checking restores the same bounds.
					numericUpDownScalar.Maximum = 100000;
					numericUpDownScalar.Minimum = -100000;

				}else
				{
					this.numericUpDownMinClamp.Enabled = true;
					this.numericUpDownMaxClamp.Enabled = true;
					numericUpDownScalar.Maximum = numericUpDownMaxClamp.Value;
					numericUpDownScalar.Minimum = numericUpDownMinClamp.Value;
				}
			}
		}

		private void numericUpDownScalar_Leave(object sender, System.EventArgs e)
		{
			// UpButton first parses any typed text into Value and then adds Increment. With
			// Increment at zero, the only effect is committing the typed text, which raises
			// ValueChanged. Increment is restored afterwards.
			decimal workIncrement = numericUpDownScalar.Increment;		
			numericUpDownScalar.Increment = 0;
			numericUpDownScalar.UpButton();
			numericUpDownScalar.Increment = workIncrement;
		}

		private void numericUpDownMinClamp_Leave(object sender, System.EventArgs e)
		{
			decimal workIncrement = numericUpDownMinClamp.Increment;		
			numericUpDownMinClamp.Increment = 0;
			numericUpDownMinClamp.UpButton();
			numericUpDownMinClamp.Increment = workIncrement;
		}

		private void numericUpDownMaxClamp_Leave(object sender, System.EventArgs e)
		{
			decimal workIncrement = numericUpDownMaxClamp.Increment;		
			numericUpDownMaxClamp.Increment = 0;
			numericUpDownMaxClamp.UpButton();
			numericUpDownMaxClamp.Increment = workIncrement;
		}
		private void numericUpDownScalar_Enter(object sender, System.EventArgs e)
		{
			// Selects the whole text on entry, so typing replaces the value instead of inserting
			// into it.
			numericUpDownScalar.Select(0, numericUpDownScalar.Text.Length);
		}

		private void numericUpDownMinClamp_Enter(object sender, System.EventArgs e)
		{
			numericUpDownMinClamp.Select(0, numericUpDownMinClamp.Text.Length);
		}

		private void numericUpDownMaxClamp_Enter(object sender, System.EventArgs e)
		{
			numericUpDownMaxClamp.Select(0, numericUpDownMaxClamp.Text.Length);
		}
		#endregion

		/// <summary>
		/// Returns the live group boxes, not copies.
		/// </summary>
		public System.Windows.Forms.GroupBox infoBox
		{
			get{ return groupBoxInformation;}
		}
		public System.Windows.Forms.GroupBox valueBox
		{
			get{ return groupBoxValue;}
		}

	}
}
