/*
 * Edits one color material parameter taken from a tree node's Tag. A panel previews color[0], an
 * Edit button opens a full color dialog, and a second button turns the parameter into a non-color
 * one. A confirmed color is copied to the panel and into color[0], and then
 * OnParameterColorChanged fires with the parameter as sender. The type switch clears isColor and
 * fires OnParameterTypeChanged with the tree node as sender instead. Both paths set
 * mainView.bIsEdited first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TOOL
{
	/// <summary>
	/// Summary description for MaterialColor.
	/// </summary>
	public class MaterialColor : System.Windows.Forms.Form
	{
		public delegate void ParameterChangedColorHandler (Object parameter, ParameterInfoEventArgs e);
		public delegate void ParameterChangedTypeHandler (Object parameter, ParameterInfoEventArgs e);

		private System.Windows.Forms.GroupBox groupBoxInformation;
		private System.Windows.Forms.GroupBox groupBoxValue;
		private System.Windows.Forms.Label labelCommentData;
		private System.Windows.Forms.Label labelComments;
		private System.Windows.Forms.Label labelPreview;
		private System.Windows.Forms.Panel panelColor;
		private System.Windows.Forms.Button buttonEdit;

		private System.Windows.Forms.ColorDialog colorParameterDialog;

		private Parameter colorParameter;
		/// <summary>
		/// Kept so buttonMakeVector_Click can send the node, not the parameter, as the event
		/// sender.
		/// </summary>
		private TreeNode tNode;

		private System.Windows.Forms.Button buttonMakeVector;
		
		//Class Variables
		public ParameterChangedTypeHandler OnParameterTypeChanged;
		public ParameterChangedColorHandler OnParameterColorChanged;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// cNode.Tag must hold a Parameter, or the cast throws InvalidCastException, and its color
		/// array needs at least one entry.
		/// </summary>
		public MaterialColor(TreeNode cNode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//Set your private variables
			tNode = cNode;

			//Set the colorParameter
			colorParameter = (Parameter)tNode.Tag;
			labelCommentData.Text = colorParameter.comment;

			//Set the color parameter for the colorParameterDialog
			colorParameterDialog.Color = colorParameter.color[0];

			//Set the color of the panel
			panelColor.BackColor = colorParameter.color[0];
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
			this.buttonMakeVector = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.panelColor = new System.Windows.Forms.Panel();
			this.labelPreview = new System.Windows.Forms.Label();
			this.colorParameterDialog = new System.Windows.Forms.ColorDialog();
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
			this.groupBoxInformation.TabIndex = 0;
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
			this.groupBoxValue.Controls.Add(this.buttonMakeVector);
			this.groupBoxValue.Controls.Add(this.buttonEdit);
			this.groupBoxValue.Controls.Add(this.panelColor);
			this.groupBoxValue.Controls.Add(this.labelPreview);
			this.groupBoxValue.Location = new System.Drawing.Point(8, 64);
			this.groupBoxValue.Name = "groupBoxValue";
			this.groupBoxValue.Size = new System.Drawing.Size(352, 144);
			this.groupBoxValue.TabIndex = 1;
			this.groupBoxValue.TabStop = false;
			this.groupBoxValue.Text = "Value";
			// 
			// buttonMakeVector
			// 
			this.buttonMakeVector.Location = new System.Drawing.Point(208, 112);
			this.buttonMakeVector.Name = "buttonMakeVector";
			this.buttonMakeVector.Size = new System.Drawing.Size(128, 23);
			this.buttonMakeVector.TabIndex = 5;
			this.buttonMakeVector.Text = "Treat as Vector";
			this.buttonMakeVector.Click += new System.EventHandler(this.buttonMakeVector_Click);
			// 
			// buttonEdit
			// 
			this.buttonEdit.Location = new System.Drawing.Point(120, 40);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.TabIndex = 4;
			this.buttonEdit.Text = "Edit";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// panelColor
			// 
			this.panelColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelColor.Location = new System.Drawing.Point(8, 32);
			this.panelColor.Name = "panelColor";
			this.panelColor.Size = new System.Drawing.Size(104, 104);
			this.panelColor.TabIndex = 3;
			// 
			// labelPreview
			// 
			this.labelPreview.Location = new System.Drawing.Point(8, 16);
			this.labelPreview.Name = "labelPreview";
			this.labelPreview.Size = new System.Drawing.Size(48, 16);
			this.labelPreview.TabIndex = 2;
			this.labelPreview.Text = "Preview:";
			// 
			// colorParameterDialog
			// 
			this.colorParameterDialog.FullOpen = true;
			// 
			// MaterialColor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 766);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBoxValue,
																		  this.groupBoxInformation});
			this.Name = "MaterialColor";
			this.Text = "Material Color";
			this.groupBoxInformation.ResumeLayout(false);
			this.groupBoxValue.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			// Cancel leaves the panel, the parameter and the edited flag untouched. Only OK
			// applies the dialog's color, which starts at the last applied one because the same
			// dialog object is reused.
			if (colorParameterDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				mainView.bIsEdited = true;
				panelColor.BackColor = colorParameterDialog.Color;
				colorParameter.color[0] = this.colorParameterDialog.Color;
				ParameterInfoEventArgs pEvent = new ParameterInfoEventArgs(this.colorParameter);
				if (OnParameterColorChanged != null)
				{
					OnParameterColorChanged(this.colorParameter,pEvent);
				}
			}
		}

		private void buttonMakeVector_Click(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;
			// Only the flag changes; color[0] keeps its value.
			colorParameter.isColor = false;
			ParameterInfoEventArgs pEvent = new ParameterInfoEventArgs(this.colorParameter);
			if (OnParameterTypeChanged != null)
			{
				OnParameterTypeChanged(this.tNode,pEvent);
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
