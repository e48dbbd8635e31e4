/*
 * Shows a fixed tool window with a progress bar and a caption for long work done on the UI thread.
 * The caller sets the range and step in the constructor, then calls PerformStep and sets labelText
 * as work proceeds. Each update pumps pending messages so the window repaints, and sets the wait
 * cursor again; Dispose sets the cursor back to the default.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TOOL
{
	/// <summary>
	/// Summary description for ProgressBar.
	/// </summary>
	public class ProgressBar : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ProgressBar(string title, int min, int max, int step)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			progressBar1.Maximum = max;
			progressBar1.Minimum = min;
			progressBar1.Step = step;
			this.Text = title;
		}

		/// <summary>
		/// Write-only caption; each set repaints at once.
		/// </summary>
		public string labelText
		{
			set
			{
				label1.Text = value;
				// Lets the new label text paint before control returns to the busy caller.
				Application.DoEvents();
				Cursor.Current = Cursors.WaitCursor;
			}
		}

		public void PerformStep()
		{
			progressBar1.PerformStep();
			Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;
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
			Cursor.Current = Cursors.Default;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(8, 8);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(200, 23);
			this.progressBar1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "label1";
			// 
			// ProgressBar
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(218, 64);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ProgressBar";
			this.ShowInTaskbar = false;
			this.Text = "Progress Bar";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
