using System;
using System.Drawing;
using System.Windows.Forms;

namespace TOOL
{
	/// <summary>
	/// Splash shown by Main while the editor starts; its timer closes (and so disposes) it.
	/// </summary>
	public class TempDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Timer closeTimer;
		private System.ComponentModel.Container components = new System.ComponentModel.Container();

		public TempDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.closeTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 14.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(256, 28);
			this.label1.Text = "Scene Editor";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(256, 16);
			this.label2.Text = "Loading...";
			// 
			// closeTimer
			// 
			this.closeTimer.Interval = 2000;
			this.closeTimer.Tick += new System.EventHandler(this.closeTimer_Tick);
			this.closeTimer.Enabled = true;
			// 
			// TempDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(304, 104);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "TempDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Scene Editor";
			this.ResumeLayout(false);
		}

		private void closeTimer_Tick(object sender, System.EventArgs e)
		{
			closeTimer.Stop();
			this.Close();
		}
	}
}
