/*
 * Edits one projected light held in an XmlLightNode, which the constructor takes from the GEMLight
 * stored in the given tree node's Tag. The constructor copies the node into the controls and then
 * subscribes to the node's OnLightChanged event, so changes made elsewhere come back through
 * ApplyLightNode. Most control handlers write their value straight back into the node and set
 * mainView.bIsEdited. Numeric fields commit typed text when focus leaves them. Name and texture
 * edits are validated on Leave. Picking a different light type writes the type and raises
 * OnLightTypeChanged through UpdateEvent, and projectedBox exposes the group box that holds every
 * control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
    /// <summary>
    /// Summary description for ProjectedLight.
    /// </summary>
    public class ProjectedLight : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox groupBoxProjected;
        private System.Windows.Forms.CheckBox checkProjectedShadow;
        private System.Windows.Forms.Button buttonProjectedColor;
        private System.Windows.Forms.Panel panelProjectedColor;
        private System.Windows.Forms.ComboBox comboBoxLightType;
        private System.Windows.Forms.Label labelProjectedType;
        private System.Windows.Forms.TextBox textProjectedName;
        private System.Windows.Forms.Label labelProjectedName;
        private System.Windows.Forms.Label labelProjectedYaw;
        private System.Windows.Forms.Label labelProjectedPitch;
        private System.Windows.Forms.Label labelProjectedRoll;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedYaw;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedPitch;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedRoll;
        private System.Windows.Forms.Label labelProjectedRotation;
        private System.Windows.Forms.Label labelProjectedPosZ;
        private System.Windows.Forms.Label labelProjectedPosY;
        private System.Windows.Forms.Label labelProjectedPosX;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedPosZ;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedPosY;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedPosX;
        private System.Windows.Forms.Label labelProjectedPos;
        private System.Windows.Forms.ComboBox comboBoxProjectedFalloff;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedRange;
        private System.Windows.Forms.Label labelProjectedFalloff;
        private System.Windows.Forms.Label labelProjectedRange;
        private System.Windows.Forms.GroupBox groupBoxProjectedProjection;
        private System.Windows.Forms.RadioButton radioButtonProjectionOrtho;
        private System.Windows.Forms.RadioButton radioButtonProjectionPersp;
        private System.Windows.Forms.Label labelProjectionWidth;
        private System.Windows.Forms.Label labelProjectionHeight;
        private System.Windows.Forms.Label labelProjectedHorizFOV;
        private System.Windows.Forms.Label labelProjectedVerticalFOV;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedHorizFOV;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedVerticalFOV;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedWidth;
        private System.Windows.Forms.NumericUpDown numericUpDownProjectedHeight;
        private System.Windows.Forms.Panel panelProjectedTexture;
        private System.Windows.Forms.Button buttonProjectedTexture;
        private System.Windows.Forms.TextBox textProjectedTexture;
        private System.Windows.Forms.ColorDialog colorDialogProjected;
        private System.Windows.Forms.OpenFileDialog openFileProjectedTexture;
        private System.Windows.Forms.Button buttonClear;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The light data this panel reads and writes; it is the baseLight of the GEMLight in
        /// lNode.Tag.
        /// </summary>
        private XmlLightNode lightNode =null;
        /// <summary>
        /// The scene-tree node for this light, whose Text mirrors the name box.
        /// </summary>
        private TreeNode lNode = null;
        /// <summary>
        /// When false, the position and direction ValueChanged handlers do nothing; the other
        /// handlers ignore this flag.
        /// </summary>
        bool UpdateEnable = true;

        public ProjectedLight(TreeNode node)
        {
            InitializeComponent();

            lNode = node;
            GEMLight gLight = ((GEMLight)(lNode.Tag));
            lightNode = gLight.baseLight;

            //Set up control
            comboBoxLightType.SelectedIndex = 4;
            // Index 4 is "Projected Light" in the type list, and the type handler ignores index 4,
            // so this selection changes no node data and raises no event.
            comboBoxLightType.Text = comboBoxLightType.SelectedItem.ToString();
            // Cleared before position is loaded, because each position handler rebuilds the whole
            // vector from all three boxes. For a node at (1,2,3), setting PosX would otherwise
            // write (1,0,0) into the node, and the next line would then read Y as 0.
            UpdateEnable = false;
            textProjectedName.Text = lightNode.lightId;
            numericUpDownProjectedPosX.Value = (decimal)lightNode.position.X;
            numericUpDownProjectedPosY.Value = (decimal)lightNode.position.Y;
            numericUpDownProjectedPosZ.Value = (decimal)lightNode.position.Z;
            panelProjectedColor.BackColor = lightNode.lightColor;
            // Direction is held in radians and shown in degrees; 57.295776 is 180/pi. For example,
            // a stored yaw of 1.5708 shows as about 90 degrees. Yaw and roll are wrapped into the
            // control's range of 0 to 360; pitch must fall inside -90 to 90, or setting Value throws.
            numericUpDownProjectedYaw.Value = (decimal)WrapDegrees(lightNode.direction.Y*57.295776f);
            numericUpDownProjectedPitch.Value = (decimal)(lightNode.direction.X*57.295776f);
            numericUpDownProjectedRoll.Value = (decimal)WrapDegrees(lightNode.direction.Z*57.295776f);  
            checkProjectedShadow.Checked = lightNode.shadowcaster;
            numericUpDownProjectedRange.Value = (decimal)lightNode.range;

            // The falloff enum's numeric value is used directly as the list index, so the item
            // order None, Linear, Squared must match XmlFalloffType.
            comboBoxProjectedFalloff.SelectedIndex = (int)lightNode.falloff;
            comboBoxProjectedFalloff.Text = comboBoxProjectedFalloff.SelectedItem.ToString();
            if (lightNode.textureNode != null)
            {
                textProjectedTexture.Text = lightNode.textureNode.source;
            }
            else
            {
                textProjectedTexture.Text = "";
            }
            // A null result from CheckImageFileValid leaves no preview, and the Paint handler then
            // draws nothing.
            panelProjectedTexture.BackgroundImage = mainView.CheckImageFileValid(textProjectedTexture.Text);

            // Both buttons are set explicitly; each one's CheckedChanged handler writes
            // lightNode.projection, and both agree on the result.
            if (lightNode.projection == XmlProjectionType.Orthographic)
            {
                radioButtonProjectionOrtho.Checked = true;
                radioButtonProjectionPersp.Checked = false;
            }
            else
            {
                radioButtonProjectionOrtho.Checked = false;
                radioButtonProjectionPersp.Checked = true;
            }

            // These four boxes keep the NumericUpDown defaults of 0 to 100, so a stored value
            // outside that range throws when assigned here.
            numericUpDownProjectedHorizFOV.Value = (decimal)lightNode.horizFOV;
            numericUpDownProjectedVerticalFOV.Value = (decimal)lightNode.verticalFOV;
            numericUpDownProjectedWidth.Value = (decimal)lightNode.width;
            numericUpDownProjectedHeight.Value = (decimal)lightNode.height;

            // Subscribing after the controls are filled means no node change event can arrive
            // while they are half loaded.
            UpdateEnable = true;
            Subscribe(lightNode);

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
            this.groupBoxProjected = new System.Windows.Forms.GroupBox();
            this.textProjectedTexture = new System.Windows.Forms.TextBox();
            this.buttonProjectedTexture = new System.Windows.Forms.Button();
            this.panelProjectedTexture = new System.Windows.Forms.Panel();
            this.groupBoxProjectedProjection = new System.Windows.Forms.GroupBox();
            this.numericUpDownProjectedVerticalFOV = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownProjectedHorizFOV = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownProjectedWidth = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownProjectedHeight = new System.Windows.Forms.NumericUpDown();
            this.labelProjectedVerticalFOV = new System.Windows.Forms.Label();
            this.labelProjectedHorizFOV = new System.Windows.Forms.Label();
            this.labelProjectionHeight = new System.Windows.Forms.Label();
            this.labelProjectionWidth = new System.Windows.Forms.Label();
            this.radioButtonProjectionPersp = new System.Windows.Forms.RadioButton();
            this.radioButtonProjectionOrtho = new System.Windows.Forms.RadioButton();
            this.comboBoxProjectedFalloff = new System.Windows.Forms.ComboBox();
            this.numericUpDownProjectedRange = new System.Windows.Forms.NumericUpDown();
            this.labelProjectedFalloff = new System.Windows.Forms.Label();
            this.labelProjectedRange = new System.Windows.Forms.Label();
            this.labelProjectedYaw = new System.Windows.Forms.Label();
            this.labelProjectedPitch = new System.Windows.Forms.Label();
            this.labelProjectedRoll = new System.Windows.Forms.Label();
            this.numericUpDownProjectedYaw = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownProjectedPitch = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownProjectedRoll = new System.Windows.Forms.NumericUpDown();
            this.labelProjectedRotation = new System.Windows.Forms.Label();
            this.checkProjectedShadow = new System.Windows.Forms.CheckBox();
            this.labelProjectedPosZ = new System.Windows.Forms.Label();
            this.labelProjectedPosY = new System.Windows.Forms.Label();
            this.labelProjectedPosX = new System.Windows.Forms.Label();
            this.numericUpDownProjectedPosZ = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownProjectedPosY = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownProjectedPosX = new System.Windows.Forms.NumericUpDown();
            this.labelProjectedPos = new System.Windows.Forms.Label();
            this.buttonProjectedColor = new System.Windows.Forms.Button();
            this.panelProjectedColor = new System.Windows.Forms.Panel();
            this.comboBoxLightType = new System.Windows.Forms.ComboBox();
            this.labelProjectedType = new System.Windows.Forms.Label();
            this.textProjectedName = new System.Windows.Forms.TextBox();
            this.labelProjectedName = new System.Windows.Forms.Label();
            this.colorDialogProjected = new System.Windows.Forms.ColorDialog();
            this.openFileProjectedTexture = new System.Windows.Forms.OpenFileDialog();
            this.buttonClear = new System.Windows.Forms.Button();
            this.groupBoxProjected.SuspendLayout();
            this.groupBoxProjectedProjection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedVerticalFOV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedHorizFOV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedRange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedYaw)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedPitch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedRoll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedPosZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedPosY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedPosX)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxProjected
            // 
            this.groupBoxProjected.Controls.Add(this.buttonClear);
            this.groupBoxProjected.Controls.Add(this.textProjectedTexture);
            this.groupBoxProjected.Controls.Add(this.buttonProjectedTexture);
            this.groupBoxProjected.Controls.Add(this.panelProjectedTexture);
            this.groupBoxProjected.Controls.Add(this.groupBoxProjectedProjection);
            this.groupBoxProjected.Controls.Add(this.comboBoxProjectedFalloff);
            this.groupBoxProjected.Controls.Add(this.numericUpDownProjectedRange);
            this.groupBoxProjected.Controls.Add(this.labelProjectedFalloff);
            this.groupBoxProjected.Controls.Add(this.labelProjectedRange);
            this.groupBoxProjected.Controls.Add(this.labelProjectedYaw);
            this.groupBoxProjected.Controls.Add(this.labelProjectedPitch);
            this.groupBoxProjected.Controls.Add(this.labelProjectedRoll);
            this.groupBoxProjected.Controls.Add(this.numericUpDownProjectedYaw);
            this.groupBoxProjected.Controls.Add(this.numericUpDownProjectedPitch);
            this.groupBoxProjected.Controls.Add(this.numericUpDownProjectedRoll);
            this.groupBoxProjected.Controls.Add(this.labelProjectedRotation);
            this.groupBoxProjected.Controls.Add(this.checkProjectedShadow);
            this.groupBoxProjected.Controls.Add(this.labelProjectedPosZ);
            this.groupBoxProjected.Controls.Add(this.labelProjectedPosY);
            this.groupBoxProjected.Controls.Add(this.labelProjectedPosX);
            this.groupBoxProjected.Controls.Add(this.numericUpDownProjectedPosZ);
            this.groupBoxProjected.Controls.Add(this.numericUpDownProjectedPosY);
            this.groupBoxProjected.Controls.Add(this.numericUpDownProjectedPosX);
            this.groupBoxProjected.Controls.Add(this.labelProjectedPos);
            this.groupBoxProjected.Controls.Add(this.buttonProjectedColor);
            this.groupBoxProjected.Controls.Add(this.panelProjectedColor);
            this.groupBoxProjected.Controls.Add(this.comboBoxLightType);
            this.groupBoxProjected.Controls.Add(this.labelProjectedType);
            this.groupBoxProjected.Controls.Add(this.textProjectedName);
            this.groupBoxProjected.Controls.Add(this.labelProjectedName);
            this.groupBoxProjected.Location = new System.Drawing.Point(8, 8);
            this.groupBoxProjected.Name = "groupBoxProjected";
            this.groupBoxProjected.Size = new System.Drawing.Size(432, 416);
            this.groupBoxProjected.TabIndex = 3;
            this.groupBoxProjected.TabStop = false;
            this.groupBoxProjected.Text = "Projected Light";
            // 
            // textProjectedTexture
            // 
            this.textProjectedTexture.Location = new System.Drawing.Point(80, 200);
            this.textProjectedTexture.Name = "textProjectedTexture";
            this.textProjectedTexture.Size = new System.Drawing.Size(120, 20);
            this.textProjectedTexture.TabIndex = 39;
            this.textProjectedTexture.Text = "";
            this.textProjectedTexture.TextChanged += new System.EventHandler(this.textProjectedTexture_TextChanged);
            this.textProjectedTexture.Leave += new System.EventHandler(this.textProjectedTexture_Leave);
            // 
            // buttonProjectedTexture
            // 
            this.buttonProjectedTexture.Location = new System.Drawing.Point(80, 168);
            this.buttonProjectedTexture.Name = "buttonProjectedTexture";
            this.buttonProjectedTexture.Size = new System.Drawing.Size(56, 23);
            this.buttonProjectedTexture.TabIndex = 38;
            this.buttonProjectedTexture.Text = "Texture";
            this.buttonProjectedTexture.Click += new System.EventHandler(this.buttonProjectedTexture_Click);
            // 
            // panelProjectedTexture
            // 
            this.panelProjectedTexture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelProjectedTexture.Location = new System.Drawing.Point(8, 160);
            this.panelProjectedTexture.Name = "panelProjectedTexture";
            this.panelProjectedTexture.Size = new System.Drawing.Size(64, 64);
            this.panelProjectedTexture.TabIndex = 37;
            this.panelProjectedTexture.Paint += new System.Windows.Forms.PaintEventHandler(this.panelProjectedTexture_Paint);
            // 
            // groupBoxProjectedProjection
            // 
            this.groupBoxProjectedProjection.Controls.Add(this.numericUpDownProjectedVerticalFOV);
            this.groupBoxProjectedProjection.Controls.Add(this.numericUpDownProjectedHorizFOV);
            this.groupBoxProjectedProjection.Controls.Add(this.numericUpDownProjectedWidth);
            this.groupBoxProjectedProjection.Controls.Add(this.numericUpDownProjectedHeight);
            this.groupBoxProjectedProjection.Controls.Add(this.labelProjectedVerticalFOV);
            this.groupBoxProjectedProjection.Controls.Add(this.labelProjectedHorizFOV);
            this.groupBoxProjectedProjection.Controls.Add(this.labelProjectionHeight);
            this.groupBoxProjectedProjection.Controls.Add(this.labelProjectionWidth);
            this.groupBoxProjectedProjection.Controls.Add(this.radioButtonProjectionPersp);
            this.groupBoxProjectedProjection.Controls.Add(this.radioButtonProjectionOrtho);
            this.groupBoxProjectedProjection.Location = new System.Drawing.Point(8, 304);
            this.groupBoxProjectedProjection.Name = "groupBoxProjectedProjection";
            this.groupBoxProjectedProjection.Size = new System.Drawing.Size(424, 104);
            this.groupBoxProjectedProjection.TabIndex = 36;
            this.groupBoxProjectedProjection.TabStop = false;
            this.groupBoxProjectedProjection.Text = "Projection Type";
            // 
            // numericUpDownProjectedVerticalFOV
            // 
            this.numericUpDownProjectedVerticalFOV.DecimalPlaces = 4;
            this.numericUpDownProjectedVerticalFOV.Location = new System.Drawing.Point(328, 72);
            this.numericUpDownProjectedVerticalFOV.Name = "numericUpDownProjectedVerticalFOV";
            this.numericUpDownProjectedVerticalFOV.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownProjectedVerticalFOV.TabIndex = 9;
            this.numericUpDownProjectedVerticalFOV.Enter += new System.EventHandler(this.numericUpDownProjectedVerticalFOV_Enter);
            this.numericUpDownProjectedVerticalFOV.ValueChanged += new System.EventHandler(this.numericUpDownProjectedVerticalFOV_ValueChanged);
            this.numericUpDownProjectedVerticalFOV.Leave += new System.EventHandler(this.numericUpDownProjectedVerticalFOV_Leave);
            // 
            // numericUpDownProjectedHorizFOV
            // 
            this.numericUpDownProjectedHorizFOV.DecimalPlaces = 4;
            this.numericUpDownProjectedHorizFOV.Location = new System.Drawing.Point(328, 48);
            this.numericUpDownProjectedHorizFOV.Name = "numericUpDownProjectedHorizFOV";
            this.numericUpDownProjectedHorizFOV.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownProjectedHorizFOV.TabIndex = 8;
            this.numericUpDownProjectedHorizFOV.Enter += new System.EventHandler(this.numericUpDownProjectedHorizFOV_Enter);
            this.numericUpDownProjectedHorizFOV.ValueChanged += new System.EventHandler(this.numericUpDownProjectedHorizFOV_ValueChanged);
            this.numericUpDownProjectedHorizFOV.Leave += new System.EventHandler(this.numericUpDownProjectedHorizFOV_Leave);
            // 
            // numericUpDownProjectedWidth
            // 
            this.numericUpDownProjectedWidth.DecimalPlaces = 4;
            this.numericUpDownProjectedWidth.Location = new System.Drawing.Point(56, 72);
            this.numericUpDownProjectedWidth.Name = "numericUpDownProjectedWidth";
            this.numericUpDownProjectedWidth.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownProjectedWidth.TabIndex = 7;
            this.numericUpDownProjectedWidth.Enter += new System.EventHandler(this.numericUpDownProjectedWidth_Enter);
            this.numericUpDownProjectedWidth.ValueChanged += new System.EventHandler(this.numericUpDownProjectedWidth_ValueChanged);
            this.numericUpDownProjectedWidth.Leave += new System.EventHandler(this.numericUpDownProjectedWidth_Leave);
            // 
            // numericUpDownProjectedHeight
            // 
            this.numericUpDownProjectedHeight.DecimalPlaces = 4;
            this.numericUpDownProjectedHeight.Location = new System.Drawing.Point(56, 48);
            this.numericUpDownProjectedHeight.Name = "numericUpDownProjectedHeight";
            this.numericUpDownProjectedHeight.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownProjectedHeight.TabIndex = 6;
            this.numericUpDownProjectedHeight.Enter += new System.EventHandler(this.numericUpDownProjectedHeight_Enter);
            this.numericUpDownProjectedHeight.ValueChanged += new System.EventHandler(this.numericUpDownProjectedHeight_ValueChanged);
            this.numericUpDownProjectedHeight.Leave += new System.EventHandler(this.numericUpDownProjectedHeight_Leave);
            // 
            // labelProjectedVerticalFOV
            // 
            this.labelProjectedVerticalFOV.Location = new System.Drawing.Point(192, 72);
            this.labelProjectedVerticalFOV.Name = "labelProjectedVerticalFOV";
            this.labelProjectedVerticalFOV.Size = new System.Drawing.Size(120, 16);
            this.labelProjectedVerticalFOV.TabIndex = 5;
            this.labelProjectedVerticalFOV.Text = "Vertical FOV (degrees)";
            // 
            // labelProjectedHorizFOV
            // 
            this.labelProjectedHorizFOV.Location = new System.Drawing.Point(192, 48);
            this.labelProjectedHorizFOV.Name = "labelProjectedHorizFOV";
            this.labelProjectedHorizFOV.Size = new System.Drawing.Size(136, 16);
            this.labelProjectedHorizFOV.TabIndex = 4;
            this.labelProjectedHorizFOV.Text = "Horizontal FOV (degrees)";
            // 
            // labelProjectionHeight
            // 
            this.labelProjectionHeight.Location = new System.Drawing.Point(16, 72);
            this.labelProjectionHeight.Name = "labelProjectionHeight";
            this.labelProjectionHeight.Size = new System.Drawing.Size(40, 16);
            this.labelProjectionHeight.TabIndex = 3;
            this.labelProjectionHeight.Text = "Height:";
            // 
            // labelProjectionWidth
            // 
            this.labelProjectionWidth.Location = new System.Drawing.Point(16, 48);
            this.labelProjectionWidth.Name = "labelProjectionWidth";
            this.labelProjectionWidth.Size = new System.Drawing.Size(40, 16);
            this.labelProjectionWidth.TabIndex = 2;
            this.labelProjectionWidth.Text = "Width:";
            // 
            // radioButtonProjectionPersp
            // 
            this.radioButtonProjectionPersp.Location = new System.Drawing.Point(192, 24);
            this.radioButtonProjectionPersp.Name = "radioButtonProjectionPersp";
            this.radioButtonProjectionPersp.Size = new System.Drawing.Size(104, 16);
            this.radioButtonProjectionPersp.TabIndex = 1;
            this.radioButtonProjectionPersp.Text = "Perspective";
            this.radioButtonProjectionPersp.CheckedChanged += new System.EventHandler(this.radioButtonProjectionPersp_CheckedChanged);
            // 
            // radioButtonProjectionOrtho
            // 
            this.radioButtonProjectionOrtho.Location = new System.Drawing.Point(16, 24);
            this.radioButtonProjectionOrtho.Name = "radioButtonProjectionOrtho";
            this.radioButtonProjectionOrtho.Size = new System.Drawing.Size(88, 16);
            this.radioButtonProjectionOrtho.TabIndex = 0;
            this.radioButtonProjectionOrtho.Text = "Orthographic";
            this.radioButtonProjectionOrtho.CheckedChanged += new System.EventHandler(this.radioButtonProjectionOrtho_CheckedChanged);
            // 
            // comboBoxProjectedFalloff
            // 
            this.comboBoxProjectedFalloff.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProjectedFalloff.Items.AddRange(new object[] {
                                                                          "None",
                                                                          "Linear",
                                                                          "Squared"});
            this.comboBoxProjectedFalloff.Location = new System.Drawing.Point(56, 264);
            this.comboBoxProjectedFalloff.Name = "comboBoxProjectedFalloff";
            this.comboBoxProjectedFalloff.Size = new System.Drawing.Size(120, 21);
            this.comboBoxProjectedFalloff.TabIndex = 35;
            this.comboBoxProjectedFalloff.SelectedIndexChanged += new System.EventHandler(this.comboBoxProjectedFalloff_SelectedIndexChanged);
            // 
            // numericUpDownProjectedRange
            // 
            this.numericUpDownProjectedRange.DecimalPlaces = 5;
            this.numericUpDownProjectedRange.Location = new System.Drawing.Point(56, 240);
            this.numericUpDownProjectedRange.Maximum = new System.Decimal(new int[] {
                                                                                        100000,
                                                                                        0,
                                                                                        0,
                                                                                        0});
            this.numericUpDownProjectedRange.Name = "numericUpDownProjectedRange";
            this.numericUpDownProjectedRange.TabIndex = 34;
            this.numericUpDownProjectedRange.Enter += new System.EventHandler(this.numericUpDownProjectedRange_Enter);
            this.numericUpDownProjectedRange.ValueChanged += new System.EventHandler(this.numericUpDownProjectedRange_ValueChanged);
            this.numericUpDownProjectedRange.Leave += new System.EventHandler(this.numericUpDownProjectedRange_Leave);
            // 
            // labelProjectedFalloff
            // 
            this.labelProjectedFalloff.Location = new System.Drawing.Point(8, 264);
            this.labelProjectedFalloff.Name = "labelProjectedFalloff";
            this.labelProjectedFalloff.Size = new System.Drawing.Size(40, 16);
            this.labelProjectedFalloff.TabIndex = 33;
            this.labelProjectedFalloff.Text = "Falloff:";
            // 
            // labelProjectedRange
            // 
            this.labelProjectedRange.Location = new System.Drawing.Point(8, 240);
            this.labelProjectedRange.Name = "labelProjectedRange";
            this.labelProjectedRange.Size = new System.Drawing.Size(48, 16);
            this.labelProjectedRange.TabIndex = 32;
            this.labelProjectedRange.Text = "Range:";
            // 
            // labelProjectedYaw
            // 
            this.labelProjectedYaw.Location = new System.Drawing.Point(224, 208);
            this.labelProjectedYaw.Name = "labelProjectedYaw";
            this.labelProjectedYaw.Size = new System.Drawing.Size(32, 16);
            this.labelProjectedYaw.TabIndex = 20;
            this.labelProjectedYaw.Text = "Yaw:";
            // 
            // labelProjectedPitch
            // 
            this.labelProjectedPitch.Location = new System.Drawing.Point(224, 184);
            this.labelProjectedPitch.Name = "labelProjectedPitch";
            this.labelProjectedPitch.Size = new System.Drawing.Size(40, 16);
            this.labelProjectedPitch.TabIndex = 19;
            this.labelProjectedPitch.Text = "Pitch:";
            // 
            // labelProjectedRoll
            // 
            this.labelProjectedRoll.Location = new System.Drawing.Point(224, 160);
            this.labelProjectedRoll.Name = "labelProjectedRoll";
            this.labelProjectedRoll.Size = new System.Drawing.Size(24, 16);
            this.labelProjectedRoll.TabIndex = 18;
            this.labelProjectedRoll.Text = "Roll:";
            // 
            // numericUpDownProjectedYaw
            // 
            this.numericUpDownProjectedYaw.DecimalPlaces = 5;
            this.numericUpDownProjectedYaw.Location = new System.Drawing.Point(272, 208);
            this.numericUpDownProjectedYaw.Maximum = new System.Decimal(new int[] {
                                                                                      360,
                                                                                      0,
                                                                                      0,
                                                                                      0});
            this.numericUpDownProjectedYaw.Name = "numericUpDownProjectedYaw";
            this.numericUpDownProjectedYaw.TabIndex = 17;
            this.numericUpDownProjectedYaw.Enter += new System.EventHandler(this.numericUpDownProjectedYaw_Enter);
            this.numericUpDownProjectedYaw.ValueChanged += new System.EventHandler(this.numericUpDownProjectedYaw_ValueChanged);
            this.numericUpDownProjectedYaw.Leave += new System.EventHandler(this.numericUpDownProjectedYaw_Leave);
            // 
            // numericUpDownProjectedPitch
            // 
            this.numericUpDownProjectedPitch.DecimalPlaces = 5;
            this.numericUpDownProjectedPitch.Location = new System.Drawing.Point(272, 184);
            this.numericUpDownProjectedPitch.Maximum = new System.Decimal(new int[] {
                                                                                        90,
                                                                                        0,
                                                                                        0,
                                                                                        0});
            this.numericUpDownProjectedPitch.Minimum = new System.Decimal(new int[] {
                                                                                        90,
                                                                                        0,
                                                                                        0,
                                                                                        -2147483648});
            this.numericUpDownProjectedPitch.Name = "numericUpDownProjectedPitch";
            this.numericUpDownProjectedPitch.TabIndex = 16;
            this.numericUpDownProjectedPitch.Enter += new System.EventHandler(this.numericUpDownProjectedPitch_Enter);
            this.numericUpDownProjectedPitch.ValueChanged += new System.EventHandler(this.numericUpDownProjectedPitch_ValueChanged);
            this.numericUpDownProjectedPitch.Leave += new System.EventHandler(this.numericUpDownProjectedPitch_Leave);
            // 
            // numericUpDownProjectedRoll
            // 
            this.numericUpDownProjectedRoll.DecimalPlaces = 5;
            this.numericUpDownProjectedRoll.Location = new System.Drawing.Point(272, 160);
            this.numericUpDownProjectedRoll.Maximum = new System.Decimal(new int[] {
                                                                                       360,
                                                                                       0,
                                                                                       0,
                                                                                       0});
            this.numericUpDownProjectedRoll.Name = "numericUpDownProjectedRoll";
            this.numericUpDownProjectedRoll.TabIndex = 15;
            this.numericUpDownProjectedRoll.Enter += new System.EventHandler(this.numericUpDownProjectedRoll_Enter);
            this.numericUpDownProjectedRoll.ValueChanged += new System.EventHandler(this.numericUpDownProjectedRoll_ValueChanged);
            this.numericUpDownProjectedRoll.Leave += new System.EventHandler(this.numericUpDownProjectedRoll_Leave);
            // 
            // labelProjectedRotation
            // 
            this.labelProjectedRotation.Location = new System.Drawing.Point(216, 136);
            this.labelProjectedRotation.Name = "labelProjectedRotation";
            this.labelProjectedRotation.Size = new System.Drawing.Size(56, 16);
            this.labelProjectedRotation.TabIndex = 14;
            this.labelProjectedRotation.Text = "Rotation:";
            // 
            // checkProjectedShadow
            // 
            this.checkProjectedShadow.Location = new System.Drawing.Point(16, 80);
            this.checkProjectedShadow.Name = "checkProjectedShadow";
            this.checkProjectedShadow.Size = new System.Drawing.Size(104, 16);
            this.checkProjectedShadow.TabIndex = 13;
            this.checkProjectedShadow.Text = "Shadow Caster";
            this.checkProjectedShadow.CheckedChanged += new System.EventHandler(this.checkProjectedShadow_CheckedChanged);
            // 
            // labelProjectedPosZ
            // 
            this.labelProjectedPosZ.Location = new System.Drawing.Point(240, 96);
            this.labelProjectedPosZ.Name = "labelProjectedPosZ";
            this.labelProjectedPosZ.Size = new System.Drawing.Size(16, 16);
            this.labelProjectedPosZ.TabIndex = 12;
            this.labelProjectedPosZ.Text = "Z:";
            // 
            // labelProjectedPosY
            // 
            this.labelProjectedPosY.Location = new System.Drawing.Point(240, 72);
            this.labelProjectedPosY.Name = "labelProjectedPosY";
            this.labelProjectedPosY.Size = new System.Drawing.Size(16, 16);
            this.labelProjectedPosY.TabIndex = 11;
            this.labelProjectedPosY.Text = "Y:";
            // 
            // labelProjectedPosX
            // 
            this.labelProjectedPosX.Location = new System.Drawing.Point(240, 48);
            this.labelProjectedPosX.Name = "labelProjectedPosX";
            this.labelProjectedPosX.Size = new System.Drawing.Size(24, 16);
            this.labelProjectedPosX.TabIndex = 10;
            this.labelProjectedPosX.Text = "X:";
            // 
            // numericUpDownProjectedPosZ
            // 
            this.numericUpDownProjectedPosZ.DecimalPlaces = 5;
            this.numericUpDownProjectedPosZ.Location = new System.Drawing.Point(272, 96);
            this.numericUpDownProjectedPosZ.Maximum = new System.Decimal(new int[] {
                                                                                       100000,
                                                                                       0,
                                                                                       0,
                                                                                       0});
            this.numericUpDownProjectedPosZ.Minimum = new System.Decimal(new int[] {
                                                                                       100000,
                                                                                       0,
                                                                                       0,
                                                                                       -2147483648});
            this.numericUpDownProjectedPosZ.Name = "numericUpDownProjectedPosZ";
            this.numericUpDownProjectedPosZ.TabIndex = 9;
            this.numericUpDownProjectedPosZ.Enter += new System.EventHandler(this.numericUpDownProjectedPosZ_Enter);
            this.numericUpDownProjectedPosZ.ValueChanged += new System.EventHandler(this.numericUpDownProjectedPosZ_ValueChanged);
            this.numericUpDownProjectedPosZ.Leave += new System.EventHandler(this.numericUpDownProjectedPosZ_Leave);
            // 
            // numericUpDownProjectedPosY
            // 
            this.numericUpDownProjectedPosY.DecimalPlaces = 5;
            this.numericUpDownProjectedPosY.Location = new System.Drawing.Point(272, 72);
            this.numericUpDownProjectedPosY.Maximum = new System.Decimal(new int[] {
                                                                                       100000,
                                                                                       0,
                                                                                       0,
                                                                                       0});
            this.numericUpDownProjectedPosY.Minimum = new System.Decimal(new int[] {
                                                                                       100000,
                                                                                       0,
                                                                                       0,
                                                                                       -2147483648});
            this.numericUpDownProjectedPosY.Name = "numericUpDownProjectedPosY";
            this.numericUpDownProjectedPosY.TabIndex = 8;
            this.numericUpDownProjectedPosY.Enter += new System.EventHandler(this.numericUpDownProjectedPosY_Enter);
            this.numericUpDownProjectedPosY.ValueChanged += new System.EventHandler(this.numericUpDownProjectedPosY_ValueChanged);
            this.numericUpDownProjectedPosY.Leave += new System.EventHandler(this.numericUpDownProjectedPosY_Leave);
            // 
            // numericUpDownProjectedPosX
            // 
            this.numericUpDownProjectedPosX.DecimalPlaces = 5;
            this.numericUpDownProjectedPosX.Location = new System.Drawing.Point(272, 48);
            this.numericUpDownProjectedPosX.Maximum = new System.Decimal(new int[] {
                                                                                       100000,
                                                                                       0,
                                                                                       0,
                                                                                       0});
            this.numericUpDownProjectedPosX.Minimum = new System.Decimal(new int[] {
                                                                                       100000,
                                                                                       0,
                                                                                       0,
                                                                                       -2147483648});
            this.numericUpDownProjectedPosX.Name = "numericUpDownProjectedPosX";
            this.numericUpDownProjectedPosX.TabIndex = 7;
            this.numericUpDownProjectedPosX.Enter += new System.EventHandler(this.numericUpDownProjectedPosX_Enter);
            this.numericUpDownProjectedPosX.ValueChanged += new System.EventHandler(this.numericUpDownProjectedPosX_ValueChanged);
            this.numericUpDownProjectedPosX.Leave += new System.EventHandler(this.numericUpDownProjectedPosX_Leave);
            // 
            // labelProjectedPos
            // 
            this.labelProjectedPos.Location = new System.Drawing.Point(216, 24);
            this.labelProjectedPos.Name = "labelProjectedPos";
            this.labelProjectedPos.Size = new System.Drawing.Size(48, 16);
            this.labelProjectedPos.TabIndex = 6;
            this.labelProjectedPos.Text = "Position:";
            // 
            // buttonProjectedColor
            // 
            this.buttonProjectedColor.Location = new System.Drawing.Point(80, 112);
            this.buttonProjectedColor.Name = "buttonProjectedColor";
            this.buttonProjectedColor.TabIndex = 5;
            this.buttonProjectedColor.Text = "Color";
            this.buttonProjectedColor.Click += new System.EventHandler(this.buttonProjectedColor_Click);
            // 
            // panelProjectedColor
            // 
            this.panelProjectedColor.BackColor = System.Drawing.Color.White;
            this.panelProjectedColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelProjectedColor.Location = new System.Drawing.Point(8, 104);
            this.panelProjectedColor.Name = "panelProjectedColor";
            this.panelProjectedColor.Size = new System.Drawing.Size(64, 40);
            this.panelProjectedColor.TabIndex = 4;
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
            // labelProjectedType
            // 
            this.labelProjectedType.Location = new System.Drawing.Point(8, 48);
            this.labelProjectedType.Name = "labelProjectedType";
            this.labelProjectedType.Size = new System.Drawing.Size(40, 16);
            this.labelProjectedType.TabIndex = 2;
            this.labelProjectedType.Text = "Type:";
            // 
            // textProjectedName
            // 
            this.textProjectedName.Location = new System.Drawing.Point(48, 24);
            this.textProjectedName.MaxLength = 128;
            this.textProjectedName.Name = "textProjectedName";
            this.textProjectedName.Size = new System.Drawing.Size(144, 20);
            this.textProjectedName.TabIndex = 1;
            this.textProjectedName.Text = "";
            this.textProjectedName.TextChanged += new System.EventHandler(this.textProjectedName_TextChanged);
            this.textProjectedName.Leave += new System.EventHandler(this.textProjectedName_Leave);
            // 
            // labelProjectedName
            // 
            this.labelProjectedName.Location = new System.Drawing.Point(8, 24);
            this.labelProjectedName.Name = "labelProjectedName";
            this.labelProjectedName.Size = new System.Drawing.Size(40, 16);
            this.labelProjectedName.TabIndex = 0;
            this.labelProjectedName.Text = "Name:";
            // 
            // colorDialogProjected
            // 
            this.colorDialogProjected.FullOpen = true;
            // 
            // openFileProjectedTexture
            // 
            this.openFileProjectedTexture.Filter = "DDS files|*.dds|BMP files|*.bmp|JPG files|*.jpg|TGA files|*.tga|PNG files|*.png|P" +
                "PM files|*.ppm";
            // 
            // buttonClear
            // 
            this.buttonClear.Location = new System.Drawing.Point(152, 168);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(48, 23);
            this.buttonClear.TabIndex = 40;
            this.buttonClear.Text = "Clear";
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // ProjectedLight
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(456, 726);
            this.Controls.Add(this.groupBoxProjected);
            this.Name = "ProjectedLight";
            this.Text = "ProjectedLight";
            this.groupBoxProjected.ResumeLayout(false);
            this.groupBoxProjectedProjection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedVerticalFOV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedHorizFOV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedRange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedYaw)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedPitch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedRoll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedPosZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedPosY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownProjectedPosX)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Signature used by OnLightTypeChanged; the args carry both the tree node and the light
        /// node.
        /// </summary>
        public delegate void LightChangedTypeHandler(object lightNode, LightInfoEventArgs lightType);
        /// <summary>
        /// A public delegate field rather than an event, so the host assigns or combines handlers
        /// directly; a null field means nobody is told.
        /// </summary>
        public LightChangedTypeHandler OnLightTypeChanged;

        /// <summary>
        /// Marks the scene as edited and passes the tree node and light node, with this panel as
        /// sender, to whoever is attached to OnLightTypeChanged.
        /// </summary>
        public void UpdateEvent()
        {
            mainView.bIsEdited = true;
            LightInfoEventArgs eventLight = new LightInfoEventArgs(this.lNode, this.lightNode);
            if (OnLightTypeChanged != null) OnLightTypeChanged(this, eventLight);
        }

        /// <summary>
        /// Called when the light node reports a change from outside this panel. Only position, yaw
        /// and pitch are copied back. UpdateEnable is cleared while they are copied, so the
        /// ValueChanged handlers do not write partly refreshed vectors back into the node.
        /// </summary>
        public void ApplyLightNode(object lightNode, LightInfoEventArgs lightEvent)
        {
            UpdateEnable = false;
            numericUpDownProjectedPosX.Value = (decimal)lightEvent.LightNode.position.X;
            numericUpDownProjectedPosY.Value = (decimal)lightEvent.LightNode.position.Y;
            numericUpDownProjectedPosZ.Value = (decimal)lightEvent.LightNode.position.Z;
            numericUpDownProjectedYaw.Value = (decimal)WrapDegrees(lightEvent.LightNode.direction.Y * 57.295776f);
            numericUpDownProjectedPitch.Value = (decimal)(lightEvent.LightNode.direction.X * 57.295776f);
            UpdateEnable = true;
        }

        /// <summary>
        /// C# % keeps the sign of the dividend, so 360 is added before a second %. For example, -90
        /// gives -90, then 270, then 270, and 450 gives 90, then 450, then 90.
        /// </summary>
        private static float WrapDegrees(float degrees)
        {
            return ((degrees % 360) + 360) % 360;
        }

        /// <summary>
        /// Each call adds another handler, and the constructor calls this once for its own node.
        /// </summary>
        public void Subscribe(XmlLightNode lightNode)
        {
            lightNode.OnLightChanged += new XmlLightNode.LightChangedHandler(ApplyLightNode);
        }

        /// <summary>
        /// Exposes the group box holding every control, so a host can place it without showing this
        /// form.
        /// </summary>
        public GroupBox projectedBox
        {
            get
            {
                return groupBoxProjected;
            }
        }

        #region projected event handler
		/// <summary>
		/// Renames the tree node on every keystroke; lightNode.lightId changes only on Leave, after
		/// the duplicate check.
		/// </summary>
		private void textProjectedName_TextChanged(object sender, System.EventArgs e)
		{
            mainView.bIsEdited = true;
			lNode.Text = textProjectedName.Text;
		}

		private void comboBoxLightType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // Index 4 is this panel's own type. Any other index is cast to XmlLightType, so the
            // list order must match that enum, and then OnLightTypeChanged is notified.
            if (comboBoxLightType.SelectedIndex != 4)
            {
                mainView.bIsEdited = true;
                lightNode.type = (XmlLightType)comboBoxLightType.SelectedIndex;
                UpdateEvent();
            }
		} 

		private void checkProjectedShadow_CheckedChanged(object sender, System.EventArgs e)
		{
            mainView.bIsEdited = true;
			lightNode.shadowcaster = (bool)checkProjectedShadow.Checked;
		}

		/// <summary>
		/// The dialog opens on the current swatch colour.
		/// </summary>
		private void buttonProjectedColor_Click(object sender, System.EventArgs e)
		{
			colorDialogProjected.Color = panelProjectedColor.BackColor;
			if (colorDialogProjected.ShowDialog() == DialogResult.OK)
			{
                mainView.bIsEdited = true;
				panelProjectedColor.BackColor = colorDialogProjected.Color;
			}
            // Runs even when the dialog is cancelled, in which case it writes back the unchanged
            // swatch colour.
            lightNode.lightColor = panelProjectedColor.BackColor;
		}

        /// <summary>
        /// A chosen file is accepted only if CheckImageFileValid returns an image. It then replaces
        /// any existing texture node with a new one named from the current lightId and holding the
        /// file as a Texture2D.
        /// </summary>
        private void buttonProjectedTexture_Click(object sender, System.EventArgs e)
        {
            if (openFileProjectedTexture.ShowDialog() == DialogResult.OK)
            {
                string name = openFileProjectedTexture.FileName;
                Image image = mainView.CheckImageFileValid(name);
                if (image != null)
                {
                    panelProjectedTexture.BackgroundImage = image;
                    // Setting Text also raises textProjectedTexture_TextChanged.
                    textProjectedTexture.Text = name;
                    mainView.bIsEdited = true;
                    XmlTextureNode texNode = new XmlTextureNode("Light:" + lightNode.lightId);
                    texNode.AddTexture(name, XmlTextureType.Texture2D);
                    lightNode.textureNode = texNode;
                }
            }
        }

        /// <summary>
        /// Stretches the preview to the 64x64 panel instead of relying on background tiling.
        /// </summary>
        private void panelProjectedTexture_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (panelProjectedTexture.BackgroundImage != null)
            {
                e.Graphics.DrawImage(panelProjectedTexture.BackgroundImage, 0, 0, panelProjectedTexture.Size.Width, panelProjectedTexture.Size.Height); 
            }
        }

        /// <summary>
        /// Only flags the edit; the node's texture is replaced or restored in
        /// textProjectedTexture_Leave.
        /// </summary>
        private void textProjectedTexture_TextChanged(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;
        }
		#endregion

        #region projected parameter

        /// <summary>
        /// Not gated by UpdateEnable, so it also runs when the constructor sets the value; the box
        /// allows 0 to 100000 with five decimals.
        /// </summary>
        private void numericUpDownProjectedRange_ValueChanged(object sender, System.EventArgs e)
		{
            mainView.bIsEdited = true;
			lightNode.range = (float)numericUpDownProjectedRange.Value;
		}

		/// <summary>
		/// Index to enum cast, the reverse of the constructor's mapping.
		/// </summary>
		private void comboBoxProjectedFalloff_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            mainView.bIsEdited = true;
			lightNode.falloff = (XmlFalloffType)comboBoxProjectedFalloff.SelectedIndex;
            
		}

        /// <summary>
        /// Reads all three boxes, so it relies on Y and Z already holding current values;
        /// UpdateEnable guards the loads where they might not.
        /// </summary>
        private void numericUpDownProjectedPosX_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable == true)
            {
                mainView.bIsEdited = true;
                Vector3 position = new Vector3((float)numericUpDownProjectedPosX.Value, (float)numericUpDownProjectedPosY.Value, (float)numericUpDownProjectedPosZ.Value);
                lightNode.position = position;
            }
        }

        private void numericUpDownProjectedPosY_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable == true)
            {
                mainView.bIsEdited = true;
                Vector3 position = new Vector3((float)numericUpDownProjectedPosX.Value, (float)numericUpDownProjectedPosY.Value, (float)numericUpDownProjectedPosZ.Value);
                lightNode.position = position;
            }
        }

        private void numericUpDownProjectedPosZ_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable == true)
            {
                mainView.bIsEdited = true;
                Vector3 position = new Vector3((float)numericUpDownProjectedPosX.Value, (float)numericUpDownProjectedPosY.Value, (float)numericUpDownProjectedPosZ.Value);
                lightNode.position = position;
            }
        }

        /// <summary>
        /// Builds the radian vector in (pitch, yaw, roll) order for X, Y and Z. For example, a
        /// pitch of -45 degrees is stored as X = -0.7854.
        /// </summary>
        private void numericUpDownProjectedRoll_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable == true)
            {
                mainView.bIsEdited = true;
                Vector3 dir = new Vector3((float)numericUpDownProjectedPitch.Value / 57.295776f, (float)numericUpDownProjectedYaw.Value / 57.295776f, (float)numericUpDownProjectedRoll.Value / 57.295776f);
                lightNode.direction = dir;
            }
        }

        private void numericUpDownProjectedPitch_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable == true)
            {
                mainView.bIsEdited = true;
                Vector3 dir = new Vector3((float)numericUpDownProjectedPitch.Value / 57.295776f, (float)numericUpDownProjectedYaw.Value / 57.295776f, (float)numericUpDownProjectedRoll.Value / 57.295776f);
                lightNode.direction = dir;
            }
        }

        private void numericUpDownProjectedYaw_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable == true)
            {
                mainView.bIsEdited = true;
                Vector3 dir = new Vector3((float)numericUpDownProjectedPitch.Value / 57.295776f, (float)numericUpDownProjectedYaw.Value / 57.295776f, (float)numericUpDownProjectedRoll.Value / 57.295776f);
                lightNode.direction = dir;
            }
        }

        #endregion

        #region projection handler

        /// <summary>
        /// Switching buttons fires both CheckedChanged handlers, one for the button losing the
        /// check and one for the button gaining it. Both compute the same projection, so their
        /// order does not matter.
        /// </summary>
        private void radioButtonProjectionOrtho_CheckedChanged(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;
            lightNode.projection = (radioButtonProjectionOrtho.Checked ? XmlProjectionType.Orthographic : XmlProjectionType.Perspective);
        }

        private void radioButtonProjectionPersp_CheckedChanged(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;
            lightNode.projection = (radioButtonProjectionPersp.Checked ? XmlProjectionType.Perspective : XmlProjectionType.Orthographic);
        }

        /// <summary>
        /// Stored as entered, in degrees, with no conversion to radians, unlike the rotation
        /// fields.
        /// </summary>
        private void numericUpDownProjectedHorizFOV_ValueChanged(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;
            lightNode.horizFOV = (float)numericUpDownProjectedHorizFOV.Value;
        }

        private void numericUpDownProjectedVerticalFOV_ValueChanged(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;
            lightNode.verticalFOV = (float)numericUpDownProjectedVerticalFOV.Value;        
        }

        private void numericUpDownProjectedHeight_ValueChanged(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;
            lightNode.height = (float)numericUpDownProjectedHeight.Value;
        }

        private void numericUpDownProjectedWidth_ValueChanged(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;
            lightNode.width = (float)numericUpDownProjectedWidth.Value;
        }

        #endregion


        #region key event handler

        /// <summary>
        /// Typed text is only parsed when the control validates. UpButton with a zero Increment
        /// forces that parse and clamps the result into Minimum to Maximum without stepping, and
        /// the old Increment is then restored. ValueChanged then writes the node; for example, 500
        /// typed into yaw becomes 360.
        /// </summary>
        private void numericUpDownProjectedPosX_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedPosX.Increment;
            numericUpDownProjectedPosX.Increment = 0;
            numericUpDownProjectedPosX.UpButton();
            numericUpDownProjectedPosX.Increment = inc;
        }

        /// <summary>
        /// Same commit step as the X box.
        /// </summary>
        private void numericUpDownProjectedPosY_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedPosY.Increment;
            numericUpDownProjectedPosY.Increment = 0;
            numericUpDownProjectedPosY.UpButton();
            numericUpDownProjectedPosY.Increment = inc;
        }

        private void numericUpDownProjectedPosZ_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedPosZ.Increment;
            numericUpDownProjectedPosZ.Increment = 0;
            numericUpDownProjectedPosZ.UpButton();
            numericUpDownProjectedPosZ.Increment = inc;
        }

        /// <summary>
        /// Same commit step; the result reaches the node through the roll ValueChanged handler.
        /// </summary>
        private void numericUpDownProjectedRoll_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedRoll.Increment;
            numericUpDownProjectedRoll.Increment = 0;
            numericUpDownProjectedRoll.UpButton();
            numericUpDownProjectedRoll.Increment = inc;
        }

        private void numericUpDownProjectedPitch_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedPitch.Increment;
            numericUpDownProjectedPitch.Increment = 0;
            numericUpDownProjectedPitch.UpButton();
            numericUpDownProjectedPitch.Increment = inc;
        }

        private void numericUpDownProjectedYaw_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedYaw.Increment;
            numericUpDownProjectedYaw.Increment = 0;
            numericUpDownProjectedYaw.UpButton();
            numericUpDownProjectedYaw.Increment = inc;
        }

        /// <summary>
        /// Same commit step, clamped to the range box's 0 to 100000.
        /// </summary>
        private void numericUpDownProjectedRange_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedRange.Increment;
            numericUpDownProjectedRange.Increment = 0;
            numericUpDownProjectedRange.UpButton();
            numericUpDownProjectedRange.Increment = inc;
        }

        private void numericUpDownProjectedHeight_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedHeight.Increment;
            numericUpDownProjectedHeight.Increment = 0;
            numericUpDownProjectedHeight.UpButton();
            numericUpDownProjectedHeight.Increment = inc;
        }

        private void numericUpDownProjectedWidth_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedWidth.Increment;
            numericUpDownProjectedWidth.Increment = 0;
            numericUpDownProjectedWidth.UpButton();
            numericUpDownProjectedWidth.Increment = inc;
        }

        /// <summary>
        /// Same commit step, clamped to the default 0 to 100.
        /// </summary>
        private void numericUpDownProjectedHorizFOV_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedHorizFOV.Increment;
            numericUpDownProjectedHorizFOV.Increment = 0;
            numericUpDownProjectedHorizFOV.UpButton();
            numericUpDownProjectedHorizFOV.Increment = inc;
        }

        private void numericUpDownProjectedVerticalFOV_Leave(object sender, System.EventArgs e)
        {
            decimal inc = numericUpDownProjectedVerticalFOV.Increment;
            numericUpDownProjectedVerticalFOV.Increment = 0;
            numericUpDownProjectedVerticalFOV.UpButton();
            numericUpDownProjectedVerticalFOV.Increment = inc;
        }

        /// <summary>
        /// A path that passes CheckImageFileValid replaces the texture node with a new one named
        /// from lightId. A path that fails puts back the existing texture source, or clears the box
        /// if there is none; either reset also raises TextChanged.
        /// </summary>
        private void textProjectedTexture_Leave(object sender, System.EventArgs e)
        {
            Image image = mainView.CheckImageFileValid(textProjectedTexture.Text);
            if (image != null)
            {
                XmlTextureNode texNode = new XmlTextureNode("Light:" + lightNode.lightId);
                texNode.AddTexture(textProjectedTexture.Text, XmlTextureType.Texture2D);
                lightNode.textureNode = texNode;
                panelProjectedTexture.BackgroundImage = image;
                lightNode.textureNode.source = textProjectedTexture.Text;
            }
            else if (lightNode.textureNode != null)
            {
                textProjectedTexture.Text = lightNode.textureNode.source;
            }
            else
            {
                textProjectedTexture.Text = "";
            }
        }

        /// <summary>
        /// Climbs from the light's parent to the root, so the duplicate check covers the whole
        /// scene tree; this reads lNode.Parent.Parent before any null test, so it relies on lNode
        /// having a parent.
        /// </summary>
        private void textProjectedName_Leave(object sender, System.EventArgs e)
        {
            TreeNode tNode = lNode.Parent;
            while (tNode.Parent != null) tNode = tNode.Parent;

            if (mainView.CheckForDuplicateName(lNode, tNode) == true)
            {
                MessageBox.Show("Light Node name '" + lNode.Text + "' is already in scene tree.");
                textProjectedName.Focus();
                textProjectedName.SelectAll();
                // The tree node goes back to the stored id while the box keeps the rejected text
                // selected for correction; lightId is not changed.
                lNode.Text = lightNode.lightId;
            }
            else
            {
                // An empty name is never stored: both the tree node and the box get the previous
                // id back.
                if (lNode.Text != "")
                {
                    lightNode.lightId = lNode.Text;
                }
                else
                {
                    lNode.Text = lightNode.lightId;
                    textProjectedName.Text = lNode.Text;
                }           
            }           
        }
        #endregion

        #region TextBox event handler

        /// <summary>
        /// Selecting the whole text on entry makes typing replace the value instead of inserting
        /// into it.
        /// </summary>
        private void numericUpDownProjectedPosX_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedPosX.Select(0, numericUpDownProjectedPosX.Text.Length);
        }

        private void numericUpDownProjectedPosY_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedPosY.Select(0, numericUpDownProjectedPosY.Text.Length);
        }

        private void numericUpDownProjectedPosZ_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedPosZ.Select(0, numericUpDownProjectedPosZ.Text.Length);
        }

        private void numericUpDownProjectedRoll_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedRoll.Select(0, numericUpDownProjectedRoll.Text.Length);
        }

        private void numericUpDownProjectedPitch_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedPitch.Select(0, numericUpDownProjectedPitch.Text.Length);
        }

        private void numericUpDownProjectedYaw_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedYaw.Select(0, numericUpDownProjectedYaw.Text.Length);
        }

        private void numericUpDownProjectedRange_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedRange.Select(0, numericUpDownProjectedRange.Text.Length);
        }

        private void numericUpDownProjectedHeight_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedHeight.Select(0, numericUpDownProjectedHeight.Text.Length);
        }

        private void numericUpDownProjectedWidth_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedWidth.Select(0, numericUpDownProjectedWidth.Text.Length);
        }

        private void numericUpDownProjectedHorizFOV_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedHorizFOV.Select(0, numericUpDownProjectedHorizFOV.Text.Length);
        }

        private void numericUpDownProjectedVerticalFOV_Enter(object sender, System.EventArgs e)
        {
            numericUpDownProjectedVerticalFOV.Select(0, numericUpDownProjectedVerticalFOV.Text.Length);
        }

        /// <summary>
        /// Removes the preview, empties the path box (which also flags the edit through
        /// TextChanged), and detaches any texture node from the light.
        /// </summary>
        private void buttonClear_Click(object sender, System.EventArgs e)
        {
            panelProjectedTexture.BackgroundImage = null;
            textProjectedTexture.Text = "";
            mainView.bIsEdited = true;

            if (lightNode.textureNode != null)
            {
                lightNode.textureNode = null;
            }
        }

        #endregion
    }
}
