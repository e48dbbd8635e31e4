/*
 * Shows a texture node's comment, recommended size, resource ID and source, with the image
 * returned by mainView.CheckImageFileValid drawn stretched in a preview panel. The Edit button and
 * a click on the preview both open one TextureEdit window that all instances share through static
 * fields. Subscribe points that editor's OnTextureChanged at only the panel that opened it last.
 * ApplyTexture then takes the node the editor reports and refreshes the preview and label. Clear
 * empties the node's sources and sets mainView.bIsEdited.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TOOL
{
	/// <summary>
	/// Summary description for MaterialTexture.
	/// </summary>
	public class MaterialTexture : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxInformation;
		private System.Windows.Forms.GroupBox groupBoxValue;
		private System.Windows.Forms.Label labelComments;
		private System.Windows.Forms.Label labelSize;
		private System.Windows.Forms.Label labelCommentData;
		private System.Windows.Forms.Label labelSizeData;
		private System.Windows.Forms.Panel panelTexture;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonClear;
		private System.Windows.Forms.Label labelFilename;
		private System.Windows.Forms.Label labelInformation;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// ApplyTexture replaces this with the node the editor reports, so later Edit, Clear or
		/// click actions use that node.
		/// </summary>
		private XmlTextureNode textureNode = null;
		/// <summary>
		/// Static, so every panel reuses one editor; it is recreated only when null or disposed,
		/// and closing a shown modeless form disposes it.
		/// </summary>
		private static TextureEdit textureEdit = null;
		/// <summary>
		/// The panel whose handler is currently attached to the shared editor.
		/// </summary>
		private static MaterialTexture subscribedPanel = null;

		public MaterialTexture(XmlTextureNode tNode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			textureNode = tNode;
			this.labelCommentData.Text = textureNode.comment;
			this.labelSizeData.Text = textureNode.desiredSize;
			if(textureNode.source.Length != 0)
				this.labelFilename.Text = "Resource ID '" + textureNode.textureId + "' from file '"
											+ textureNode.source + "'" ;
			else
				this.labelFilename.Text = "Resource ID '" + textureNode.textureId + "' is Blank";
			panelTexture.BackgroundImage = mainView.CheckImageFileValid(textureNode.source);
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
			this.labelSizeData = new System.Windows.Forms.Label();
			this.labelSize = new System.Windows.Forms.Label();
			this.groupBoxValue = new System.Windows.Forms.GroupBox();
			this.labelInformation = new System.Windows.Forms.Label();
			this.labelFilename = new System.Windows.Forms.Label();
			this.buttonClear = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.panelTexture = new System.Windows.Forms.Panel();
			this.groupBoxInformation.SuspendLayout();
			this.groupBoxValue.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxInformation
			// 
			this.groupBoxInformation.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.labelCommentData,
																							  this.labelComments});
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
			this.labelCommentData.TabIndex = 2;
			// 
			// labelComments
			// 
			this.labelComments.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelComments.Location = new System.Drawing.Point(16, 24);
			this.labelComments.Name = "labelComments";
			this.labelComments.Size = new System.Drawing.Size(64, 16);
			this.labelComments.TabIndex = 0;
			this.labelComments.Text = "Comments:";
			// 
			// labelSizeData
			// 
			this.labelSizeData.Location = new System.Drawing.Point(192, 40);
			this.labelSizeData.Name = "labelSizeData";
			this.labelSizeData.Size = new System.Drawing.Size(152, 16);
			this.labelSizeData.TabIndex = 3;
			// 
			// labelSize
			// 
			this.labelSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelSize.Location = new System.Drawing.Point(192, 24);
			this.labelSize.Name = "labelSize";
			this.labelSize.Size = new System.Drawing.Size(112, 16);
			this.labelSize.TabIndex = 1;
			this.labelSize.Text = "Recommended size:";
			// 
			// groupBoxValue
			// 
			this.groupBoxValue.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.labelInformation,
																						this.labelFilename,
																						this.buttonClear,
																						this.buttonEdit,
																						this.panelTexture,
																						this.labelSize,
																						this.labelSizeData});
			this.groupBoxValue.Location = new System.Drawing.Point(8, 64);
			this.groupBoxValue.Name = "groupBoxValue";
			this.groupBoxValue.Size = new System.Drawing.Size(352, 168);
			this.groupBoxValue.TabIndex = 1;
			this.groupBoxValue.TabStop = false;
			this.groupBoxValue.Text = "Preview";
			// 
			// labelInformation
			// 
			this.labelInformation.Location = new System.Drawing.Point(16, 144);
			this.labelInformation.Name = "labelInformation";
			this.labelInformation.Size = new System.Drawing.Size(328, 16);
			this.labelInformation.TabIndex = 5;
			// 
			// labelFilename
			// 
			this.labelFilename.Location = new System.Drawing.Point(16, 112);
			this.labelFilename.Name = "labelFilename";
			this.labelFilename.Size = new System.Drawing.Size(328, 32);
			this.labelFilename.TabIndex = 4;
			// 
			// buttonClear
			// 
			this.buttonClear.Location = new System.Drawing.Point(104, 56);
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.TabIndex = 3;
			this.buttonClear.Text = "Clear";
			this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
			// 
			// buttonEdit
			// 
			this.buttonEdit.Location = new System.Drawing.Point(104, 24);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.TabIndex = 2;
			this.buttonEdit.Text = "Edit";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// panelTexture
			// 
			this.panelTexture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelTexture.Location = new System.Drawing.Point(8, 16);
			this.panelTexture.Name = "panelTexture";
			this.panelTexture.Size = new System.Drawing.Size(88, 88);
			this.panelTexture.TabIndex = 1;
			this.panelTexture.Click += new System.EventHandler(this.panelTexture_Click);
			this.panelTexture.Paint += new System.Windows.Forms.PaintEventHandler(this.panelTexture_Paint);
			// 
			// MaterialTexture
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 766);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBoxValue,
																		  this.groupBoxInformation});
			this.Name = "MaterialTexture";
			this.Text = "Material Texture";
			this.groupBoxInformation.ResumeLayout(false);
			this.groupBoxValue.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Removal works because delegate equality compares target and method, so the new delegate
		/// built for subscribedPanel.ApplyTexture matches the one added earlier. When this panel is
		/// already subscribed, it removes and re-adds itself, so its handler is never attached
		/// twice.
		/// </summary>
		private void Subscribe(TextureEdit textureDialog)
		{
			if(subscribedPanel != null)
				textureDialog.OnTextureChanged -= new TextureEdit.TextureChangedHandler(subscribedPanel.ApplyTexture);
			textureDialog.OnTextureChanged += new TextureEdit.TextureChangedHandler(ApplyTexture);
			subscribedPanel = this;
		}

		/// <summary>
		/// Unlike the constructor, the label shows only the file name: a source of
		/// textures/wood.png is shown as 'wood.png'.
		/// </summary>
		public void ApplyTexture(object texNode, TextureInfoEventArgs e)
		{
			mainView.bIsEdited = true;
			textureNode = e.TextureNode;
			panelTexture.BackgroundImage = mainView.CheckImageFileValid(textureNode.source);
			if(e.TextureNode.source.Length != 0)
				this.labelFilename.Text = "Resource ID '" + e.TextureNode.textureId + "' from file '" 
											+ System.IO.Path.GetFileName(e.TextureNode.source) + "'" ;
			else
				this.labelFilename.Text = "Resource ID '" + e.TextureNode.textureId + "' is Blank";
		}


		#region event handlers
		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			// Reuses the open editor through Reset with this panel's node instead of opening a
			// second window.
			if(textureEdit == null || textureEdit.IsDisposed == true)
			{
				textureEdit = new TextureEdit(textureNode);
				Subscribe(textureEdit);
				textureEdit.Show();
			}else
			{
				textureEdit.Reset(textureNode);
				// Subscribes again on every click; the previously attached panel's handler is
				// removed first, so only this panel receives texture changes.
				Subscribe(textureEdit);
			}
			textureEdit.Focus();
		}

		/// <summary>
		/// Drops the node's source, alphaSource and loaded d3dTexture, then refreshes the preview.
		/// The shared editor is not told.
		/// </summary>
		private void buttonClear_Click(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;
			textureNode.source = "";
			textureNode.alphaSource = "";
			textureNode.d3dTexture = null;
			panelTexture.BackgroundImage = mainView.CheckImageFileValid(textureNode.source);
			this.labelFilename.Text = "Resource ID '" + textureNode.textureId + "' is blank";
		}

		private void panelTexture_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Draws only when an image is set, stretched to the full panel size.
			if(panelTexture.BackgroundImage != null)
				e.Graphics.DrawImage(panelTexture.BackgroundImage, 
									0, 
									0, 
									panelTexture.Size.Width, 
									panelTexture.Size.Height);
		}

		/// <summary>
		/// Same behaviour as the Edit button: create or reset the shared editor, then take over its
		/// change notifications.
		/// </summary>
		private void panelTexture_Click(object sender, System.EventArgs e)
		{
			if(textureEdit == null || textureEdit.IsDisposed == true)
			{
				textureEdit = new TextureEdit(textureNode);
				Subscribe(textureEdit);
				textureEdit.Show();
			}else
			{
				textureEdit.Reset(textureNode);
				Subscribe(textureEdit);
			}
			textureEdit.Focus();
		}
		#endregion

		/// <summary>
		/// Returns the live group boxes, not copies.
		/// </summary>
		public System.Windows.Forms.GroupBox infoBox
		{
			get{ return groupBoxInformation;}
		}
		public System.Windows.Forms.GroupBox valueBox
		{
			get{ return groupBoxValue;}
		}
	}
}
