/*
 * Shows one tree node whose Tag holds a TOOLFrame, with the node's text, the frame's
 * worldTransform as read-only numbers and a grid, and its position, scale and rotation as spin
 * boxes beside a grid of localTransform. The constructor fills every control while UpdateEnable is
 * false, so the change events raised by that filling do nothing. After that, each spin box's
 * ValueChanged goes to applyMatrices, which writes all nine values back to the frame and rebuilds
 * the local grid. The name box renames the node at once and is checked for duplicates on leaving.
 * DecompMatrix splits a matrix into translation, scale and three angles for the global boxes.
 */
using System;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;
namespace TOOL{
	public class FrameInfoPanel : System.Windows.Forms.Form{
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textFrameName;
		private System.Windows.Forms.GroupBox groupGlobalTransform;
		private System.Windows.Forms.Label labelGPosition;
		private System.Windows.Forms.Label labelGPosX;
		private System.Windows.Forms.TextBox textGlobalPosX;
		private System.Windows.Forms.Label labelGPosY;
		private System.Windows.Forms.TextBox textGlobalPosY;
		private System.Windows.Forms.Label labelGPosZ;
		private System.Windows.Forms.TextBox textGlobalPosZ;
		private System.Windows.Forms.Label labelGScale;
		private System.Windows.Forms.Label labelGScaleZ;
		private System.Windows.Forms.Label labelGScaleY;
		private System.Windows.Forms.Label labelGScaleX;
		private System.Windows.Forms.TextBox textGlobalScaleZ;
		private System.Windows.Forms.TextBox textGlobalScaleY;
		private System.Windows.Forms.TextBox textGlobalScaleX;
		private System.Windows.Forms.Label labelGRotation;
		private System.Windows.Forms.Label labelGRoll;
		private System.Windows.Forms.Label labelGPitch;
		private System.Windows.Forms.Label labelGYaw;
		private System.Windows.Forms.DataGrid dataGlobalMatrix;
		private System.Windows.Forms.GroupBox groupLocalTransform;
		private System.Windows.Forms.Label labelLYaw;
		private System.Windows.Forms.Label labelLPitch;
		private System.Windows.Forms.Label labelLRoll;
		private System.Windows.Forms.Label labelLRotation;
		private System.Windows.Forms.Label labelLScaleZ;
		private System.Windows.Forms.Label labelLScaleY;
		private System.Windows.Forms.Label labelLScaleX;
		private System.Windows.Forms.Label labelLScale;
		private System.Windows.Forms.Label labelLPosZ;
		private System.Windows.Forms.Label labelLPosY;
		private System.Windows.Forms.Label labelLPosX;
		private System.Windows.Forms.Label labelLPosition;
		private System.Windows.Forms.DataGrid dataLocalMatrix;
		private System.Windows.Forms.NumericUpDown numericUpDownLPosX;
		private System.Windows.Forms.NumericUpDown numericUpDownLPosY;
		private System.Windows.Forms.NumericUpDown numericUpDownLPosZ;
		private System.Windows.Forms.NumericUpDown numericUpDownLScaleX;
		private System.Windows.Forms.NumericUpDown numericUpDownLScaleY;
		private System.Windows.Forms.NumericUpDown numericUpDownLScaleZ;
		private System.Windows.Forms.NumericUpDown numericUpDownLRoll;
		private System.Windows.Forms.NumericUpDown numericUpDownLPitch;
		private System.Windows.Forms.NumericUpDown numericUpDownLYaw;
		private System.Windows.Forms.TextBox textGlobalYaw;
		private System.Windows.Forms.TextBox textGlobalPitch;
		private System.Windows.Forms.TextBox textGlobalRoll;
		/// <summary>
		/// Gate for the change handlers: while false, applyMatrices and textFrameName_TextChanged
		/// ignore events, which keeps the constructor's own assignments from marking the scene
		/// edited or writing back to the frame.
		/// </summary>
		private bool UpdateEnable = true;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The frame being shown, taken from fNode.Tag; applyMatrices writes position, rotation and
		/// scale into it.
		/// </summary>
		TOOLFrame LocalFrame = null;
		/// <summary>
		/// The tree node passed to the constructor; its Text is the frame name shown and changed
		/// here, and its Parent chain is walked to find the root for the duplicate-name check.
		/// </summary>
		TreeNode fNode = null;
		/// <summary>
		/// Builds the controls, then fills them from node; node.Tag must be a TOOLFrame or the cast
		/// throws. Local values pass through the spin boxes' Value setters, which reject numbers
		/// outside each box's range (plus or minus 100000 for position and scale, plus or minus
		/// 360000 for the angle boxes after scaling), so frame values beyond those stop
		/// construction.
		/// </summary>
		public FrameInfoPanel(TreeNode node){InitializeComponent();
			this.UpdateEnable = false;

			this.fNode = node;
			this.LocalFrame = (TOOLFrame)fNode.Tag;
			this.textFrameName.Text = fNode.Text;			
			// Each grid is bound through a new DataView over a new table; the tables are
			// snapshots, so later frame changes appear only when a new table is bound, as
			// applyMatrices does for the local grid.
			DataTable dtMatrix = this.MakeMatrixTable(this.LocalFrame.worldTransform);
			DataView dataMatrix = new DataView(dtMatrix);
			this.dataGlobalMatrix.DataSource = dataMatrix;
			this.dataGlobalMatrix.CaptionText = "Global Transform Matrix:";

			DataTable dtLMatrix = this.MakeMatrixTable(this.LocalFrame.localTransform);
			DataView dataLMatrix = new DataView(dtLMatrix);
			this.dataLocalMatrix.DataSource = dataLMatrix;
			this.dataLocalMatrix.CaptionText = "Local Transform Matrix:";

			// Throws if worldTransform has a zero determinant after the M44 division and the
			// clearing of the fourth column. The Roll box gets Rotation.Y, Pitch gets Rotation.X
			// and Yaw gets Rotation.Z; the local spin boxes below and applyMatrices use the same
			// pairing.
			DecompData LocalMtxData = DecompMatrix(this.LocalFrame.worldTransform);
			this.textGlobalPosX.Text = LocalMtxData.Translation.X.ToString();
			this.textGlobalPosY.Text = LocalMtxData.Translation.Y.ToString();
			this.textGlobalPosZ.Text = LocalMtxData.Translation.Z.ToString();
			this.textGlobalScaleX.Text = LocalMtxData.Scale.X.ToString();
			this.textGlobalScaleY.Text = LocalMtxData.Scale.Y.ToString();
			this.textGlobalScaleZ.Text = LocalMtxData.Scale.Z.ToString();
			this.textGlobalRoll.Text = LocalMtxData.Rotation.Y.ToString();
			this.textGlobalPitch.Text = LocalMtxData.Rotation.X.ToString();
			this.textGlobalYaw.Text = LocalMtxData.Rotation.Z.ToString();
			
			Vector3 vPosition = this.LocalFrame.position;			
			this.numericUpDownLPosX.Value = (decimal)vPosition.X;
			this.numericUpDownLPosY.Value = (decimal)vPosition.Y;
			this.numericUpDownLPosZ.Value = (decimal)vPosition.Z;
			Vector3 vScale = this.LocalFrame.scale;		
			this.numericUpDownLScaleX.Value = (decimal)vScale.X;
			this.numericUpDownLScaleY.Value = (decimal)vScale.Y;
			this.numericUpDownLScaleZ.Value = (decimal)vScale.Z;
			// Each angle is multiplied by 57.2957763671875 for display, and applyMatrices divides
			// by the same constant, so a stored 0.5 shows as about 28.64789 (five decimal places)
			// and turns back into about 0.5 when written.
			Vector3 vRotation = this.LocalFrame.rotation;		
			this.numericUpDownLRoll.Value = (decimal)(vRotation.Y*57.2957763671875f);
			this.numericUpDownLPitch.Value = (decimal)(vRotation.X*57.2957763671875f);
			this.numericUpDownLYaw.Value = (decimal)(vRotation.Z*57.2957763671875f);
			// Re-enabled only after every control is filled; moving this earlier would make each
			// Value assignment above call applyMatrices with a mix of new and still-default values
			// and overwrite the frame with them.
			this.UpdateEnable = true;
}
		protected override void Dispose(bool disposing)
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
		/// <summary>
		/// Creates and lays out all controls and attaches the Enter, ValueChanged and Leave
		/// handlers of the nine spin boxes and the TextChanged and Leave handlers of the name box;
		/// the constructor must call it before touching any control.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.textFrameName = new System.Windows.Forms.TextBox();
			this.groupGlobalTransform = new System.Windows.Forms.GroupBox();
			this.dataGlobalMatrix = new System.Windows.Forms.DataGrid();
			this.textGlobalYaw = new System.Windows.Forms.TextBox();
			this.textGlobalPitch = new System.Windows.Forms.TextBox();
			this.textGlobalRoll = new System.Windows.Forms.TextBox();
			this.labelGYaw = new System.Windows.Forms.Label();
			this.labelGPitch = new System.Windows.Forms.Label();
			this.labelGRoll = new System.Windows.Forms.Label();
			this.labelGRotation = new System.Windows.Forms.Label();
			this.textGlobalScaleZ = new System.Windows.Forms.TextBox();
			this.textGlobalScaleY = new System.Windows.Forms.TextBox();
			this.textGlobalScaleX = new System.Windows.Forms.TextBox();
			this.labelGScaleZ = new System.Windows.Forms.Label();
			this.labelGScaleY = new System.Windows.Forms.Label();
			this.labelGScaleX = new System.Windows.Forms.Label();
			this.labelGScale = new System.Windows.Forms.Label();
			this.textGlobalPosZ = new System.Windows.Forms.TextBox();
			this.labelGPosZ = new System.Windows.Forms.Label();
			this.textGlobalPosY = new System.Windows.Forms.TextBox();
			this.labelGPosY = new System.Windows.Forms.Label();
			this.textGlobalPosX = new System.Windows.Forms.TextBox();
			this.labelGPosX = new System.Windows.Forms.Label();
			this.labelGPosition = new System.Windows.Forms.Label();
			this.groupLocalTransform = new System.Windows.Forms.GroupBox();
			this.numericUpDownLYaw = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownLPitch = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownLRoll = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownLScaleZ = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownLScaleY = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownLScaleX = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownLPosZ = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownLPosY = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownLPosX = new System.Windows.Forms.NumericUpDown();
			this.dataLocalMatrix = new System.Windows.Forms.DataGrid();
			this.labelLYaw = new System.Windows.Forms.Label();
			this.labelLPitch = new System.Windows.Forms.Label();
			this.labelLRoll = new System.Windows.Forms.Label();
			this.labelLRotation = new System.Windows.Forms.Label();
			this.labelLScaleZ = new System.Windows.Forms.Label();
			this.labelLScaleY = new System.Windows.Forms.Label();
			this.labelLScaleX = new System.Windows.Forms.Label();
			this.labelLScale = new System.Windows.Forms.Label();
			this.labelLPosZ = new System.Windows.Forms.Label();
			this.labelLPosY = new System.Windows.Forms.Label();
			this.labelLPosX = new System.Windows.Forms.Label();
			this.labelLPosition = new System.Windows.Forms.Label();
			this.groupGlobalTransform.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGlobalMatrix)).BeginInit();
			this.groupLocalTransform.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLYaw)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLPitch)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLRoll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLScaleZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLScaleY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLScaleX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLPosZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLPosY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLPosX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataLocalMatrix)).BeginInit();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(8, 8);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(40, 16);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Name:";
			// 
			// textFrameName
			// 
			this.textFrameName.Location = new System.Drawing.Point(48, 8);
			this.textFrameName.MaxLength = 128;
			this.textFrameName.Name = "textFrameName";
			this.textFrameName.Size = new System.Drawing.Size(184, 20);
			this.textFrameName.TabIndex = 1;
			this.textFrameName.Text = "";
			this.textFrameName.TextChanged += new System.EventHandler(this.textFrameName_TextChanged);
			this.textFrameName.Leave += new System.EventHandler(this.textFrameName_Leave);
			// 
			// groupGlobalTransform
			// 
			this.groupGlobalTransform.Controls.Add(this.dataGlobalMatrix);
			this.groupGlobalTransform.Controls.Add(this.textGlobalYaw);
			this.groupGlobalTransform.Controls.Add(this.textGlobalPitch);
			this.groupGlobalTransform.Controls.Add(this.textGlobalRoll);
			this.groupGlobalTransform.Controls.Add(this.labelGYaw);
			this.groupGlobalTransform.Controls.Add(this.labelGPitch);
			this.groupGlobalTransform.Controls.Add(this.labelGRoll);
			this.groupGlobalTransform.Controls.Add(this.labelGRotation);
			this.groupGlobalTransform.Controls.Add(this.textGlobalScaleZ);
			this.groupGlobalTransform.Controls.Add(this.textGlobalScaleY);
			this.groupGlobalTransform.Controls.Add(this.textGlobalScaleX);
			this.groupGlobalTransform.Controls.Add(this.labelGScaleZ);
			this.groupGlobalTransform.Controls.Add(this.labelGScaleY);
			this.groupGlobalTransform.Controls.Add(this.labelGScaleX);
			this.groupGlobalTransform.Controls.Add(this.labelGScale);
			this.groupGlobalTransform.Controls.Add(this.textGlobalPosZ);
			this.groupGlobalTransform.Controls.Add(this.labelGPosZ);
			this.groupGlobalTransform.Controls.Add(this.textGlobalPosY);
			this.groupGlobalTransform.Controls.Add(this.labelGPosY);
			this.groupGlobalTransform.Controls.Add(this.textGlobalPosX);
			this.groupGlobalTransform.Controls.Add(this.labelGPosX);
			this.groupGlobalTransform.Controls.Add(this.labelGPosition);
			this.groupGlobalTransform.Location = new System.Drawing.Point(8, 32);
			this.groupGlobalTransform.Name = "groupGlobalTransform";
			this.groupGlobalTransform.Size = new System.Drawing.Size(416, 256);
			this.groupGlobalTransform.TabIndex = 2;
			this.groupGlobalTransform.TabStop = false;
			this.groupGlobalTransform.Text = "Global Transform";
			// 
			// dataGlobalMatrix
			// 
			this.dataGlobalMatrix.AlternatingBackColor = System.Drawing.SystemColors.Control;
			this.dataGlobalMatrix.BackColor = System.Drawing.SystemColors.Control;
			this.dataGlobalMatrix.DataMember = "";
			this.dataGlobalMatrix.Enabled = false;
			this.dataGlobalMatrix.GridLineColor = System.Drawing.SystemColors.ControlDark;
			this.dataGlobalMatrix.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGlobalMatrix.Location = new System.Drawing.Point(16, 128);
			this.dataGlobalMatrix.Name = "dataGlobalMatrix";
			this.dataGlobalMatrix.ReadOnly = true;
			this.dataGlobalMatrix.RowHeadersVisible = false;
			this.dataGlobalMatrix.Size = new System.Drawing.Size(384, 120);
			this.dataGlobalMatrix.TabIndex = 21;
			// 
			// textGlobalYaw
			// 
			this.textGlobalYaw.Enabled = false;
			this.textGlobalYaw.Location = new System.Drawing.Point(320, 96);
			this.textGlobalYaw.Name = "textGlobalYaw";
			this.textGlobalYaw.Size = new System.Drawing.Size(80, 20);
			this.textGlobalYaw.TabIndex = 20;
			this.textGlobalYaw.Text = "0";
			// 
			// textGlobalPitch
			// 
			this.textGlobalPitch.Enabled = false;
			this.textGlobalPitch.Location = new System.Drawing.Point(320, 64);
			this.textGlobalPitch.Name = "textGlobalPitch";
			this.textGlobalPitch.Size = new System.Drawing.Size(80, 20);
			this.textGlobalPitch.TabIndex = 19;
			this.textGlobalPitch.Text = "0";
			// 
			// textGlobalRoll
			// 
			this.textGlobalRoll.Enabled = false;
			this.textGlobalRoll.Location = new System.Drawing.Point(320, 32);
			this.textGlobalRoll.Name = "textGlobalRoll";
			this.textGlobalRoll.Size = new System.Drawing.Size(80, 20);
			this.textGlobalRoll.TabIndex = 18;
			this.textGlobalRoll.Text = "0";
			// 
			// labelGYaw
			// 
			this.labelGYaw.Location = new System.Drawing.Point(272, 96);
			this.labelGYaw.Name = "labelGYaw";
			this.labelGYaw.Size = new System.Drawing.Size(32, 16);
			this.labelGYaw.TabIndex = 17;
			this.labelGYaw.Text = "Yaw:";
			// 
			// labelGPitch
			// 
			this.labelGPitch.Location = new System.Drawing.Point(272, 64);
			this.labelGPitch.Name = "labelGPitch";
			this.labelGPitch.Size = new System.Drawing.Size(40, 16);
			this.labelGPitch.TabIndex = 16;
			this.labelGPitch.Text = "Pitch:";
			// 
			// labelGRoll
			// 
			this.labelGRoll.Location = new System.Drawing.Point(272, 32);
			this.labelGRoll.Name = "labelGRoll";
			this.labelGRoll.Size = new System.Drawing.Size(32, 16);
			this.labelGRoll.TabIndex = 15;
			this.labelGRoll.Text = "Roll:";
			// 
			// labelGRotation
			// 
			this.labelGRotation.Location = new System.Drawing.Point(264, 16);
			this.labelGRotation.Name = "labelGRotation";
			this.labelGRotation.Size = new System.Drawing.Size(56, 16);
			this.labelGRotation.TabIndex = 14;
			this.labelGRotation.Text = "Rotation:";
			// 
			// textGlobalScaleZ
			// 
			this.textGlobalScaleZ.Enabled = false;
			this.textGlobalScaleZ.Location = new System.Drawing.Point(168, 96);
			this.textGlobalScaleZ.Name = "textGlobalScaleZ";
			this.textGlobalScaleZ.Size = new System.Drawing.Size(80, 20);
			this.textGlobalScaleZ.TabIndex = 13;
			this.textGlobalScaleZ.Text = "0";
			// 
			// textGlobalScaleY
			// 
			this.textGlobalScaleY.Enabled = false;
			this.textGlobalScaleY.Location = new System.Drawing.Point(168, 64);
			this.textGlobalScaleY.Name = "textGlobalScaleY";
			this.textGlobalScaleY.Size = new System.Drawing.Size(80, 20);
			this.textGlobalScaleY.TabIndex = 12;
			this.textGlobalScaleY.Text = "0";
			// 
			// textGlobalScaleX
			// 
			this.textGlobalScaleX.Enabled = false;
			this.textGlobalScaleX.Location = new System.Drawing.Point(168, 32);
			this.textGlobalScaleX.Name = "textGlobalScaleX";
			this.textGlobalScaleX.Size = new System.Drawing.Size(80, 20);
			this.textGlobalScaleX.TabIndex = 11;
			this.textGlobalScaleX.Text = "0";
			// 
			// labelGScaleZ
			// 
			this.labelGScaleZ.Location = new System.Drawing.Point(144, 96);
			this.labelGScaleZ.Name = "labelGScaleZ";
			this.labelGScaleZ.Size = new System.Drawing.Size(24, 16);
			this.labelGScaleZ.TabIndex = 10;
			this.labelGScaleZ.Text = "Z:";
			// 
			// labelGScaleY
			// 
			this.labelGScaleY.Location = new System.Drawing.Point(144, 64);
			this.labelGScaleY.Name = "labelGScaleY";
			this.labelGScaleY.Size = new System.Drawing.Size(24, 16);
			this.labelGScaleY.TabIndex = 9;
			this.labelGScaleY.Text = "Y:";
			// 
			// labelGScaleX
			// 
			this.labelGScaleX.Location = new System.Drawing.Point(144, 32);
			this.labelGScaleX.Name = "labelGScaleX";
			this.labelGScaleX.Size = new System.Drawing.Size(24, 16);
			this.labelGScaleX.TabIndex = 8;
			this.labelGScaleX.Text = "X:";
			// 
			// labelGScale
			// 
			this.labelGScale.Location = new System.Drawing.Point(136, 16);
			this.labelGScale.Name = "labelGScale";
			this.labelGScale.Size = new System.Drawing.Size(40, 16);
			this.labelGScale.TabIndex = 7;
			this.labelGScale.Text = "Scale:";
			// 
			// textGlobalPosZ
			// 
			this.textGlobalPosZ.Enabled = false;
			this.textGlobalPosZ.Location = new System.Drawing.Point(40, 96);
			this.textGlobalPosZ.Name = "textGlobalPosZ";
			this.textGlobalPosZ.Size = new System.Drawing.Size(80, 20);
			this.textGlobalPosZ.TabIndex = 6;
			this.textGlobalPosZ.Text = "0";
			// 
			// labelGPosZ
			// 
			this.labelGPosZ.Location = new System.Drawing.Point(16, 96);
			this.labelGPosZ.Name = "labelGPosZ";
			this.labelGPosZ.Size = new System.Drawing.Size(24, 16);
			this.labelGPosZ.TabIndex = 5;
			this.labelGPosZ.Text = "Z:";
			// 
			// textGlobalPosY
			// 
			this.textGlobalPosY.Enabled = false;
			this.textGlobalPosY.Location = new System.Drawing.Point(40, 64);
			this.textGlobalPosY.Name = "textGlobalPosY";
			this.textGlobalPosY.Size = new System.Drawing.Size(80, 20);
			this.textGlobalPosY.TabIndex = 4;
			this.textGlobalPosY.Text = "0";
			// 
			// labelGPosY
			// 
			this.labelGPosY.Location = new System.Drawing.Point(16, 64);
			this.labelGPosY.Name = "labelGPosY";
			this.labelGPosY.Size = new System.Drawing.Size(24, 16);
			this.labelGPosY.TabIndex = 3;
			this.labelGPosY.Text = "Y:";
			// 
			// textGlobalPosX
			// 
			this.textGlobalPosX.Enabled = false;
			this.textGlobalPosX.Location = new System.Drawing.Point(40, 32);
			this.textGlobalPosX.Name = "textGlobalPosX";
			this.textGlobalPosX.Size = new System.Drawing.Size(80, 20);
			this.textGlobalPosX.TabIndex = 2;
			this.textGlobalPosX.Text = "0";
			// 
			// labelGPosX
			// 
			this.labelGPosX.Location = new System.Drawing.Point(16, 32);
			this.labelGPosX.Name = "labelGPosX";
			this.labelGPosX.Size = new System.Drawing.Size(24, 16);
			this.labelGPosX.TabIndex = 1;
			this.labelGPosX.Text = "X:";
			// 
			// labelGPosition
			// 
			this.labelGPosition.Location = new System.Drawing.Point(8, 16);
			this.labelGPosition.Name = "labelGPosition";
			this.labelGPosition.Size = new System.Drawing.Size(48, 16);
			this.labelGPosition.TabIndex = 0;
			this.labelGPosition.Text = "Position:";
			// 
			// groupLocalTransform
			// 
			this.groupLocalTransform.Controls.Add(this.numericUpDownLYaw);
			this.groupLocalTransform.Controls.Add(this.numericUpDownLPitch);
			this.groupLocalTransform.Controls.Add(this.numericUpDownLRoll);
			this.groupLocalTransform.Controls.Add(this.numericUpDownLScaleZ);
			this.groupLocalTransform.Controls.Add(this.numericUpDownLScaleY);
			this.groupLocalTransform.Controls.Add(this.numericUpDownLScaleX);
			this.groupLocalTransform.Controls.Add(this.numericUpDownLPosZ);
			this.groupLocalTransform.Controls.Add(this.numericUpDownLPosY);
			this.groupLocalTransform.Controls.Add(this.numericUpDownLPosX);
			this.groupLocalTransform.Controls.Add(this.dataLocalMatrix);
			this.groupLocalTransform.Controls.Add(this.labelLYaw);
			this.groupLocalTransform.Controls.Add(this.labelLPitch);
			this.groupLocalTransform.Controls.Add(this.labelLRoll);
			this.groupLocalTransform.Controls.Add(this.labelLRotation);
			this.groupLocalTransform.Controls.Add(this.labelLScaleZ);
			this.groupLocalTransform.Controls.Add(this.labelLScaleY);
			this.groupLocalTransform.Controls.Add(this.labelLScaleX);
			this.groupLocalTransform.Controls.Add(this.labelLScale);
			this.groupLocalTransform.Controls.Add(this.labelLPosZ);
			this.groupLocalTransform.Controls.Add(this.labelLPosY);
			this.groupLocalTransform.Controls.Add(this.labelLPosX);
			this.groupLocalTransform.Controls.Add(this.labelLPosition);
			this.groupLocalTransform.Location = new System.Drawing.Point(8, 296);
			this.groupLocalTransform.Name = "groupLocalTransform";
			this.groupLocalTransform.Size = new System.Drawing.Size(416, 256);
			this.groupLocalTransform.TabIndex = 3;
			this.groupLocalTransform.TabStop = false;
			this.groupLocalTransform.Text = "Local Transform";
			// 
			// numericUpDownLYaw
			// 
			this.numericUpDownLYaw.DecimalPlaces = 5;
			this.numericUpDownLYaw.Location = new System.Drawing.Point(312, 96);
			this.numericUpDownLYaw.Maximum = new System.Decimal(new int[] {
																			  360000,
																			  0,
																			  0,
																			  0});
			this.numericUpDownLYaw.Minimum = new System.Decimal(new int[] {
																			  360000,
																			  0,
																			  0,
																			  -2147483648});
			this.numericUpDownLYaw.Name = "numericUpDownLYaw";
			this.numericUpDownLYaw.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownLYaw.TabIndex = 30;
			this.numericUpDownLYaw.Enter += new System.EventHandler(this.numericUpDownLYaw_Enter);
			this.numericUpDownLYaw.ValueChanged += new System.EventHandler(this.numericUpDownLYaw_ValueChanged);
			this.numericUpDownLYaw.Leave += new System.EventHandler(this.numericUpDownLYaw_Leave);
			// 
			// numericUpDownLPitch
			// 
			this.numericUpDownLPitch.DecimalPlaces = 5;
			this.numericUpDownLPitch.Location = new System.Drawing.Point(312, 64);
			this.numericUpDownLPitch.Maximum = new System.Decimal(new int[] {
																				360000,
																				0,
																				0,
																				0});
			this.numericUpDownLPitch.Minimum = new System.Decimal(new int[] {
																				360000,
																				0,
																				0,
																				-2147483648});
			this.numericUpDownLPitch.Name = "numericUpDownLPitch";
			this.numericUpDownLPitch.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownLPitch.TabIndex = 29;
			this.numericUpDownLPitch.Enter += new System.EventHandler(this.numericUpDownLPitch_Enter);
			this.numericUpDownLPitch.ValueChanged += new System.EventHandler(this.numericUpDownLPitch_ValueChanged);
			this.numericUpDownLPitch.Leave += new System.EventHandler(this.numericUpDownLPitch_Leave);
			// 
			// numericUpDownLRoll
			// 
			this.numericUpDownLRoll.DecimalPlaces = 5;
			this.numericUpDownLRoll.Location = new System.Drawing.Point(312, 32);
			this.numericUpDownLRoll.Maximum = new System.Decimal(new int[] {
																			   360000,
																			   0,
																			   0,
																			   0});
			this.numericUpDownLRoll.Minimum = new System.Decimal(new int[] {
																			   360000,
																			   0,
																			   0,
																			   -2147483648});
			this.numericUpDownLRoll.Name = "numericUpDownLRoll";
			this.numericUpDownLRoll.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownLRoll.TabIndex = 28;
			this.numericUpDownLRoll.Enter += new System.EventHandler(this.numericUpDownLRoll_Enter);
			this.numericUpDownLRoll.ValueChanged += new System.EventHandler(this.numericUpDownLRoll_ValueChanged);
			this.numericUpDownLRoll.Leave += new System.EventHandler(this.numericUpDownLRoll_Leave);
			// 
			// numericUpDownLScaleZ
			// 
			this.numericUpDownLScaleZ.DecimalPlaces = 5;
			this.numericUpDownLScaleZ.Increment = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   65536});
			this.numericUpDownLScaleZ.Location = new System.Drawing.Point(168, 96);
			this.numericUpDownLScaleZ.Maximum = new System.Decimal(new int[] {
																				 100000,
																				 0,
																				 0,
																				 0});
			this.numericUpDownLScaleZ.Minimum = new System.Decimal(new int[] {
																				 100000,
																				 0,
																				 0,
																				 -2147483648});
			this.numericUpDownLScaleZ.Name = "numericUpDownLScaleZ";
			this.numericUpDownLScaleZ.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownLScaleZ.TabIndex = 27;
			this.numericUpDownLScaleZ.Enter += new System.EventHandler(this.numericUpDownLScaleZ_Enter);
			this.numericUpDownLScaleZ.ValueChanged += new System.EventHandler(this.numericUpDownLScaleZ_ValueChanged);
			this.numericUpDownLScaleZ.Leave += new System.EventHandler(this.numericUpDownLScaleZ_Leave);
			// 
			// numericUpDownLScaleY
			// 
			this.numericUpDownLScaleY.DecimalPlaces = 5;
			this.numericUpDownLScaleY.Increment = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   65536});
			this.numericUpDownLScaleY.Location = new System.Drawing.Point(168, 64);
			this.numericUpDownLScaleY.Maximum = new System.Decimal(new int[] {
																				 100000,
																				 0,
																				 0,
																				 0});
			this.numericUpDownLScaleY.Minimum = new System.Decimal(new int[] {
																				 100000,
																				 0,
																				 0,
																				 -2147483648});
			this.numericUpDownLScaleY.Name = "numericUpDownLScaleY";
			this.numericUpDownLScaleY.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownLScaleY.TabIndex = 26;
			this.numericUpDownLScaleY.Enter += new System.EventHandler(this.numericUpDownLScaleY_Enter);
			this.numericUpDownLScaleY.ValueChanged += new System.EventHandler(this.numericUpDownLScaleY_ValueChanged);
			this.numericUpDownLScaleY.Leave += new System.EventHandler(this.numericUpDownLScaleY_Leave);
			// 
			// numericUpDownLScaleX
			// 
			this.numericUpDownLScaleX.DecimalPlaces = 5;
			this.numericUpDownLScaleX.Increment = new System.Decimal(new int[] {
																				   1,
																				   0,
																				   0,
																				   65536});
			this.numericUpDownLScaleX.Location = new System.Drawing.Point(168, 32);
			this.numericUpDownLScaleX.Maximum = new System.Decimal(new int[] {
																				 100000,
																				 0,
																				 0,
																				 0});
			this.numericUpDownLScaleX.Minimum = new System.Decimal(new int[] {
																				 100000,
																				 0,
																				 0,
																				 -2147483648});
			this.numericUpDownLScaleX.Name = "numericUpDownLScaleX";
			this.numericUpDownLScaleX.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownLScaleX.TabIndex = 25;
			this.numericUpDownLScaleX.Enter += new System.EventHandler(this.numericUpDownLScaleX_Enter);
			this.numericUpDownLScaleX.ValueChanged += new System.EventHandler(this.numericUpDownLScaleX_ValueChanged);
			this.numericUpDownLScaleX.Leave += new System.EventHandler(this.numericUpDownLScaleX_Leave);
			// 
			// numericUpDownLPosZ
			// 
			this.numericUpDownLPosZ.DecimalPlaces = 5;
			this.numericUpDownLPosZ.Increment = new System.Decimal(new int[] {
																				 1,
																				 0,
																				 0,
																				 65536});
			this.numericUpDownLPosZ.Location = new System.Drawing.Point(40, 96);
			this.numericUpDownLPosZ.Maximum = new System.Decimal(new int[] {
																			   100000,
																			   0,
																			   0,
																			   0});
			this.numericUpDownLPosZ.Minimum = new System.Decimal(new int[] {
																			   100000,
																			   0,
																			   0,
																			   -2147483648});
			this.numericUpDownLPosZ.Name = "numericUpDownLPosZ";
			this.numericUpDownLPosZ.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownLPosZ.TabIndex = 24;
			this.numericUpDownLPosZ.Enter += new System.EventHandler(this.numericUpDownLPosZ_Enter);
			this.numericUpDownLPosZ.ValueChanged += new System.EventHandler(this.numericUpDownLPosZ_ValueChanged);
			this.numericUpDownLPosZ.Leave += new System.EventHandler(this.numericUpDownLPosZ_Leave);
			// 
			// numericUpDownLPosY
			// 
			this.numericUpDownLPosY.DecimalPlaces = 5;
			this.numericUpDownLPosY.Increment = new System.Decimal(new int[] {
																				 1,
																				 0,
																				 0,
																				 65536});
			this.numericUpDownLPosY.Location = new System.Drawing.Point(40, 64);
			this.numericUpDownLPosY.Maximum = new System.Decimal(new int[] {
																			   100000,
																			   0,
																			   0,
																			   0});
			this.numericUpDownLPosY.Minimum = new System.Decimal(new int[] {
																			   100000,
																			   0,
																			   0,
																			   -2147483648});
			this.numericUpDownLPosY.Name = "numericUpDownLPosY";
			this.numericUpDownLPosY.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownLPosY.TabIndex = 23;
			this.numericUpDownLPosY.Enter += new System.EventHandler(this.numericUpDownLPosY_Enter);
			this.numericUpDownLPosY.ValueChanged += new System.EventHandler(this.numericUpDownLPosY_ValueChanged);
			this.numericUpDownLPosY.Leave += new System.EventHandler(this.numericUpDownLPosY_Leave);
			// 
			// numericUpDownLPosX
			// 
			this.numericUpDownLPosX.DecimalPlaces = 5;
			this.numericUpDownLPosX.Increment = new System.Decimal(new int[] {
																				 1,
																				 0,
																				 0,
																				 65536});
			this.numericUpDownLPosX.Location = new System.Drawing.Point(40, 32);
			this.numericUpDownLPosX.Maximum = new System.Decimal(new int[] {
																			   100000,
																			   0,
																			   0,
																			   0});
			this.numericUpDownLPosX.Minimum = new System.Decimal(new int[] {
																			   100000,
																			   0,
																			   0,
																			   -2147483648});
			this.numericUpDownLPosX.Name = "numericUpDownLPosX";
			this.numericUpDownLPosX.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownLPosX.TabIndex = 22;
			this.numericUpDownLPosX.Enter += new System.EventHandler(this.numericUpDownLPosX_Enter);
			this.numericUpDownLPosX.ValueChanged += new System.EventHandler(this.numericUpDownLPosX_ValueChanged);
			this.numericUpDownLPosX.Leave += new System.EventHandler(this.numericUpDownLPosX_Leave);
			// 
			// dataLocalMatrix
			// 
			this.dataLocalMatrix.AlternatingBackColor = System.Drawing.SystemColors.Control;
			this.dataLocalMatrix.BackColor = System.Drawing.SystemColors.Control;
			this.dataLocalMatrix.DataMember = "";
			this.dataLocalMatrix.Enabled = false;
			this.dataLocalMatrix.GridLineColor = System.Drawing.SystemColors.ControlDark;
			this.dataLocalMatrix.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataLocalMatrix.Location = new System.Drawing.Point(16, 128);
			this.dataLocalMatrix.Name = "dataLocalMatrix";
			this.dataLocalMatrix.ReadOnly = true;
			this.dataLocalMatrix.RowHeadersVisible = false;
			this.dataLocalMatrix.Size = new System.Drawing.Size(384, 120);
			this.dataLocalMatrix.TabIndex = 21;
			// 
			// labelLYaw
			// 
			this.labelLYaw.Location = new System.Drawing.Point(272, 96);
			this.labelLYaw.Name = "labelLYaw";
			this.labelLYaw.Size = new System.Drawing.Size(32, 16);
			this.labelLYaw.TabIndex = 17;
			this.labelLYaw.Text = "Yaw:";
			// 
			// labelLPitch
			// 
			this.labelLPitch.Location = new System.Drawing.Point(272, 64);
			this.labelLPitch.Name = "labelLPitch";
			this.labelLPitch.Size = new System.Drawing.Size(40, 16);
			this.labelLPitch.TabIndex = 16;
			this.labelLPitch.Text = "Pitch:";
			// 
			// labelLRoll
			// 
			this.labelLRoll.Location = new System.Drawing.Point(272, 32);
			this.labelLRoll.Name = "labelLRoll";
			this.labelLRoll.Size = new System.Drawing.Size(32, 16);
			this.labelLRoll.TabIndex = 15;
			this.labelLRoll.Text = "Roll:";
			// 
			// labelLRotation
			// 
			this.labelLRotation.Location = new System.Drawing.Point(264, 16);
			this.labelLRotation.Name = "labelLRotation";
			this.labelLRotation.Size = new System.Drawing.Size(56, 16);
			this.labelLRotation.TabIndex = 14;
			this.labelLRotation.Text = "Rotation:";
			// 
			// labelLScaleZ
			// 
			this.labelLScaleZ.Location = new System.Drawing.Point(144, 96);
			this.labelLScaleZ.Name = "labelLScaleZ";
			this.labelLScaleZ.Size = new System.Drawing.Size(24, 16);
			this.labelLScaleZ.TabIndex = 10;
			this.labelLScaleZ.Text = "Z:";
			// 
			// labelLScaleY
			// 
			this.labelLScaleY.Location = new System.Drawing.Point(144, 64);
			this.labelLScaleY.Name = "labelLScaleY";
			this.labelLScaleY.Size = new System.Drawing.Size(24, 16);
			this.labelLScaleY.TabIndex = 9;
			this.labelLScaleY.Text = "Y:";
			// 
			// labelLScaleX
			// 
			this.labelLScaleX.Location = new System.Drawing.Point(144, 32);
			this.labelLScaleX.Name = "labelLScaleX";
			this.labelLScaleX.Size = new System.Drawing.Size(24, 16);
			this.labelLScaleX.TabIndex = 8;
			this.labelLScaleX.Text = "X:";
			// 
			// labelLScale
			// 
			this.labelLScale.Location = new System.Drawing.Point(136, 16);
			this.labelLScale.Name = "labelLScale";
			this.labelLScale.Size = new System.Drawing.Size(40, 16);
			this.labelLScale.TabIndex = 7;
			this.labelLScale.Text = "Scale:";
			// 
			// labelLPosZ
			// 
			this.labelLPosZ.Location = new System.Drawing.Point(16, 96);
			this.labelLPosZ.Name = "labelLPosZ";
			this.labelLPosZ.Size = new System.Drawing.Size(24, 16);
			this.labelLPosZ.TabIndex = 5;
			this.labelLPosZ.Text = "Z:";
			// 
			// labelLPosY
			// 
			this.labelLPosY.Location = new System.Drawing.Point(16, 64);
			this.labelLPosY.Name = "labelLPosY";
			this.labelLPosY.Size = new System.Drawing.Size(24, 16);
			this.labelLPosY.TabIndex = 3;
			this.labelLPosY.Text = "Y:";
			// 
			// labelLPosX
			// 
			this.labelLPosX.Location = new System.Drawing.Point(16, 32);
			this.labelLPosX.Name = "labelLPosX";
			this.labelLPosX.Size = new System.Drawing.Size(24, 16);
			this.labelLPosX.TabIndex = 1;
			this.labelLPosX.Text = "X:";
			// 
			// labelLPosition
			// 
			this.labelLPosition.Location = new System.Drawing.Point(8, 16);
			this.labelLPosition.Name = "labelLPosition";
			this.labelLPosition.Size = new System.Drawing.Size(48, 16);
			this.labelLPosition.TabIndex = 0;
			this.labelLPosition.Text = "Position:";
			// 
			// FrameInfoPanel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.Add(this.groupLocalTransform);
			this.Controls.Add(this.groupGlobalTransform);
			this.Controls.Add(this.textFrameName);
			this.Controls.Add(this.labelName);
			this.Name = "FrameInfoPanel";
			this.Text = "FrameInfoPanel";
			this.groupGlobalTransform.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGlobalMatrix)).EndInit();
			this.groupLocalTransform.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLYaw)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLPitch)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLRoll)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLScaleZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLScaleY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLScaleX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLPosZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLPosY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLPosX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataLocalMatrix)).EndInit();
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Reads all nine spin boxes, not only the one that changed, so the frame matches what the
		/// form shows. Position and scale go over as they are, and the angle boxes are divided by
		/// the constant used in the constructor and packed as (Pitch, Roll, Yaw) into X, Y and Z.
		/// Only the local grid is rebuilt here; the global text boxes and grid keep the values from
		/// construction.
		/// </summary>
		void applyMatrices()
		{
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				Microsoft.DirectX.Vector3 vPosition = new Vector3((float)this.numericUpDownLPosX.Value,(float)this.numericUpDownLPosY.Value,(float)this.numericUpDownLPosZ.Value);
				Microsoft.DirectX.Vector3 vScale = new Vector3((float)this.numericUpDownLScaleX.Value,(float)this.numericUpDownLScaleY.Value,(float)this.numericUpDownLScaleZ.Value);
				Microsoft.DirectX.Vector3 vRotation = new Vector3((float)this.numericUpDownLPitch.Value/57.2957763671875f,(float)this.numericUpDownLRoll.Value/57.2957763671875f,(float)this.numericUpDownLYaw.Value/57.2957763671875f);
				this.LocalFrame.position = vPosition;
				this.LocalFrame.rotation = vRotation;
				this.LocalFrame.scale = vScale;

				DataTable dtLMatrix = this.MakeMatrixTable(this.LocalFrame.localTransform);
				DataView dataLMatrix = new DataView(dtLMatrix);
				this.dataLocalMatrix.DataSource = dataLMatrix;
			}
		}
 
		/// <summary>
		/// The nine ValueChanged handlers all forward to applyMatrices; they fire for arrow clicks,
		/// for text committed on Leave, and for any programmatic Value change once UpdateEnable is
		/// true.
		/// </summary>
		private void numericUpDownLPosX_ValueChanged(object sender, System.EventArgs e)
		{
			this.applyMatrices();
		}

		private void numericUpDownLPosY_ValueChanged(object sender, System.EventArgs e)
		{
			this.applyMatrices();
		}

		private void numericUpDownLPosZ_ValueChanged(object sender, System.EventArgs e)
		{
			this.applyMatrices();
		}

		private void numericUpDownLScaleX_ValueChanged(object sender, System.EventArgs e)
		{
			this.applyMatrices();
		}

		private void numericUpDownLScaleY_ValueChanged(object sender, System.EventArgs e)
		{
			this.applyMatrices();
		}

		private void numericUpDownLScaleZ_ValueChanged(object sender, System.EventArgs e)
		{
			this.applyMatrices();
		}

		private void numericUpDownLRoll_ValueChanged(object sender, System.EventArgs e)
		{
			this.applyMatrices();
		}

		private void numericUpDownLPitch_ValueChanged(object sender, System.EventArgs e)
		{
			this.applyMatrices();
		}

		private void numericUpDownLYaw_ValueChanged(object sender, System.EventArgs e)
		{
			this.applyMatrices();
		}

		/// <summary>
		/// These return the form's own control instances, so a caller can place or read them
		/// outside this form.
		/// </summary>
		public GroupBox frameGlobalTransform{get{return this.groupGlobalTransform;}}
		public GroupBox frameLocalTransform{get{return this.groupLocalTransform;}}
		public TextBox frameName{get{return this.textFrameName;}}
		public Label nameLabel{get{return this.labelName;}}
		
		/// <summary>
		/// Builds a five-column table: "#" holds the row index 0 to 3 and columns "0" to "3" hold
		/// floats. Table row i lists M1(i+1), M2(i+1), M3(i+1), M4(i+1), so the grid shows the
		/// matrix transposed; for example M41, M42 and M43 appear in column "3" of rows 0 to 2.
		/// </summary>
		public DataTable MakeMatrixTable(Microsoft.DirectX.Matrix matInput){
			DataTable PDataTable = new DataTable("Matrix");
			
			DataColumn item1 = new DataColumn();item1.DataType = System.Type.GetType("System.Int32");item1.ReadOnly = true;item1.ColumnName = "#";item1.Caption = "#";item1.DefaultValue = (object)0;
			PDataTable.Columns.Add(item1);
			DataColumn item2 = new DataColumn();item2.DataType = System.Type.GetType("System.Single");item2.ReadOnly = true;item2.ColumnName = "0";item2.Caption = "0";item2.DefaultValue = (object)0.0f;
			PDataTable.Columns.Add(item2);
			DataColumn item3 = new DataColumn();item3.DataType = System.Type.GetType("System.Single");item3.ReadOnly = true;item3.ColumnName = "1";item3.Caption = "1";item3.DefaultValue = (object)0.0f;
			PDataTable.Columns.Add(item3);
			DataColumn item4 = new DataColumn();item4.DataType = System.Type.GetType("System.Single");item4.ReadOnly = true;item4.ColumnName = "2";item4.Caption = "2";item4.DefaultValue = (object)0.0f;
			PDataTable.Columns.Add(item4);
			DataColumn item5 = new DataColumn();item5.DataType = System.Type.GetType("System.Single");item5.ReadOnly = true;item5.ColumnName = "3";item5.Caption = "3";item5.DefaultValue = (object)0.0f;
			PDataTable.Columns.Add(item5);

			DataRow row1 = PDataTable.NewRow();
			row1["#"] = (object)0;
			row1["0"] = (object)matInput.M11;
			row1["1"] = (object)matInput.M21;
			row1["2"] = (object)matInput.M31;
			row1["3"] = (object)matInput.M41;
			PDataTable.Rows.Add(row1);

			DataRow row2 = PDataTable.NewRow();
			row2["#"] = (object)1;
			row2["0"] = (object)matInput.M12;
			row2["1"] = (object)matInput.M22;
			row2["2"] = (object)matInput.M32;
			row2["3"] = (object)matInput.M42;
			PDataTable.Rows.Add(row2);

			DataRow row3 = PDataTable.NewRow();
			row3["#"] = (object)2;
			row3["0"] = (object)matInput.M13;
			row3["1"] = (object)matInput.M23;
			row3["2"] = (object)matInput.M33;
			row3["3"] = (object)matInput.M43;
			PDataTable.Rows.Add(row3);

			DataRow row4 = PDataTable.NewRow();
			row4["#"] = (object)3;
			row4["0"] = (object)matInput.M14;
			row4["1"] = (object)matInput.M24;
			row4["2"] = (object)matInput.M34;
			row4["3"] = (object)matInput.M44;
			PDataTable.Rows.Add(row4);

			return PDataTable;
		}
		
		/// <summary>
		/// Returns translation, per-axis scale and three angles. The matrix parameter is a DirectX
		/// struct passed by value, so the edits below do not change the caller's matrix.
		/// </summary>
		public static DecompData DecompMatrix(Microsoft.DirectX.Matrix matrix){
			DecompData dData = new DecompData();
			// Divides all sixteen entries by M44 when it is nonzero; M44 is divided last, so every
			// earlier entry uses the original value. Example: a matrix with 2 on the whole
			// diagonal becomes the identity, giving scale 1, not 2. A zero M44 skips this step.
			if (matrix.M44 != 0)
			{
				matrix.M11 /= matrix.M44;
				matrix.M12 /= matrix.M44;
				matrix.M13 /= matrix.M44;
				matrix.M14 /= matrix.M44;
				matrix.M21 /= matrix.M44;
				matrix.M22 /= matrix.M44;
				matrix.M23 /= matrix.M44;
				matrix.M24 /= matrix.M44;
				matrix.M31 /= matrix.M44;
				matrix.M32 /= matrix.M44;
				matrix.M33 /= matrix.M44;
				matrix.M34 /= matrix.M44;
				matrix.M41 /= matrix.M44;
				matrix.M42 /= matrix.M44;
				matrix.M43 /= matrix.M44;
				matrix.M44 /= matrix.M44;
			}
			// Clearing the fourth column leaves only the rotation, scale and translation parts for
			// the determinant test and the extraction below.
			matrix.M14 = 0;
			matrix.M24 = 0;
			matrix.M34 = 0;
			if (matrix.Determinant == 0)
				throw new System.Exception("Cannot Decompose a matrix with determinant equal to Zero!");
			// Translation comes from the fourth row as it stands after the division.
			dData.Translation.X = matrix.M41;
			dData.Translation.Y = matrix.M42;
			dData.Translation.Z = matrix.M43;
			// The length of each of the first three rows is that axis's scale, and normalising
			// leaves unit axes for the angle step; for the identity each length is 1.
			Vector3 LocalMtxData1 = new Vector3(matrix.M11, matrix.M12, matrix.M13);
			dData.Scale.X = LocalMtxData1.Length();
			LocalMtxData1.Normalize();
			Vector3 LocalMtxData2 = new Vector3(matrix.M21, matrix.M22, matrix.M23);
			dData.Scale.Y = LocalMtxData2.Length();
			LocalMtxData2.Normalize();
			Vector3 LocalMtxData3 = new Vector3(matrix.M31, matrix.M32, matrix.M33);
			dData.Scale.Z = LocalMtxData3.Length();
			LocalMtxData3.Normalize();
			// A negative triple product means the basis is mirrored. All three axes and the
			// scale values are negated.
			if (Vector3.Dot(LocalMtxData1, Vector3.Cross(LocalMtxData2, LocalMtxData3)) < 0){
				LocalMtxData1 = -LocalMtxData1;
				LocalMtxData2 = -LocalMtxData2;
				LocalMtxData3 = -LocalMtxData3;
				dData.Scale = dData.Scale * -1;
			}
			// Rotation.Y is the arcsine of the negated Z of the first axis. When its cosine is
			// nonzero, X and Z come from two atan2 calls; for the identity this gives asin(0)=0,
			// atan2(0,1)=0 and atan2(0,1)=0. When the cosine is exactly zero, X and Z cannot be
			// told apart, so Z is fixed at 0 and X takes the whole angle from the second axis.
			dData.Rotation.Y = (float)System.Math.Asin((double)-LocalMtxData1.Z);
			if (System.Math.Cos((double)dData.Rotation.Y) != 0.0){
				dData.Rotation.X = (float)System.Math.Atan2((double)LocalMtxData2.Z, (double)LocalMtxData3.Z);
				dData.Rotation.Z = (float)System.Math.Atan2((double)LocalMtxData1.Y, (double)LocalMtxData1.X);
			}
			else{
				dData.Rotation.X = (float)System.Math.Atan2((double)LocalMtxData2.X, (double)LocalMtxData2.Y);
				dData.Rotation.Z = 0.0f;
			}
			return dData;
		}

		/// <summary>
		/// Writes every keystroke straight into the node's text and marks the scene edited; the
		/// duplicate check runs only later, on Leave.
		/// </summary>
		private void textFrameName_TextChanged(object sender, System.EventArgs e){
			if (UpdateEnable)
			{
				mainView.bIsEdited = true;
				fNode.Text = this.textFrameName.Text;
			}
		}

		/// <summary>
		/// Finds the tree root by climbing Parent links from the node's parent, or uses the node
		/// itself when it has none, and asks mainView.CheckForDuplicateName about the node within
		/// that tree. On a duplicate it reports the name and returns focus with the text selected;
		/// the node keeps the duplicate text, since TextChanged has already stored it.
		/// </summary>
		private void textFrameName_Leave(object sender, System.EventArgs e){
			TreeNode item = fNode.Parent;
			if (item != null)
			{
				while (item.Parent != null)
					item = item.Parent;
			}
			else
				item = fNode;
			if (mainView.CheckForDuplicateName(fNode, item))
			{
				MessageBox.Show("Frame Node name '" + fNode.Text + "' is already in scene tree.");
				this.textFrameName.Focus();
				this.textFrameName.SelectAll();
			}
		}

		/// <summary>
		/// UpButton first parses any text typed into the box into Value, clamped to the box's
		/// range, and then adds the step, which is zero here, so typed text is committed without
		/// moving the value. If that changes Value, ValueChanged runs applyMatrices. The original
		/// step is restored afterwards; the other eight Leave handlers do the same for their boxes.
		/// </summary>
		private void numericUpDownLPosX_Leave(object sender, System.EventArgs e)
		{
			decimal increment = this.numericUpDownLPosX.Increment;
			this.numericUpDownLPosX.Increment = new Decimal(0);
			this.numericUpDownLPosX.UpButton();
			this.numericUpDownLPosX.Increment = increment;
		}

		private void numericUpDownLPosY_Leave(object sender, System.EventArgs e)
		{
			decimal increment = this.numericUpDownLPosY.Increment;
			this.numericUpDownLPosY.Increment = new Decimal(0);
			this.numericUpDownLPosY.UpButton();
			this.numericUpDownLPosY.Increment = increment;
		}

		private void numericUpDownLPosZ_Leave(object sender, System.EventArgs e)
		{
			decimal increment = this.numericUpDownLPosZ.Increment;
			this.numericUpDownLPosZ.Increment = new Decimal(0);
			this.numericUpDownLPosZ.UpButton();
 			this.numericUpDownLPosZ.Increment = increment;
		}

		private void numericUpDownLScaleX_Leave(object sender, System.EventArgs e)
		{
			decimal increment = this.numericUpDownLScaleX.Increment;
			this.numericUpDownLScaleX.Increment = new Decimal(0);
			this.numericUpDownLScaleX.UpButton();
			this.numericUpDownLScaleX.Increment = increment;
		}

		private void numericUpDownLScaleY_Leave(object sender, System.EventArgs e)
		{
			decimal increment = this.numericUpDownLScaleY.Increment;
			this.numericUpDownLScaleY.Increment = new Decimal(0);
			this.numericUpDownLScaleY.UpButton();
			this.numericUpDownLScaleY.Increment = increment;
		}

		private void numericUpDownLScaleZ_Leave(object sender, System.EventArgs e)
		{
			decimal increment = this.numericUpDownLScaleZ.Increment;
			this.numericUpDownLScaleZ.Increment = new Decimal(0);
			this.numericUpDownLScaleZ.UpButton();
			this.numericUpDownLScaleZ.Increment = increment;
		}

		private void numericUpDownLRoll_Leave(object sender, System.EventArgs e)
		{
			decimal increment = this.numericUpDownLRoll.Increment;
			this.numericUpDownLRoll.Increment = new Decimal(0);
			this.numericUpDownLRoll.UpButton();
			this.numericUpDownLRoll.Increment = increment;
		}

		private void numericUpDownLYaw_Leave(object sender, System.EventArgs e)
		{
			decimal increment = this.numericUpDownLYaw.Increment;
			this.numericUpDownLYaw.Increment = new Decimal(0);
			this.numericUpDownLYaw.UpButton();
			this.numericUpDownLYaw.Increment = increment;
		}

		private void numericUpDownLPitch_Leave(object sender, System.EventArgs e)
		{
			decimal increment = this.numericUpDownLPitch.Increment;
			this.numericUpDownLPitch.Increment = new Decimal(0);
			this.numericUpDownLPitch.UpButton();
			this.numericUpDownLPitch.Increment = increment;
		}

		/// <summary>
		/// Selects the whole text on entry so typing replaces the current number instead of
		/// inserting into it; the other eight Enter handlers do the same.
		/// </summary>
		private void numericUpDownLPosX_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownLPosX.Select(0, this.numericUpDownLPosX.Text.Length);
		}

		private void numericUpDownLPosY_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownLPosY.Select(0, this.numericUpDownLPosY.Text.Length);
		}

		private void numericUpDownLPosZ_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownLPosZ.Select(0, this.numericUpDownLPosZ.Text.Length);
		}

		private void numericUpDownLScaleX_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownLScaleX.Select(0, this.numericUpDownLScaleX.Text.Length);
		}

		private void numericUpDownLScaleY_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownLScaleY.Select(0, this.numericUpDownLScaleY.Text.Length);
		}

		private void numericUpDownLScaleZ_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownLScaleZ.Select(0, this.numericUpDownLScaleZ.Text.Length);
		}

		private void numericUpDownLRoll_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownLRoll.Select(0, this.numericUpDownLRoll.Text.Length);
		}

		private void numericUpDownLPitch_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownLPitch.Select(0, this.numericUpDownLPitch.Text.Length);
		}

		private void numericUpDownLYaw_Enter(object sender, System.EventArgs e)
		{
			this.numericUpDownLYaw.Select(0, this.numericUpDownLYaw.Text.Length);
		}



	}
}
