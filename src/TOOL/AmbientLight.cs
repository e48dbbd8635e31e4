/*
 * Edits an ambient light held in a scene-tree node. The constructor takes a TreeNode whose Tag is
 * a GEMLight and reads that light's baseLight XmlLightNode. It fills the name, position and color
 * controls, then subscribes to the node's OnLightChanged so that outside position changes show up
 * in the form. Control events write edits back to the XmlLightNode and the TreeNode and set
 * mainView.bIsEdited. Choosing a non-ambient type writes that type and raises OnLightTypeChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;

namespace TOOL
{
	public class AmbientLight : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelAmbientName;
		private System.Windows.Forms.TextBox textAmbientName;
		private System.Windows.Forms.Label labelAmbientType;
		private System.Windows.Forms.ComboBox comboBoxLightType;
		private System.Windows.Forms.GroupBox groupBoxAmbient;
		private System.Windows.Forms.Panel panelAmbientColor;
		private System.Windows.Forms.Button buttonAmbientColor;
		private System.Windows.Forms.Label labelAmbientPos;
		private System.Windows.Forms.NumericUpDown numericUpDownAmbientPosX;
		private System.Windows.Forms.NumericUpDown numericUpDownAmbientPosY;
		private System.Windows.Forms.NumericUpDown numericUpDownAmbientPosZ;
		private System.Windows.Forms.Label labelAmbientPosX;
		private System.Windows.Forms.Label labelAmbientPosY;
		private System.Windows.Forms.Label labelAmbientPosZ;
		private System.Windows.Forms.ColorDialog colorDialogAmbient;

		/// <summary>
		/// lightNode holds the light's data; lNode is its tree entry, whose Text shows the light's
		/// name.
		/// </summary>
		private XmlLightNode lightNode = null;
        private TreeNode lNode = null;

        public delegate void LightChangedTypeHandler(object lightNode, LightInfoEventArgs lightType);
		/// <summary>
		/// UpdateEvent raises this; it stays null until a caller assigns a handler.
		/// </summary>
		public LightChangedTypeHandler OnLightTypeChanged;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// While false, the three position ValueChanged handlers neither write lightNode.position
		/// nor mark the scene edited.
		/// </summary>
		private bool UpdateEnable = true;

		public AmbientLight(TreeNode node)
		{
			InitializeComponent();
            lNode = node;
			GEMLight lnode = (GEMLight)lNode.Tag;
			lightNode = lnode.baseLight;

			// Setting the position boxes below raises ValueChanged, and the cleared flag stops
			// those values being written back. The name and type handlers don't check the flag, so
			// setting the name still sets bIsEdited and lNode.Text.
			UpdateEnable = false;

			// Index 0 is "Ambient", and the type handler ignores it, so lightNode.type is left as
			// it is.
			this.comboBoxLightType.SelectedIndex = 0;
			this.comboBoxLightType.Text = this.comboBoxLightType.SelectedItem.ToString();
			this.textAmbientName.Text = lightNode.lightId;
			this.numericUpDownAmbientPosX.Value = (decimal)(lightNode.position.X);
			this.numericUpDownAmbientPosY.Value = (decimal)(lightNode.position.Y);
			this.numericUpDownAmbientPosZ.Value = (decimal)(lightNode.position.Z);
			this.panelAmbientColor.BackColor = lightNode.lightColor;

			UpdateEnable = true;

			// From here on, position changes raised by the light node reach the boxes through
			// ApplyLightNode.
			Subscribe(lightNode);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.groupBoxAmbient = new System.Windows.Forms.GroupBox();
			this.labelAmbientPosZ = new System.Windows.Forms.Label();
			this.labelAmbientPosY = new System.Windows.Forms.Label();
			this.labelAmbientPosX = new System.Windows.Forms.Label();
			this.numericUpDownAmbientPosZ = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAmbientPosY = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAmbientPosX = new System.Windows.Forms.NumericUpDown();
			this.labelAmbientPos = new System.Windows.Forms.Label();
			this.buttonAmbientColor = new System.Windows.Forms.Button();
			this.panelAmbientColor = new System.Windows.Forms.Panel();
			this.comboBoxLightType = new System.Windows.Forms.ComboBox();
			this.labelAmbientType = new System.Windows.Forms.Label();
			this.textAmbientName = new System.Windows.Forms.TextBox();
			this.labelAmbientName = new System.Windows.Forms.Label();
			this.colorDialogAmbient = new System.Windows.Forms.ColorDialog();
			this.groupBoxAmbient.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientPosZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientPosY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientPosX)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxAmbient
			// 
			this.groupBoxAmbient.Controls.Add(this.labelAmbientPosZ);
			this.groupBoxAmbient.Controls.Add(this.labelAmbientPosY);
			this.groupBoxAmbient.Controls.Add(this.labelAmbientPosX);
			this.groupBoxAmbient.Controls.Add(this.numericUpDownAmbientPosZ);
			this.groupBoxAmbient.Controls.Add(this.numericUpDownAmbientPosY);
			this.groupBoxAmbient.Controls.Add(this.numericUpDownAmbientPosX);
			this.groupBoxAmbient.Controls.Add(this.labelAmbientPos);
			this.groupBoxAmbient.Controls.Add(this.buttonAmbientColor);
			this.groupBoxAmbient.Controls.Add(this.panelAmbientColor);
			this.groupBoxAmbient.Controls.Add(this.comboBoxLightType);
			this.groupBoxAmbient.Controls.Add(this.labelAmbientType);
			this.groupBoxAmbient.Controls.Add(this.textAmbientName);
			this.groupBoxAmbient.Controls.Add(this.labelAmbientName);
			this.groupBoxAmbient.Location = new System.Drawing.Point(8, 8);
			this.groupBoxAmbient.Name = "groupBoxAmbient";
			this.groupBoxAmbient.Size = new System.Drawing.Size(432, 160);
			this.groupBoxAmbient.TabIndex = 1;
			this.groupBoxAmbient.TabStop = false;
			this.groupBoxAmbient.Text = "Ambient Light";
			// 
			// labelAmbientPosZ
			// 
			this.labelAmbientPosZ.Location = new System.Drawing.Point(240, 96);
			this.labelAmbientPosZ.Name = "labelAmbientPosZ";
			this.labelAmbientPosZ.Size = new System.Drawing.Size(16, 16);
			this.labelAmbientPosZ.TabIndex = 12;
			this.labelAmbientPosZ.Text = "Z:";
			// 
			// labelAmbientPosY
			// 
			this.labelAmbientPosY.Location = new System.Drawing.Point(240, 72);
			this.labelAmbientPosY.Name = "labelAmbientPosY";
			this.labelAmbientPosY.Size = new System.Drawing.Size(16, 16);
			this.labelAmbientPosY.TabIndex = 11;
			this.labelAmbientPosY.Text = "Y:";
			// 
			// labelAmbientPosX
			// 
			this.labelAmbientPosX.Location = new System.Drawing.Point(240, 48);
			this.labelAmbientPosX.Name = "labelAmbientPosX";
			this.labelAmbientPosX.Size = new System.Drawing.Size(24, 16);
			this.labelAmbientPosX.TabIndex = 10;
			this.labelAmbientPosX.Text = "X:";
			// 
			// numericUpDownAmbientPosZ
			// 
			this.numericUpDownAmbientPosZ.DecimalPlaces = 5;
			this.numericUpDownAmbientPosZ.Location = new System.Drawing.Point(272, 96);
			this.numericUpDownAmbientPosZ.Maximum = new System.Decimal(new int[] {
																					 100000,
																					 0,
																					 0,
																					 0});
			this.numericUpDownAmbientPosZ.Minimum = new System.Decimal(new int[] {
																					 100000,
																					 0,
																					 0,
																					 -2147483648});
			this.numericUpDownAmbientPosZ.Name = "numericUpDownAmbientPosZ";
			this.numericUpDownAmbientPosZ.TabIndex = 9;
			this.numericUpDownAmbientPosZ.Enter += new System.EventHandler(this.numericUpDownAmbientPosZ_Enter);
			this.numericUpDownAmbientPosZ.ValueChanged += new System.EventHandler(this.numericUpDownAmbientPosZ_ValueChanged);
			this.numericUpDownAmbientPosZ.Leave += new System.EventHandler(this.numericUpDownAmbientPosZ_Leave);
			// 
			// numericUpDownAmbientPosY
			// 
			this.numericUpDownAmbientPosY.DecimalPlaces = 5;
			this.numericUpDownAmbientPosY.Location = new System.Drawing.Point(272, 72);
			this.numericUpDownAmbientPosY.Maximum = new System.Decimal(new int[] {
																					 100000,
																					 0,
																					 0,
																					 0});
			this.numericUpDownAmbientPosY.Minimum = new System.Decimal(new int[] {
																					 100000,
																					 0,
																					 0,
																					 -2147483648});
			this.numericUpDownAmbientPosY.Name = "numericUpDownAmbientPosY";
			this.numericUpDownAmbientPosY.TabIndex = 8;
			this.numericUpDownAmbientPosY.Enter += new System.EventHandler(this.numericUpDownAmbientPosY_Enter);
			this.numericUpDownAmbientPosY.ValueChanged += new System.EventHandler(this.numericUpDownAmbientPosY_ValueChanged);
			this.numericUpDownAmbientPosY.Leave += new System.EventHandler(this.numericUpDownAmbientPosY_Leave);
			// 
			// numericUpDownAmbientPosX
			// 
			this.numericUpDownAmbientPosX.DecimalPlaces = 5;
			this.numericUpDownAmbientPosX.Location = new System.Drawing.Point(272, 48);
			this.numericUpDownAmbientPosX.Maximum = new System.Decimal(new int[] {
																					 100000,
																					 0,
																					 0,
																					 0});
			this.numericUpDownAmbientPosX.Minimum = new System.Decimal(new int[] {
																					 100000,
																					 0,
																					 0,
																					 -2147483648});
			this.numericUpDownAmbientPosX.Name = "numericUpDownAmbientPosX";
			this.numericUpDownAmbientPosX.TabIndex = 7;
			this.numericUpDownAmbientPosX.Enter += new System.EventHandler(this.numericUpDownAmbientPosX_Enter);
			this.numericUpDownAmbientPosX.ValueChanged += new System.EventHandler(this.numericUpDownAmbientPosX_ValueChanged);
			this.numericUpDownAmbientPosX.Leave += new System.EventHandler(this.numericUpDownAmbientPosX_Leave);
			// 
			// labelAmbientPos
			// 
			this.labelAmbientPos.Location = new System.Drawing.Point(216, 24);
			this.labelAmbientPos.Name = "labelAmbientPos";
			this.labelAmbientPos.Size = new System.Drawing.Size(48, 16);
			this.labelAmbientPos.TabIndex = 6;
			this.labelAmbientPos.Text = "Position:";
			// 
			// buttonAmbientColor
			// 
			this.buttonAmbientColor.Location = new System.Drawing.Point(80, 128);
			this.buttonAmbientColor.Name = "buttonAmbientColor";
			this.buttonAmbientColor.TabIndex = 5;
			this.buttonAmbientColor.Text = "Color";
			this.buttonAmbientColor.Click += new System.EventHandler(this.buttonAmbientColor_Click);
			// 
			// panelAmbientColor
			// 
			this.panelAmbientColor.BackColor = System.Drawing.Color.White;
			this.panelAmbientColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelAmbientColor.Location = new System.Drawing.Point(8, 88);
			this.panelAmbientColor.Name = "panelAmbientColor";
			this.panelAmbientColor.Size = new System.Drawing.Size(64, 64);
			this.panelAmbientColor.TabIndex = 4;
			// 
			// comboBoxLightType
			// 
			this.comboBoxLightType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLightType.Items.AddRange(new object[] {
																   "Ambient",
																   "Point",
																   "Directional",
																   "Spotlight",
																   "Projected Light"});
			this.comboBoxLightType.Location = new System.Drawing.Point(48, 48);
			this.comboBoxLightType.Name = "comboBoxLightType";
			this.comboBoxLightType.Size = new System.Drawing.Size(144, 21);
			this.comboBoxLightType.TabIndex = 3;
			this.comboBoxLightType.SelectedIndexChanged += new System.EventHandler(this.comboBoxLightType_SelectedIndexChanged);
			// 
			// labelAmbientType
			// 
			this.labelAmbientType.Location = new System.Drawing.Point(8, 48);
			this.labelAmbientType.Name = "labelAmbientType";
			this.labelAmbientType.Size = new System.Drawing.Size(40, 16);
			this.labelAmbientType.TabIndex = 2;
			this.labelAmbientType.Text = "Type:";
			// 
			// textAmbientName
			// 
			this.textAmbientName.Location = new System.Drawing.Point(48, 24);
			this.textAmbientName.MaxLength = 128;
			this.textAmbientName.Name = "textAmbientName";
			this.textAmbientName.Size = new System.Drawing.Size(144, 20);
			this.textAmbientName.TabIndex = 1;
			this.textAmbientName.Text = "";
			this.textAmbientName.TextChanged += new System.EventHandler(this.textAmbientName_TextChanged);
			this.textAmbientName.Leave += new System.EventHandler(this.textAmbientName_Leave);
			// 
			// labelAmbientName
			// 
			this.labelAmbientName.Location = new System.Drawing.Point(8, 24);
			this.labelAmbientName.Name = "labelAmbientName";
			this.labelAmbientName.Size = new System.Drawing.Size(40, 16);
			this.labelAmbientName.TabIndex = 0;
			this.labelAmbientName.Text = "Name:";
			// 
			// colorDialogAmbient
			// 
			this.colorDialogAmbient.FullOpen = true;
			// 
			// AmbientLight
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.Add(this.groupBoxAmbient);
			this.Name = "AmbientLight";
			this.Text = "AmbientLight";
			this.groupBoxAmbient.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientPosZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientPosY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAmbientPosX)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The dialog opens on the current swatch color. lightColor is assigned whether or not the
		/// dialog is cancelled; on cancel it gets the unchanged swatch color.
		/// </summary>
		private void buttonAmbientColor_Click(object sender, System.EventArgs e)
		{
			this.colorDialogAmbient.Color = panelAmbientColor.BackColor;
			if(colorDialogAmbient.ShowDialog() == DialogResult.OK)
			{
				mainView.bIsEdited = true;
				panelAmbientColor.BackColor = colorDialogAmbient.Color;
			}
			lightNode.lightColor = panelAmbientColor.BackColor;
		}

		private void textAmbientName_TextChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;
			// Typing changes only the tree label. lightId is updated when the box loses focus,
			// after the duplicate check.
			this.lNode.Text = textAmbientName.Text;
		}

		private void comboBoxLightType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			mainView.bIsEdited = true;
			// The cast relies on the combo order matching the numeric values of XmlLightType.
			// Index 0, Ambient, is neither written nor announced.
			if(comboBoxLightType.SelectedIndex != 0)
			{
				lightNode.type = (XmlLightType)comboBoxLightType.SelectedIndex;
				UpdateEvent();
			}
		}

		/// <summary>
		/// Each axis handler rebuilds the whole vector from all three boxes, so one axis changes
		/// and the others stay. With Y 0 and Z 5, setting X to 2 gives (2, 0, 5).
		/// </summary>
		private void numericUpDownAmbientPosX_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				Vector3 pos = new Vector3((float)(numericUpDownAmbientPosX.Value),
										  (float)(numericUpDownAmbientPosY.Value),
										  (float)(numericUpDownAmbientPosZ.Value));
				lightNode.position = pos;
			}
		}

		private void numericUpDownAmbientPosY_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				Vector3 pos = new Vector3((float)(numericUpDownAmbientPosX.Value),
										  (float)(numericUpDownAmbientPosY.Value),
										  (float)(numericUpDownAmbientPosZ.Value));
				lightNode.position = pos;
			}
		}

		private void numericUpDownAmbientPosZ_ValueChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				Vector3 pos = new Vector3((float)(numericUpDownAmbientPosX.Value),
										  (float)(numericUpDownAmbientPosY.Value),
										  (float)(numericUpDownAmbientPosZ.Value));
				lightNode.position = pos;
			}
		}
        
		public void UpdateEvent()
		{
			mainView.bIsEdited = true;
			// The args carry both the tree node and the light node; the sender is this form.
			LightInfoEventArgs e = new LightInfoEventArgs(lNode, lightNode);
			if(OnLightTypeChanged != null)
			{
				OnLightTypeChanged(this, e);
			}
		}
		/// <summary>
		/// Setting Value here is guarded, so loading the new position neither writes it back nor
		/// marks the scene edited.
		/// </summary>
		public void ApplyLightNode(Object lightNode, LightInfoEventArgs lightEvent)
		{
			UpdateEnable = false;
			try
			{
				// The values come from the event args. The parameter named lightNode hides the
				// field, so the field isn't read here.
				this.numericUpDownAmbientPosX.Value = (decimal)(lightEvent.LightNode.position.X);
				this.numericUpDownAmbientPosY.Value = (decimal)(lightEvent.LightNode.position.Y);
				this.numericUpDownAmbientPosZ.Value = (decimal)(lightEvent.LightNode.position.Z);
			}
			finally
			{
				UpdateEnable = true;
			}
		}

		public GroupBox ambientLightBox
		{
			// Returns the group box that holds all of the editor's controls.
			get { return this.groupBoxAmbient; }
		}

		public void Subscribe(XmlLightNode lightNode)
		{
			lightNode.OnLightChanged += new XmlLightNode.LightChangedHandler(ApplyLightNode);
		}

		private void numericUpDownAmbientPosX_Leave(object sender, System.EventArgs e)
		{
			// UpButton with a zero step makes the control parse and commit any typed text without
			// changing its value. The saved step is then put back for the arrow buttons.
			decimal temp = this.numericUpDownAmbientPosX.Increment;
			this.numericUpDownAmbientPosX.Increment = 0.0M;
			this.numericUpDownAmbientPosX.UpButton();
			this.numericUpDownAmbientPosX.Increment = temp;
		}

		private void numericUpDownAmbientPosY_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownAmbientPosY.Increment;
			this.numericUpDownAmbientPosY.Increment = 0.0M;
			this.numericUpDownAmbientPosY.UpButton();
			this.numericUpDownAmbientPosY.Increment = temp;
		}

		private void numericUpDownAmbientPosZ_Leave(object sender, System.EventArgs e)
		{
			decimal temp = this.numericUpDownAmbientPosZ.Increment;
			this.numericUpDownAmbientPosZ.Increment = 0.0M;
			this.numericUpDownAmbientPosZ.UpButton();
			this.numericUpDownAmbientPosZ.Increment = temp;
		}

		private void textAmbientName_Leave(object sender, System.EventArgs e)
		{
			// Climbs to the root so the duplicate check covers the whole scene tree. lNode must
			// have a parent.
			TreeNode sNode = lNode.Parent;
			while(sNode.Parent != null)
			{
				sNode = sNode.Parent;
			}

			// On a duplicate, the label reverts to the stored lightId while the box keeps the
			// typed text selected for correcting. An empty name is reverted in both label and box.
			// Any other name becomes lightId.
			if(mainView.CheckForDuplicateName(lNode, sNode))
			{
				MessageBox.Show("Light Node name '" + lNode.Text + "' is already in scene tree.");
				this.textAmbientName.Focus();
				this.textAmbientName.SelectAll();
				lNode.Text = lightNode.lightId;
			}
			else if(lNode.Text != "")
			{
				lightNode.lightId = lNode.Text;
			}
			else
			{
				lNode.Text = lightNode.lightId;
				textAmbientName.Text = lNode.Text;
			}
		}

		private void numericUpDownAmbientPosX_Enter(object sender, System.EventArgs e)
		{
			// Selecting all the text on entry lets typing replace the whole value.
			this.numericUpDownAmbientPosX.Select(0, this.numericUpDownAmbientPosX.Text.Length);
		}

		private void numericUpDownAmbientPosY_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownAmbientPosY.Select(0, this.numericUpDownAmbientPosY.Text.Length);
		}

		private void numericUpDownAmbientPosZ_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownAmbientPosZ.Select(0, this.numericUpDownAmbientPosZ.Text.Length);
		}
	}
}
