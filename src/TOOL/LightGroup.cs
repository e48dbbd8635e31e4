/*
 * Lays out a light-group panel inside a form: a list of groups the item belongs to, a list of
 * other groups, Add and Remove buttons between them, and a manage button below. Each of the three
 * buttons only passes a fixed message to mainView.ShowNotImplemented, and nothing in this form
 * fills either list. The group box is exposed through lightGroupBox so it can be placed in another
 * container.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace TOOL
{
	/// <summary>
	/// Summary description for LightGroup.
	/// </summary>
	public class LightGroup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxLightGroup;
		private System.Windows.Forms.ListBox listBoxLightGroupMembers;
		private System.Windows.Forms.Label labelLightGroupMember;
		private System.Windows.Forms.Button buttonLightGroupAdd;
		private System.Windows.Forms.Button buttonLightGroupRemove;
		private System.Windows.Forms.ListBox listBoxLightGroupOther;
		private System.Windows.Forms.Button buttonLightGroupManage;
		private System.Windows.Forms.Label labelLightGroupOther;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LightGroup()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.groupBoxLightGroup = new System.Windows.Forms.GroupBox();
			this.labelLightGroupOther = new System.Windows.Forms.Label();
			this.buttonLightGroupManage = new System.Windows.Forms.Button();
			this.listBoxLightGroupOther = new System.Windows.Forms.ListBox();
			this.buttonLightGroupRemove = new System.Windows.Forms.Button();
			this.buttonLightGroupAdd = new System.Windows.Forms.Button();
			this.labelLightGroupMember = new System.Windows.Forms.Label();
			this.listBoxLightGroupMembers = new System.Windows.Forms.ListBox();
			this.groupBoxLightGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxLightGroup
			// 
			this.groupBoxLightGroup.Controls.Add(this.labelLightGroupOther);
			this.groupBoxLightGroup.Controls.Add(this.buttonLightGroupManage);
			this.groupBoxLightGroup.Controls.Add(this.listBoxLightGroupOther);
			this.groupBoxLightGroup.Controls.Add(this.buttonLightGroupRemove);
			this.groupBoxLightGroup.Controls.Add(this.buttonLightGroupAdd);
			this.groupBoxLightGroup.Controls.Add(this.labelLightGroupMember);
			this.groupBoxLightGroup.Controls.Add(this.listBoxLightGroupMembers);
			this.groupBoxLightGroup.Location = new System.Drawing.Point(8, 8);
			this.groupBoxLightGroup.Name = "groupBoxLightGroup";
			this.groupBoxLightGroup.Size = new System.Drawing.Size(432, 192);
			this.groupBoxLightGroup.TabIndex = 0;
			this.groupBoxLightGroup.TabStop = false;
			this.groupBoxLightGroup.Text = "Light Groups";
			// 
			// labelLightGroupOther
			// 
			this.labelLightGroupOther.Location = new System.Drawing.Point(288, 24);
			this.labelLightGroupOther.Name = "labelLightGroupOther";
			this.labelLightGroupOther.Size = new System.Drawing.Size(100, 16);
			this.labelLightGroupOther.TabIndex = 6;
			this.labelLightGroupOther.Text = "Other:";
			// 
			// buttonLightGroupManage
			// 
			this.buttonLightGroupManage.Location = new System.Drawing.Point(280, 160);
			this.buttonLightGroupManage.Name = "buttonLightGroupManage";
			this.buttonLightGroupManage.Size = new System.Drawing.Size(144, 23);
			this.buttonLightGroupManage.TabIndex = 5;
			this.buttonLightGroupManage.Text = "Manage Light Groups";
			this.buttonLightGroupManage.Click += new System.EventHandler(this.buttonLightGroupManage_Click);
			// 
			// listBoxLightGroupOther
			// 
			this.listBoxLightGroupOther.Location = new System.Drawing.Point(280, 40);
			this.listBoxLightGroupOther.Name = "listBoxLightGroupOther";
			this.listBoxLightGroupOther.Size = new System.Drawing.Size(144, 108);
			this.listBoxLightGroupOther.TabIndex = 4;
			// 
			// buttonLightGroupRemove
			// 
			this.buttonLightGroupRemove.Location = new System.Drawing.Point(160, 88);
			this.buttonLightGroupRemove.Name = "buttonLightGroupRemove";
			this.buttonLightGroupRemove.Size = new System.Drawing.Size(112, 23);
			this.buttonLightGroupRemove.TabIndex = 3;
			this.buttonLightGroupRemove.Text = "Remove >";
			this.buttonLightGroupRemove.Click += new System.EventHandler(this.buttonLightGroupRemove_Click);
			// 
			// buttonLightGroupAdd
			// 
			this.buttonLightGroupAdd.Location = new System.Drawing.Point(160, 56);
			this.buttonLightGroupAdd.Name = "buttonLightGroupAdd";
			this.buttonLightGroupAdd.Size = new System.Drawing.Size(112, 23);
			this.buttonLightGroupAdd.TabIndex = 2;
			this.buttonLightGroupAdd.Text = "< Add";
			this.buttonLightGroupAdd.Click += new System.EventHandler(this.buttonLightGroupAdd_Click);
			// 
			// labelLightGroupMember
			// 
			this.labelLightGroupMember.Location = new System.Drawing.Point(8, 24);
			this.labelLightGroupMember.Name = "labelLightGroupMember";
			this.labelLightGroupMember.Size = new System.Drawing.Size(64, 16);
			this.labelLightGroupMember.TabIndex = 1;
			this.labelLightGroupMember.Text = "Member of:";
			// 
			// listBoxLightGroupMembers
			// 
			this.listBoxLightGroupMembers.Location = new System.Drawing.Point(8, 40);
			this.listBoxLightGroupMembers.Name = "listBoxLightGroupMembers";
			this.listBoxLightGroupMembers.Size = new System.Drawing.Size(144, 108);
			this.listBoxLightGroupMembers.TabIndex = 0;
			// 
			// LightGroup
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBoxLightGroup});
			this.Name = "LightGroup";
			this.Text = "LightGroup";
			this.groupBoxLightGroup.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonLightGroupManage_Click(object sender, System.EventArgs e)
		{
			  mainView.ShowNotImplemented("Managing Light Groups is Coming SOON!");
		}

		/// <summary>
		/// Neither Add nor Remove touches the two list boxes; each only sends its own message.
		/// </summary>
		private void buttonLightGroupAdd_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Adding Lights to Light Groups is Coming SOON!");
		}

		private void buttonLightGroupRemove_Click(object sender, System.EventArgs e)
		{
			mainView.ShowNotImplemented("Removing lights from Light Groups is Coming SOON!");
		}

		/// <summary>
		/// Returns the live group box, which carries all seven child controls with it when moved to
		/// another parent.
		/// </summary>
		public GroupBox lightGroupBox
		{
			get
			{
				return this.groupBoxLightGroup;
			}
		}

	}
}
