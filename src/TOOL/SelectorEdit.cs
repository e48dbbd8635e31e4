/*
 * Edits one selector value through a checkbox and shows its comment. The constructor loads the
 * checkbox from the macro definition with UpdateEnable cleared, so loading does not count as an
 * edit; after that each user toggle writes "1" or "0" back into the macro, sets mainView.bIsEdited
 * and raises OnSelectorChanged.
 */
namespace TOOL
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class SelectorEdit : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxValue;
		private System.Windows.Forms.CheckBox checkBoxBoolean;
		private System.Windows.Forms.Label labelBoolean;
		private System.Windows.Forms.GroupBox groupBoxInformation;
		private System.Windows.Forms.Label labelCommentData;
		private System.Windows.Forms.Label labelComments;
		private XmlSelectorData selectorData;
		public SelectorChangedHandler OnSelectorChanged;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// While false, checkBoxBoolean_CheckedChanged ignores changes, letting code set the
		/// checkbox without writing back or raising events.
		/// </summary>
		private bool UpdateEnable = true;

		public SelectorEdit(XmlSelectorData sData)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			UpdateEnable = false;
			selectorData = sData;
			if (selectorData.isBool)
			{
				// Only the first character is tested: "1" or "10" checks the box, "0" leaves it
				// clear, and an empty Definition throws.
				checkBoxBoolean.Checked = (selectorData.macro.Definition[0] == '1');
			}
			labelCommentData.Text = selectorData.comment;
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
			this.groupBoxValue = new System.Windows.Forms.GroupBox();
			this.checkBoxBoolean = new System.Windows.Forms.CheckBox();
			this.labelBoolean = new System.Windows.Forms.Label();
			this.groupBoxInformation = new System.Windows.Forms.GroupBox();
			this.labelCommentData = new System.Windows.Forms.Label();
			this.labelComments = new System.Windows.Forms.Label();
			this.groupBoxValue.SuspendLayout();
			this.groupBoxInformation.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxValue
			// 
			this.groupBoxValue.Controls.Add(this.checkBoxBoolean);
			this.groupBoxValue.Controls.Add(this.labelBoolean);
			this.groupBoxValue.Location = new System.Drawing.Point(8, 64);
			this.groupBoxValue.Name = "groupBoxValue";
			this.groupBoxValue.Size = new System.Drawing.Size(352, 56);
			this.groupBoxValue.TabIndex = 6;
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
			// groupBoxInformation
			// 
			this.groupBoxInformation.Controls.Add(this.labelCommentData);
			this.groupBoxInformation.Controls.Add(this.labelComments);
			this.groupBoxInformation.Location = new System.Drawing.Point(8, 8);
			this.groupBoxInformation.Name = "groupBoxInformation";
			this.groupBoxInformation.Size = new System.Drawing.Size(352, 48);
			this.groupBoxInformation.TabIndex = 5;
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
			// SelectorEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 766);
			this.Controls.Add(this.groupBoxValue);
			this.Controls.Add(this.groupBoxInformation);
			this.Name = "SelectorEdit";
			this.Text = "Selector Edit";
			this.groupBoxValue.ResumeLayout(false);
			this.groupBoxInformation.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void checkBoxBoolean_CheckedChanged(object sender, System.EventArgs e)
		{
			if (UpdateEnable == true)
			{
				mainView.bIsEdited = true;
				// The macro is changed before the event fires, so handlers already see the new
				// value in selectorData.
				selectorData.macro.Definition = (checkBoxBoolean.Checked) ? "1" : "0";
				SelectorInfoEventArgs selArgs = new SelectorInfoEventArgs(selectorData);
				// With no subscribers the edit is still stored and flagged; only the notification
				// is skipped.
				if (OnSelectorChanged != null)
				{
					OnSelectorChanged(selectorData, selArgs);
				}
			}
		}

		#region Form Property
		public System.Windows.Forms.GroupBox infoBox
		{
			get { return groupBoxInformation; }
		}

		public System.Windows.Forms.GroupBox valueBox
		{
			get { return groupBoxValue; }
		}

		public delegate void SelectorChangedHandler(object selectorData, SelectorInfoEventArgs e);
		#endregion
	}
}
