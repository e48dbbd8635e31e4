/*
 * Builds a form holding one group box titled Base Mesh with a fixed text label, and keeps the
 * XmlMeshNode handed to its constructor.
 */
namespace TOOL
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class ResourceMesh : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxMesh;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set once by the constructor to whatever node the caller passes, null included.
		/// </summary>
		private XmlMeshNode baseMeshNode = null;

		public ResourceMesh(XmlMeshNode meshNode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			baseMeshNode = meshNode;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not from the finalizer;
			// base.Dispose runs either way.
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
			this.groupBoxMesh = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxMesh.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxMesh
			// 
			this.groupBoxMesh.Controls.Add(this.label1);
			this.groupBoxMesh.Location = new System.Drawing.Point(8, 8);
			this.groupBoxMesh.Name = "groupBoxMesh";
			this.groupBoxMesh.Size = new System.Drawing.Size(432, 100);
			this.groupBoxMesh.TabIndex = 0;
			this.groupBoxMesh.TabStop = false;
			this.groupBoxMesh.Text = "Base Mesh";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Base Mesh Resource View Coming SOON!";
			// 
			// ResourceMesh
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.Add(this.groupBoxMesh);
			this.Name = "ResourceMesh";
			this.Text = "ResourceMesh";
			this.groupBoxMesh.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Form Property
		/// <summary>
		/// Returns the form's own group box instance, so callers work on the live control.
		/// </summary>
		public System.Windows.Forms.GroupBox meshBox
		{
			get { return groupBoxMesh; }
		}
		#endregion
 
	}
}
