/*
 * A Windows Forms dialog that edits one XmlMaterialNode. It shows the material's id and base
 * material, builds a tree of the non-engine colors, textures, parameters and selectors taken from
 * the material and its shader, and fills a right-hand panel with an editor chosen by the selected
 * node's Tag. Each editor raises events that this form subscribes to. The Apply handlers write the
 * edited values back into the material's sorted lists at once, and the selector and type-change
 * paths also rebuild the tree. Browse loads a material file, builds a new instance node on top of
 * it, puts it into the static InstanceMaterialList and into the materialNode field, so later edits
 * go to that new node.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// All editing paths read the materialNode field each time they run, so they follow whichever
	/// node it currently holds.
	/// </summary>
	public class MaterialEdit : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageShaderParameters;
		private System.Windows.Forms.Panel panelParameterInfo;
		private System.Windows.Forms.TreeView treeViewShaderParameters;
		private System.Windows.Forms.TabPage tabPageRenderState;
		private System.Windows.Forms.Label labelShader;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Button buttonShaderBrowse;
		private System.Windows.Forms.GroupBox groupBoxMaterialEdit;
		private System.Windows.Forms.TextBox textBoxBaseMaterialName;
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog openFileDialogMaterial;
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;
		/// <summary>
		/// Replaced by buttonShaderBrowse_Click with a freshly built instance node; the tree, the
		/// panel and every Apply handler act on whatever this holds at that moment.
		/// </summary>
		private XmlMaterialNode materialNode = null;

		/// <summary>
		/// mNode is dereferenced straight away, so it must not be null and must already have a
		/// shader for InitTreeView to use.
		/// </summary>
		public MaterialEdit(XmlMaterialNode mNode)
		{
			// Must run first, because the following lines write into text boxes that it creates.
			InitializeComponent();

			this.materialNode = mNode;

			textBoxName.Text = materialNode.materialId;
			XmlShaderNode sNode = materialNode.GetShader();
			textBoxBaseMaterialName.Text = materialNode.baseMaterialId;

			// Builds the tree from the node just stored, so the field has to be set before this
			// call.
			this.InitTreeView();
		}

		/// <summary>
		/// Standard dispose pattern: managed components are released only when called with
		/// disposing true, and the base form is always disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Designer layout. The name box is disabled, so the material id can't be typed over. The
        /// Render States tab only holds a placeholder label. With ControlBox false, OK and Cancel
        /// are the only buttons that close the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.openFileDialogMaterial = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxMaterialEdit = new System.Windows.Forms.GroupBox();
            this.textBoxBaseMaterialName = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageShaderParameters = new System.Windows.Forms.TabPage();
            this.panelParameterInfo = new System.Windows.Forms.Panel();
            this.treeViewShaderParameters = new System.Windows.Forms.TreeView();
            this.tabPageRenderState = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.labelShader = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonShaderBrowse = new System.Windows.Forms.Button();
            this.groupBoxMaterialEdit.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageShaderParameters.SuspendLayout();
            this.tabPageRenderState.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(704, 736);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(624, 736);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 8;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // openFileDialogMaterial
            // 
            this.openFileDialogMaterial.Filter = "XML files|*.xml|All files|*.*";
            // 
            // groupBoxMaterialEdit
            // 
            this.groupBoxMaterialEdit.Controls.Add(this.textBoxBaseMaterialName);
            this.groupBoxMaterialEdit.Controls.Add(this.tabControl1);
            this.groupBoxMaterialEdit.Controls.Add(this.labelShader);
            this.groupBoxMaterialEdit.Controls.Add(this.labelName);
            this.groupBoxMaterialEdit.Controls.Add(this.textBoxName);
            this.groupBoxMaterialEdit.Controls.Add(this.buttonShaderBrowse);
            this.groupBoxMaterialEdit.Location = new System.Drawing.Point(0, 0);
            this.groupBoxMaterialEdit.Name = "groupBoxMaterialEdit";
            this.groupBoxMaterialEdit.Size = new System.Drawing.Size(792, 352);
            this.groupBoxMaterialEdit.TabIndex = 9;
            this.groupBoxMaterialEdit.TabStop = false;
            this.groupBoxMaterialEdit.Text = "Material Editor";
            // 
            // textBoxBaseMaterialName
            // 
            this.textBoxBaseMaterialName.Location = new System.Drawing.Point(136, 56);
            this.textBoxBaseMaterialName.Name = "textBoxBaseMaterialName";
            this.textBoxBaseMaterialName.Size = new System.Drawing.Size(296, 20);
            this.textBoxBaseMaterialName.TabIndex = 14;
            this.textBoxBaseMaterialName.Text = "";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageShaderParameters);
            this.tabControl1.Controls.Add(this.tabPageRenderState);
            this.tabControl1.Location = new System.Drawing.Point(8, 80);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(776, 264);
            this.tabControl1.TabIndex = 13;
            // 
            // tabPageShaderParameters
            // 
            this.tabPageShaderParameters.Controls.Add(this.panelParameterInfo);
            this.tabPageShaderParameters.Controls.Add(this.treeViewShaderParameters);
            this.tabPageShaderParameters.Location = new System.Drawing.Point(4, 22);
            this.tabPageShaderParameters.Name = "tabPageShaderParameters";
            this.tabPageShaderParameters.Size = new System.Drawing.Size(768, 238);
            this.tabPageShaderParameters.TabIndex = 0;
            this.tabPageShaderParameters.Text = "Material Parameters";
            // 
            // panelParameterInfo
            // 
            this.panelParameterInfo.Location = new System.Drawing.Point(392, 8);
            this.panelParameterInfo.Name = "panelParameterInfo";
            this.panelParameterInfo.Size = new System.Drawing.Size(368, 224);
            this.panelParameterInfo.TabIndex = 1;
            // 
            // treeViewShaderParameters
            // 
            this.treeViewShaderParameters.BackColor = System.Drawing.Color.White;
            this.treeViewShaderParameters.HideSelection = false;
            this.treeViewShaderParameters.ImageIndex = -1;
            this.treeViewShaderParameters.Location = new System.Drawing.Point(8, 8);
            this.treeViewShaderParameters.Name = "treeViewShaderParameters";
            this.treeViewShaderParameters.SelectedImageIndex = -1;
            this.treeViewShaderParameters.Size = new System.Drawing.Size(376, 224);
            this.treeViewShaderParameters.TabIndex = 0;
            this.treeViewShaderParameters.DoubleClick += new System.EventHandler(this.treeViewShaderParameters_DoubleClick);
            this.treeViewShaderParameters.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewShaderParameters_AfterSelect);
            // 
            // tabPageRenderState
            // 
            this.tabPageRenderState.Controls.Add(this.label1);
            this.tabPageRenderState.Location = new System.Drawing.Point(4, 22);
            this.tabPageRenderState.Name = "tabPageRenderState";
            this.tabPageRenderState.Size = new System.Drawing.Size(768, 238);
            this.tabPageRenderState.TabIndex = 1;
            this.tabPageRenderState.Text = "Render States";
            this.tabPageRenderState.Visible = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Coming SOON!";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelShader
            // 
            this.labelShader.Location = new System.Drawing.Point(56, 56);
            this.labelShader.Name = "labelShader";
            this.labelShader.Size = new System.Drawing.Size(80, 16);
            this.labelShader.TabIndex = 9;
            this.labelShader.Text = "Base Material:";
            // 
            // labelName
            // 
            this.labelName.Location = new System.Drawing.Point(56, 32);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(40, 16);
            this.labelName.TabIndex = 8;
            this.labelName.Text = "Name:";
            // 
            // textBoxName
            // 
            this.textBoxName.Enabled = false;
            this.textBoxName.Location = new System.Drawing.Point(136, 32);
            this.textBoxName.MaxLength = 128;
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(408, 20);
            this.textBoxName.TabIndex = 10;
            this.textBoxName.Text = "";
            // 
            // buttonShaderBrowse
            // 
            this.buttonShaderBrowse.Location = new System.Drawing.Point(440, 56);
            this.buttonShaderBrowse.Name = "buttonShaderBrowse";
            this.buttonShaderBrowse.Size = new System.Drawing.Size(104, 23);
            this.buttonShaderBrowse.TabIndex = 12;
            this.buttonShaderBrowse.Text = "Browse...";
            this.buttonShaderBrowse.Click += new System.EventHandler(this.buttonShaderBrowse_Click);
            // 
            // MaterialEdit
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(848, 766);
            this.ControlBox = false;
            this.Controls.Add(this.groupBoxMaterialEdit);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MaterialEdit";
            this.ShowInTaskbar = false;
            this.Text = "Material";
            this.groupBoxMaterialEdit.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageShaderParameters.ResumeLayout(false);
            this.tabPageRenderState.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #region Subscribe

		/// <summary>
		/// Each editor is created anew on every selection, so these overloads are called once per
		/// editor instance to wire its events to the Apply methods below.
		/// </summary>
		public void Subscribe(MaterialVector vectorDialog)
		{
			// A color/vector switch goes to ApplyParameterType, which moves the parameter between
			// the colors and parameters lists.
			vectorDialog.OnParameterTypeChanged += new MaterialVector.ParameterChangedTypeHandler(ApplyParameterType);
			vectorDialog.OnParameterValueChanged += new MaterialVector.ParameterChangedValueHandler(ApplyVector);
		}

		public void Subscribe(MaterialColor colorDialog)
		{
			colorDialog.OnParameterTypeChanged += new MaterialColor.ParameterChangedTypeHandler(ApplyParameterType);
 			colorDialog.OnParameterColorChanged += new MaterialColor.ParameterChangedColorHandler(ApplyColor);
		}

		public void Subscribe(SelectorEdit selectorDialog)
		{
 			selectorDialog.OnSelectorChanged += new SelectorEdit.SelectorChangedHandler(ApplySelector);
		}

		public void Subscribe(MaterialScalar scalarDialog)
		{
 			scalarDialog.OnParameterValueChanged += new MaterialScalar.ParameterChangedValueHandler(ApplyScalar);
		}

		public void Subscribe(MaterialBool boolDialog)
		{
 			boolDialog.OnParameterValueChanged += new MaterialBool.ParameterChangedValueHandler(ApplyBool);
		}

        #endregion
        #region Event Handlers

		/// <summary>
		/// Edits were already written into materialNode by the Apply handlers as they happened, so
		/// closing keeps them.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Calls Close the same way OK does; nothing is undone here.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Rebuilds the right-hand panel for the new selection. Dispatch uses exact runtime type
		/// equality, so a subclass of a tag type would match no branch and leave the panel empty.
		/// </summary>
		private void treeViewShaderParameters_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Remove all controls from the panel
			int count = panelParameterInfo.Controls.Count;
			// count is captured before the loop because Controls.Count shrinks with each removal;
			// always removing index 0 empties the collection without skipping items.
			for(int i = 0; i < count; i++)
			{
				panelParameterInfo.Controls.RemoveAt(0);
			}

            TreeNode node = treeViewShaderParameters.SelectedNode;

            // Branch headings and the root carry no Tag; they are handled by text in the else
            // part.
            if(node.Tag != null)
            {
                if(node.Tag.GetType() == typeof(XmlTextureNode))
                {
                    // it's a texture
                    XmlTextureNode textureNode = (XmlTextureNode)node.Tag;

                    MaterialTexture matTexture = new MaterialTexture(textureNode);
                    panelParameterInfo.Controls.Add(matTexture.infoBox);
                    panelParameterInfo.Controls.Add(matTexture.valueBox);

                    return;
                }
                else if(node.Tag.GetType() == typeof(Parameter))
                {
                    Parameter parameter = (Parameter)node.Tag;

                    // The order of tests matters: isColor wins over the class checks, and the Bool
                    // type is tested before the Scalar class. A parameter that matches none of
                    // them, such as a non-bool Object, leaves the panel empty.
                    if(parameter.isColor == true)
                    {
                        MaterialColor matColor = new MaterialColor(node);
                        panelParameterInfo.Controls.Add(matColor.infoBox);
                        panelParameterInfo.Controls.Add(matColor.valueBox);
                        this.Subscribe(matColor);
                        return;
                    }
                    else if(parameter.type == ParameterType.Bool)
                    {
                        MaterialBool matBool = new MaterialBool(parameter);
                        panelParameterInfo.Controls.Add(matBool.infoBox);
                        panelParameterInfo.Controls.Add(matBool.valueBox);
                        this.Subscribe(matBool);
                        return;
                    }
                    else if(parameter.Class == ParameterClass.Scalar)
                    {
                        MaterialScalar matScalar = new MaterialScalar(node);
                        panelParameterInfo.Controls.Add(matScalar.infoBox);
                        panelParameterInfo.Controls.Add(matScalar.valueBox);
                        this.Subscribe(matScalar);
                        return;
                    }
                    else if(parameter.Class == ParameterClass.Vector)
                    {
                        MaterialVector matVector = new MaterialVector(node);
                        panelParameterInfo.Controls.Add(matVector.infoBox);
                        panelParameterInfo.Controls.Add(matVector.valueBox);
                        this.Subscribe(matVector);
                        return;
                    }
                }
                else if(node.Tag.GetType() == typeof(XmlSelectorData))
                {
                    XmlSelectorData data = (XmlSelectorData)node.Tag;

                    SelectorEdit selectorEdit = new SelectorEdit(data);
                    panelParameterInfo.Controls.Add(selectorEdit.infoBox);
                    panelParameterInfo.Controls.Add(selectorEdit.valueBox);
                    this.Subscribe(selectorEdit);
                    return;
                }
            }
            else
            {
                // The root node is labelled with the shader id, so it normally matches none of
                // these headings and the panel stays empty.
                if(e.Node.Text == "Textures")
                {
                    GenericRHS generic = new GenericRHS();
                    generic.labelText = "This branch contains material textures";
                    generic.groupText = "Textures Branch";
                    panelParameterInfo.Controls.Add(generic.boxGeneric);

                    return;
                }

                if(e.Node.Text == "Colors")
                {
                    GenericRHS generic = new GenericRHS();
                    generic.labelText = "This branch contains material colors";
                    generic.groupText = "Colors Branch";
                    panelParameterInfo.Controls.Add(generic.boxGeneric);

                    return;
                }

                if(e.Node.Text == "Parameters")
                {
                    GenericRHS generic = new GenericRHS();
                    generic.labelText = "This branch contains material parameters";
                    generic.groupText = "Parameters Branch";
                    panelParameterInfo.Controls.Add(generic.boxGeneric);

                    return;
                }

                if(e.Node.Text == "Selectors")
                {
                    GenericRHS generic = new GenericRHS();
                    generic.labelText = "This branch contains shader selectors";
                    generic.groupText = "Selectors Branch";
                    panelParameterInfo.Controls.Add(generic.boxGeneric);

                    return;
                }
            }
		}
        #endregion
        #region Apply
		/// <summary>
		/// Finds the color entry whose name matches the edited parameter and copies its color
		/// array. If no entry matches, nothing is stored, but bIsEdited on mainView is still set to
		/// true.
		/// </summary>
		public void ApplyColor(object parameter, ParameterInfoEventArgs e)
		{
            mainView.bIsEdited = true;

			Parameter p = e.parameter;
 			 // Remove and Add change the SortedList during enumeration; the break right after them
 			 // is required, since continuing with that enumerator would throw
 			 // InvalidOperationException.
 			 foreach(DictionaryEntry entry in materialNode.materialColors)
			 {
				 Parameter p2 = (Parameter)entry.Value;

				 if(p2.name == p.name)
				 {
					p2.color = p.color;
					// Re-adds the same object under the same key. Add would throw if the key were
					// still present, so Remove has to come first.
					materialNode.materialColors.Remove(p.name);
					materialNode.materialColors.Add(p.name, p2);
					break;
				 }
			 }
		}

		/// <summary>
		/// Like ApplyColor but searches the parameters list, copying the vector values together
		/// with the clamp flag and limits.
		/// </summary>
		public void ApplyVector(object parameter, ParameterInfoEventArgs e)
		{
            mainView.bIsEdited = true;

			Parameter p = e.parameter;
 			 foreach(DictionaryEntry entry in materialNode.materialParameters)
			 {
				 Parameter p2 = (Parameter)entry.Value;

				 if(p2.name == p.name)
				 {
					p2.vValue = p.vValue;

                     p2.useClamp = p.useClamp;
                     p2.MaxClamp = p.MaxClamp;
                     p2.MinClamp = p.MinClamp;

					materialNode.materialParameters.Remove(p.name);
					materialNode.materialParameters.Add(p.name, p2);
					break;
				 }
			 }
		}

		/// <summary>
		/// Same lookup as ApplyVector, but copies the float value instead of the vectors; the clamp
		/// settings travel with it.
		/// </summary>
		public void ApplyScalar(object parameter, ParameterInfoEventArgs e)
		{
            mainView.bIsEdited = true;

			Parameter p = e.parameter;
 			 foreach(DictionaryEntry entry in materialNode.materialParameters)
			 {
				 Parameter p2 = (Parameter)entry.Value;

				 if(p2.name == p.name)
				 {
					p2.fValue = p.fValue;

                    p2.useClamp = p.useClamp;
                    p2.MaxClamp = p.MaxClamp;
                    p2.MinClamp = p.MinClamp;

					materialNode.materialParameters.Remove(p.name);
					materialNode.materialParameters.Add(p.name, p2);
					break;
				 }
			 }
		}

		/// <summary>
		/// Copies only the bool values; bool parameters carry no clamp settings here.
		/// </summary>
		public void ApplyBool(object parameter, ParameterInfoEventArgs e)
		{
            mainView.bIsEdited = true;

			Parameter p = e.parameter;
 			 foreach(DictionaryEntry entry in materialNode.materialParameters)
			 {
				 Parameter p2 = (Parameter)entry.Value;

				 if(p2.name == p.name)
				 {
					p2.bValue = p.bValue;
					materialNode.materialParameters.Remove(p.name);
					materialNode.materialParameters.Add(p.name, p2);
					break;
				 }
			 }
		}

		/// <summary>
		/// Finds the selector with the same macro Name in the current shader and copies its
		/// Definition. It then recompiles, because a selector changes the compiled shader, and
		/// rebuilds the tree, since selector labels show their value and the compiled-in parameters
		/// may change. Rebuilding clears the current tree selection.
		/// </summary>
		public void ApplySelector(object selector, SelectorInfoEventArgs e)
		{
            mainView.bIsEdited = true;

			XmlSelectorData data = e.selectorData;
			// Read from materialNode at call time, so after a browse this is the new node's
			// shader.
			XmlShaderNode shaderNode = materialNode.GetShader();
 			 foreach(DictionaryEntry entry in shaderNode.selectors)
			 {
				 XmlSelectorData data2 = (XmlSelectorData)entry.Value;

				 if(data2.macro.Name == data.macro.Name)
				 {
					 data2.macro.Definition = data.macro.Definition;
					 shaderNode.selectors.Remove(data.macro.Name);
					 shaderNode.selectors.Add(data.macro.Name, data2);
					 break;
				 }
			 }
			// Must come before InitTreeView so the rebuilt tree reflects the recompiled shader's
			// isCompiledIn flags.
			materialNode.ForceShaderRecompile();
             this.InitTreeView();
		}

		/// <summary>
		/// The sender must be the TreeNode being edited, because it is cast to TreeNode to build
		/// the replacement editor. isColor on e.parameter decides the direction: true moves the
		/// entry from parameters to colors, false moves it from colors to parameters.
		/// </summary>
		public void ApplyParameterType(object parameter, ParameterInfoEventArgs e)
		{
            mainView.bIsEdited = true;
            // Remove all controls from the panel
			int count = panelParameterInfo.Controls.Count;
			for(int i = 0; i < count; i++)
			{
				panelParameterInfo.Controls.RemoveAt(0);
			}

			if(e.parameter.Class == ParameterClass.Vector && e.parameter.isColor == true)
			{
				// Move the vector parameter over to the colors as a new color
				Parameter p = e.parameter;

				// The break after the Remove and Add is again what keeps this enumeration from
				// throwing.
				foreach(DictionaryEntry entry in materialNode.materialParameters)
				{
                    Parameter p2 = (Parameter)entry.Value;

					if(p2.name == p.name)
					{
						materialNode.materialParameters.Remove(p.name);

                        // Each component is scaled to 0–255, truncated, then clamped. Example: W
                        // 0.5 gives 127, X 1.2 gives 306 and is clamped to 255, and Y -0.1 gives 0
                        // after truncation toward zero.
                        int A = (int)(p2.vValue[0].W * 255);
                        int R = (int)(p2.vValue[0].X * 255);
                        int G = (int)(p2.vValue[0].Y * 255);
                        int B = (int)(p2.vValue[0].Z * 255);
                        A = A > 255 ? 255 : A;
                        R = R > 255 ? 255 : R;
                        G = G > 255 ? 255 : G;
                        B = B > 255 ? 255 : B;
                        A = A < 0 ? 0 : A;
                        R = R < 0 ? 0 : R;
                        G = G < 0 ? 0 : G;
                        B = B < 0 ? 0 : B;
                        // FromArgb takes alpha first, so the vector's W becomes the color's alpha.
                        p.color[0] = Color.FromArgb(A, R, G, B);

                        e.parameter.color[0] = p.color[0];

						// Stores the event's parameter object, not the removed p2, so the colors
						// list now holds the editor's instance.
						materialNode.materialColors.Add(p.name, p);
						break;
					}
				}
				// Rebuilds the tree before creating the color editor, so the parameter now appears
				// under Colors.
				this.InitTreeView();
                MaterialColor matColor = new MaterialColor((TreeNode)parameter);
                panelParameterInfo.Controls.Add(matColor.infoBox);
                panelParameterInfo.Controls.Add(matColor.valueBox);
                this.Subscribe(matColor);
			}

			// Reverse move. The two ifs test opposite isColor values, so at most one of them runs
			// per call.
			if(e.parameter.Class == ParameterClass.Vector && e.parameter.isColor == false)
			{
				// Move the color over to the parameters as a new vector
				Parameter p = e.parameter;
					 foreach(DictionaryEntry entry in materialNode.materialColors)
					 {
                        Parameter p2 = (Parameter)entry.Value;

						 if(p2.name == p.name)
						 {
							 materialNode.materialColors.Remove(p.name);

                             // Divides by 255f to get 0–1 floats. Example: R 255 gives 1.0 and R
                             // 128 gives about 0.502.
                             p.vValue[0].X = p.color[0].R/255f;
                             p.vValue[0].Y = p.color[0].G/255f;
                             p.vValue[0].Z = p.color[0].B/255f;
                             p.vValue[0].W = p.color[0].A/255f;

							 // As in the other direction, the event's object is what gets stored.
							 materialNode.materialParameters.Add(p.name, p);
							 break;
						 }
					 }
				this.InitTreeView();

                MaterialVector matVector = new MaterialVector((TreeNode)parameter);
                panelParameterInfo.Controls.Add(matVector.infoBox);
                panelParameterInfo.Controls.Add(matVector.valueBox);
                this.Subscribe(matVector);
			}
		}
        #endregion
		#region Properties

		/// <summary>
		/// Gives callers the group box that holds the name, base-material and tab controls.
		/// </summary>
		public GroupBox materialBox
		{
			get
			{
				return groupBoxMaterialEdit;
			}
		}
		#endregion
		#region UI Helper Functions

		/// <summary>
		/// Counts keys that are not engine parameters. InitTreeView uses it to leave out a branch
		/// whose entries are all engine parameters. It tests the raw key, while the branch loops
		/// test parameter names.
		/// </summary>
		private int NumNonEngine(SortedList sList)
		{
			int count = 0;
			foreach(DictionaryEntry entry in sList)
			{
				if(EngineParameter.IsEngineParameter((string)entry.Key) == false)
					count++;
			}

			return count;
		}

		/// <summary>
		/// Clears and rebuilds the whole tree under a root labelled with the shader id, with
		/// branches in the order Colors, Textures, Parameters, Selectors. A branch is added when it
		/// has any non-engine key. For colors, textures and parameters, only compiled-in entries
		/// become children, so a branch heading can appear with no children.
		/// </summary>
		private void InitTreeView() 
		{
			treeViewShaderParameters.Nodes.Clear();
			XmlShaderNode shaderNode = materialNode.GetShader();
			TreeNode root = new TreeNode(shaderNode.shaderId);
			treeViewShaderParameters.Nodes.Add(root);

            //Material Colors / Vector4
            //-----------
			if(this.NumNonEngine(materialNode.materialColors) != 0)
			{
				TreeNode colors = new TreeNode("Colors");
				foreach(DictionaryEntry entry in materialNode.materialColors)
				{
					Parameter parameter = (Parameter)entry.Value;

					if(EngineParameter.IsEngineParameter(parameter.name) == false)
					{
						bool isArray = parameter.isArray;
						string name = parameter.name + " (Color)";
						
						if(isArray == true)
						{
							// Arrays show their element count, for example a parameter named
							// diffuse with 4 elements reads "diffuse[4] (Color)".
							name = parameter.name + "[" + parameter.constDescription.Elements.ToString() + "]" + " (Color)";
						}

						TreeNode pNode = new TreeNode(name);
						pNode.Tag = parameter;
						if(parameter.isCompiledIn)
							colors.Nodes.Add(pNode);
					}
				}

                root.Nodes.Add(colors);
			}

            //Material Textures
            //-----------
            if(this.NumNonEngine(materialNode.materialTextures) != 0)
            {
                TreeNode textures = new TreeNode("Textures");
                foreach(DictionaryEntry entry in materialNode.materialTextures)
				{
					Parameter parameter = (Parameter)entry.Value;

					if(EngineParameter.IsEngineParameter(parameter.name) == false)
					{
						bool isArray = parameter.isArray;
						// Grab name without registry from key
						string name = (string)entry.Key;
						// Keeps the part after the first colon, so "s0:baseMap" becomes "baseMap".
						// With no colon, IndexOf returns -1, so Substring(0) keeps the whole key.
						name = name.Substring(name.IndexOf(":") + 1);

						string uiname = parameter.name + " (Texture)";
						
						if(isArray == true)
						{
							uiname = parameter.name + "[" + parameter.constDescription.Elements.ToString() + "]" + " (Texture)";
						}

						TreeNode tNode = new TreeNode(uiname);
						// The Tag is the texture object from the static TextureList, looked up by
						// the stripped name, so AfterSelect opens the texture editor rather than a
						// Parameter editor.
						tNode.Tag = XmlTextureNode.TextureList[name];
						if(parameter.isCompiledIn)
							textures.Nodes.Add(tNode);
					}
				}
                root.Nodes.Add(textures);
            }

            //Material Parameters
            //-----------
			if(this.NumNonEngine(materialNode.materialParameters) != 0)
			{
				TreeNode materialParameters = new TreeNode("Parameters");
				foreach(DictionaryEntry entry in materialNode.materialParameters)
				{
					Parameter parameter = (Parameter)entry.Value;

					if(EngineParameter.IsEngineParameter(parameter.name) == false)
					{

						bool isArray = parameter.isArray;
						string name = "";

						// Bool-typed or Object-class entries show their first bool value, for
						// example "fog (Bool) = True"; array entries drop the value and show the
						// element count instead.
						if(parameter.Class == ParameterClass.Object || parameter.type == ParameterType.Bool)
						{
							name = parameter.name + " (" + parameter.type + ") = " + parameter.bValue[0].ToString();
							if(isArray == true)
							{
								name = parameter.name + "[" + parameter.constDescription.Elements.ToString() + "]" + " (" + parameter.type + ")";
							}
						}
						else 
						{
							// Other entries show their parameter class instead of a value, for
							// example "scale (Scalar)".
							name = parameter.name + " (" + parameter.Class + ")";
							if(isArray == true)
							{
								name = parameter.name + "[" + parameter.constDescription.Elements.ToString() + "]" + " (" + parameter.Class + ")";
							}
						}

						TreeNode pNode = new TreeNode(name);
						pNode.Tag = parameter;
						if(parameter.isCompiledIn)
							materialParameters.Nodes.Add(pNode);
					}
				}

                root.Nodes.Add(materialParameters);
			}
            //Material Selectors
            //-----------
            if(this.NumNonEngine(shaderNode.selectors) != 0)
            {
                TreeNode selectors = new TreeNode("Selectors");

                // Selectors are not filtered by isCompiledIn; every non-engine selector gets a
                // node.
                foreach(DictionaryEntry entry in shaderNode.selectors)
                {
                    XmlSelectorData data = (XmlSelectorData)entry.Value;

                    string name = data.macro.Name;
                    if(EngineParameter.IsEngineParameter(name) == false)
                    {
                        if(data.isBool)
                        {
                            // Reads the first character of Definition, so Definition must not be
                            // empty: '1' shows True and anything else shows False.
                            name = name + " = " + (data.macro.Definition[0] == '1' ? "True" : "False");
                        }

                        TreeNode sNode = new TreeNode(name);
                        sNode.Tag = data;
                        selectors.Nodes.Add(sNode);
                    }
                }

                root.Nodes.Add(selectors);
            }

            // Expand all shaders to start
			treeViewShaderParameters.ExpandAll();
        }
		#endregion
		#region Event Handling and Custom Save/Load Code

		/// <summary>
		/// Saves the current directory and restores it both before the recompile and at the end,
		/// because a file dialog can change the process's current directory.
		/// </summary>
		private void buttonShaderBrowse_Click(object sender, System.EventArgs e)
		{
            string path = Directory.GetCurrentDirectory();
			if(openFileDialogMaterial.ShowDialog() == DialogResult.OK)
			{
                string xmlFile = openFileDialogMaterial.FileName;
				if(xmlFile.Length > 0)
				{
					XDX20FileParser parser = new XDX20FileParser();

					// Only a file holding exactly one material is applied; zero or several only
					// produce a message.
					ArrayList mod = parser.LoadMaterial(xmlFile);

					if(mod.Count == 1)
					{
						XmlMaterialNode matNode = (XmlMaterialNode)mod[0];

						// The file is rejected if either its pixel or its vertex shader type is
						// ASM.
						if(matNode.materialShader.pixelShaderType != XmlShaderType.ASM && 
							matNode.materialShader.vertexShaderType != XmlShaderType.ASM)
						{
                            mainView.bIsEdited = true;
                            matNode.AddDefaultRenderStates();

                            // Any base material already listed under the same id is replaced, so
                            // Add can't fail on a duplicate key.
                            if(XmlMaterialNode.BaseMaterialList.Contains(matNode.materialId))
                            {
                                XmlMaterialNode.BaseMaterialList.Remove(matNode.materialId);
                            }
                            XmlMaterialNode.BaseMaterialList.Add(matNode.materialId, matNode);

                            // The new instance keeps the edited material's id, so it can take the
                            // old node's place in InstanceMaterialList.
                            XmlMaterialNode tempNode = new XmlMaterialNode(materialNode.materialId, true);
                            tempNode.baseMaterialId = matNode.materialId;
                            textBoxBaseMaterialName.Text = tempNode.baseMaterialId;

						    // Order: attach the shader first, then take the parameters it
						    // declares, then overlay those of the base material.
						    tempNode.AddShader(matNode.materialShaderId);
						    tempNode.AddParametersFromShader();
						    tempNode.AddParametersFromBaseMaterial();

                            // Building default selectors from UI information
                            int numDir = 0;
                            int numDirSC = 0;
                            int numSpot = 0;
                            int numSpotSC = 0;
                            int numPoint = 0;
                            int numPointSC = 0;
                            int numProj = 0;
                            int numProjSC = 0;
                            foreach(TreeNode node in DXWindow.lights)
                            {
                                GEMLight light = (GEMLight)node.Tag;
                                if(node.Checked)
                                {
                                    XmlLightNode lNode = light.baseLight;
                                    if(lNode.type == XmlLightType.Directional)
                                    {
                                        numDir++;
                                        if(lNode.shadowcaster)
                                            numDirSC++;
                                    }
                                    if(lNode.type == XmlLightType.Point)
                                    {
                                        numPoint++;
                                        if(lNode.shadowcaster)
                                            numPointSC++;
                                    }
                                    if(lNode.type == XmlLightType.Spotlight)
                                    {
                                        numSpot++;
                                        if(lNode.shadowcaster)
                                            numSpotSC++;
                                    }
                                    if(lNode.type == XmlLightType.Projected)
                                    {
                                        numProj++;
                                        if(lNode.shadowcaster)
                                            numProjSC++;
                                    }
                                }
                            }

                            tempNode.SetSelector("num_dir_lights", numDir);
                            tempNode.SetSelector("num_dir_light_shadow_casters", numDirSC);
                            tempNode.SetSelector("num_spot_lights", numSpot);
                            tempNode.SetSelector("num_spot_light_shadow_casters", numSpotSC);
                            tempNode.SetSelector("num_point_lights", numPoint);
                            tempNode.SetSelector("num_point_light_shadow_casters", numPointSC);
                            tempNode.SetSelector("num_projected_lights", numProj);
                            tempNode.SetSelector("num_projected_light_shadow_casters", numProjSC);

                            // True as soon as any checked light of any type casts shadows.
                            if(numDirSC + numSpotSC + numPointSC + numProjSC > 0)
                                tempNode.SetSelector("bool_shadow_casters", true);
                            else
                                tempNode.SetSelector("bool_shadow_casters", false);

                            // The directory is restored before the recompile, since the dialog may
                            // have changed it.
                            Directory.SetCurrentDirectory(path);
						    tempNode.ForceShaderRecompile();

                            // Remove then Add under the same id swaps the old instance for the new
                            // one.
                            XmlMaterialNode.InstanceMaterialList.Remove(materialNode.materialId);
                            XmlMaterialNode.InstanceMaterialList.Add(materialNode.materialId, tempNode);
						    // From here on, every Apply handler and tree rebuild works on
						    // tempNode.
						    materialNode = tempNode;

						    // Clear Existing
						    // Remove all controls from the panel
						    int count = panelParameterInfo.Controls.Count;
						    // Clears the editor of the old node, whose objects are no longer in
						    // the material.
						    for(int i = 0; i < count; i++)
						    {
							    panelParameterInfo.Controls.RemoveAt(0);
						    }
						    this.InitTreeView();
						}
                        else
                        {
                            mainView.ErrorMessage("Could not load material '" + xmlFile + "'  Scene Editor support for Assembly shaders is Coming SOON!", "Error");
                        }
					}
					else if(mod.Count > 1)
					{
						mainView.ShowNotImplemented("More than one material in file support coming SOON!");
					}
					else if(mod.Count == 0)
					{
						MessageBox.Show("No Materials in Selected File!");
					}
				}
			}
            // Runs on every path, including a cancelled dialog and the error branches.
            Directory.SetCurrentDirectory(path);
		}

		/// <summary>
		/// A double-click toggles only bool selectors: a Definition starting with '1' becomes "0",
		/// and any other value, even "2", becomes "1". It then goes through ApplySelector. Because
		/// the Tag is the same object stored in the shader's selectors, the copy there changes
		/// nothing, but the recompile and tree rebuild still happen.
		/// </summary>
		private void treeViewShaderParameters_DoubleClick(object sender, System.EventArgs e)
		{
			if(treeViewShaderParameters.SelectedNode != null && treeViewShaderParameters.SelectedNode.Tag != null && 
                treeViewShaderParameters.SelectedNode.Tag.GetType() == typeof(XmlSelectorData))
			{
				XmlSelectorData data = (XmlSelectorData)treeViewShaderParameters.SelectedNode.Tag;
				if(data.isBool)
				{
                    mainView.bIsEdited = true;

					bool expression = data.macro.Definition[0] == '1' ? true : false;
					expression = !expression;
					data.macro.Definition = expression == true ? "1" : "0";

					// Clear Existing
					// Remove all controls from the panel
					int count = panelParameterInfo.Controls.Count;
					for(int i = 0; i < count; i++)
					{
						// The old editor is cleared because ApplySelector rebuilds the tree and
						// does not refill the panel.
						panelParameterInfo.Controls.RemoveAt(0);
					}

                    SelectorInfoEventArgs v = new SelectorInfoEventArgs(data);
                    this.ApplySelector(this, v);
				}
			}
		}
		#endregion
	}
}
