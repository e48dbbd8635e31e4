/*
 * Edits the shared background settings held in DXWindow.backgroundInfo: either a solid color or a
 * single image, plus six image files for the faces of an environment cube map. The constructor
 * copies the current settings into the controls and loads preview images through
 * mainView.CheckImageFileValid, which the code treats as failed when it returns null. Browse
 * buttons and text-box Leave handlers change only the form's controls. ApplySettings writes
 * everything back, flags which cube faces changed and calls DXWindow.UpdateBackground. OK, Apply
 * and Cancel decide whether that write-back happens and whether the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TOOL
{
	/// <summary>
	/// Dialog form whose controls hold pending edits; DXWindow.backgroundInfo is left unchanged
	/// until ApplySettings runs.
	/// </summary>
	public class SetBackground : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton radioButtonColor;
		private System.Windows.Forms.Panel panelColor;
		private System.Windows.Forms.Button buttonColor;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.RadioButton radioImage;
		private System.Windows.Forms.Panel panelImage;
		private System.Windows.Forms.Button buttonImage;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonClearAll;
		private System.Windows.Forms.Panel panelUp;
		private System.Windows.Forms.Label labelUp;
		private System.Windows.Forms.Label labelDown;
		private System.Windows.Forms.Panel panelDown;
		private System.Windows.Forms.Button buttonUp;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.Label labelRight;
		private System.Windows.Forms.Panel panelRight;
		private System.Windows.Forms.Button buttonRight;
		private System.Windows.Forms.Label labelLeft;
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Button buttonLeft;
		private System.Windows.Forms.Label labelBack;
		private System.Windows.Forms.Panel panelBack;
		private System.Windows.Forms.Button buttonBack;
		private System.Windows.Forms.Label labelFront;
		private System.Windows.Forms.Panel panelFront;
		private System.Windows.Forms.Button buttonFront;
		private System.Windows.Forms.OpenFileDialog openImageFileDialog;
        private System.Windows.Forms.TextBox textImage;
		private System.Windows.Forms.TextBox textUp;
		private System.Windows.Forms.TextBox textDown;
		private System.Windows.Forms.TextBox textRight;
		private System.Windows.Forms.TextBox textLeft;
		private System.Windows.Forms.TextBox textBack;
		private System.Windows.Forms.TextBox textFront;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.TabControl tabControlBackground;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SetBackground()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent because the controls are null until it creates them;
			// each text box and panel starts from the stored value.
			textImage.Text = DXWindow.backgroundInfo.backgroundImageFilename;
			textUp.Text = DXWindow.backgroundInfo.cubeUpFilename;
			textDown.Text = DXWindow.backgroundInfo.cubeDownFilename;
			textRight.Text = DXWindow.backgroundInfo.cubeRightFilename;
			textLeft.Text = DXWindow.backgroundInfo.cubeLeftFilename;
			textFront.Text = DXWindow.backgroundInfo.cubeFrontFilename;
			textBack.Text = DXWindow.backgroundInfo.cubeBackFilename;
			panelColor.BackColor = DXWindow.backgroundInfo.backgroundColor;
			colorDialog.Color = DXWindow.backgroundInfo.backgroundColor;
			
			// A file that fails the check gives a null image, so that preview panel stays blank
			// and its Paint handler draws nothing.
			panelImage.BackgroundImage = mainView.CheckImageFileValid(DXWindow.backgroundInfo.backgroundImageFilename);
			panelUp.BackgroundImage = mainView.CheckImageFileValid(DXWindow.backgroundInfo.cubeUpFilename);
			panelDown.BackgroundImage = mainView.CheckImageFileValid(DXWindow.backgroundInfo.cubeDownFilename);
			panelRight.BackgroundImage = mainView.CheckImageFileValid(DXWindow.backgroundInfo.cubeRightFilename);
			panelLeft.BackgroundImage = mainView.CheckImageFileValid(DXWindow.backgroundInfo.cubeLeftFilename);
			panelFront.BackgroundImage = mainView.CheckImageFileValid(DXWindow.backgroundInfo.cubeFrontFilename);
			panelBack.BackgroundImage = mainView.CheckImageFileValid(DXWindow.backgroundInfo.cubeBackFilename);

			// Setting this to true unchecks radioButtonColor, since both sit on tabPage1. The two
			// CheckedChanged handlers then disable the color button and enable the image controls.
			// Setting it to false changes nothing, because it already starts unchecked.
			radioImage.Checked = DXWindow.backgroundInfo.imageRadioChecked;
		}
		/// <summary>
		/// Static, so one value is shared by every instance of the form; within this class it is
		/// cleared only in Dispose.
		/// </summary>
		private static bool bDlgVisible = false;
		public static bool DlgVisible
		{
			get	{ return bDlgVisible;	}
			set	{ bDlgVisible = value;	}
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
                // Resets the shared flag when the form is disposed, so DlgVisible reads false
                // after this instance goes away.
                bDlgVisible = false;
                GC.Collect();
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
            this.radioButtonColor = new System.Windows.Forms.RadioButton();
            this.panelColor = new System.Windows.Forms.Panel();
            this.buttonColor = new System.Windows.Forms.Button();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.radioImage = new System.Windows.Forms.RadioButton();
            this.panelImage = new System.Windows.Forms.Panel();
            this.textImage = new System.Windows.Forms.TextBox();
            this.buttonImage = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonClearAll = new System.Windows.Forms.Button();
            this.panelUp = new System.Windows.Forms.Panel();
            this.labelUp = new System.Windows.Forms.Label();
            this.labelDown = new System.Windows.Forms.Label();
            this.panelDown = new System.Windows.Forms.Panel();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.labelRight = new System.Windows.Forms.Label();
            this.panelRight = new System.Windows.Forms.Panel();
            this.buttonRight = new System.Windows.Forms.Button();
            this.labelLeft = new System.Windows.Forms.Label();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.buttonLeft = new System.Windows.Forms.Button();
            this.labelBack = new System.Windows.Forms.Label();
            this.panelBack = new System.Windows.Forms.Panel();
            this.buttonBack = new System.Windows.Forms.Button();
            this.labelFront = new System.Windows.Forms.Label();
            this.panelFront = new System.Windows.Forms.Panel();
            this.buttonFront = new System.Windows.Forms.Button();
            this.textFront = new System.Windows.Forms.TextBox();
            this.textBack = new System.Windows.Forms.TextBox();
            this.textLeft = new System.Windows.Forms.TextBox();
            this.textRight = new System.Windows.Forms.TextBox();
            this.textDown = new System.Windows.Forms.TextBox();
            this.textUp = new System.Windows.Forms.TextBox();
            this.openImageFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.buttonApply = new System.Windows.Forms.Button();
            this.tabControlBackground = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabControlBackground.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonColor
            // 
            this.radioButtonColor.Checked = true;
            this.radioButtonColor.Location = new System.Drawing.Point(24, 24);
            this.radioButtonColor.Name = "radioButtonColor";
            this.radioButtonColor.Size = new System.Drawing.Size(56, 24);
            this.radioButtonColor.TabIndex = 1;
            this.radioButtonColor.TabStop = true;
            this.radioButtonColor.Text = "Color";
            this.radioButtonColor.CheckedChanged += new System.EventHandler(this.radioButtonColor_CheckedChanged);
            // 
            // panelColor
            // 
            this.panelColor.BackColor = System.Drawing.Color.DarkGray;
            this.panelColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelColor.Location = new System.Drawing.Point(80, 16);
            this.panelColor.Name = "panelColor";
            this.panelColor.Size = new System.Drawing.Size(72, 72);
            this.panelColor.TabIndex = 3;
            // 
            // buttonColor
            // 
            this.buttonColor.Location = new System.Drawing.Point(160, 56);
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.Size = new System.Drawing.Size(72, 23);
            this.buttonColor.TabIndex = 4;
            this.buttonColor.Text = "Color";
            this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // colorDialog
            // 
            this.colorDialog.AnyColor = true;
            this.colorDialog.Color = System.Drawing.Color.DarkGray;
            this.colorDialog.FullOpen = true;
            // 
            // radioImage
            // 
            this.radioImage.Location = new System.Drawing.Point(24, 112);
            this.radioImage.Name = "radioImage";
            this.radioImage.Size = new System.Drawing.Size(56, 24);
            this.radioImage.TabIndex = 2;
            this.radioImage.Text = "Image";
            this.radioImage.CheckedChanged += new System.EventHandler(this.radioImage_CheckedChanged);
            // 
            // panelImage
            // 
            this.panelImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelImage.Location = new System.Drawing.Point(80, 104);
            this.panelImage.Name = "panelImage";
            this.panelImage.Size = new System.Drawing.Size(72, 72);
            this.panelImage.TabIndex = 5;
            this.panelImage.Paint += new System.Windows.Forms.PaintEventHandler(this.panelImage_Paint);
            // 
            // textImage
            // 
            this.textImage.Enabled = false;
            this.textImage.Location = new System.Drawing.Point(160, 152);
            this.textImage.Name = "textImage";
            this.textImage.Size = new System.Drawing.Size(208, 20);
            this.textImage.TabIndex = 7;
            this.textImage.Text = "";
            this.textImage.Leave += new System.EventHandler(this.textImage_Leave);
            // 
            // buttonImage
            // 
            this.buttonImage.Enabled = false;
            this.buttonImage.Location = new System.Drawing.Point(160, 120);
            this.buttonImage.Name = "buttonImage";
            this.buttonImage.Size = new System.Drawing.Size(72, 23);
            this.buttonImage.TabIndex = 6;
            this.buttonImage.Text = "Browse...";
            this.buttonImage.Click += new System.EventHandler(this.buttonImage_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(232, 432);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 29;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(144, 432);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 28;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonClearAll
            // 
            this.buttonClearAll.Location = new System.Drawing.Point(56, 432);
            this.buttonClearAll.Name = "buttonClearAll";
            this.buttonClearAll.TabIndex = 27;
            this.buttonClearAll.Text = "Clear All";
            this.buttonClearAll.Click += new System.EventHandler(this.buttonClearAll_Click);
            // 
            // panelUp
            // 
            this.panelUp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelUp.Location = new System.Drawing.Point(24, 24);
            this.panelUp.Name = "panelUp";
            this.panelUp.Size = new System.Drawing.Size(72, 72);
            this.panelUp.TabIndex = 9;
            this.panelUp.Paint += new System.Windows.Forms.PaintEventHandler(this.panelUp_Paint);
            // 
            // labelUp
            // 
            this.labelUp.Location = new System.Drawing.Point(24, 8);
            this.labelUp.Name = "labelUp";
            this.labelUp.Size = new System.Drawing.Size(64, 16);
            this.labelUp.TabIndex = 31;
            this.labelUp.Text = "Up (Pos Z):";
            // 
            // labelDown
            // 
            this.labelDown.Location = new System.Drawing.Point(208, 8);
            this.labelDown.Name = "labelDown";
            this.labelDown.Size = new System.Drawing.Size(80, 16);
            this.labelDown.TabIndex = 32;
            this.labelDown.Text = "Down (Neg Z):";
            // 
            // panelDown
            // 
            this.panelDown.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelDown.Location = new System.Drawing.Point(208, 24);
            this.panelDown.Name = "panelDown";
            this.panelDown.Size = new System.Drawing.Size(72, 72);
            this.panelDown.TabIndex = 12;
            this.panelDown.Paint += new System.Windows.Forms.PaintEventHandler(this.panelDown_Paint);
            // 
            // buttonUp
            // 
            this.buttonUp.Location = new System.Drawing.Point(104, 72);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(88, 23);
            this.buttonUp.TabIndex = 10;
            this.buttonUp.Text = "Browse...";
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonDown
            // 
            this.buttonDown.Location = new System.Drawing.Point(288, 72);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(88, 23);
            this.buttonDown.TabIndex = 13;
            this.buttonDown.Text = "Browse...";
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // labelRight
            // 
            this.labelRight.Location = new System.Drawing.Point(24, 136);
            this.labelRight.Name = "labelRight";
            this.labelRight.Size = new System.Drawing.Size(80, 16);
            this.labelRight.TabIndex = 33;
            this.labelRight.Text = "Right (Pos X):";
            // 
            // panelRight
            // 
            this.panelRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelRight.Location = new System.Drawing.Point(24, 152);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(72, 72);
            this.panelRight.TabIndex = 15;
            this.panelRight.Paint += new System.Windows.Forms.PaintEventHandler(this.panelRight_Paint);
            // 
            // buttonRight
            // 
            this.buttonRight.Location = new System.Drawing.Point(104, 200);
            this.buttonRight.Name = "buttonRight";
            this.buttonRight.Size = new System.Drawing.Size(88, 23);
            this.buttonRight.TabIndex = 16;
            this.buttonRight.Text = "Browse...";
            this.buttonRight.Click += new System.EventHandler(this.buttonRight_Click);
            // 
            // labelLeft
            // 
            this.labelLeft.Location = new System.Drawing.Point(208, 136);
            this.labelLeft.Name = "labelLeft";
            this.labelLeft.Size = new System.Drawing.Size(72, 16);
            this.labelLeft.TabIndex = 34;
            this.labelLeft.Text = "Left (Neg X):";
            // 
            // panelLeft
            // 
            this.panelLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelLeft.Location = new System.Drawing.Point(208, 152);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(72, 72);
            this.panelLeft.TabIndex = 18;
            this.panelLeft.Paint += new System.Windows.Forms.PaintEventHandler(this.panelLeft_Paint);
            // 
            // buttonLeft
            // 
            this.buttonLeft.Location = new System.Drawing.Point(288, 200);
            this.buttonLeft.Name = "buttonLeft";
            this.buttonLeft.Size = new System.Drawing.Size(88, 23);
            this.buttonLeft.TabIndex = 19;
            this.buttonLeft.Text = "Browse...";
            this.buttonLeft.Click += new System.EventHandler(this.buttonLeft_Click);
            // 
            // labelBack
            // 
            this.labelBack.Location = new System.Drawing.Point(24, 264);
            this.labelBack.Name = "labelBack";
            this.labelBack.Size = new System.Drawing.Size(80, 16);
            this.labelBack.TabIndex = 35;
            this.labelBack.Text = "Back (Pos Y):";
            // 
            // panelBack
            // 
            this.panelBack.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelBack.Location = new System.Drawing.Point(24, 280);
            this.panelBack.Name = "panelBack";
            this.panelBack.Size = new System.Drawing.Size(72, 72);
            this.panelBack.TabIndex = 21;
            this.panelBack.Paint += new System.Windows.Forms.PaintEventHandler(this.panelBack_Paint);
            // 
            // buttonBack
            // 
            this.buttonBack.Location = new System.Drawing.Point(104, 328);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(88, 23);
            this.buttonBack.TabIndex = 22;
            this.buttonBack.Text = "Browse...";
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // labelFront
            // 
            this.labelFront.Location = new System.Drawing.Point(208, 264);
            this.labelFront.Name = "labelFront";
            this.labelFront.Size = new System.Drawing.Size(80, 16);
            this.labelFront.TabIndex = 36;
            this.labelFront.Text = "Front (Neg Y):";
            // 
            // panelFront
            // 
            this.panelFront.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelFront.Location = new System.Drawing.Point(208, 280);
            this.panelFront.Name = "panelFront";
            this.panelFront.Size = new System.Drawing.Size(72, 72);
            this.panelFront.TabIndex = 24;
            this.panelFront.Paint += new System.Windows.Forms.PaintEventHandler(this.panelFront_Paint);
            // 
            // buttonFront
            // 
            this.buttonFront.Location = new System.Drawing.Point(288, 328);
            this.buttonFront.Name = "buttonFront";
            this.buttonFront.Size = new System.Drawing.Size(88, 23);
            this.buttonFront.TabIndex = 25;
            this.buttonFront.Text = "Browse...";
            this.buttonFront.Click += new System.EventHandler(this.buttonFront_Click);
            // 
            // textFront
            // 
            this.textFront.Location = new System.Drawing.Point(208, 360);
            this.textFront.Name = "textFront";
            this.textFront.Size = new System.Drawing.Size(168, 20);
            this.textFront.TabIndex = 26;
            this.textFront.Text = "";
            this.textFront.Leave += new System.EventHandler(this.textFront_Leave);
            // 
            // textBack
            // 
            this.textBack.Location = new System.Drawing.Point(24, 360);
            this.textBack.Name = "textBack";
            this.textBack.Size = new System.Drawing.Size(168, 20);
            this.textBack.TabIndex = 23;
            this.textBack.Text = "";
            this.textBack.Leave += new System.EventHandler(this.textBack_Leave);
            // 
            // textLeft
            // 
            this.textLeft.Location = new System.Drawing.Point(208, 232);
            this.textLeft.Name = "textLeft";
            this.textLeft.Size = new System.Drawing.Size(168, 20);
            this.textLeft.TabIndex = 20;
            this.textLeft.Text = "";
            this.textLeft.Leave += new System.EventHandler(this.textLeft_Leave);
            // 
            // textRight
            // 
            this.textRight.Location = new System.Drawing.Point(24, 232);
            this.textRight.Name = "textRight";
            this.textRight.Size = new System.Drawing.Size(168, 20);
            this.textRight.TabIndex = 17;
            this.textRight.Text = "";
            this.textRight.Leave += new System.EventHandler(this.textRight_Leave);
            // 
            // textDown
            // 
            this.textDown.Location = new System.Drawing.Point(208, 104);
            this.textDown.Name = "textDown";
            this.textDown.Size = new System.Drawing.Size(168, 20);
            this.textDown.TabIndex = 14;
            this.textDown.Text = "";
            this.textDown.Leave += new System.EventHandler(this.textDown_Leave);
            // 
            // textUp
            // 
            this.textUp.Location = new System.Drawing.Point(24, 104);
            this.textUp.Name = "textUp";
            this.textUp.Size = new System.Drawing.Size(168, 20);
            this.textUp.TabIndex = 11;
            this.textUp.Text = "";
            this.textUp.Leave += new System.EventHandler(this.textUp_Leave);
            // 
            // openImageFileDialog
            // 
            this.openImageFileDialog.Filter = "DDS files|*.dds|BMP files|*.bmp|JPG files|*.jpg|TGA files|*.tga|PNG files|*.png|" +
                "PPM files|*.ppm";
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(320, 432);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.TabIndex = 30;
            this.buttonApply.Text = "Apply";
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // tabControlBackground
            // 
            this.tabControlBackground.Controls.Add(this.tabPage1);
            this.tabControlBackground.Controls.Add(this.tabPage2);
            this.tabControlBackground.Location = new System.Drawing.Point(8, 8);
            this.tabControlBackground.Name = "tabControlBackground";
            this.tabControlBackground.SelectedIndex = 0;
            this.tabControlBackground.Size = new System.Drawing.Size(392, 416);
            this.tabControlBackground.TabIndex = 37;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.radioButtonColor);
            this.tabPage1.Controls.Add(this.panelColor);
            this.tabPage1.Controls.Add(this.buttonColor);
            this.tabPage1.Controls.Add(this.radioImage);
            this.tabPage1.Controls.Add(this.panelImage);
            this.tabPage1.Controls.Add(this.buttonImage);
            this.tabPage1.Controls.Add(this.textImage);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(384, 390);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Background";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.textBack);
            this.tabPage2.Controls.Add(this.textFront);
            this.tabPage2.Controls.Add(this.buttonFront);
            this.tabPage2.Controls.Add(this.textDown);
            this.tabPage2.Controls.Add(this.buttonBack);
            this.tabPage2.Controls.Add(this.buttonLeft);
            this.tabPage2.Controls.Add(this.buttonRight);
            this.tabPage2.Controls.Add(this.textUp);
            this.tabPage2.Controls.Add(this.buttonDown);
            this.tabPage2.Controls.Add(this.buttonUp);
            this.tabPage2.Controls.Add(this.textRight);
            this.tabPage2.Controls.Add(this.textLeft);
            this.tabPage2.Controls.Add(this.panelUp);
            this.tabPage2.Controls.Add(this.labelUp);
            this.tabPage2.Controls.Add(this.panelDown);
            this.tabPage2.Controls.Add(this.labelDown);
            this.tabPage2.Controls.Add(this.labelRight);
            this.tabPage2.Controls.Add(this.panelRight);
            this.tabPage2.Controls.Add(this.labelLeft);
            this.tabPage2.Controls.Add(this.panelLeft);
            this.tabPage2.Controls.Add(this.labelBack);
            this.tabPage2.Controls.Add(this.panelBack);
            this.tabPage2.Controls.Add(this.labelFront);
            this.tabPage2.Controls.Add(this.panelFront);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(384, 390);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Environment Cube Map";
            // 
            // SetBackground
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(408, 462);
            this.ControlBox = false;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.tabControlBackground,
                                                                          this.buttonApply,
                                                                          this.buttonClearAll,
                                                                          this.buttonOK,
                                                                          this.buttonCancel});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetBackground";
            this.ShowInTaskbar = false;
            this.Text = "Background Editor";
            this.tabControlBackground.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void buttonClearAll_Click(object sender, System.EventArgs e)
		{
			// Clears only the previews in the form; the stored settings keep their old values
			// until Apply or OK runs ApplySettings.
			panelImage.BackgroundImage = 
				panelUp.BackgroundImage = 
				panelDown.BackgroundImage = 
				panelLeft.BackgroundImage = 
				panelRight.BackgroundImage = 
				panelFront.BackgroundImage = 
				panelBack.BackgroundImage = 
				null;
		
			textImage.Text =
				textUp.Text =
				textDown.Text =
				textRight.Text =
				textLeft.Text =
				textFront.Text =
				textBack.Text = "";

			// If radioButtonColor was already checked, no CheckedChanged event fires. The lines
			// below therefore set the enabled states directly, so the form ends in color mode
			// either way.
			radioButtonColor.Checked = true;
			buttonColor.Enabled = true;

			textImage.Enabled = false;
			buttonImage.Enabled = false;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// ApplySettings returns true on every path, so OK always writes the settings and then
			// closes.
			if(ApplySettings())
			{
                // In color mode the image preview is no longer needed, so it is disposed and
                // detached before closing. In image mode it is left attached.
                if (!radioImage.Checked && panelImage.BackgroundImage != null)
                {
                    panelImage.BackgroundImage.Dispose();
                    panelImage.BackgroundImage = null;
                }

                this.Close();
			}
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
            // Frees the preview image under the same rule as OK, but without writing anything
            // back; settings already saved by Apply stay in effect.
            if (!radioImage.Checked && panelImage.BackgroundImage != null)
            {
                panelImage.BackgroundImage.Dispose();
                panelImage.BackgroundImage = null;
            }

            this.Close();
		}

        private void buttonApply_Click(object sender, System.EventArgs e)
        {
            // Writes the settings but keeps the form open; the return value is ignored.
            ApplySettings();
        }

		/// <summary>
		/// Copies every control value into DXWindow.backgroundInfo and then asks DXWindow to
		/// rebuild the background. It returns true.
		/// </summary>
		private bool ApplySettings()
		{
			// The six changed flags must be computed before the filenames are overwritten below,
			// because each compares the old stored name with the new text. For example, stored
			// "a.dds" and text "b.dds" give true; identical text gives false. The single
			// background image gets no such flag.
			DXWindow.backgroundInfo.cubeUpChanged =
				DXWindow.backgroundInfo.cubeUpFilename != textUp.Text;

			DXWindow.backgroundInfo.cubeDownChanged =
				DXWindow.backgroundInfo.cubeDownFilename != textDown.Text;

			DXWindow.backgroundInfo.cubeRightChanged =
				DXWindow.backgroundInfo.cubeRightFilename != textRight.Text;

			DXWindow.backgroundInfo.cubeLeftChanged =
				DXWindow.backgroundInfo.cubeLeftFilename != textLeft.Text;

			DXWindow.backgroundInfo.cubeFrontChanged =
				DXWindow.backgroundInfo.cubeFrontFilename != textFront.Text;

			DXWindow.backgroundInfo.cubeBackChanged =
				DXWindow.backgroundInfo.cubeBackFilename != textBack.Text;
				
			// Empty strings are stored as they are, so cleared fields reach the settings as empty
			// filenames.
			DXWindow.backgroundInfo.backgroundImageFilename = textImage.Text;
			DXWindow.backgroundInfo.cubeUpFilename			= textUp.Text;
			DXWindow.backgroundInfo.cubeDownFilename		= textDown.Text;
			DXWindow.backgroundInfo.cubeRightFilename		= textRight.Text;
			DXWindow.backgroundInfo.cubeLeftFilename		= textLeft.Text;
			DXWindow.backgroundInfo.cubeFrontFilename		= textFront.Text;
			DXWindow.backgroundInfo.cubeBackFilename		= textBack.Text;
			DXWindow.backgroundInfo.backgroundColor			= panelColor.BackColor;
			DXWindow.backgroundInfo.imageRadioChecked		= radioImage.Checked;
			
			// Called last, so it sees the fully updated settings object.
			DXWindow.UpdateBackground();
    		return true;
    	}

		private void buttonColor_Click(object sender, System.EventArgs e)
		{
			// Cancelling the color dialog keeps the previous color. Even on OK, only the preview
			// panel changes until ApplySettings copies its BackColor.
			if(colorDialog.ShowDialog() == DialogResult.OK)
			{
				panelColor.BackColor = colorDialog.Color;
			}
		}

		private void buttonImage_Click(object sender, System.EventArgs e)
		{
			// Only a file that passes CheckImageFileValid updates the form. A rejected file leaves
			// the preview, path and mode exactly as they were.
			if(openImageFileDialog.ShowDialog() == DialogResult.OK)
			{
				string filename = openImageFileDialog.FileName;
				Image image = mainView.CheckImageFileValid(filename);
					
				if(image != null)
				{
					panelImage.BackgroundImage = image;
					textImage.Text = filename;
					// Checking the image radio runs the CheckedChanged handlers; disabling the
					// color button here keeps the same end state stated directly.
					radioImage.Checked = true;
					buttonColor.Enabled = false;
				}
			}
		}

		private void panelImage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Stretches the image to the panel's full size, 72 by 72 as laid out, whatever the
			// source dimensions; with no image, the panel shows its plain background.
			if(panelImage.BackgroundImage != null)
				e.Graphics.DrawImage(
					panelImage.BackgroundImage,
					0, 0, panelImage.Size.Width, panelImage.Size.Height);
		}

		private void radioButtonColor_CheckedChanged(object sender, System.EventArgs e)
		{
			// The color button is enabled only while color mode is selected; the initial mode,
			// Clear All and image selection all pass through this.
			if(radioButtonColor.Checked == true)
				buttonColor.Enabled = true;
			else
				buttonColor.Enabled = false;
		}

		private void radioImage_CheckedChanged(object sender, System.EventArgs e)
		{
			// The image path box and Browse button are usable only in image mode, so a path can be
			// chosen only while that mode is active.
			if(radioImage.Checked == true)
			{
				textImage.Enabled = true;
				buttonImage.Enabled = true;

			}
			else
			{
				textImage.Enabled = false;
				buttonImage.Enabled = false;
			}
		}

		private void buttonUp_Click(object sender, System.EventArgs e)
		{
			// Browses for the up face using the same validate-then-update pattern as the
			// background image. It does not touch the color/image radio buttons, because cube
			// faces are independent of that choice.
			if(openImageFileDialog.ShowDialog() == DialogResult.OK)
			{
				string filename = openImageFileDialog.FileName;
				Image image = mainView.CheckImageFileValid(filename);
				
				if(image != null)
				{
					panelUp.BackgroundImage = image;
					textUp.Text = filename;
				}
			}
		}

		private void buttonDown_Click(object sender, System.EventArgs e)
		{
			// Down face; same pattern as the up face.
			if(openImageFileDialog.ShowDialog() == DialogResult.OK)
			{
				string filename = openImageFileDialog.FileName;
				Image image = mainView.CheckImageFileValid(filename);
				
				if(image != null)
				{
					panelDown.BackgroundImage = image;
					textDown.Text = filename;
				}
			}
		}

		private void buttonRight_Click(object sender, System.EventArgs e)
		{
			// Right face; same pattern.
			if(openImageFileDialog.ShowDialog() == DialogResult.OK)
			{
				string filename = openImageFileDialog.FileName;
				Image image = mainView.CheckImageFileValid(filename);
				
				if(image != null)
				{
					panelRight.BackgroundImage = image;
					textRight.Text = filename;
				}
			}
		}

		private void buttonLeft_Click(object sender, System.EventArgs e)
		{
			// Left face; same pattern.
			if(openImageFileDialog.ShowDialog() == DialogResult.OK)
			{
				string filename = openImageFileDialog.FileName;
				Image image = mainView.CheckImageFileValid(filename);
				
				if(image != null)
				{
					panelLeft.BackgroundImage = image;
					textLeft.Text = filename;
				}
			}
		}

		private void buttonBack_Click(object sender, System.EventArgs e)
		{
			// Back face; same pattern.
			if(openImageFileDialog.ShowDialog() == DialogResult.OK)
			{
				string filename = openImageFileDialog.FileName;
				Image image = mainView.CheckImageFileValid(filename);
				
				if(image != null)
				{
					panelBack.BackgroundImage = image;
					textBack.Text = filename;
				}
			}
		}
		private void buttonFront_Click(object sender, System.EventArgs e)
		{
			// Front face; same pattern.
			if(openImageFileDialog.ShowDialog() == DialogResult.OK)
			{
				string filename = openImageFileDialog.FileName;
				Image image = mainView.CheckImageFileValid(filename);
				
				if(image != null)
				{
					panelFront.BackgroundImage = image;
					textFront.Text = filename;
				}
			}
		}

		private void panelUp_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Same stretch-to-panel drawing as the background preview, used here for the up face.
			if(panelUp.BackgroundImage != null)
				e.Graphics.DrawImage(
					panelUp.BackgroundImage,
					0, 0, panelUp.Size.Width, panelUp.Size.Height);
		}

		private void panelDown_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(panelDown.BackgroundImage != null)
				e.Graphics.DrawImage(
					panelDown.BackgroundImage,
					0, 0, panelDown.Size.Width, panelDown.Size.Height);
		}

		private void panelRight_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(panelRight.BackgroundImage != null)
				e.Graphics.DrawImage(
					panelRight.BackgroundImage,
					0, 0, panelRight.Size.Width, panelRight.Size.Height);
		}

		private void panelLeft_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(panelLeft.BackgroundImage != null)
				e.Graphics.DrawImage(
					panelLeft.BackgroundImage,
					0, 0, panelLeft.Size.Width, panelLeft.Size.Height);
		}

		private void panelBack_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(panelBack.BackgroundImage != null)
				e.Graphics.DrawImage(
					panelBack.BackgroundImage,
					0, 0, panelBack.Size.Width, panelBack.Size.Height);
		}

		private void panelFront_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(panelFront.BackgroundImage != null)
				e.Graphics.DrawImage(
					panelFront.BackgroundImage,
					0, 0, panelFront.Size.Width, panelFront.Size.Height);
		}

		private void textImage_Leave(object sender, System.EventArgs e)
		{
			// Validates a hand-typed path when focus leaves the box. A path that fails the check
			// is blanked, so ApplySettings will store an empty filename instead.
			Image image = mainView.CheckImageFileValid(textImage.Text);
				
			if(image == null)
				textImage.Text = "";
		}

		private void textUp_Leave(object sender, System.EventArgs e)
		{
			// Up face path; blanked when the check fails.
			Image image = mainView.CheckImageFileValid(textUp.Text);
				
			if(image == null)
				textUp.Text = "";
		}

		private void textDown_Leave(object sender, System.EventArgs e)
		{
			// Down face path; same rule.
			Image image = mainView.CheckImageFileValid(textDown.Text);
				
			if(image == null)
				textDown.Text = "";
		}

		private void textRight_Leave(object sender, System.EventArgs e)
		{
			// Right face path; same rule.
			Image image = mainView.CheckImageFileValid(textRight.Text);
				
			if(image == null)
				textRight.Text = "";
		}

		private void textLeft_Leave(object sender, System.EventArgs e)
		{
			// Left face path; same rule.
			Image image = mainView.CheckImageFileValid(textLeft.Text);
				
			if(image == null)
				textLeft.Text = "";
		}

		private void textBack_Leave(object sender, System.EventArgs e)
		{
			// Back face path; same rule.
			Image image = mainView.CheckImageFileValid(textBack.Text);
				
			if(image == null)
				textBack.Text = "";
		}

		private void textFront_Leave(object sender, System.EventArgs e)
		{
			// Front face path; same rule.
			Image image = mainView.CheckImageFileValid(textFront.Text);
				
			if(image == null)
				textFront.Text = "";
		}
	}
}
