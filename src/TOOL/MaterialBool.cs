/*
 * Edits one boolean material parameter through a check box and tells subscribers when it changes.
 * The constructor shows the parameter's comment and sets the check box from bValue[0]. Each later
 * toggle writes back into that same slot, sets mainView.bIsEdited, and then raises
 * OnParameterValueChanged with the parameter as sender. The two group boxes are exposed so they
 * can be hosted elsewhere.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TOOL
{
	/// <summary>
	/// Summary description for MaterialBool.
	/// </summary>
	public class MaterialBool : System.Windows.Forms.Form
	{
		public delegate void ParameterChangedValueHandler (Object parameter, ParameterInfoEventArgs e);

		private System.Windows.Forms.GroupBox groupBoxInformation;
		private System.Windows.Forms.Label labelCommentData;
		private System.Windows.Forms.Label labelComments;
		private System.Windows.Forms.GroupBox groupBoxValue;
		private System.Windows.Forms.Label labelBoolean;
		private System.Windows.Forms.CheckBox checkBoxBoolean;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		//Private class members
		public ParameterChangedValueHandler OnParameterValueChanged;
		/// <summary>
		/// Writes go into parameter.bValue[0], an element of an array, so any other holder of that
		/// array sees them.
		/// </summary>
		private Parameter parameter;
		
		/// <summary>
		/// Expects p to have at least one bValue entry. When bValue[0] is true, setting Checked
		/// raises CheckedChanged inside this constructor, before anyone can attach to
		/// OnParameterValueChanged.
		/// </summary>
		public MaterialBool(Parameter p)
		{
			//
			// Required for Windows Form Designer support
			//
			components = null;

			//Initialize the controls and components
			InitializeComponent();

			//Set the parameter
			parameter = p;

			//Set the comment
			labelCommentData.Text = p.comment;

			//Set the current value of the parameter
			this.checkBoxBoolean.Checked = parameter.bValue[0];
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
			this.checkBoxBoolean = new System.Windows.Forms.CheckBox();
			this.labelBoolean = new System.Windows.Forms.Label();
			this.groupBoxInformation.SuspendLayout();
			this.groupBoxValue.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxInformation
			// 
			this.groupBoxInformation.Controls.Add(this.labelCommentData);
			this.groupBoxInformation.Controls.Add(this.labelComments);
			this.groupBoxInformation.Location = new System.Drawing.Point(8, 8);
			this.groupBoxInformation.Name = "groupBoxInformation";
			this.groupBoxInformation.Size = new System.Drawing.Size(352, 48);
			this.groupBoxInformation.TabIndex = 3;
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
			this.groupBoxValue.Controls.Add(this.checkBoxBoolean);
			this.groupBoxValue.Controls.Add(this.labelBoolean);
			this.groupBoxValue.Location = new System.Drawing.Point(8, 64);
			this.groupBoxValue.Name = "groupBoxValue";
			this.groupBoxValue.Size = new System.Drawing.Size(352, 192);
			this.groupBoxValue.TabIndex = 4;
			this.groupBoxValue.TabStop = false;
			this.groupBoxValue.Text = "Value";
			// 
			// checkBoxBoolean
			// 
			this.checkBoxBoolean.Location = new System.Drawing.Point(72, 24);
			this.checkBoxBoolean.Name = "checkBoxBoolean";
			this.checkBoxBoolean.Size = new System.Drawing.Size(48, 16);
			this.checkBoxBoolean.TabIndex = 1;
			this.checkBoxBoolean.Text = "True";
			this.checkBoxBoolean.CheckedChanged += new System.EventHandler(this.checkBoxBoolean_CheckedChanged);
			// 
			// labelBoolean
			// 
			this.labelBoolean.Location = new System.Drawing.Point(8, 24);
			this.labelBoolean.Name = "labelBoolean";
			this.labelBoolean.Size = new System.Drawing.Size(56, 16);
			this.labelBoolean.TabIndex = 0;
			this.labelBoolean.Text = "Boolean:";
			// 
			// MaterialBool
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 766);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBoxValue,
																		  this.groupBoxInformation});
			this.Name = "MaterialBool";
			this.Text = "Material Bool";
			this.groupBoxInformation.ResumeLayout(false);
			this.groupBoxValue.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private void checkBoxBoolean_CheckedChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;
			parameter.bValue[0] = checkBoxBoolean.Checked;
			ParameterInfoEventArgs pEvent = new ParameterInfoEventArgs(this.parameter);
			if (OnParameterValueChanged != null)
			{
				OnParameterValueChanged(this.parameter,pEvent);
			}
		}
		public GroupBox infoBox
		{
			get
			{
				return this.groupBoxInformation;
			}
		}

		public GroupBox valueBox
		{
			get
			{
				return this.groupBoxValue;
			}
		}
	}
}
