/*
 * Edits one camera attached to a tree node: the constructor reads the camera from the node's Tag
 * and copies its name, projection, position, look-at, up vector, field of view, clip distances and
 * size into the controls. While UpdateEnable is false, the ValueChanged and TextChanged handlers
 * ignore changes, so filling controls from code never writes back. Once it is true, each user edit
 * sets mainView.bIsEdited and pushes the spinner values into the camera through UpdatePosition or
 * UpdateView. Changes raised by the camera's OnCameraChanged event flow the other way through
 * ApplyCameraNode, and Dispose removes that subscription.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;

namespace TOOL
{
    /// <summary>
    /// Holds one GEMCamera and its tree node for the form's whole lifetime; every editing control
    /// sits inside groupBoxCamera, which cameraBox exposes.
    /// </summary>
    public class CameraInfoForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox groupBoxCamera;
        private System.Windows.Forms.Label labelPosition;
        private System.Windows.Forms.GroupBox groupBoxProjection;
        private System.Windows.Forms.GroupBox groupBoxPerspective;
        private System.Windows.Forms.RadioButton radioButtonPerspective;
        private System.Windows.Forms.GroupBox groupBoxOrthographic;
        private System.Windows.Forms.RadioButton radioButtonOrthographic;
        private System.Windows.Forms.Label labelWidth;
        private System.Windows.Forms.Label labelHeight;
        private System.Windows.Forms.Label labelVerticalFOV;
        /// <summary>
        /// The nine spinners for position, look-at and up all feed UpdatePosition, which rebuilds
        /// all three vectors at once from their current values.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownPosZ;
        private System.Windows.Forms.NumericUpDown numericUpDownPosX;
        private System.Windows.Forms.NumericUpDown numericUpDownOHeight;
        private System.Windows.Forms.NumericUpDown numericUpDownOWidth;
        private System.Windows.Forms.Label labelHorizontalFOV;
        /// <summary>
        /// The field-of-view spinners show degrees while the camera stores radians, so values are
        /// multiplied or divided by 57.295776 each time they cross over.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownPVFOV;
        private System.Windows.Forms.NumericUpDown numericUpDownPHFOV;
        private System.Windows.Forms.NumericUpDown numericUpDownPosY;
        private System.Windows.Forms.Label labelAtZ;
        private System.Windows.Forms.Label labelAtY;
        private System.Windows.Forms.Label labelAtX;
        private System.Windows.Forms.Label labelLookAt;
        private System.Windows.Forms.Label labelUp;
        private System.Windows.Forms.NumericUpDown numericUpDownAtZ;
        private System.Windows.Forms.NumericUpDown numericUpDownAtY;
        private System.Windows.Forms.NumericUpDown numericUpDownAtX;
        private System.Windows.Forms.Label labelPosZ;
        private System.Windows.Forms.Label labelPosY;
        private System.Windows.Forms.Label labelPosX;
        private System.Windows.Forms.NumericUpDown numericUpDownUpX;
        private System.Windows.Forms.Label labelUpZ;
        private System.Windows.Forms.Label labelUpY;
        private System.Windows.Forms.Label labelUpX;
        private System.Windows.Forms.NumericUpDown numericUpDownUpY;
        private System.Windows.Forms.NumericUpDown numericUpDownUpZ;
        private System.Windows.Forms.Label labelCameraName;
        private System.Windows.Forms.TextBox textBoxCameraName;
        private System.Windows.Forms.Label labelPZFar;
        private System.Windows.Forms.Label labelPZNear;
        /// <summary>
        /// UpdateView keeps the far value strictly above the near value.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownPZF;
        private System.Windows.Forms.NumericUpDown numericUpDownPZN;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The camera being edited, taken from camNode.Tag; every write goes to its baseCamera.
        /// </summary>
        GEMCamera gCamera = null;
        /// <summary>
        /// The tree node that owns the camera; its Text is kept equal to cameraId, and the
        /// duplicate-name search starts from it.
        /// </summary>
        System.Windows.Forms.TreeNode camNode = null;
        /// <summary>
        /// When false, the ValueChanged and TextChanged handlers return without touching the
        /// camera; it is cleared around every block that sets control values from code.
        /// </summary>
        bool UpdateEnable = true;

        /// <summary>
        /// Expects node.Tag to hold a GEMCamera; the cast throws InvalidCastException for any other
        /// type.
        /// </summary>
        public CameraInfoForm(System.Windows.Forms.TreeNode node)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            camNode = node;
            gCamera = (GEMCamera)camNode.Tag;
            // Populate the controls
            UpdateEnable = false;
            textBoxCameraName.Text = gCamera.baseCamera.cameraId;
            // The designer starts with Perspective checked, so for a perspective camera neither
            // assignment changes a button and no CheckedChanged fires. A projection matching
            // neither branch also keeps that default.
            if (gCamera.baseCamera.projection == XmlProjectionType.Perspective)
            {
                radioButtonPerspective.Checked = true;
                radioButtonOrthographic.Checked = false;
            }
            else if (gCamera.baseCamera.projection == XmlProjectionType.Orthographic)
            {
                // Unchecking Perspective here does fire both radio handlers, which UpdateEnable
                // does not gate. They store Orthographic, enable the width and height spinners the
                // designer left disabled, and set mainView.bIsEdited.
                radioButtonPerspective.Checked = false;
                radioButtonOrthographic.Checked = true;
            }

            // Each assignment raises ValueChanged, but with UpdateEnable false the handler skips
            // UpdatePosition. Without that, setting PosX first would push a direction built from
            // PosY and PosZ still at their designer defaults. A value outside a spinner's Minimum
            // or Maximum makes the Value setter throw.
            numericUpDownPosX.Value = (decimal)gCamera.baseCamera.vFrom.X;
            numericUpDownPosY.Value = (decimal)gCamera.baseCamera.vFrom.Y;
            numericUpDownPosZ.Value = (decimal)gCamera.baseCamera.vFrom.Z;

            numericUpDownAtX.Value = (decimal)gCamera.baseCamera.vAt.X;
            numericUpDownAtY.Value = (decimal)gCamera.baseCamera.vAt.Y;
            numericUpDownAtZ.Value = (decimal)gCamera.baseCamera.vAt.Z;

            numericUpDownUpX.Value = (decimal)gCamera.baseCamera.vUp.X;
            numericUpDownUpY.Value = (decimal)gCamera.baseCamera.vUp.Y;
            numericUpDownUpZ.Value = (decimal)gCamera.baseCamera.vUp.Z;

            // Radians to degrees: a stored horizFOV of 0.7854 shows as about 45.0000.
            numericUpDownPHFOV.Value = (decimal)(gCamera.baseCamera.horizFOV * 57.295776f);
            numericUpDownPVFOV.Value = (decimal)(gCamera.baseCamera.verticalFOV * 57.295776f);
            // zNear and zFar are copied as stored; the far-above-near rule in UpdateView is not
            // applied while loading.
            numericUpDownPZN.Value = (decimal)gCamera.baseCamera.zNear;
            numericUpDownPZF.Value = (decimal)gCamera.baseCamera.zFar;

            numericUpDownOWidth.Value = (decimal)gCamera.baseCamera.width;
            numericUpDownOHeight.Value = (decimal)gCamera.baseCamera.height;

            // Turned back on only after every control holds the camera's values, so later edits
            // start from a consistent state.
            UpdateEnable = true;
            // The handler keeps this form reachable from the camera node until Dispose removes it.
            Subscribe(gCamera.baseCamera);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing and disposing components happen only on an explicit Dispose, not on
            // the finalizer path.
            if (disposing)
            {
                // A new delegate for the same instance and method compares equal to the one added
                // in Subscribe, so this removes that handler.
                gCamera.baseCamera.OnCameraChanged -= new XmlCameraNode.CameraChangedHandler(this.ApplyCameraNode);
                if (components != null)
                {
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
        private void InitializeComponent()
        {
            this.groupBoxCamera = new System.Windows.Forms.GroupBox();
            this.textBoxCameraName = new System.Windows.Forms.TextBox();
            this.labelCameraName = new System.Windows.Forms.Label();
            this.numericUpDownUpZ = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownUpY = new System.Windows.Forms.NumericUpDown();
            this.labelUpZ = new System.Windows.Forms.Label();
            this.labelUpY = new System.Windows.Forms.Label();
            this.labelUpX = new System.Windows.Forms.Label();
            this.numericUpDownUpX = new System.Windows.Forms.NumericUpDown();
            this.labelUp = new System.Windows.Forms.Label();
            this.numericUpDownAtZ = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownAtY = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownAtX = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPosZ = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPosX = new System.Windows.Forms.NumericUpDown();
            this.groupBoxProjection = new System.Windows.Forms.GroupBox();
            this.labelPZFar = new System.Windows.Forms.Label();
            this.labelPZNear = new System.Windows.Forms.Label();
            this.numericUpDownPZF = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPZN = new System.Windows.Forms.NumericUpDown();
            this.groupBoxOrthographic = new System.Windows.Forms.GroupBox();
            this.labelHeight = new System.Windows.Forms.Label();
            this.numericUpDownOHeight = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownOWidth = new System.Windows.Forms.NumericUpDown();
            this.radioButtonOrthographic = new System.Windows.Forms.RadioButton();
            this.labelWidth = new System.Windows.Forms.Label();
            this.groupBoxPerspective = new System.Windows.Forms.GroupBox();
            this.labelVerticalFOV = new System.Windows.Forms.Label();
            this.labelHorizontalFOV = new System.Windows.Forms.Label();
            this.numericUpDownPVFOV = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPHFOV = new System.Windows.Forms.NumericUpDown();
            this.radioButtonPerspective = new System.Windows.Forms.RadioButton();
            this.labelAtZ = new System.Windows.Forms.Label();
            this.labelAtY = new System.Windows.Forms.Label();
            this.labelAtX = new System.Windows.Forms.Label();
            this.labelPosZ = new System.Windows.Forms.Label();
            this.labelPosY = new System.Windows.Forms.Label();
            this.labelPosX = new System.Windows.Forms.Label();
            this.labelLookAt = new System.Windows.Forms.Label();
            this.labelPosition = new System.Windows.Forms.Label();
            this.numericUpDownPosY = new System.Windows.Forms.NumericUpDown();
            this.groupBoxCamera.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAtZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAtY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAtX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPosZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPosX)).BeginInit();
            this.groupBoxProjection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPZF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPZN)).BeginInit();
            this.groupBoxOrthographic.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOWidth)).BeginInit();
            this.groupBoxPerspective.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPVFOV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPHFOV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPosY)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxCamera
            // 
            this.groupBoxCamera.Controls.Add(this.textBoxCameraName);
            this.groupBoxCamera.Controls.Add(this.labelCameraName);
            this.groupBoxCamera.Controls.Add(this.numericUpDownUpZ);
            this.groupBoxCamera.Controls.Add(this.numericUpDownUpY);
            this.groupBoxCamera.Controls.Add(this.labelUpZ);
            this.groupBoxCamera.Controls.Add(this.labelUpY);
            this.groupBoxCamera.Controls.Add(this.labelUpX);
            this.groupBoxCamera.Controls.Add(this.numericUpDownUpX);
            this.groupBoxCamera.Controls.Add(this.labelUp);
            this.groupBoxCamera.Controls.Add(this.numericUpDownAtZ);
            this.groupBoxCamera.Controls.Add(this.numericUpDownAtY);
            this.groupBoxCamera.Controls.Add(this.numericUpDownAtX);
            this.groupBoxCamera.Controls.Add(this.numericUpDownPosZ);
            this.groupBoxCamera.Controls.Add(this.numericUpDownPosX);
            this.groupBoxCamera.Controls.Add(this.groupBoxProjection);
            this.groupBoxCamera.Controls.Add(this.labelAtZ);
            this.groupBoxCamera.Controls.Add(this.labelAtY);
            this.groupBoxCamera.Controls.Add(this.labelAtX);
            this.groupBoxCamera.Controls.Add(this.labelPosZ);
            this.groupBoxCamera.Controls.Add(this.labelPosY);
            this.groupBoxCamera.Controls.Add(this.labelPosX);
            this.groupBoxCamera.Controls.Add(this.labelLookAt);
            this.groupBoxCamera.Controls.Add(this.labelPosition);
            this.groupBoxCamera.Controls.Add(this.numericUpDownPosY);
            this.groupBoxCamera.Location = new System.Drawing.Point(8, 8);
            this.groupBoxCamera.Name = "groupBoxCamera";
            this.groupBoxCamera.Size = new System.Drawing.Size(432, 344);
            this.groupBoxCamera.TabIndex = 0;
            this.groupBoxCamera.TabStop = false;
            this.groupBoxCamera.Text = "Camera";
            // 
            // textBoxCameraName
            // 
            this.textBoxCameraName.Location = new System.Drawing.Point(56, 24);
            this.textBoxCameraName.MaxLength = 128;
            this.textBoxCameraName.Name = "textBoxCameraName";
            this.textBoxCameraName.Size = new System.Drawing.Size(320, 20);
            this.textBoxCameraName.TabIndex = 1;
            this.textBoxCameraName.Text = "";
            this.textBoxCameraName.TextChanged += new System.EventHandler(this.textBoxCameraName_TextChanged);
            this.textBoxCameraName.Leave += new System.EventHandler(this.textBoxCameraName_Leave);
            // 
            // labelCameraName
            // 
            this.labelCameraName.Location = new System.Drawing.Point(16, 24);
            this.labelCameraName.Name = "labelCameraName";
            this.labelCameraName.Size = new System.Drawing.Size(40, 16);
            this.labelCameraName.TabIndex = 0;
            this.labelCameraName.Text = "Name:";
            // 
            // numericUpDownUpZ
            // 
            this.numericUpDownUpZ.DecimalPlaces = 4;
            this.numericUpDownUpZ.Location = new System.Drawing.Point(320, 128);
            this.numericUpDownUpZ.Maximum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownUpZ.Minimum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             -2147483648});
            this.numericUpDownUpZ.Name = "numericUpDownUpZ";
            this.numericUpDownUpZ.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownUpZ.TabIndex = 10;
            this.numericUpDownUpZ.Enter += new System.EventHandler(this.numericUpDownUpZ_Enter);
            this.numericUpDownUpZ.ValueChanged += new System.EventHandler(this.numericUpDownUpZ_ValueChanged);
            this.numericUpDownUpZ.Leave += new System.EventHandler(this.numericUpDownUpZ_Leave);
            // 
            // numericUpDownUpY
            // 
            this.numericUpDownUpY.DecimalPlaces = 4;
            this.numericUpDownUpY.Location = new System.Drawing.Point(320, 104);
            this.numericUpDownUpY.Maximum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownUpY.Minimum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             -2147483648});
            this.numericUpDownUpY.Name = "numericUpDownUpY";
            this.numericUpDownUpY.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownUpY.TabIndex = 9;
            this.numericUpDownUpY.Enter += new System.EventHandler(this.numericUpDownUpY_Enter);
            this.numericUpDownUpY.ValueChanged += new System.EventHandler(this.numericUpDownUpY_ValueChanged);
            this.numericUpDownUpY.Leave += new System.EventHandler(this.numericUpDownUpY_Leave);
            // 
            // labelUpZ
            // 
            this.labelUpZ.Location = new System.Drawing.Point(296, 128);
            this.labelUpZ.Name = "labelUpZ";
            this.labelUpZ.Size = new System.Drawing.Size(16, 16);
            this.labelUpZ.TabIndex = 0;
            this.labelUpZ.Text = "Z:";
            // 
            // labelUpY
            // 
            this.labelUpY.Location = new System.Drawing.Point(296, 104);
            this.labelUpY.Name = "labelUpY";
            this.labelUpY.Size = new System.Drawing.Size(16, 16);
            this.labelUpY.TabIndex = 0;
            this.labelUpY.Text = "Y:";
            // 
            // labelUpX
            // 
            this.labelUpX.Location = new System.Drawing.Point(296, 80);
            this.labelUpX.Name = "labelUpX";
            this.labelUpX.Size = new System.Drawing.Size(16, 16);
            this.labelUpX.TabIndex = 0;
            this.labelUpX.Text = "X:";
            // 
            // numericUpDownUpX
            // 
            this.numericUpDownUpX.DecimalPlaces = 4;
            this.numericUpDownUpX.Location = new System.Drawing.Point(320, 80);
            this.numericUpDownUpX.Maximum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownUpX.Minimum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             -2147483648});
            this.numericUpDownUpX.Name = "numericUpDownUpX";
            this.numericUpDownUpX.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownUpX.TabIndex = 8;
            this.numericUpDownUpX.Enter += new System.EventHandler(this.numericUpDownUpX_Enter);
            this.numericUpDownUpX.ValueChanged += new System.EventHandler(this.numericUpDownUpX_ValueChanged);
            this.numericUpDownUpX.Leave += new System.EventHandler(this.numericUpDownUpX_Leave);
            // 
            // labelUp
            // 
            this.labelUp.Location = new System.Drawing.Point(296, 56);
            this.labelUp.Name = "labelUp";
            this.labelUp.Size = new System.Drawing.Size(24, 16);
            this.labelUp.TabIndex = 0;
            this.labelUp.Text = "Up:";
            // 
            // numericUpDownAtZ
            // 
            this.numericUpDownAtZ.DecimalPlaces = 4;
            this.numericUpDownAtZ.Location = new System.Drawing.Point(184, 128);
            this.numericUpDownAtZ.Maximum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownAtZ.Minimum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             -2147483648});
            this.numericUpDownAtZ.Name = "numericUpDownAtZ";
            this.numericUpDownAtZ.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownAtZ.TabIndex = 7;
            this.numericUpDownAtZ.Enter += new System.EventHandler(this.numericUpDownAtZ_Enter);
            this.numericUpDownAtZ.ValueChanged += new System.EventHandler(this.numericUpDownAtZ_ValueChanged);
            this.numericUpDownAtZ.Leave += new System.EventHandler(this.numericUpDownAtZ_Leave);
            // 
            // numericUpDownAtY
            // 
            this.numericUpDownAtY.DecimalPlaces = 4;
            this.numericUpDownAtY.Location = new System.Drawing.Point(184, 104);
            this.numericUpDownAtY.Maximum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownAtY.Minimum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             -2147483648});
            this.numericUpDownAtY.Name = "numericUpDownAtY";
            this.numericUpDownAtY.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownAtY.TabIndex = 6;
            this.numericUpDownAtY.Enter += new System.EventHandler(this.numericUpDownAtY_Enter);
            this.numericUpDownAtY.ValueChanged += new System.EventHandler(this.numericUpDownAtY_ValueChanged);
            this.numericUpDownAtY.Leave += new System.EventHandler(this.numericUpDownAtY_Leave);
            // 
            // numericUpDownAtX
            // 
            this.numericUpDownAtX.DecimalPlaces = 4;
            this.numericUpDownAtX.Location = new System.Drawing.Point(184, 80);
            this.numericUpDownAtX.Maximum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownAtX.Minimum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             -2147483648});
            this.numericUpDownAtX.Name = "numericUpDownAtX";
            this.numericUpDownAtX.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownAtX.TabIndex = 5;
            this.numericUpDownAtX.Enter += new System.EventHandler(this.numericUpDownAtX_Enter);
            this.numericUpDownAtX.ValueChanged += new System.EventHandler(this.numericUpDownAtX_ValueChanged);
            this.numericUpDownAtX.Leave += new System.EventHandler(this.numericUpDownAtX_Leave);
            // 
            // numericUpDownPosZ
            // 
            this.numericUpDownPosZ.DecimalPlaces = 4;
            this.numericUpDownPosZ.Location = new System.Drawing.Point(40, 128);
            this.numericUpDownPosZ.Maximum = new System.Decimal(new int[] {
                                                                              1000000,
                                                                              0,
                                                                              0,
                                                                              0});
            this.numericUpDownPosZ.Minimum = new System.Decimal(new int[] {
                                                                              1000000,
                                                                              0,
                                                                              0,
                                                                              -2147483648});
            this.numericUpDownPosZ.Name = "numericUpDownPosZ";
            this.numericUpDownPosZ.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownPosZ.TabIndex = 4;
            this.numericUpDownPosZ.Enter += new System.EventHandler(this.numericUpDownPosZ_Enter);
            this.numericUpDownPosZ.ValueChanged += new System.EventHandler(this.numericUpDownPosZ_ValueChanged);
            this.numericUpDownPosZ.Leave += new System.EventHandler(this.numericUpDownPosZ_Leave);
            // 
            // numericUpDownPosX
            // 
            this.numericUpDownPosX.DecimalPlaces = 4;
            this.numericUpDownPosX.Location = new System.Drawing.Point(40, 80);
            this.numericUpDownPosX.Maximum = new System.Decimal(new int[] {
                                                                              1000000,
                                                                              0,
                                                                              0,
                                                                              0});
            this.numericUpDownPosX.Minimum = new System.Decimal(new int[] {
                                                                              1000000,
                                                                              0,
                                                                              0,
                                                                              -2147483648});
            this.numericUpDownPosX.Name = "numericUpDownPosX";
            this.numericUpDownPosX.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownPosX.TabIndex = 2;
            this.numericUpDownPosX.Enter += new System.EventHandler(this.numericUpDownPosX_Enter);
            this.numericUpDownPosX.ValueChanged += new System.EventHandler(this.numericUpDownPosX_ValueChanged);
            this.numericUpDownPosX.Leave += new System.EventHandler(this.numericUpDownPosX_Leave);
            // 
            // groupBoxProjection
            // 
            this.groupBoxProjection.Controls.Add(this.labelPZFar);
            this.groupBoxProjection.Controls.Add(this.labelPZNear);
            this.groupBoxProjection.Controls.Add(this.numericUpDownPZF);
            this.groupBoxProjection.Controls.Add(this.numericUpDownPZN);
            this.groupBoxProjection.Controls.Add(this.groupBoxOrthographic);
            this.groupBoxProjection.Controls.Add(this.groupBoxPerspective);
            this.groupBoxProjection.Location = new System.Drawing.Point(8, 152);
            this.groupBoxProjection.Name = "groupBoxProjection";
            this.groupBoxProjection.Size = new System.Drawing.Size(416, 184);
            this.groupBoxProjection.TabIndex = 11;
            this.groupBoxProjection.TabStop = false;
            this.groupBoxProjection.Text = "Projection Type";
            // 
            // labelPZFar
            // 
            this.labelPZFar.Location = new System.Drawing.Point(112, 152);
            this.labelPZFar.Name = "labelPZFar";
            this.labelPZFar.Size = new System.Drawing.Size(40, 16);
            this.labelPZFar.TabIndex = 0;
            this.labelPZFar.Text = "Z Far:";
            // 
            // labelPZNear
            // 
            this.labelPZNear.Location = new System.Drawing.Point(112, 120);
            this.labelPZNear.Name = "labelPZNear";
            this.labelPZNear.Size = new System.Drawing.Size(48, 16);
            this.labelPZNear.TabIndex = 0;
            this.labelPZNear.Text = "Z Near:";
            // 
            // numericUpDownPZF
            // 
            this.numericUpDownPZF.DecimalPlaces = 4;
            this.numericUpDownPZF.Location = new System.Drawing.Point(200, 152);
            this.numericUpDownPZF.Maximum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownPZF.Minimum = new System.Decimal(new int[] {
                                                                             11,
                                                                             0,
                                                                             0,
                                                                             65536});
            this.numericUpDownPZF.Name = "numericUpDownPZF";
            this.numericUpDownPZF.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownPZF.TabIndex = 21;
            this.numericUpDownPZF.Value = new System.Decimal(new int[] {
                                                                           100,
                                                                           0,
                                                                           0,
                                                                           0});
            this.numericUpDownPZF.Enter += new System.EventHandler(this.numericUpDownPZF_Enter);
            this.numericUpDownPZF.ValueChanged += new System.EventHandler(this.numericUpDownPZF_ValueChanged);
            this.numericUpDownPZF.Leave += new System.EventHandler(this.numericUpDownPZF_Leave);
            // 
            // numericUpDownPZN
            // 
            this.numericUpDownPZN.DecimalPlaces = 4;
            this.numericUpDownPZN.Location = new System.Drawing.Point(200, 120);
            this.numericUpDownPZN.Maximum = new System.Decimal(new int[] {
                                                                             1000000,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownPZN.Minimum = new System.Decimal(new int[] {
                                                                             1,
                                                                             0,
                                                                             0,
                                                                             65536});
            this.numericUpDownPZN.Name = "numericUpDownPZN";
            this.numericUpDownPZN.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownPZN.TabIndex = 20;
            this.numericUpDownPZN.Value = new System.Decimal(new int[] {
                                                                           1,
                                                                           0,
                                                                           0,
                                                                           65536});
            this.numericUpDownPZN.Enter += new System.EventHandler(this.numericUpDownPZN_Enter);
            this.numericUpDownPZN.ValueChanged += new System.EventHandler(this.numericUpDownPZN_ValueChanged);
            this.numericUpDownPZN.Leave += new System.EventHandler(this.numericUpDownPZN_Leave);
            // 
            // groupBoxOrthographic
            // 
            this.groupBoxOrthographic.Controls.Add(this.labelHeight);
            this.groupBoxOrthographic.Controls.Add(this.numericUpDownOHeight);
            this.groupBoxOrthographic.Controls.Add(this.numericUpDownOWidth);
            this.groupBoxOrthographic.Controls.Add(this.radioButtonOrthographic);
            this.groupBoxOrthographic.Controls.Add(this.labelWidth);
            this.groupBoxOrthographic.Location = new System.Drawing.Point(224, 24);
            this.groupBoxOrthographic.Name = "groupBoxOrthographic";
            this.groupBoxOrthographic.Size = new System.Drawing.Size(184, 88);
            this.groupBoxOrthographic.TabIndex = 16;
            this.groupBoxOrthographic.TabStop = false;
            // 
            // labelHeight
            // 
            this.labelHeight.Location = new System.Drawing.Point(8, 56);
            this.labelHeight.Name = "labelHeight";
            this.labelHeight.Size = new System.Drawing.Size(40, 16);
            this.labelHeight.TabIndex = 0;
            this.labelHeight.Text = "Height:";
            // 
            // numericUpDownOHeight
            // 
            this.numericUpDownOHeight.DecimalPlaces = 4;
            this.numericUpDownOHeight.Enabled = false;
            this.numericUpDownOHeight.Location = new System.Drawing.Point(72, 56);
            this.numericUpDownOHeight.Maximum = new System.Decimal(new int[] {
                                                                                 1000000,
                                                                                 0,
                                                                                 0,
                                                                                 0});
            this.numericUpDownOHeight.Minimum = new System.Decimal(new int[] {
                                                                                 1,
                                                                                 0,
                                                                                 0,
                                                                                 0});
            this.numericUpDownOHeight.Name = "numericUpDownOHeight";
            this.numericUpDownOHeight.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownOHeight.TabIndex = 19;
            this.numericUpDownOHeight.Value = new System.Decimal(new int[] {
                                                                               1,
                                                                               0,
                                                                               0,
                                                                               0});
            this.numericUpDownOHeight.Enter += new System.EventHandler(this.numericUpDownOHeight_Enter);
            this.numericUpDownOHeight.ValueChanged += new System.EventHandler(this.numericUpDownOHeight_ValueChanged);
            this.numericUpDownOHeight.Leave += new System.EventHandler(this.numericUpDownOHeight_Leave);
            // 
            // numericUpDownOWidth
            // 
            this.numericUpDownOWidth.DecimalPlaces = 4;
            this.numericUpDownOWidth.Enabled = false;
            this.numericUpDownOWidth.Location = new System.Drawing.Point(72, 24);
            this.numericUpDownOWidth.Maximum = new System.Decimal(new int[] {
                                                                                1000000,
                                                                                0,
                                                                                0,
                                                                                0});
            this.numericUpDownOWidth.Minimum = new System.Decimal(new int[] {
                                                                                1,
                                                                                0,
                                                                                0,
                                                                                0});
            this.numericUpDownOWidth.Name = "numericUpDownOWidth";
            this.numericUpDownOWidth.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownOWidth.TabIndex = 18;
            this.numericUpDownOWidth.Value = new System.Decimal(new int[] {
                                                                              1,
                                                                              0,
                                                                              0,
                                                                              0});
            this.numericUpDownOWidth.Enter += new System.EventHandler(this.numericUpDownOWidth_Enter);
            this.numericUpDownOWidth.ValueChanged += new System.EventHandler(this.numericUpDownOWidth_ValueChanged);
            this.numericUpDownOWidth.Leave += new System.EventHandler(this.numericUpDownOWidth_Leave);
            // 
            // radioButtonOrthographic
            // 
            this.radioButtonOrthographic.Location = new System.Drawing.Point(8, 0);
            this.radioButtonOrthographic.Name = "radioButtonOrthographic";
            this.radioButtonOrthographic.Size = new System.Drawing.Size(104, 16);
            this.radioButtonOrthographic.TabIndex = 17;
            this.radioButtonOrthographic.Text = "Orthographic";
            this.radioButtonOrthographic.CheckedChanged += new System.EventHandler(this.radioButtonOrthographic_CheckedChanged);
            // 
            // labelWidth
            // 
            this.labelWidth.Location = new System.Drawing.Point(8, 24);
            this.labelWidth.Name = "labelWidth";
            this.labelWidth.Size = new System.Drawing.Size(40, 16);
            this.labelWidth.TabIndex = 0;
            this.labelWidth.Text = "Width:";
            // 
            // groupBoxPerspective
            // 
            this.groupBoxPerspective.Controls.Add(this.labelVerticalFOV);
            this.groupBoxPerspective.Controls.Add(this.labelHorizontalFOV);
            this.groupBoxPerspective.Controls.Add(this.numericUpDownPVFOV);
            this.groupBoxPerspective.Controls.Add(this.numericUpDownPHFOV);
            this.groupBoxPerspective.Controls.Add(this.radioButtonPerspective);
            this.groupBoxPerspective.Location = new System.Drawing.Point(8, 24);
            this.groupBoxPerspective.Name = "groupBoxPerspective";
            this.groupBoxPerspective.Size = new System.Drawing.Size(208, 88);
            this.groupBoxPerspective.TabIndex = 12;
            this.groupBoxPerspective.TabStop = false;
            // 
            // labelVerticalFOV
            // 
            this.labelVerticalFOV.Location = new System.Drawing.Point(8, 56);
            this.labelVerticalFOV.Name = "labelVerticalFOV";
            this.labelVerticalFOV.Size = new System.Drawing.Size(72, 16);
            this.labelVerticalFOV.TabIndex = 0;
            this.labelVerticalFOV.Text = "Vertical FOV:";
            // 
            // labelHorizontalFOV
            // 
            this.labelHorizontalFOV.Location = new System.Drawing.Point(8, 24);
            this.labelHorizontalFOV.Name = "labelHorizontalFOV";
            this.labelHorizontalFOV.Size = new System.Drawing.Size(88, 16);
            this.labelHorizontalFOV.TabIndex = 0;
            this.labelHorizontalFOV.Text = "Horizontal FOV:";
            // 
            // numericUpDownPVFOV
            // 
            this.numericUpDownPVFOV.DecimalPlaces = 4;
            this.numericUpDownPVFOV.Location = new System.Drawing.Point(96, 56);
            this.numericUpDownPVFOV.Maximum = new System.Decimal(new int[] {
                                                                               180,
                                                                               0,
                                                                               0,
                                                                               0});
            this.numericUpDownPVFOV.Minimum = new System.Decimal(new int[] {
                                                                               1,
                                                                               0,
                                                                               0,
                                                                               0});
            this.numericUpDownPVFOV.Name = "numericUpDownPVFOV";
            this.numericUpDownPVFOV.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownPVFOV.TabIndex = 15;
            this.numericUpDownPVFOV.Value = new System.Decimal(new int[] {
                                                                             1,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownPVFOV.Enter += new System.EventHandler(this.numericUpDownPVFOV_Enter);
            this.numericUpDownPVFOV.ValueChanged += new System.EventHandler(this.numericUpDownPVFOV_ValueChanged);
            this.numericUpDownPVFOV.Leave += new System.EventHandler(this.numericUpDownPVFOV_Leave);
            // 
            // numericUpDownPHFOV
            // 
            this.numericUpDownPHFOV.DecimalPlaces = 4;
            this.numericUpDownPHFOV.Location = new System.Drawing.Point(96, 24);
            this.numericUpDownPHFOV.Maximum = new System.Decimal(new int[] {
                                                                               180,
                                                                               0,
                                                                               0,
                                                                               0});
            this.numericUpDownPHFOV.Minimum = new System.Decimal(new int[] {
                                                                               1,
                                                                               0,
                                                                               0,
                                                                               0});
            this.numericUpDownPHFOV.Name = "numericUpDownPHFOV";
            this.numericUpDownPHFOV.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownPHFOV.TabIndex = 14;
            this.numericUpDownPHFOV.Value = new System.Decimal(new int[] {
                                                                             1,
                                                                             0,
                                                                             0,
                                                                             0});
            this.numericUpDownPHFOV.Enter += new System.EventHandler(this.numericUpDownPHFOV_Enter);
            this.numericUpDownPHFOV.ValueChanged += new System.EventHandler(this.numericUpDownPHFOV_ValueChanged);
            this.numericUpDownPHFOV.Leave += new System.EventHandler(this.numericUpDownPHFOV_Leave);
            // 
            // radioButtonPerspective
            // 
            this.radioButtonPerspective.Checked = true;
            this.radioButtonPerspective.Location = new System.Drawing.Point(8, 0);
            this.radioButtonPerspective.Name = "radioButtonPerspective";
            this.radioButtonPerspective.Size = new System.Drawing.Size(88, 16);
            this.radioButtonPerspective.TabIndex = 13;
            this.radioButtonPerspective.TabStop = true;
            this.radioButtonPerspective.Text = "Perspective";
            this.radioButtonPerspective.CheckedChanged += new System.EventHandler(this.radioButtonPerspective_CheckedChanged);
            // 
            // labelAtZ
            // 
            this.labelAtZ.Location = new System.Drawing.Point(160, 128);
            this.labelAtZ.Name = "labelAtZ";
            this.labelAtZ.Size = new System.Drawing.Size(16, 16);
            this.labelAtZ.TabIndex = 0;
            this.labelAtZ.Text = "Z:";
            // 
            // labelAtY
            // 
            this.labelAtY.Location = new System.Drawing.Point(160, 104);
            this.labelAtY.Name = "labelAtY";
            this.labelAtY.Size = new System.Drawing.Size(16, 16);
            this.labelAtY.TabIndex = 0;
            this.labelAtY.Text = "Y:";
            // 
            // labelAtX
            // 
            this.labelAtX.Location = new System.Drawing.Point(160, 80);
            this.labelAtX.Name = "labelAtX";
            this.labelAtX.Size = new System.Drawing.Size(16, 16);
            this.labelAtX.TabIndex = 0;
            this.labelAtX.Text = "X:";
            // 
            // labelPosZ
            // 
            this.labelPosZ.Location = new System.Drawing.Point(16, 128);
            this.labelPosZ.Name = "labelPosZ";
            this.labelPosZ.Size = new System.Drawing.Size(24, 16);
            this.labelPosZ.TabIndex = 0;
            this.labelPosZ.Text = "Z:";
            // 
            // labelPosY
            // 
            this.labelPosY.Location = new System.Drawing.Point(16, 104);
            this.labelPosY.Name = "labelPosY";
            this.labelPosY.Size = new System.Drawing.Size(24, 16);
            this.labelPosY.TabIndex = 0;
            this.labelPosY.Text = "Y:";
            // 
            // labelPosX
            // 
            this.labelPosX.Location = new System.Drawing.Point(16, 80);
            this.labelPosX.Name = "labelPosX";
            this.labelPosX.Size = new System.Drawing.Size(24, 16);
            this.labelPosX.TabIndex = 0;
            this.labelPosX.Text = "X:";
            // 
            // labelLookAt
            // 
            this.labelLookAt.Location = new System.Drawing.Point(160, 56);
            this.labelLookAt.Name = "labelLookAt";
            this.labelLookAt.Size = new System.Drawing.Size(56, 16);
            this.labelLookAt.TabIndex = 0;
            this.labelLookAt.Text = "Look At:";
            // 
            // labelPosition
            // 
            this.labelPosition.Location = new System.Drawing.Point(16, 56);
            this.labelPosition.Name = "labelPosition";
            this.labelPosition.Size = new System.Drawing.Size(48, 16);
            this.labelPosition.TabIndex = 0;
            this.labelPosition.Text = "Position:";
            // 
            // numericUpDownPosY
            // 
            this.numericUpDownPosY.DecimalPlaces = 4;
            this.numericUpDownPosY.Location = new System.Drawing.Point(40, 104);
            this.numericUpDownPosY.Maximum = new System.Decimal(new int[] {
                                                                              1000000,
                                                                              0,
                                                                              0,
                                                                              0});
            this.numericUpDownPosY.Minimum = new System.Decimal(new int[] {
                                                                              1000000,
                                                                              0,
                                                                              0,
                                                                              -2147483648});
            this.numericUpDownPosY.Name = "numericUpDownPosY";
            this.numericUpDownPosY.Size = new System.Drawing.Size(96, 20);
            this.numericUpDownPosY.TabIndex = 3;
            this.numericUpDownPosY.Enter += new System.EventHandler(this.numericUpDownPosY_Enter);
            this.numericUpDownPosY.ValueChanged += new System.EventHandler(this.numericUpDownPosY_ValueChanged);
            this.numericUpDownPosY.Leave += new System.EventHandler(this.numericUpDownPosY_Leave);
            // 
            // CameraInfoForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(456, 726);
            this.Controls.Add(this.groupBoxCamera);
            this.Name = "CameraInfoForm";
            this.Text = "Camera Info";
            this.groupBoxCamera.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAtZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAtY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAtX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPosZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPosX)).EndInit();
            this.groupBoxProjection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPZF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPZN)).EndInit();
            this.groupBoxOrthographic.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOWidth)).EndInit();
            this.groupBoxPerspective.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPVFOV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPHFOV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPosY)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// Reads all nine direction spinners, not just the one that changed, and hands the three
        /// vectors to SetCameraDirection in a single call; decimal values are narrowed to float.
        /// </summary>
        private void UpdatePosition()
        {
            mainView.bIsEdited = true;

            Vector3 from = new Vector3((float)numericUpDownPosX.Value,
                (float)numericUpDownPosY.Value,
                (float)numericUpDownPosZ.Value);
            Vector3 at = new Vector3((float)numericUpDownAtX.Value,
                (float)numericUpDownAtY.Value,
                (float)numericUpDownAtZ.Value);
            Vector3 up = new Vector3((float)numericUpDownUpX.Value,
                (float)numericUpDownUpY.Value,
                (float)numericUpDownUpZ.Value);

            gCamera.baseCamera.SetCameraDirection(from, at, up);
        }

        /// <summary>
        /// Writes every view setting from the spinners, whichever one changed and whichever
        /// projection is active, so the camera keeps both perspective and orthographic values.
        /// </summary>
        private void UpdateView()
        {
            mainView.bIsEdited = true;

            // Degrees back to radians: 45 / 57.295776 gives about 0.7854.
            gCamera.baseCamera.horizFOV = (float)numericUpDownPHFOV.Value / 57.295776f;
            gCamera.baseCamera.verticalFOV = (float)numericUpDownPVFOV.Value / 57.295776f;

            gCamera.baseCamera.width = (float)numericUpDownOWidth.Value;
            gCamera.baseCamera.height = (float)numericUpDownOHeight.Value;
            // Keeps zFar above zNear: with near 5 and far 3, far becomes 6. That assignment raises
            // numericUpDownPZF_ValueChanged, which re-enters UpdateView once. The nested call
            // finds far above near and writes the values, then the outer call writes the same ones
            // again.
            if (numericUpDownPZF.Value <= numericUpDownPZN.Value)
            {
                numericUpDownPZF.Value = numericUpDownPZN.Value + 1;
            }
            gCamera.baseCamera.zFar = (float)numericUpDownPZF.Value;
            gCamera.baseCamera.zNear = (float)numericUpDownPZN.Value;
        }

        /// <summary>
        /// The position, look-at and up spinners all route here the same way: ignored while
        /// UpdateEnable is false, otherwise the whole direction is rebuilt.
        /// </summary>
        private void numericUpDownPosX_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdatePosition();
            }
        }

        private void numericUpDownPosY_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdatePosition();
            }
        }

        private void numericUpDownPosZ_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdatePosition();
            }
        }

        private void numericUpDownAtX_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdatePosition();
            }
        }

        private void numericUpDownAtY_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdatePosition();
            }
        }

        private void numericUpDownAtZ_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdatePosition();
            }
        }

        private void numericUpDownUpX_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdatePosition();
            }
        }

        private void numericUpDownUpY_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdatePosition();
            }
        }

        private void numericUpDownUpZ_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdatePosition();
            }
        }

        /// <summary>
        /// The field-of-view, clip-distance and size spinners reach UpdateView through the same
        /// UpdateEnable gate.
        /// </summary>
        private void numericUpDownPHFOV_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdateView();
            }
        }

        private void numericUpDownPVFOV_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdateView();
            }
        }

        /// <summary>
        /// Raising zNear to or above zFar pushes zFar up through the check in UpdateView.
        /// </summary>
        private void numericUpDownPZN_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdateView();
            }
        }

        private void numericUpDownPZF_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdateView();
            }
        }

        private void numericUpDownOWidth_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdateView();
            }
        }

        private void numericUpDownOHeight_ValueChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                UpdateView();
            }
        }

        /// <summary>
        /// The two radio buttons sit in different group boxes, so Windows Forms does not make them
        /// exclusive and each handler sets the other button itself. CheckedChanged fires only when
        /// Checked actually changes, so the two handlers stop calling each other after one round.
        /// These handlers ignore UpdateEnable, so they also run during construction.
        /// </summary>
        private void radioButtonOrthographic_CheckedChanged(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;
            if (radioButtonOrthographic.Checked)
            {
                gCamera.baseCamera.projection = XmlProjectionType.Orthographic;
                radioButtonPerspective.Checked = false;
                // Only the active projection's spinners are enabled; the inactive ones keep their
                // values, and UpdateView still writes them.
                numericUpDownPHFOV.Enabled = false;
                numericUpDownPVFOV.Enabled = false;
                numericUpDownOHeight.Enabled = true;
                numericUpDownOWidth.Enabled = true;
            }
            else
            {
                gCamera.baseCamera.projection = XmlProjectionType.Perspective;
                radioButtonPerspective.Checked = true;
                numericUpDownPHFOV.Enabled = true;
                numericUpDownPVFOV.Enabled = true;
                numericUpDownOHeight.Enabled = false;
                numericUpDownOWidth.Enabled = false;

            }
        }

        /// <summary>
        /// Mirror of radioButtonOrthographic_CheckedChanged; a change on either button leaves the
        /// projection and the enabled spinners in the same matching state.
        /// </summary>
        private void radioButtonPerspective_CheckedChanged(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;
            if (radioButtonPerspective.Checked)
            {
                gCamera.baseCamera.projection = XmlProjectionType.Perspective;
                radioButtonOrthographic.Checked = false;
                numericUpDownPHFOV.Enabled = true;
                numericUpDownPVFOV.Enabled = true;
                numericUpDownOHeight.Enabled = false;
                numericUpDownOWidth.Enabled = false;
            }
            else
            {
                gCamera.baseCamera.projection = XmlProjectionType.Orthographic;
                radioButtonOrthographic.Checked = true;
                numericUpDownPHFOV.Enabled = false;
                numericUpDownPVFOV.Enabled = false;
                numericUpDownOHeight.Enabled = true;
                numericUpDownOWidth.Enabled = true;

            }
        }

        /// <summary>
        /// Renames on every keystroke, updating both cameraId and the tree node's label; duplicates
        /// are checked only when focus leaves, in textBoxCameraName_Leave.
        /// </summary>
        private void textBoxCameraName_TextChanged(object sender, System.EventArgs e)
        {
            if (UpdateEnable)
            {
                mainView.bIsEdited = true;
                gCamera.baseCamera.cameraId = textBoxCameraName.Text;
                camNode.Text = gCamera.baseCamera.cameraId;
            }
        }

        /// <summary>
        /// Setting Increment to zero and calling UpButton makes the control parse any text the user
        /// typed and commit it as Value without stepping it. The parsed value is clamped to Minimum
        /// and Maximum and, if it differs, raises ValueChanged so the camera receives it. Increment
        /// is restored afterwards so the arrows keep working.
        /// </summary>
        private void numericUpDownPosX_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownPosX.Increment;
            this.numericUpDownPosX.Increment = 0;
            this.numericUpDownPosX.UpButton();
            this.numericUpDownPosX.Increment = oldInc;
        }

        /// <summary>
        /// The same commit-on-leave step as for PosX, so a typed value reaches UpdatePosition even
        /// if the user never presses Enter.
        /// </summary>
        private void numericUpDownPosY_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownPosY.Increment;
            this.numericUpDownPosY.Increment = 0;
            this.numericUpDownPosY.UpButton();
            this.numericUpDownPosY.Increment = oldInc;
        }

        private void numericUpDownPosZ_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownPosZ.Increment;
            this.numericUpDownPosZ.Increment = 0;
            this.numericUpDownPosZ.UpButton();
            this.numericUpDownPosZ.Increment = oldInc;
        }

        private void numericUpDownAtX_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownAtX.Increment;
            this.numericUpDownAtX.Increment = 0;
            this.numericUpDownAtX.UpButton();
            this.numericUpDownAtX.Increment = oldInc;
        }

        private void numericUpDownAtY_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownAtY.Increment;
            this.numericUpDownAtY.Increment = 0;
            this.numericUpDownAtY.UpButton();
            this.numericUpDownAtY.Increment = oldInc;
        }

        private void numericUpDownAtZ_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownAtZ.Increment;
            this.numericUpDownAtZ.Increment = 0;
            this.numericUpDownAtZ.UpButton();
            this.numericUpDownAtZ.Increment = oldInc;
        }

        private void numericUpDownUpX_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownUpX.Increment;
            this.numericUpDownUpX.Increment = 0;
            this.numericUpDownUpX.UpButton();
            this.numericUpDownUpX.Increment = oldInc;
        }

        private void numericUpDownUpY_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownUpY.Increment;
            this.numericUpDownUpY.Increment = 0;
            this.numericUpDownUpY.UpButton();
            this.numericUpDownUpY.Increment = oldInc;
        }

        private void numericUpDownUpZ_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownUpZ.Increment;
            this.numericUpDownUpZ.Increment = 0;
            this.numericUpDownUpZ.UpButton();
            this.numericUpDownUpZ.Increment = oldInc;
        }

        /// <summary>
        /// Committing a typed field of view here sends it through UpdateView, converted to radians.
        /// </summary>
        private void numericUpDownPHFOV_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownPHFOV.Increment;
            this.numericUpDownPHFOV.Increment = 0;
            this.numericUpDownPHFOV.UpButton();
            this.numericUpDownPHFOV.Increment = oldInc;
        }

        private void numericUpDownPVFOV_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownPVFOV.Increment;
            this.numericUpDownPVFOV.Increment = 0;
            this.numericUpDownPVFOV.UpButton();
            this.numericUpDownPVFOV.Increment = oldInc;
        }

        private void numericUpDownOWidth_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownOWidth.Increment;
            this.numericUpDownOWidth.Increment = 0;
            this.numericUpDownOWidth.UpButton();
            this.numericUpDownOWidth.Increment = oldInc;
        }

        private void numericUpDownOHeight_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownOHeight.Increment;
            this.numericUpDownOHeight.Increment = 0;
            this.numericUpDownOHeight.UpButton();
            this.numericUpDownOHeight.Increment = oldInc;
        }

        /// <summary>
        /// Committing a typed zNear can also move zFar, through the check in UpdateView.
        /// </summary>
        private void numericUpDownPZN_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownPZN.Increment;
            this.numericUpDownPZN.Increment = 0;
            this.numericUpDownPZN.UpButton();
            this.numericUpDownPZN.Increment = oldInc;
        }

        private void numericUpDownPZF_Leave(object sender, System.EventArgs e)
        {
            System.Decimal oldInc = this.numericUpDownPZF.Increment;
            this.numericUpDownPZF.Increment = 0;
            this.numericUpDownPZF.UpButton();
            this.numericUpDownPZF.Increment = oldInc;
        }
        /// <summary>
        /// Every editing control lives inside this group box, so a caller holding it holds the
        /// whole editor.
        /// </summary>
        public System.Windows.Forms.GroupBox cameraBox
        {
            get { return groupBoxCamera; }
        }

        /// <summary>
        /// Handler for the camera's OnCameraChanged event. It reads the node carried in cameraEvent
        /// rather than gCamera and refreshes only position, look-at and up, leaving name,
        /// projection, field of view, clip distances and size as they were.
        /// </summary>
        public void ApplyCameraNode(object cameraNode, CameraInfoEventArgs cameraEvent)
        {
            // Suppressing updates keeps each Value assignment from calling UpdatePosition and
            // sending half-applied vectors back to the camera through SetCameraDirection.
            UpdateEnable = false;
            numericUpDownPosX.Value = (decimal)cameraEvent.CameraNode.vFrom.X;
            numericUpDownPosY.Value = (decimal)cameraEvent.CameraNode.vFrom.Y;
            numericUpDownPosZ.Value = (decimal)cameraEvent.CameraNode.vFrom.Z;

            numericUpDownAtX.Value = (decimal)cameraEvent.CameraNode.vAt.X;
            numericUpDownAtY.Value = (decimal)cameraEvent.CameraNode.vAt.Y;
            numericUpDownAtZ.Value = (decimal)cameraEvent.CameraNode.vAt.Z;

            numericUpDownUpX.Value = (decimal)cameraEvent.CameraNode.vUp.X;
            numericUpDownUpY.Value = (decimal)cameraEvent.CameraNode.vUp.Y;
            numericUpDownUpZ.Value = (decimal)cameraEvent.CameraNode.vUp.Z;
            UpdateEnable = true;
        }

        /// <summary>
        /// Each call adds one more handler, and Dispose removes only one, so every extra call would
        /// leave a handler attached.
        /// </summary>
        public void Subscribe(XmlCameraNode cameraNode)
        {
            cameraNode.OnCameraChanged += new XmlCameraNode.CameraChangedHandler(this.ApplyCameraNode);
        }

        /// <summary>
        /// Walks from the camera node's parent up to the root of the tree and asks
        /// mainView.CheckForDuplicateName whether the name already appears there. The node must
        /// have a parent, because the loop reads sceneNode.Parent. On a duplicate, the name stays
        /// in cameraId and on the node until the user changes it.
        /// </summary>
        private void textBoxCameraName_Leave(object sender, System.EventArgs e)
        {
            mainView.bIsEdited = true;

            System.Windows.Forms.TreeNode sceneNode = camNode.Parent;
            while (sceneNode.Parent != null)
                sceneNode = sceneNode.Parent;

            if (mainView.CheckForDuplicateName(camNode, sceneNode))
            {
                MessageBox.Show("Camera Node name '" + camNode.Text + "' is already in scene tree.");
                // Putting focus back and selecting all the text lets the user type a replacement
                // name at once.
                textBoxCameraName.Focus();
                textBoxCameraName.SelectAll();
            }
        }

        /// <summary>
        /// Selecting the whole text on entry lets typing replace the value instead of inserting
        /// into it.
        /// </summary>
        private void numericUpDownPosX_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownPosX.Select(0, this.numericUpDownPosX.Text.Length);
        }

        private void numericUpDownPosY_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownPosY.Select(0, this.numericUpDownPosY.Text.Length);
        }

        private void numericUpDownPosZ_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownPosZ.Select(0, this.numericUpDownPosZ.Text.Length);
        }

        private void numericUpDownAtX_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownAtX.Select(0, this.numericUpDownAtX.Text.Length);
        }

        private void numericUpDownAtY_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownAtY.Select(0, this.numericUpDownAtY.Text.Length);
        }

        private void numericUpDownAtZ_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownAtZ.Select(0, this.numericUpDownAtZ.Text.Length);
        }

        private void numericUpDownUpX_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownUpX.Select(0, this.numericUpDownUpX.Text.Length);
        }

        private void numericUpDownUpY_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownUpY.Select(0, this.numericUpDownUpY.Text.Length);
        }

        private void numericUpDownUpZ_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownUpZ.Select(0, this.numericUpDownUpZ.Text.Length);
        }

        /// <summary>
        /// The same select-all on entry for the field-of-view spinner.
        /// </summary>
        private void numericUpDownPHFOV_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownPHFOV.Select(0, this.numericUpDownPHFOV.Text.Length);
        }

        private void numericUpDownPVFOV_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownPVFOV.Select(0, this.numericUpDownPVFOV.Text.Length);
        }

        private void numericUpDownOWidth_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownOWidth.Select(0, this.numericUpDownOWidth.Text.Length);
        }

        private void numericUpDownOHeight_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownOHeight.Select(0, this.numericUpDownOHeight.Text.Length);
        }

        private void numericUpDownPZN_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownPZN.Select(0, this.numericUpDownPZN.Text.Length);
        }

        /// <summary>
        /// Each of the fifteen spinners has a select-all Enter handler like this one, wired in
        /// InitializeComponent next to its ValueChanged and Leave handlers.
        /// </summary>
        private void numericUpDownPZF_Enter(object sender, System.EventArgs e)
        {
            this.numericUpDownPZF.Select(0, this.numericUpDownPZF.Text.Length);
        }
    }
}
