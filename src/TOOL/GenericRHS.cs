/*
 * Builds a form whose only content is a group box holding one label, and exposes that group box so
 * another container can host it. The designer captions are placeholders that stay visible unless a
 * caller sets groupText or labelText.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace TOOL
{
	/// <summary>
	/// Summary description for GenericRHS.
	/// </summary>
	public class GenericRHS : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxGeneric;
		private System.Windows.Forms.Label labelGeneric;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public GenericRHS()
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
			this.groupBoxGeneric = new System.Windows.Forms.GroupBox();
			this.labelGeneric = new System.Windows.Forms.Label();
			this.groupBoxGeneric.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxGeneric
			// 
			this.groupBoxGeneric.Controls.Add(this.labelGeneric);
			this.groupBoxGeneric.Location = new System.Drawing.Point(8, 8);
			this.groupBoxGeneric.Name = "groupBoxGeneric";
			this.groupBoxGeneric.Size = new System.Drawing.Size(360, 128);
			this.groupBoxGeneric.TabIndex = 0;
			this.groupBoxGeneric.TabStop = false;
			this.groupBoxGeneric.Text = "You should never see this!!";
			// 
			// labelGeneric
			// 
			this.labelGeneric.Location = new System.Drawing.Point(16, 24);
			this.labelGeneric.Name = "labelGeneric";
			this.labelGeneric.Size = new System.Drawing.Size(336, 32);
			this.labelGeneric.TabIndex = 0;
			this.labelGeneric.Text = "You should Never see this either!";
			// 
			// GenericRHS
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 266);
			this.Controls.Add(this.groupBoxGeneric);
			this.Name = "GenericRHS";
			this.Text = "GenericRHS";
			this.groupBoxGeneric.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Hands out the live group box, so a caller that moves it into another parent takes the
		/// label with it.
		/// </summary>
		public GroupBox boxGeneric
		{
			get
			{
				return this.groupBoxGeneric;
			}
		}

		/// <summary>
		/// Reads and writes the label's Text directly; no copy is kept in this form.
		/// </summary>
		public string labelText
		{
			get
			{
				return this.labelGeneric.Text;
			}
			set
			{
				this.labelGeneric.Text = value;
			}
		}

		public string groupText
		{
			get
			{
				return this.groupBoxGeneric.Text;
			}
			set
			{
				this.groupBoxGeneric.Text = value;
			}
		}
	}
}
