/*
 * Two form panels edit the object held in a scene tree node's Tag: a GEMMesh in MeshInfoPanel and
 * a TOOLModel in ModelInfoPanel. Each constructor casts the node's Tag and fills its controls
 * while UpdateEnable is false, so the change handlers that fire during filling write nothing back.
 * Once filling is done, each handler copies its control's value into the tagged object and sets
 * mainView.bIsEdited. Name edits also rename the tree node. Leaving a name box climbs to the
 * tree's top node and asks mainView.CheckForDuplicateName about the new name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TOOL;

namespace TOOL
{
	/// <summary>
	/// Summary description for MeshInfoPanel.
	/// </summary>
	public class MeshInfoPanel : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns the designer-built group box that holds every mesh control, so code outside this
		/// form can reach it.
		/// </summary>
		public System.Windows.Forms.GroupBox meshBox { get { return groupBoxMesh; } }

		private GEMMesh gMesh = null;
		/// <summary>
		/// The node whose Text mirrors gMesh.meshId; its Tag is the mesh this panel edits.
		/// </summary>
		private TreeNode mNode = null;
		private System.Windows.Forms.Label labelMeshName;
		private System.Windows.Forms.Label labelBaseMesh;
		private System.Windows.Forms.Label labelMeshType;
		private System.Windows.Forms.Label labelMeshFaces;
		private System.Windows.Forms.Label labelMeshVertices;
		private System.Windows.Forms.Label labelMeshIndices;
		private System.Windows.Forms.Label labelMeshBumpData;
		private System.Windows.Forms.CheckBox checkBoxBumpTangents;
		private System.Windows.Forms.CheckBox checkBoxBumpNormals;
		private System.Windows.Forms.CheckBox checkBoxBumpBinormals;
		private System.Windows.Forms.Button buttonOptimizeMesh;
		private System.Windows.Forms.Button buttonManifoldCheck;
		private System.Windows.Forms.TextBox textBoxMeshName;
		private System.Windows.Forms.TextBox textBoxBaseMeshName;
		private System.Windows.Forms.ComboBox comboBoxMeshType;
		private System.Windows.Forms.TextBox textBoxFaceCount;
		private System.Windows.Forms.TextBox textBoxVertexCount;
		private System.Windows.Forms.TextBox textBoxIndexCount;
		private System.Windows.Forms.GroupBox groupBoxMesh;

		private System.Windows.Forms.Button buttonCalcBasisSpace;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MeshInfoPanel(TreeNode node)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Load node
			mNode = node;
			// The Tag must hold a GEMMesh or the cast throws; a null Tag makes the next statement
			// throw instead.
			gMesh = (GEMMesh)mNode.Tag;

			// Populate values
			UpdateEnable = false;
			textBoxMeshName.Text = gMesh.meshId;
			textBoxBaseMeshName.Text = gMesh.baseMesh.meshId;
			// The enum value is used as the list position, so XmlMeshType values must match the
			// item order Basic = 0, GPU Stencil = 1.
			comboBoxMeshType.SelectedIndex = (int)gMesh.meshType;
			textBoxFaceCount.Text = gMesh.baseMesh.faceCount.ToString();
			textBoxVertexCount.Text = gMesh.baseMesh.vertexCount.ToString();
			textBoxIndexCount.Text = gMesh.baseMesh.indexCount.ToString();

			// The calculate button stays enabled only when the base mesh has neither tangents nor
			// binormals.
			buttonCalcBasisSpace.Enabled = true;

			if(gMesh.baseMesh.hasNormals)
			{
				checkBoxBumpNormals.Checked = true;
				// The requested flags are set directly here because the checkbox handlers are
				// suppressed while UpdateEnable is false.
				gMesh.normalsRequested = true;
			}
			if(gMesh.baseMesh.hasTangents)
			{
				checkBoxBumpTangents.Checked = true;
				gMesh.tangentsRequested = true;
				buttonCalcBasisSpace.Enabled = false;
			}
			if(gMesh.baseMesh.hasBinormals)
			{
				checkBoxBumpBinormals.Checked = true;
				gMesh.binormalsRequested = true;
				buttonCalcBasisSpace.Enabled = false;
			}

			// From here on, every control change writes through to gMesh.
			UpdateEnable = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.groupBoxMesh = new System.Windows.Forms.GroupBox();
			this.buttonCalcBasisSpace = new System.Windows.Forms.Button();
			this.textBoxIndexCount = new System.Windows.Forms.TextBox();
			this.textBoxVertexCount = new System.Windows.Forms.TextBox();
			this.textBoxFaceCount = new System.Windows.Forms.TextBox();
			this.comboBoxMeshType = new System.Windows.Forms.ComboBox();
			this.textBoxBaseMeshName = new System.Windows.Forms.TextBox();
			this.textBoxMeshName = new System.Windows.Forms.TextBox();
			this.buttonManifoldCheck = new System.Windows.Forms.Button();
			this.buttonOptimizeMesh = new System.Windows.Forms.Button();
			this.checkBoxBumpBinormals = new System.Windows.Forms.CheckBox();
			this.checkBoxBumpNormals = new System.Windows.Forms.CheckBox();
			this.checkBoxBumpTangents = new System.Windows.Forms.CheckBox();
			this.labelMeshBumpData = new System.Windows.Forms.Label();
			this.labelMeshIndices = new System.Windows.Forms.Label();
			this.labelMeshVertices = new System.Windows.Forms.Label();
			this.labelMeshFaces = new System.Windows.Forms.Label();
			this.labelMeshType = new System.Windows.Forms.Label();
			this.labelBaseMesh = new System.Windows.Forms.Label();
			this.labelMeshName = new System.Windows.Forms.Label();
			this.groupBoxMesh.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxMesh
			// 
			this.groupBoxMesh.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.buttonCalcBasisSpace,
																					   this.textBoxIndexCount,
																					   this.textBoxVertexCount,
																					   this.textBoxFaceCount,
																					   this.comboBoxMeshType,
																					   this.textBoxBaseMeshName,
																					   this.textBoxMeshName,
																					   this.buttonManifoldCheck,
																					   this.buttonOptimizeMesh,
																					   this.checkBoxBumpBinormals,
																					   this.checkBoxBumpNormals,
																					   this.checkBoxBumpTangents,
																					   this.labelMeshBumpData,
																					   this.labelMeshIndices,
																					   this.labelMeshVertices,
																					   this.labelMeshFaces,
																					   this.labelMeshType,
																					   this.labelBaseMesh,
																					   this.labelMeshName});
			this.groupBoxMesh.Location = new System.Drawing.Point(8, 8);
			this.groupBoxMesh.Name = "groupBoxMesh";
			this.groupBoxMesh.Size = new System.Drawing.Size(432, 248);
			this.groupBoxMesh.TabIndex = 0;
			this.groupBoxMesh.TabStop = false;
			this.groupBoxMesh.Text = "Mesh";
			// 
			// buttonCalcBasisSpace
			// 
			this.buttonCalcBasisSpace.Location = new System.Drawing.Point(216, 176);
			this.buttonCalcBasisSpace.Name = "buttonCalcBasisSpace";
			this.buttonCalcBasisSpace.Size = new System.Drawing.Size(152, 23);
			this.buttonCalcBasisSpace.TabIndex = 18;
			this.buttonCalcBasisSpace.Text = "Calculate Bump Data";
			this.buttonCalcBasisSpace.Click += new System.EventHandler(this.buttonCalcBasisSpace_Click);
			// 
			// textBoxIndexCount
			// 
			this.textBoxIndexCount.Enabled = false;
			this.textBoxIndexCount.Location = new System.Drawing.Point(96, 144);
			this.textBoxIndexCount.Name = "textBoxIndexCount";
			this.textBoxIndexCount.Size = new System.Drawing.Size(88, 20);
			this.textBoxIndexCount.TabIndex = 17;
			this.textBoxIndexCount.Text = "";
			// 
			// textBoxVertexCount
			// 
			this.textBoxVertexCount.Enabled = false;
			this.textBoxVertexCount.Location = new System.Drawing.Point(96, 120);
			this.textBoxVertexCount.Name = "textBoxVertexCount";
			this.textBoxVertexCount.Size = new System.Drawing.Size(88, 20);
			this.textBoxVertexCount.TabIndex = 16;
			this.textBoxVertexCount.Text = "";
			// 
			// textBoxFaceCount
			// 
			this.textBoxFaceCount.Enabled = false;
			this.textBoxFaceCount.Location = new System.Drawing.Point(96, 96);
			this.textBoxFaceCount.Name = "textBoxFaceCount";
			this.textBoxFaceCount.Size = new System.Drawing.Size(88, 20);
			this.textBoxFaceCount.TabIndex = 15;
			this.textBoxFaceCount.Text = "";
			// 
			// comboBoxMeshType
			// 
			this.comboBoxMeshType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMeshType.Items.AddRange(new object[] {
																  "Basic",
																  "GPU Stencil"});
			this.comboBoxMeshType.Location = new System.Drawing.Point(96, 72);
			this.comboBoxMeshType.Name = "comboBoxMeshType";
			this.comboBoxMeshType.Size = new System.Drawing.Size(240, 21);
			this.comboBoxMeshType.TabIndex = 14;
			this.comboBoxMeshType.SelectedIndexChanged += new System.EventHandler(this.comboBoxMeshType_SelectedIndexChanged);
			// 
			// textBoxBaseMeshName
			// 
			this.textBoxBaseMeshName.Enabled = false;
			this.textBoxBaseMeshName.Location = new System.Drawing.Point(96, 48);
			this.textBoxBaseMeshName.Name = "textBoxBaseMeshName";
			this.textBoxBaseMeshName.Size = new System.Drawing.Size(240, 20);
			this.textBoxBaseMeshName.TabIndex = 13;
			this.textBoxBaseMeshName.Text = "";
			// 
			// textBoxMeshName
			// 
			this.textBoxMeshName.Location = new System.Drawing.Point(96, 24);
			this.textBoxMeshName.MaxLength = 128;
			this.textBoxMeshName.Name = "textBoxMeshName";
			this.textBoxMeshName.Size = new System.Drawing.Size(240, 20);
			this.textBoxMeshName.TabIndex = 12;
			this.textBoxMeshName.Text = "";
			this.textBoxMeshName.TextChanged += new System.EventHandler(this.textBoxMeshName_TextChanged);
			this.textBoxMeshName.Leave += new System.EventHandler(this.textBoxMeshName_Leave);
			// 
			// buttonManifoldCheck
			// 
			this.buttonManifoldCheck.Location = new System.Drawing.Point(16, 208);
			this.buttonManifoldCheck.Name = "buttonManifoldCheck";
			this.buttonManifoldCheck.Size = new System.Drawing.Size(152, 23);
			this.buttonManifoldCheck.TabIndex = 11;
			this.buttonManifoldCheck.Text = "Check if Manifold";
			this.buttonManifoldCheck.Click += new System.EventHandler(this.buttonManifoldCheck_Click);
			// 
			// buttonOptimizeMesh
			// 
			this.buttonOptimizeMesh.Location = new System.Drawing.Point(16, 176);
			this.buttonOptimizeMesh.Name = "buttonOptimizeMesh";
			this.buttonOptimizeMesh.Size = new System.Drawing.Size(152, 23);
			this.buttonOptimizeMesh.TabIndex = 10;
			this.buttonOptimizeMesh.Text = "Optimize Mesh";
			this.buttonOptimizeMesh.Click += new System.EventHandler(this.buttonOptimizeMesh_Click);
			// 
			// checkBoxBumpBinormals
			// 
			this.checkBoxBumpBinormals.Enabled = false;
			this.checkBoxBumpBinormals.Location = new System.Drawing.Point(296, 152);
			this.checkBoxBumpBinormals.Name = "checkBoxBumpBinormals";
			this.checkBoxBumpBinormals.Size = new System.Drawing.Size(80, 16);
			this.checkBoxBumpBinormals.TabIndex = 9;
			this.checkBoxBumpBinormals.Text = "Binormals";
			this.checkBoxBumpBinormals.CheckedChanged += new System.EventHandler(this.checkBoxBumpBinormals_CheckedChanged);
			// 
			// checkBoxBumpNormals
			// 
			this.checkBoxBumpNormals.Enabled = false;
			this.checkBoxBumpNormals.Location = new System.Drawing.Point(296, 136);
			this.checkBoxBumpNormals.Name = "checkBoxBumpNormals";
			this.checkBoxBumpNormals.Size = new System.Drawing.Size(72, 16);
			this.checkBoxBumpNormals.TabIndex = 8;
			this.checkBoxBumpNormals.Text = "Normals";
			this.checkBoxBumpNormals.CheckedChanged += new System.EventHandler(this.checkBoxBumpNormals_CheckedChanged);
			// 
			// checkBoxBumpTangents
			// 
			this.checkBoxBumpTangents.Enabled = false;
			this.checkBoxBumpTangents.Location = new System.Drawing.Point(296, 120);
			this.checkBoxBumpTangents.Name = "checkBoxBumpTangents";
			this.checkBoxBumpTangents.Size = new System.Drawing.Size(72, 16);
			this.checkBoxBumpTangents.TabIndex = 7;
			this.checkBoxBumpTangents.Text = "Tangents";
			this.checkBoxBumpTangents.CheckedChanged += new System.EventHandler(this.checkBoxBumpTangents_CheckedChanged);
			// 
			// labelMeshBumpData
			// 
			this.labelMeshBumpData.Location = new System.Drawing.Point(216, 104);
			this.labelMeshBumpData.Name = "labelMeshBumpData";
			this.labelMeshBumpData.Size = new System.Drawing.Size(112, 16);
			this.labelMeshBumpData.TabIndex = 6;
			this.labelMeshBumpData.Text = "Existing Bump Data:";
			// 
			// labelMeshIndices
			// 
			this.labelMeshIndices.Location = new System.Drawing.Point(16, 144);
			this.labelMeshIndices.Name = "labelMeshIndices";
			this.labelMeshIndices.Size = new System.Drawing.Size(48, 16);
			this.labelMeshIndices.TabIndex = 5;
			this.labelMeshIndices.Text = "Indices:";
			// 
			// labelMeshVertices
			// 
			this.labelMeshVertices.Location = new System.Drawing.Point(16, 120);
			this.labelMeshVertices.Name = "labelMeshVertices";
			this.labelMeshVertices.Size = new System.Drawing.Size(48, 16);
			this.labelMeshVertices.TabIndex = 4;
			this.labelMeshVertices.Text = "Vertices:";
			// 
			// labelMeshFaces
			// 
			this.labelMeshFaces.Location = new System.Drawing.Point(16, 96);
			this.labelMeshFaces.Name = "labelMeshFaces";
			this.labelMeshFaces.Size = new System.Drawing.Size(40, 16);
			this.labelMeshFaces.TabIndex = 3;
			this.labelMeshFaces.Text = "Faces:";
			// 
			// labelMeshType
			// 
			this.labelMeshType.Location = new System.Drawing.Point(16, 72);
			this.labelMeshType.Name = "labelMeshType";
			this.labelMeshType.Size = new System.Drawing.Size(40, 16);
			this.labelMeshType.TabIndex = 2;
			this.labelMeshType.Text = "Type:";
			// 
			// labelBaseMesh
			// 
			this.labelBaseMesh.Location = new System.Drawing.Point(16, 48);
			this.labelBaseMesh.Name = "labelBaseMesh";
			this.labelBaseMesh.Size = new System.Drawing.Size(64, 16);
			this.labelBaseMesh.TabIndex = 1;
			this.labelBaseMesh.Text = "Base Mesh:";
			// 
			// labelMeshName
			// 
			this.labelMeshName.Location = new System.Drawing.Point(16, 24);
			this.labelMeshName.Name = "labelMeshName";
			this.labelMeshName.Size = new System.Drawing.Size(72, 16);
			this.labelMeshName.TabIndex = 0;
			this.labelMeshName.Text = "Mesh Name:";
			// 
			// MeshInfoPanel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBoxMesh});
			this.Name = "MeshInfoPanel";
			this.Text = "Mesh Info";
			this.groupBoxMesh.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// Event handling functions
		private bool UpdateEnable = true;

		private void textBoxMeshName_TextChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				// The name is written on every keystroke, before any duplicate check runs in
				// textBoxMeshName_Leave.
				gMesh.meshId = textBoxMeshName.Text;
				mNode.Text = gMesh.meshId;
			}
		}

		private void comboBoxMeshType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				// Choosing GPU Stencil (index 1) must pass MakeShadowMesh before meshType changes.
				if(comboBoxMeshType.SelectedIndex == 1)
				{
					// Mesh is not manifold, revert to basic
					if(!GEMMesh.MakeShadowMesh(ref mNode))
					{
						mainView.ErrorMessage("Mesh data in node '" + mNode.Text + "' is not Manifold.\nNode mesh data cannot be a GPU Stencil", "Manifold Shadow Error");
						// Resetting the selection re-enters this handler with UpdateEnable true,
						// and the index 0 branch then sets meshType back to Basic.
						comboBoxMeshType.SelectedIndex = 0;
						return;
					}
					
					// Reached only after MakeShadowMesh succeeded, so the stored type is GPU
					// Stencil.
					gMesh.meshType = (XmlMeshType)comboBoxMeshType.SelectedIndex;
				}
				else if(comboBoxMeshType.SelectedIndex == 0)
				{
					gMesh.meshType = (XmlMeshType)comboBoxMeshType.SelectedIndex;
				}
			}
		}

		private void checkBoxBumpTangents_CheckedChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				gMesh.tangentsRequested = checkBoxBumpTangents.Checked;
			}
		}

		private void checkBoxBumpNormals_CheckedChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				gMesh.normalsRequested = checkBoxBumpNormals.Checked;
			}
		}

		private void checkBoxBumpBinormals_CheckedChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				gMesh.binormalsRequested = checkBoxBumpBinormals.Checked;
			}
		}

		private void buttonOptimizeMesh_Click(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				// Only shows a message; the mesh data is not touched.
				mainView.ShowNotImplemented("Stripification of primitives coming SOON!");
			}
		}

		private void buttonManifoldCheck_Click(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				// The result of MakeShadowMesh chooses which message is shown; both messages go
				// through ErrorMessage.
				if(GEMMesh.MakeShadowMesh(ref mNode))
					mainView.ErrorMessage("Mesh data in node '" + mNode.Text + "' is Manifold\n", "Mesh is Manifold!");
				else
					mainView.ErrorMessage("Mesh data in node '" + mNode.Text + "' is not Manifold.\nNode mesh data cannot be a GPU Stencil", "Manifold Shadow Error");
			}
		}

		private void textBoxMeshName_Leave(object sender, System.EventArgs e)
		{
			// Find root node
			TreeNode root = mNode.Parent;
			// Assumes the node has a parent; the loop climbs to the top node of the tree
			// containing it.
			while(root.Parent != null)
				root = root.Parent;

			// Do a duplicate check
			if(mainView.CheckForDuplicateName(mNode, root))
			{
				// The rename has already been stored by the TextChanged handler, so this only
				// warns the user.
				MessageBox.Show("Mesh Node name '" + mNode.Text + "' is already in scene tree.");
				// Focus returns to the box with its text selected, so the user can type a
				// different name at once.
				textBoxMeshName.Focus();
				textBoxMeshName.SelectAll();
			}
		}

		private void buttonCalcBasisSpace_Click(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				// On success, checking both boxes runs their handlers with UpdateEnable true, so
				// tangentsRequested and binormalsRequested become true. The button is then
				// disabled, which matches the rule in the constructor.
				if(gMesh.CalcTextureBasisSpace())
				{
					checkBoxBumpBinormals.Checked = true;
					checkBoxBumpTangents.Checked = true;
					buttonCalcBasisSpace.Enabled = false;
				}
				else
					mainView.ErrorMessage("Could not calculate bump data.\nMesh must have position, normal and UV data!", "Error");
			}
		}
	}

	/// <summary>
	/// Summary description for ModelInfoPanel.
	/// </summary>
	public class ModelInfoPanel : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns the designer-built group box holding the model controls, so code outside this
		/// form can reach it.
		/// </summary>
		public System.Windows.Forms.GroupBox modelBox { get { return groupModelInfo; } }

		private TOOLModel tModel = null;
		private TreeNode mNode = null;
		private System.Windows.Forms.GroupBox groupModelInfo;
		private System.Windows.Forms.Label labelModelName;
		private System.Windows.Forms.ComboBox comboModelBounds;
		private System.Windows.Forms.TextBox textModelName;
		private System.Windows.Forms.Label labelModelBounds;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ModelInfoPanel(TreeNode node)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Update panel info
			UpdateEnable = false;
			mNode = node;
			// The Tag must hold a TOOLModel, or the cast throws.
			tModel = (TOOLModel)mNode.Tag;
			textModelName.Text = tModel.modelId;
			// XmlBoundsType values must match the list order: Sphere = 0, axis aligned box = 1,
			// oriented box = 2.
			comboModelBounds.SelectedIndex = (int)tModel.boundingVolume;
			UpdateEnable = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.groupModelInfo = new System.Windows.Forms.GroupBox();
			this.comboModelBounds = new System.Windows.Forms.ComboBox();
			this.labelModelBounds = new System.Windows.Forms.Label();
			this.textModelName = new System.Windows.Forms.TextBox();
			this.labelModelName = new System.Windows.Forms.Label();
			this.groupModelInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupModelInfo
			// 
			this.groupModelInfo.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.comboModelBounds,
																						 this.labelModelBounds,
																						 this.textModelName,
																						 this.labelModelName});
			this.groupModelInfo.Location = new System.Drawing.Point(8, 8);
			this.groupModelInfo.Name = "groupModelInfo";
			this.groupModelInfo.Size = new System.Drawing.Size(432, 80);
			this.groupModelInfo.TabIndex = 0;
			this.groupModelInfo.TabStop = false;
			this.groupModelInfo.Text = "Model";
			// 
			// comboModelBounds
			// 
			this.comboModelBounds.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboModelBounds.Items.AddRange(new object[] {
																  "Sphere",
																  "Axis Aligned Bounding Box",
																  "Oriented Bounding Box"});
			this.comboModelBounds.Location = new System.Drawing.Point(120, 48);
			this.comboModelBounds.Name = "comboModelBounds";
			this.comboModelBounds.Size = new System.Drawing.Size(224, 21);
			this.comboModelBounds.TabIndex = 3;
			this.comboModelBounds.SelectedIndexChanged += new System.EventHandler(this.comboModelBounds_SelectedIndexChanged);
			// 
			// labelModelBounds
			// 
			this.labelModelBounds.Location = new System.Drawing.Point(16, 48);
			this.labelModelBounds.Name = "labelModelBounds";
			this.labelModelBounds.Size = new System.Drawing.Size(88, 16);
			this.labelModelBounds.TabIndex = 2;
			this.labelModelBounds.Text = "Bounding Mesh:";
			// 
			// textModelName
			// 
			this.textModelName.Location = new System.Drawing.Point(120, 24);
			this.textModelName.MaxLength = 128;
			this.textModelName.Name = "textModelName";
			this.textModelName.Size = new System.Drawing.Size(224, 20);
			this.textModelName.TabIndex = 1;
			this.textModelName.Text = "";
			this.textModelName.TextChanged += new System.EventHandler(this.textModelName_TextChanged);
			this.textModelName.Leave += new System.EventHandler(this.textModelName_Leave);
			// 
			// labelModelName
			// 
			this.labelModelName.Location = new System.Drawing.Point(16, 24);
			this.labelModelName.Name = "labelModelName";
			this.labelModelName.Size = new System.Drawing.Size(40, 16);
			this.labelModelName.TabIndex = 0;
			this.labelModelName.Text = "Name:";
			// 
			// ModelInfoPanel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 726);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupModelInfo});
			this.Name = "ModelInfoPanel";
			this.Text = "Model Info";
			this.groupModelInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private bool UpdateEnable = true;

		private void textModelName_TextChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				// As in the mesh panel, the name and the node text change on every keystroke.
				tModel.modelId = textModelName.Text;
				mNode.Text = tModel.modelId;
			}
		}

		private void comboModelBounds_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(UpdateEnable)
			{
				mainView.bIsEdited = true;
				// The selected position is stored directly as the bounds type, using the same
				// ordering as the constructor.
				tModel.boundingVolume = (XmlBoundsType)comboModelBounds.SelectedIndex;
			}
		}

		private void textModelName_Leave(object sender, System.EventArgs e)
		{
			// Find root node
			TreeNode root = mNode.Parent;
			// Same climb as for meshes: the model node must have a parent, or root.Parent throws.
			while(root.Parent != null)
				root = root.Parent;

			// Do a duplicate check
			if(mainView.CheckForDuplicateName(mNode, root))
			{
				MessageBox.Show("Model Node name '" + mNode.Text + "' is already in scene tree.");
				textModelName.Focus();
				textModelName.SelectAll();
			}
		}
	}
}
