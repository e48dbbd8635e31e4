/*
 * Builds a form holding one group box titled Base Material with a fixed text label, and keeps the
 * XmlMaterialNode handed to its constructor.
 */
namespace TOOL
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class ResourceMaterial : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxMaterial;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set once by the constructor to whatever node the caller passes, null included.
		/// </summary>
		private XmlMaterialNode baseMaterialNode = null;

		public ResourceMaterial(XmlMaterialNode matNode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			baseMaterialNode = matNode;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not from the finalizer;
			// base.Dispose runs in both cases.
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
			this.groupBoxMaterial = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxMaterial.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxMaterial
			// 
			this.groupBoxMaterial.Controls.Add(this.label1);
			this.groupBoxMaterial.Location = new System.Drawing.Point(8, 8);
			this.groupBoxMaterial.Name = "groupBoxMaterial";
			this.groupBoxMaterial.Size = new System.Drawing.Size(432, 100);
			this.groupBoxMaterial.TabIndex = 1;
			this.groupBoxMaterial.TabStop = false;
			this.groupBoxMaterial.Text = "Base Material";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Base Material Resource View Coming SOON!";
			// 
			// ResourceMaterial
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.Add(this.groupBoxMaterial);
			this.Name = "ResourceMaterial";
			this.Text = "ResourceMaterial";
			this.groupBoxMaterial.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Form Property
		/// <summary>
		/// Returns the form's own group box instance, so callers work on the live control.
		/// </summary>
		public System.Windows.Forms.GroupBox materialBox
		{
			get { return groupBoxMaterial; }
		}

		#endregion
	}
}
