/*
 * Builds a form holding one group box titled Base Shader with a fixed text label, and keeps the
 * XmlShaderNode handed to its constructor.
 */
namespace TOOL
{
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class ResourceShader : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxShader;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set once by the constructor to whatever node the caller passes, null included.
		/// </summary>
		private XmlShaderNode baseShaderNode = null;

		public ResourceShader(XmlShaderNode shaderNode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			baseShaderNode = shaderNode;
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
			this.groupBoxShader = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxShader.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxShader
			// 
			this.groupBoxShader.Controls.Add(this.label1);
			this.groupBoxShader.Location = new System.Drawing.Point(8, 8);
			this.groupBoxShader.Name = "groupBoxShader";
			this.groupBoxShader.Size = new System.Drawing.Size(432, 100);
			this.groupBoxShader.TabIndex = 1;
			this.groupBoxShader.TabStop = false;
			this.groupBoxShader.Text = "Base Shader";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Base Shader Resource View Coming SOON!";
			// 
			// ResourceShader
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.Add(this.groupBoxShader);
			this.Name = "ResourceShader";
			this.Text = "ResourceShader";
			this.groupBoxShader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#region Form Property
		/// <summary>
		/// Returns the form's own group box instance, so callers work on the live control.
		/// </summary>
		public System.Windows.Forms.GroupBox shaderBox
		{
			get { return groupBoxShader; }
		}
		#endregion
	}
}
