/*
 * Edits one point light held in a scene tree node: the constructor takes the light from the node's
 * GEMLight tag, copies its values into the controls, then subscribes so that outside position
 * changes come back through ApplyLightNode. Each control handler writes its value straight into
 * the shared XmlLightNode and sets mainView.bIsEdited. The UpdateEnable flag gates only the three
 * position handlers, so that loading values into the position boxes does not write them back.
 * Choosing a type other than Point changes the light's type and raises OnLightTypeChanged through
 * UpdateEvent. Name edits rename the tree node at once, and the name is checked for duplicates
 * when the text box loses focus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL {
    public class PointLight : System.Windows.Forms.Form {
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.GroupBox groupBoxPointLight;
        private System.Windows.Forms.CheckBox checkPointlightShadow;
        private System.Windows.Forms.Label labelPointlightPosZ;
        private System.Windows.Forms.Label labelPointlightPosY;
        private System.Windows.Forms.Label labelPointlightPosX;
        private System.Windows.Forms.NumericUpDown numericUpDownPointlightPosZ;
        private System.Windows.Forms.NumericUpDown numericUpDownPointlightPosY;
        private System.Windows.Forms.NumericUpDown numericUpDownPointlightPosX;
        private System.Windows.Forms.Label labelPointlightPos;
        private System.Windows.Forms.Button buttonPointlightColor;
        private System.Windows.Forms.Panel panelPointlightColor;
        private System.Windows.Forms.ComboBox comboBoxLightType;
        private System.Windows.Forms.Label labelPointlightType;
        private System.Windows.Forms.TextBox textPointlightName;
        private System.Windows.Forms.Label labelPointlightName;
        private System.Windows.Forms.ComboBox comboBoxPointlightFalloff;
        private System.Windows.Forms.NumericUpDown numericUpDownPointlightRange;
        private System.Windows.Forms.Label labelPointlightFalloff;
        private System.Windows.Forms.Label labelPointlightRange;
        private System.Windows.Forms.ColorDialog colorDialogPointlight;

        /// <summary>
        /// The light being edited, taken from the tag's baseLight; every handler reads or writes
        /// this object.
        /// </summary>
        private XmlLightNode lightNode = null;

        public LightChangedTypeHandler OnLightTypeChanged;
        /// <summary>
        /// Tree node whose Text shows the light's name and whose Tag must be a GEMLight.
        /// </summary>
        private TreeNode lNode = null;
        /// <summary>
        /// While false, the position ValueChanged handlers skip writing to the light; it is cleared
        /// during the constructor's load and during ApplyLightNode.
        /// </summary>
        private bool UpdateEnable = true;

        public PointLight(TreeNode node) {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            lNode = node;
            // Throws InvalidCastException if the node's Tag is not a GEMLight.
            GEMLight gemLight = (GEMLight)lNode.Tag;
            lightNode = gemLight.baseLight;
            UpdateEnable = false;
            textPointlightName.Text = lightNode.lightId;
            // Index 1 is "Point" in the type list; the type handler ignores index 1, so this load
            // raises no type change.
            comboBoxLightType.SelectedIndex = 1;
            comboBoxLightType.Text = comboBoxLightType.SelectedItem.ToString();
            // The Value setter throws if the light's coordinate lies outside the box's limits of
            // -100000 to 100000, for example X = 150000.
            this.numericUpDownPointlightPosX.Value = (decimal)lightNode.position.X;
            this.numericUpDownPointlightPosY.Value = (decimal)lightNode.position.Y;
            this.numericUpDownPointlightPosZ.Value = (decimal)lightNode.position.Z;
            this.panelPointlightColor.BackColor = lightNode.lightColor;
            this.checkPointlightShadow.Checked = lightNode.shadowcaster;
            // The Range box runs from 0 to 100000, so a negative or larger stored range throws
            // here.
            this.numericUpDownPointlightRange.Value = (decimal)lightNode.range;
            // The falloff enum value is used as a list index (0 None, 1 Linear, 2 Squared), so it
            // must lie between 0 and 2.
            this.comboBoxPointlightFalloff.SelectedIndex = (int)lightNode.falloff;
            this.comboBoxPointlightFalloff.Text = comboBoxPointlightFalloff.SelectedItem.ToString();
            UpdateEnable = true;
            Subscribe(lightNode);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.groupBoxPointLight = new System.Windows.Forms.GroupBox();
            this.comboBoxPointlightFalloff = new System.Windows.Forms.ComboBox();
            this.numericUpDownPointlightRange = new System.Windows.Forms.NumericUpDown();
            this.labelPointlightFalloff = new System.Windows.Forms.Label();
            this.labelPointlightRange = new System.Windows.Forms.Label();
            this.checkPointlightShadow = new System.Windows.Forms.CheckBox();
            this.labelPointlightPosZ = new System.Windows.Forms.Label();
            this.labelPointlightPosY = new System.Windows.Forms.Label();
            this.labelPointlightPosX = new System.Windows.Forms.Label();
            this.numericUpDownPointlightPosZ = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPointlightPosY = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPointlightPosX = new System.Windows.Forms.NumericUpDown();
            this.labelPointlightPos = new System.Windows.Forms.Label();
            this.buttonPointlightColor = new System.Windows.Forms.Button();
            this.panelPointlightColor = new System.Windows.Forms.Panel();
            this.comboBoxLightType = new System.Windows.Forms.ComboBox();
            this.labelPointlightType = new System.Windows.Forms.Label();
            this.textPointlightName = new System.Windows.Forms.TextBox();
            this.labelPointlightName = new System.Windows.Forms.Label();
            this.colorDialogPointlight = new System.Windows.Forms.ColorDialog();
            this.groupBoxPointLight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPointlightRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPointlightPosZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPointlightPosY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPointlightPosX)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxPointLight
            // 
            this.groupBoxPointLight.Controls.Add(this.comboBoxPointlightFalloff);
            this.groupBoxPointLight.Controls.Add(this.numericUpDownPointlightRange);
            this.groupBoxPointLight.Controls.Add(this.labelPointlightFalloff);
            this.groupBoxPointLight.Controls.Add(this.labelPointlightRange);
            this.groupBoxPointLight.Controls.Add(this.checkPointlightShadow);
            this.groupBoxPointLight.Controls.Add(this.labelPointlightPosZ);
            this.groupBoxPointLight.Controls.Add(this.labelPointlightPosY);
            this.groupBoxPointLight.Controls.Add(this.labelPointlightPosX);
            this.groupBoxPointLight.Controls.Add(this.numericUpDownPointlightPosZ);
            this.groupBoxPointLight.Controls.Add(this.numericUpDownPointlightPosY);
            this.groupBoxPointLight.Controls.Add(this.numericUpDownPointlightPosX);
            this.groupBoxPointLight.Controls.Add(this.labelPointlightPos);
            this.groupBoxPointLight.Controls.Add(this.buttonPointlightColor);
            this.groupBoxPointLight.Controls.Add(this.panelPointlightColor);
            this.groupBoxPointLight.Controls.Add(this.comboBoxLightType);
            this.groupBoxPointLight.Controls.Add(this.labelPointlightType);
            this.groupBoxPointLight.Controls.Add(this.textPointlightName);
            this.groupBoxPointLight.Controls.Add(this.labelPointlightName);
            this.groupBoxPointLight.Location = new System.Drawing.Point(8, 8);
            this.groupBoxPointLight.Name = "groupBoxPointLight";
            this.groupBoxPointLight.Size = new System.Drawing.Size(432, 248);
            this.groupBoxPointLight.TabIndex = 3;
            this.groupBoxPointLight.TabStop = false;
            this.groupBoxPointLight.Text = "Point Light";
            // 
            // comboBoxPointlightFalloff
            // 
            this.comboBoxPointlightFalloff.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPointlightFalloff.Items.AddRange(new object[] {
            "None",
            "Linear",
            "Squared"});
            this.comboBoxPointlightFalloff.Location = new System.Drawing.Point(56, 216);
            this.comboBoxPointlightFalloff.Name = "comboBoxPointlightFalloff";
            this.comboBoxPointlightFalloff.Size = new System.Drawing.Size(120, 21);
            this.comboBoxPointlightFalloff.TabIndex = 31;
            this.comboBoxPointlightFalloff.SelectedIndexChanged += new System.EventHandler(this.comboBoxPointlightFalloff_SelectedIndexChanged);
            // 
            // numericUpDownPointlightRange
            // 
            this.numericUpDownPointlightRange.DecimalPlaces = 5;
            this.numericUpDownPointlightRange.Location = new System.Drawing.Point(56, 192);
            this.numericUpDownPointlightRange.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownPointlightRange.Name = "numericUpDownPointlightRange";
            this.numericUpDownPointlightRange.TabIndex = 30;
            this.numericUpDownPointlightRange.Enter += new System.EventHandler(this.numericUpDownPointlightRange_Enter);
            this.numericUpDownPointlightRange.ValueChanged += new System.EventHandler(this.numericUpDownPointlightRange_ValueChanged);
            this.numericUpDownPointlightRange.Leave += new System.EventHandler(this.numericUpDownPointlightRange_Leave);
            // 
            // labelPointlightFalloff
            // 
            this.labelPointlightFalloff.Location = new System.Drawing.Point(8, 216);
            this.labelPointlightFalloff.Name = "labelPointlightFalloff";
            this.labelPointlightFalloff.Size = new System.Drawing.Size(40, 16);
            this.labelPointlightFalloff.TabIndex = 29;
            this.labelPointlightFalloff.Text = "Falloff:";
            // 
            // labelPointlightRange
            // 
            this.labelPointlightRange.Location = new System.Drawing.Point(8, 192);
            this.labelPointlightRange.Name = "labelPointlightRange";
            this.labelPointlightRange.Size = new System.Drawing.Size(48, 16);
            this.labelPointlightRange.TabIndex = 28;
            this.labelPointlightRange.Text = "Range:";
            // 
            // checkPointlightShadow
            // 
            this.checkPointlightShadow.Location = new System.Drawing.Point(16, 80);
            this.checkPointlightShadow.Name = "checkPointlightShadow";
            this.checkPointlightShadow.TabIndex = 13;
            this.checkPointlightShadow.Text = "Shadow Caster";
            this.checkPointlightShadow.CheckedChanged += new System.EventHandler(this.checkPointlightShadow_CheckedChanged);
            // 
            // labelPointlightPosZ
            // 
            this.labelPointlightPosZ.Location = new System.Drawing.Point(240, 96);
            this.labelPointlightPosZ.Name = "labelPointlightPosZ";
            this.labelPointlightPosZ.Size = new System.Drawing.Size(16, 16);
            this.labelPointlightPosZ.TabIndex = 12;
            this.labelPointlightPosZ.Text = "Z:";
            // 
            // labelPointlightPosY
            // 
            this.labelPointlightPosY.Location = new System.Drawing.Point(240, 72);
            this.labelPointlightPosY.Name = "labelPointlightPosY";
            this.labelPointlightPosY.Size = new System.Drawing.Size(16, 16);
            this.labelPointlightPosY.TabIndex = 11;
            this.labelPointlightPosY.Text = "Y:";
            // 
            // labelPointlightPosX
            // 
            this.labelPointlightPosX.Location = new System.Drawing.Point(240, 48);
            this.labelPointlightPosX.Name = "labelPointlightPosX";
            this.labelPointlightPosX.Size = new System.Drawing.Size(24, 16);
            this.labelPointlightPosX.TabIndex = 10;
            this.labelPointlightPosX.Text = "X:";
            // 
            // numericUpDownPointlightPosZ
            // 
            this.numericUpDownPointlightPosZ.DecimalPlaces = 5;
            this.numericUpDownPointlightPosZ.Location = new System.Drawing.Point(272, 96);
            this.numericUpDownPointlightPosZ.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownPointlightPosZ.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.numericUpDownPointlightPosZ.Name = "numericUpDownPointlightPosZ";
            this.numericUpDownPointlightPosZ.TabIndex = 9;
            this.numericUpDownPointlightPosZ.Enter += new System.EventHandler(this.numericUpDownPointlightPosZ_Enter);
            this.numericUpDownPointlightPosZ.ValueChanged += new System.EventHandler(this.numericUpDownPointlightPosZ_ValueChanged);
            this.numericUpDownPointlightPosZ.Leave += new System.EventHandler(this.numericUpDownPointlightPosZ_Leave);
            // 
            // numericUpDownPointlightPosY
            // 
            this.numericUpDownPointlightPosY.DecimalPlaces = 5;
            this.numericUpDownPointlightPosY.Location = new System.Drawing.Point(272, 72);
            this.numericUpDownPointlightPosY.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownPointlightPosY.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.numericUpDownPointlightPosY.Name = "numericUpDownPointlightPosY";
            this.numericUpDownPointlightPosY.TabIndex = 8;
            this.numericUpDownPointlightPosY.Enter += new System.EventHandler(this.numericUpDownPointlightPosY_Enter);
            this.numericUpDownPointlightPosY.ValueChanged += new System.EventHandler(this.numericUpDownPointlightPosY_ValueChanged);
            this.numericUpDownPointlightPosY.Leave += new System.EventHandler(this.numericUpDownPointlightPosY_Leave);
            // 
            // numericUpDownPointlightPosX
            // 
            this.numericUpDownPointlightPosX.DecimalPlaces = 5;
            this.numericUpDownPointlightPosX.Location = new System.Drawing.Point(272, 48);
            this.numericUpDownPointlightPosX.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownPointlightPosX.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.numericUpDownPointlightPosX.Name = "numericUpDownPointlightPosX";
            this.numericUpDownPointlightPosX.TabIndex = 7;
            this.numericUpDownPointlightPosX.Enter += new System.EventHandler(this.numericUpDownPointlightPosX_Enter);
            this.numericUpDownPointlightPosX.ValueChanged += new System.EventHandler(this.numericUpDownPointlightPosX_ValueChanged);
            this.numericUpDownPointlightPosX.Leave += new System.EventHandler(this.numericUpDownPointlightPosX_Leave);
            // 
            // labelPointlightPos
            // 
            this.labelPointlightPos.Location = new System.Drawing.Point(216, 24);
            this.labelPointlightPos.Name = "labelPointlightPos";
            this.labelPointlightPos.Size = new System.Drawing.Size(48, 16);
            this.labelPointlightPos.TabIndex = 6;
            this.labelPointlightPos.Text = "Position:";
            // 
            // buttonPointlightColor
            // 
            this.buttonPointlightColor.Location = new System.Drawing.Point(80, 128);
            this.buttonPointlightColor.Name = "buttonPointlightColor";
            this.buttonPointlightColor.TabIndex = 5;
            this.buttonPointlightColor.Text = "Color";
            this.buttonPointlightColor.Click += new System.EventHandler(this.buttonPointlightColor_Click);
            // 
            // panelPointlightColor
            // 
            this.panelPointlightColor.BackColor = System.Drawing.Color.White;
            this.panelPointlightColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelPointlightColor.Location = new System.Drawing.Point(8, 112);
            this.panelPointlightColor.Name = "panelPointlightColor";
            this.panelPointlightColor.Size = new System.Drawing.Size(64, 64);
            this.panelPointlightColor.TabIndex = 4;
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
            // labelPointlightType
            // 
            this.labelPointlightType.Location = new System.Drawing.Point(8, 48);
            this.labelPointlightType.Name = "labelPointlightType";
            this.labelPointlightType.Size = new System.Drawing.Size(40, 16);
            this.labelPointlightType.TabIndex = 2;
            this.labelPointlightType.Text = "Type:";
            // 
            // textPointlightName
            // 
            this.textPointlightName.Location = new System.Drawing.Point(48, 24);
            this.textPointlightName.MaxLength = 128;
            this.textPointlightName.Name = "textPointlightName";
            this.textPointlightName.Size = new System.Drawing.Size(144, 20);
            this.textPointlightName.TabIndex = 1;
            this.textPointlightName.Text = "";
            this.textPointlightName.TextChanged += new System.EventHandler(this.textPointlightName_TextChanged);
            this.textPointlightName.Leave += new System.EventHandler(this.textPointlightName_Leave);
            // 
            // labelPointlightName
            // 
            this.labelPointlightName.Location = new System.Drawing.Point(8, 24);
            this.labelPointlightName.Name = "labelPointlightName";
            this.labelPointlightName.Size = new System.Drawing.Size(40, 16);
            this.labelPointlightName.TabIndex = 0;
            this.labelPointlightName.Text = "Name:";
            // 
            // colorDialogPointlight
            // 
            this.colorDialogPointlight.FullOpen = true;
            // 
            // PointLight
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(456, 726);
            this.Controls.Add(this.groupBoxPointLight);
            this.Name = "PointLight";
            this.Text = "PointLight";
            this.groupBoxPointLight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPointlightRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPointlightPosZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPointlightPosY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPointlightPosX)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Marks the scene as edited and raises OnLightTypeChanged, if anyone is subscribed, with
        /// the tree node and the light.
        /// </summary>
        public void UpdateEvent() {
            mainView.bIsEdited = true;
            LightInfoEventArgs e = new LightInfoEventArgs(this.lNode, this.lightNode);
            if (OnLightTypeChanged != null) OnLightTypeChanged(this, e);
        }

        /// <summary>
        /// Only position is copied back. These assignments fire ValueChanged, so UpdateEnable
        /// is held false while they run and nothing is written back to the light.
        /// </summary>
        public void ApplyLightNode(object lightNode, LightInfoEventArgs lightEvent) {
            // Restores the earlier flag instead of forcing true, so a call made while updates are
            // already suppressed leaves them suppressed.
            bool wasEnabled = UpdateEnable;
            UpdateEnable = false;
            // Values come from the event's LightNode and not from this form's field.
            this.numericUpDownPointlightPosX.Value = (decimal)lightEvent.LightNode.position.X;
            this.numericUpDownPointlightPosY.Value = (decimal)lightEvent.LightNode.position.Y;
            this.numericUpDownPointlightPosZ.Value = (decimal)lightEvent.LightNode.position.Z;
            UpdateEnable = wasEnabled;
        }

        public delegate void LightChangedTypeHandler(object lightNode, LightInfoEventArgs lightType);

        /// <summary>
        /// Exposes the group box that holds all the editing controls.
        /// </summary>
        public GroupBox pointBox { get { return groupBoxPointLight; } }
        public void Subscribe(XmlLightNode lightNode) {
            lightNode.OnLightChanged += new XmlLightNode.LightChangedHandler(ApplyLightNode);
        }

        /// <summary>
        /// Rebuilds the whole Vector3 from all three boxes because position is assigned as one
        /// value; the decimal-to-float cast rounds, so 99999.12345 is stored as 99999.125.
        /// </summary>
        private void numericUpDownPointlightPosX_ValueChanged(object sender, System.EventArgs e) {
            if (UpdateEnable) {
                mainView.bIsEdited = true;
                Vector3 Pos = new Vector3((float)numericUpDownPointlightPosX.Value, (float)numericUpDownPointlightPosY.Value, (float)(this.numericUpDownPointlightPosZ.Value));

                lightNode.position = Pos;
            }
        }

        private void numericUpDownPointlightPosY_ValueChanged(object sender, System.EventArgs e) {
            if (UpdateEnable) {
                mainView.bIsEdited = true;
                Vector3 Pos = new Vector3((float)numericUpDownPointlightPosX.Value, (float)numericUpDownPointlightPosY.Value, (float)(this.numericUpDownPointlightPosZ.Value));

                lightNode.position = Pos;
            }
        }

        private void numericUpDownPointlightPosZ_ValueChanged(object sender, System.EventArgs e) {
            if (UpdateEnable) {
                mainView.bIsEdited = true;
                Vector3 Pos = new Vector3((float)numericUpDownPointlightPosX.Value, (float)numericUpDownPointlightPosY.Value, (float)(this.numericUpDownPointlightPosZ.Value));

                lightNode.position = Pos;
            }
        }

        /// <summary>
        /// Not gated by UpdateEnable, so this also runs when the constructor sets the box's Value.
        /// </summary>
        private void numericUpDownPointlightRange_ValueChanged(object sender, System.EventArgs e) {
            mainView.bIsEdited = true;
            lightNode.range = (float)(this.numericUpDownPointlightRange.Value);
        }

        /// <summary>
        /// The list position is cast straight to XmlFalloffType: None 0, Linear 1, Squared 2.
        /// </summary>
        private void comboBoxPointlightFalloff_SelectedIndexChanged(object sender, System.EventArgs e) {
            mainView.bIsEdited = true;
            lightNode.falloff = (XmlFalloffType)(this.comboBoxPointlightFalloff.SelectedIndex);
        }

        private void checkPointlightShadow_CheckedChanged(object sender, System.EventArgs e) {
            mainView.bIsEdited = true;
            lightNode.shadowcaster = this.checkPointlightShadow.Checked;
        }

        /// <summary>
        /// Re-selecting Point (index 1) does nothing; any other index is cast to XmlLightType in
        /// list order, from Ambient at 0 to Projected Light at 4, and the change is raised.
        /// </summary>
        private void comboBoxLightType_SelectedIndexChanged(object sender, System.EventArgs e) {
            if (this.comboBoxLightType.SelectedIndex != 1) {
                mainView.bIsEdited = true;
                lightNode.type = (XmlLightType)(this.comboBoxLightType.SelectedIndex);
                this.UpdateEvent();
            }
        }

        /// <summary>
        /// Renames the tree node on each keystroke; lightId is only updated on Leave, after the
        /// duplicate check.
        /// </summary>
        private void textPointlightName_TextChanged(object sender, System.EventArgs e) {
            mainView.bIsEdited = true;
            this.lNode.Text = this.textPointlightName.Text;
        }

        /// <summary>
        /// Seeds the dialog with the current colour. lightColor is assigned even when the dialog is
        /// cancelled, in which case it gets the unchanged panel colour.
        /// </summary>
        private void buttonPointlightColor_Click(object sender, System.EventArgs e) {
            this.colorDialogPointlight.Color = this.panelPointlightColor.BackColor;
            if (this.colorDialogPointlight.ShowDialog() == DialogResult.OK) {
                mainView.bIsEdited = true;
                this.panelPointlightColor.BackColor = this.colorDialogPointlight.Color;
            }
            lightNode.lightColor = this.panelPointlightColor.BackColor;
        }

        /// <summary>
        /// With Increment set to 0, UpButton parses the typed text and commits it to Value, firing
        /// ValueChanged without moving the number; the step is then restored.
        /// </summary>
        private void numericUpDownPointlightPosX_Leave(object sender, System.EventArgs e) {
            decimal inc = numericUpDownPointlightPosX.Increment;
            this.numericUpDownPointlightPosX.Increment = 0;
            this.numericUpDownPointlightPosX.UpButton();
            this.numericUpDownPointlightPosX.Increment = inc;

        }

        private void numericUpDownPointlightPosY_Leave(object sender, System.EventArgs e) {
            decimal inc = numericUpDownPointlightPosY.Increment;
            this.numericUpDownPointlightPosY.Increment = 0;
            this.numericUpDownPointlightPosY.UpButton();
            this.numericUpDownPointlightPosY.Increment = inc;

        }

        private void numericUpDownPointlightPosZ_Leave(object sender, System.EventArgs e) {
            decimal inc = numericUpDownPointlightPosZ.Increment;
            this.numericUpDownPointlightPosZ.Increment = 0;
            this.numericUpDownPointlightPosZ.UpButton();
            this.numericUpDownPointlightPosZ.Increment = inc;
        }

        /// <summary>
        /// Same commit-on-leave step as the position boxes.
        /// </summary>
        private void numericUpDownPointlightRange_Leave(object sender, System.EventArgs e) {
            decimal inc = numericUpDownPointlightRange.Increment;
            this.numericUpDownPointlightRange.Increment = 0;
            this.numericUpDownPointlightRange.UpButton();
            this.numericUpDownPointlightRange.Increment = inc;
        }

        private void textPointlightName_Leave(object sender, System.EventArgs e) {
            // lNode must have a parent; for a top-level node root is null and the loop throws.
            TreeNode root = lNode.Parent;
            while (root.Parent != null)
                root = root.Parent;

            // On a duplicate, the tree node goes back to the stored lightId while the text box
            // keeps the rejected name, selected for correction.
            if (mainView.CheckForDuplicateName(lNode, root)) {
                System.Windows.Forms.MessageBox.Show("Light Node name '" + lNode.Text + "' is already in scene tree.");
                this.textPointlightName.Focus();
                this.textPointlightName.SelectAll();
                lNode.Text = lightNode.lightId;
                return;
            }
            // An empty name reverts both the node and the text box to the stored id; setting the
            // box's Text fires TextChanged, which rewrites lNode.Text with the same value.
            if (lNode.Text == "") {
                lNode.Text = lightNode.lightId;
                this.textPointlightName.Text = lNode.Text;
            }
            else {
                // The only place where lightId takes a new name.
                lightNode.lightId = lNode.Text;
            }
        }

        /// <summary>
        /// Selecting all the text on entry lets typing replace the whole value.
        /// </summary>
        private void numericUpDownPointlightPosX_Enter(object sender, System.EventArgs e) {
            this.numericUpDownPointlightPosX.Select(0, this.numericUpDownPointlightPosX.Text.Length);
        }

        private void numericUpDownPointlightPosY_Enter(object sender, System.EventArgs e) {
            this.numericUpDownPointlightPosY.Select(0, this.numericUpDownPointlightPosY.Text.Length);
        }

        private void numericUpDownPointlightPosZ_Enter(object sender, System.EventArgs e) {
            this.numericUpDownPointlightPosZ.Select(0, this.numericUpDownPointlightPosZ.Text.Length);
        }

        private void numericUpDownPointlightRange_Enter(object sender, System.EventArgs e) {
            this.numericUpDownPointlightRange.Select(0, this.numericUpDownPointlightRange.Text.Length);
        }

    }
}
