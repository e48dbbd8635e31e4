/*
 * Tests the scene tree and the property panels by selecting tree nodes and setting panel controls
 * on the shared main window. It then checks the scene objects, the material selectors and the
 * render results. NewScene resets to a root with the Default camera and light. Import writes a
 * generated box mesh and a small ubershader to a temporary folder and adds them under the root as
 * the frame loader does. Controls are found by name with Find, and fields and handlers are reached
 * through Editor's reflection helpers. Selector reads a material's compiled selector value, which
 * is how the light counts per kind are checked.
 */
using System;
using System.Data;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.DirectX;
using TOOL;
using Xunit;

/// <summary>Scene tree and property panel jobs, run through mainView's handlers and panels.</summary>
public class PanelJobsTests
{
	static mainView View { get { return Editor.View; } }
	static TreeView Tree { get { return Editor.Get<TreeView>(View, "sceneGraphTree"); } }
	static Panel Info { get { return Editor.Get<Panel>(View, "panelSceneInfo"); } }

	/// <summary>File > New Scene (after its prompt): Root with the Default camera and light.</summary>
	static TreeNode NewScene()
	{
		mainView.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
		// The scene tab is selected first; switching tabs also empties the info panel and clears
		// the resource selection, as the last test checks.
		Editor.Get<TabControl>(View, "mainTabControl").SelectedIndex = 0;
		Editor.Call(View, "ResetTool", false);
		return Tree.Nodes[0];
	}

	/// <summary>
	/// Writes a box of 6 faces (or one open face) as an .xdx file beside a small ubershader, and
	/// imports it as Action > New Child from File > Frame does after its file dialog. Returns the
	/// frame the file holds.
	/// </summary>
	static TreeNode Import(string name, int faces)
	{
		// Six axis normals, one per face of a cube of side 2 centred on the origin; faces says how
		// many are written, so 1 gives a single open quad.
		Vector3[] n = { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, -1, 0), new Vector3(0, 0, 1), new Vector3(0, 0, -1) };
		StringBuilder v = new StringBuilder(), ix = new StringBuilder();
		for (int f = 0; f < faces; f++)
		{
			// u is an axis at right angles to the normal: +Y for the x faces, +Z for the y faces
			// and +X for the z faces; Cross(normal, u) gives the third edge direction.
			Vector3 u = n[f].X != 0 ? new Vector3(0, 1, 0) : n[f].Y != 0 ? new Vector3(0, 0, 1) : new Vector3(1, 0, 0);
			for (int k = 0; k < 4; k++)
			{
				// s and t walk the corners (-1,-1), (1,-1), (1,1), (-1,1). For the +X face these
				// give (1,-1,-1), (1,1,-1), (1,1,1) and (1,-1,1), and (s+1)/2, (t+1)/2 map them to
				// texture coordinates from 0 to 1.
				float s = k == 1 || k == 2 ? 1 : -1, t = k >= 2 ? 1 : -1;
				Vector3 p = n[f] + u * s + Vector3.Cross(n[f], u) * t;
				// Eight floats per vertex (position, normal, texture coordinate) match POSITION,
				// NORMAL and TEXCOORD0 in the declaration, which makes a 32-byte stride.
				v.AppendFormat("<v>{0} {1} {2} {3} {4} {5} {6} {7}</v>", p.X, p.Y, p.Z, n[f].X, n[f].Y, n[f].Z, (s + 1) / 2, (t + 1) / 2);
			}
			// Two triangles per quad, (0,1,2) and (0,2,3), offset by 4 per face, so a full box has
			// 36 indices and 12 triangles.
			ix.AppendFormat("{0} {1} {2} {0} {2} {3} ", f * 4, f * 4 + 1, f * 4 + 2, f * 4 + 3);
		}
		string dir = Path.Combine(Path.GetTempPath(), "panels" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// The vertex shader declares the three light-count selectors, the constants the material
		// editor shows and the matrix it hides; the pixel shader declares the diffuse texture
		// switch and its sampler.
		File.WriteAllText(Path.Combine(dir, "ubershader.vsh"), "//> selector num_dir_lights = 0\n//> selector num_point_lights = 0\n" +
			"//> selector num_spot_lights = 0\nfloat4x4 world_view_proj_matrix;\nfloat4 cDiffuseMaterial;\nfloat4 cSpecularMaterial;\n" +
			"float3 cWind;\nfloat cSpecularExponent;\nbool bTwoSided;\nfloat4 vs_main(float4 p : POSITION) : POSITION { return p; }\n");
		File.WriteAllText(Path.Combine(dir, "ubershader.psh"), "//> selector b_diffuse_texture = bool\nsampler diffuse_texture;\n" +
			"float4 ps_main() : COLOR { return 0; }\n");
		string file = Path.Combine(dir, name + ".xdx");
		// The draw count is faces*6 indices; the frame and model are named after name and the
		// material after name plus "Mat", the id that Selector looks up.
		File.WriteAllText(file, "<XDX version=\"1.7\"><vertexBuffer id=\"vb\"><declVB><vregVB name=\"POSITION\"/><vregVB name=\"NORMAL\"/>" +
			"<vregVB name=\"TEXCOORD0\"/></declVB>" + v + "</vertexBuffer><indexBuffer id=\"ib\">" + ix + "</indexBuffer><frame id=\"" + name +
			"\"><model id=\"" + name + "\"><pass><material id=\"" + name + "Mat\"/><streamPass vertexBuffer=\"vb\"/><draw indexBuffer=\"ib\" " +
			"primitive=\"TRIANGLELIST\" start=\"0\" count=\"" + faces * 6 + "\"/><constantPS parameter=\"Diffuse\">1 0 0 1</constantPS></pass></model></frame></XDX>");

		Tree.SelectedNode = Tree.Nodes[0];
		// AddToScene loads the file under the selected root; the resource view and the
		// light-dependent material selectors are then refreshed.
		Editor.Get<DXWindow>(View, "D3DWindow").AddToScene(file, Tree.SelectedNode);
		Editor.Call(View, "UpdateResourceView");
		Editor.Call(View, "UpdateMaterialInstancesWithLight");
		TreeNode fileNode = Tree.Nodes[0].LastNode;
		Assert.Equal(name, fileNode.Text);
		// The file's node is the root's last child, and its first child is the frame.
		return fileNode.Nodes[0];
	}

	static T Find<T>(Control root, string name) where T : Control
	{
		foreach (Control c in root.Controls)
		{
			if (c.Name == name) return (T)c;
			T found = Find<T>(c, name);
			if (found != null) return found;
		}
		return null;
	}

	static void Render()
	{
		Editor.Get<DXWindow>(View, "D3DWindow").Render();
	}

	static string Selector(string materialId, string name)
	{
		XmlMaterialNode m = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList[materialId];
		// Returns the macro definition the shader compiles with, e.g. "1" for num_dir_lights when
		// the scene has one directional light.
		return ((XmlSelectorData)m.materialShader.selectors[name]).macro.Definition;
	}

	[Fact]
	public void SelectingANodeShowsItsPanelAndTheContextMenuFollowsItsType()
	{
		TreeNode root = NewScene();
		TreeNode frame = Import("box", 6);
		TreeNode subset = frame.Nodes[0].Nodes[0].Nodes[0];
		// Each case gives a node, a label its panel must show, and whether Delete and New Child
		// are enabled; only the root allows New Child, and neither the root nor the subset can be
		// deleted.
		object[][] cases = {
			new object[] { root, "Name:", false, true }, new object[] { root.Nodes[0], "Camera", true, false },
			new object[] { root.Nodes[1], "Directional Light", true, false }, new object[] { frame.Nodes[0], "Model", true, false },
			new object[] { frame.Nodes[0].Nodes[0], "Mesh", true, false }, new object[] { subset, "Material", false, false } };
		foreach (object[] c in cases)
		{
			Tree.SelectedNode = (TreeNode)c[0];
			Assert.Contains(Info.Controls.Cast<Control>(), k => k.Text == (string)c[1]);
			Editor.Call(View, "sceneGraphFrameContextMenu_Popup", View, EventArgs.Empty);
			Assert.Equal(c[2], Editor.Get<MenuItem>(View, "menuSceneGraphContextDelete").Enabled);
			Assert.Equal(c[3], Editor.Get<MenuItem>(View, "menuSceneGraphContextNewChild").Enabled);
		}
		// The subset, selected last, leaves the material editor panel visible.
		Assert.True(Editor.Get<Panel>(View, "panelMaterialEdit").Visible);
		Assert.False(Editor.Get<MenuItem>(View, "menuSceneGraphContextRename").Enabled);
	}

	static NodeLabelEditEventArgs Rename(TreeNode node, string label)
	{
		NodeLabelEditEventArgs e = new NodeLabelEditEventArgs(node, label);
		// Any dialog with a non-empty caption fails the rename, while dialogs with an empty
		// caption are let through; the returned args tell whether the edit was cancelled.
		Assert.Empty(Editor.Answer(() => Editor.Call(View, "sceneGraphTree_AfterLabelEdit", Tree, e)).Where(c => c != ""));
		return e;
	}

	[Fact]
	public void NewChildFrameIsNamedInPlaceAndBlankOrDuplicateNamesAreRefused()
	{
		TreeNode root = NewScene();
		Tree.SelectedNode = root;
		mainView.bIsEdited = false;
		Editor.Click("menuActionNewChildFrame_Click");
		Editor.Click("menuActionNewChildFrame_Click");
		Assert.True(mainView.bIsEdited);
		// The two new frames follow the Default camera and light, at indices 2 and 3.
		TreeNode first = root.Nodes[2], second = root.Nodes[3];
		Assert.IsType<TOOLFrame>(second.Tag);
		Assert.False(Rename(first, "Arm").CancelEdit);
		Assert.Equal("Arm", first.Text);
		// A name the scene already has, or a blank one, sets CancelEdit.
		Assert.True(Rename(second, "Arm").CancelEdit);
		Assert.True(Rename(second, "").CancelEdit);
		Assert.Equal("", second.Text);
		// Renaming a light node renames its light's id as well.
		Assert.False(Rename(root.Nodes[1], "Sun").CancelEdit);
		Assert.Equal("Sun", ((GEMLight)root.Nodes[1].Tag).baseLight.lightId);
	}

	[Fact]
	public void DeleteRemovesALightAndRecountsTheMaterialsButNeverTheRoot()
	{
		TreeNode root = NewScene();
		Import("lit", 6);
		Tree.SelectedNode = root;
		Editor.Click("menuActionNewChildLight_Click");
		TreeNode light = root.LastNode;
		// The new light is counted: lit's material now compiles with num_dir_lights 2, one for it
		// and one for the Default light.
		Assert.Equal("New Light 2", light.Text);
		Assert.Contains(light, DXWindow.lights.Cast<TreeNode>());
		Assert.Equal("2", Selector("litMat", "num_dir_lights"));

		Tree.SelectedNode = light;
		Editor.Click("menuSceneGraphContextDelete_Click");
		Assert.DoesNotContain(light, DXWindow.lights.Cast<TreeNode>());
		Assert.False(XmlLightNode.LightList.Contains("New Light 2"));
		Assert.Equal("1", Selector("litMat", "num_dir_lights"));

		Tree.SelectedNode = root;
		// Delete with the root selected does nothing; the root keeps its camera, its light and the
		// imported file, 3 children.
		Editor.Click("menuSceneGraphContextDelete_Click");
		Assert.Same(root, Tree.Nodes[0]);
		Assert.Equal(3, root.Nodes.Count);
	}

	[Fact]
	public void UncheckingAFrameHidesItsSubtreeInThePreview()
	{
		NewScene();
		TreeNode frame = Import("box", 6);
		Render();
		// The box draws 12 triangles; unchecking the file node unchecks the whole subtree, which
		// then draws none until it is checked again.
		Assert.Equal(12, DXWindow.polyCount);
		frame.Parent.Checked = false;
		Assert.False(frame.Nodes[0].Nodes[0].Checked);
		Render();
		Assert.Equal(0, DXWindow.polyCount);
		frame.Parent.Checked = true;
		Render();
		Assert.Equal(12, DXWindow.polyCount);
	}

	static float Cell(string grid, int row, string column)
	{
		// Reads a float from a DataGrid bound to a DataView whose columns are named by index as
		// strings.
		return (float)((DataView)Find<DataGrid>(Info, grid).DataSource)[row][column];
	}

	[Fact]
	public void FramePanelEditsMoveTheWorldTransformTheSceneRendersWith()
	{
		NewScene();
		TreeNode frame = Import("box", 6);
		Tree.SelectedNode = frame.Parent;
		mainView.bIsEdited = false;
		Find<NumericUpDown>(Info, "numericUpDownLPosX").Value = 5;
		Find<NumericUpDown>(Info, "numericUpDownLScaleY").Value = 2;
		Assert.True(mainView.bIsEdited);
		// The grid shows the local matrix transposed from DirectX's layout: x translation 5 is at
		// row 0, column 3, while the world matrix below holds it in M41.
		Assert.Equal(5f, Cell("dataLocalMatrix", 0, "3"));
		Assert.Equal(2f, Cell("dataLocalMatrix", 1, "1"));

		Tree.SelectedNode = frame;
		Find<NumericUpDown>(Info, "numericUpDownLYaw").Value = 90;
		Render();
		Matrix world = ((TOOLFrame)frame.Tag).worldTransform;
		Assert.Equal(5f, world.M41, 4);
		Assert.Equal(2f, world.M12, 4);
		// Selecting away and back rebuilds the frame's panel, so the global matrix and yaw field
		// are read from the stored transform and not left over from the edit.
		Tree.SelectedNode = frame.Parent;
		Tree.SelectedNode = frame;
		Assert.Equal(5f, Cell("dataGlobalMatrix", 0, "3"), 4);
		Assert.Equal("90", Find<NumericUpDown>(Info, "numericUpDownLYaw").Value.ToString("0"));
	}

	[Fact]
	public void ModelAndMeshPanelsSetBoundsStencilAndBasisData()
	{
		NewScene();
		TreeNode model = Import("box", 6).Nodes[0], mesh = model.Nodes[0];
		Tree.SelectedNode = model;
		mainView.bIsEdited = false;
		Find<ComboBox>(Info, "comboModelBounds").SelectedIndex = 2;
		Assert.Equal(XmlBoundsType.OrientedBoundingBox, ((TOOLModel)model.Tag).boundingVolume);
		Assert.True(mainView.bIsEdited);

		Tree.SelectedNode = mesh;
		GEMMesh gem = (GEMMesh)mesh.Tag;
		// Six quads with 4 unshared vertices and 2 triangles each give 12 faces, 24 vertices and
		// 36 indices.
		Assert.Equal(new[] { "12", "24", "36" }, new[] { "textBoxFaceCount", "textBoxVertexCount", "textBoxIndexCount" }.Select(b => Find<TextBox>(Info, b).Text));
		Find<Button>(Info, "buttonCalcBasisSpace").PerformClick();
		VertexBufferData vb = (VertexBufferData)gem.baseMesh.vertexBuffers["vb"];
		// Basis data adds 36 bytes, nine floats, to each vertex's 32; the six read below start
		// right after the original 32 bytes.
		Assert.Equal(32 + 36, vb.stride);
		// The first face's u runs along +Y and v along +Z: the Tangent slot holds +Y.
		Microsoft.DirectX.Direct3D.GraphicsStream data = vb.vertexBuffer.Lock(0, 0, Microsoft.DirectX.Direct3D.LockFlags.NoSystemLock);
		// Offset 32 is the first vertex's first added float; the buffer is unlocked after the
		// read.
		data.Seek(32, SeekOrigin.Begin);
		Assert.Equal(new[] { 0f, 1f, 0f, 0f, 0f, 1f }, Enumerable.Range(0, 6).Select(i => (float)Math.Round((float)data.Read(typeof(float)), 4)));
		vb.vertexBuffer.Unlock();
		Assert.True(gem.tangentsRequested && gem.binormalsRequested);

		Find<ComboBox>(Info, "comboBoxMeshType").SelectedIndex = 1;
		Assert.Equal(XmlMeshType.GPUStencil, gem.meshType);
		Assert.True(gem.baseMesh.vertexBuffers.Contains("GPUStencil"));
		// The closed box passes the check, which reports through a message box with that caption.
		Assert.Equal(new[] { "Mesh is Manifold!" }, Editor.Answer(() => Editor.Click("menuActionCheckManifold_Click")));

		TreeNode open = Import("face", 1).Nodes[0].Nodes[0];
		Tree.SelectedNode = open;
		ComboBox type = Find<ComboBox>(Info, "comboBoxMeshType");
		// A single open quad is not manifold: choosing GPUStencil shows an error, and both the
		// combo and the mesh type fall back to Basic.
		Assert.Equal(new[] { "Manifold Shadow Error" }, Editor.Answer(() => type.SelectedIndex = 1));
		Assert.Equal(0, type.SelectedIndex);
		Assert.Equal(XmlMeshType.Basic, ((GEMMesh)open.Tag).meshType);
	}

	/// <summary>Selects the subset's material editor tree node whose text starts with label.</summary>
	static Panel Parameter(string label)
	{
		Panel edit = Editor.Get<Panel>(View, "panelMaterialEdit");
		TreeView tree = Find<TreeView>(edit, "treeViewShaderParameters");
		Func<TreeNodeCollection, TreeNode> find = null;
		// Finds the first node in tree order whose text starts with label; a parent is matched
		// before its children.
		find = ns => ns.Cast<TreeNode>().Select(n => n.Text.StartsWith(label) ? n : find(n.Nodes)).FirstOrDefault(n => n != null);
		tree.SelectedNode = find(tree.Nodes);
		// Null when no node matches, which is how a hidden engine parameter such as
		// world_view_proj_matrix is detected.
		return tree.SelectedNode == null ? null : Find<Panel>(edit, "panelParameterInfo");
	}

	[Fact]
	public void SubsetMaterialEditorEditsColourVectorScalarAndBoolParametersAndHidesEngineOnes()
	{
		NewScene();
		Tree.SelectedNode = Import("box", 6).Nodes[0].Nodes[0].Nodes[0];
		XmlMaterialNode material = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList["boxMat"];
		Assert.Null(Parameter("world_view_proj_matrix"));
		mainView.bIsEdited = false;

		Color blue = Color.FromArgb(255, 0, 0, 255);
		// Edit opens a colour dialog; Answer sets its selection to blue and presses OK.
		Assert.Equal(new[] { "Color" }, Editor.Answer(() => Find<Button>(Parameter("cDiffuseMaterial"), "buttonEdit").PerformClick(), blue));
		Assert.Equal(blue, material.GetColor("cDiffuseMaterial"));
		Assert.True(mainView.bIsEdited);
		Find<NumericUpDown>(Parameter("cWind"), "numericUpDownVectorY").Value = 0.5m;
		Assert.Equal(0.5f, ((Parameter)material.materialParameters["cWind"]).vValue[0].Y);
		Find<NumericUpDown>(Parameter("cSpecularExponent"), "numericUpDownScalar").Value = 32;
		Assert.Equal(32f, ((Parameter)material.materialParameters["cSpecularExponent"]).fValue);
		// With clamping on, each clamp limit edited on the reopened parameter keeps the other one.
		Find<CheckBox>(Parameter("cSpecularExponent"), "checkBoxClamp").Checked = true;
		// Each Parameter call reselects a node and rebuilds the panel from the stored parameter;
		// switching to cWind and back between the two clamp edits forces that rebuild.
		Find<NumericUpDown>(Parameter("cSpecularExponent"), "numericUpDownMaxClamp").Value = 70;
		Parameter("cWind");
		Find<NumericUpDown>(Parameter("cSpecularExponent"), "numericUpDownMinClamp").Value = 5;
		Assert.Equal(70f, ((Parameter)material.materialParameters["cSpecularExponent"]).MaxClamp);
		Parameter("cWind");
		Find<NumericUpDown>(Parameter("cSpecularExponent"), "numericUpDownMaxClamp").Value = 50;
		Assert.Equal(5f, ((Parameter)material.materialParameters["cSpecularExponent"]).MinClamp);
		Find<CheckBox>(Parameter("bTwoSided"), "checkBoxBoolean").Checked = true;
		Assert.True(((Parameter)material.materialParameters["bTwoSided"]).bValue[0]);
	}

	[Fact]
	public void ToggledSelectorRecompilesTheShaderAndTextureParameterOpensTheTextureEditor()
	{
		NewScene();
		Tree.SelectedNode = Import("box", 6).Nodes[0].Nodes[0].Nodes[0];
		// Turning on the diffuse texture selector recompiles the pixel shader, whose source is
		// written to temp.psh in the temp folder with the selector defined.
		Find<CheckBox>(Parameter("b_diffuse_texture"), "checkBoxBoolean").Checked = true;
		Assert.Equal("1", Selector("boxMat", "b_diffuse_texture"));
		Assert.Contains("#define b_diffuse_texture 1", File.ReadAllText(Path.GetTempPath() + "temp.psh"));
		// The node's label then shows the selector's new value.
		Assert.NotNull(Parameter("b_diffuse_texture = True"));

		Find<Button>(Parameter("diffuse_texture"), "buttonEdit").PerformClick();
		// Edit on a texture parameter opens a TextureEdit form titled with the material and
		// sampler names; it is closed so later tests do not find it open.
		Form edit = Application.OpenForms.Cast<Form>().Single(f => f is TextureEdit);
		Assert.Equal("Texture - Resource ID 'boxMat:diffuse_texture'", edit.Text);
		edit.Close();
	}

	[Fact]
	public void CameraPanelEditsTheCameraThePreviewProjectsWith()
	{
		TreeNode root = NewScene();
		Import("box", 6);
		Tree.SelectedNode = root.Nodes[0];
		XmlCameraNode camera = ((GEMCamera)root.Nodes[0].Tag).baseCamera;
		mainView.bIsEdited = false;
		Find<NumericUpDown>(Info, "numericUpDownPosZ").Value = -10;
		Find<NumericUpDown>(Info, "numericUpDownUpY").Value = 1;
		Assert.Equal(new Vector3(0, 0, -10), camera.vFrom);
		Render();
		// A perspective projection makes M34 non-zero; after switching to orthographic it is 0.
		Assert.NotEqual(0f, Scene.matWorldViewProj.M34);
		Find<RadioButton>(Info, "radioButtonOrthographic").Checked = true;
		Find<NumericUpDown>(Info, "numericUpDownOWidth").Value = 40;
		Find<NumericUpDown>(Info, "numericUpDownPZN").Value = 2;
		Assert.True(mainView.bIsEdited);
		Assert.Equal(XmlProjectionType.Orthographic, camera.projection);
		Assert.Equal(new[] { 40f, 2f }, new[] { camera.width, camera.zNear });
		Render();
		Assert.Equal(0f, Scene.matWorldViewProj.M34);
	}

	[Fact]
	public void LightTypeChangeRebuildsThePanelAndRecountsTheMaterialsLights()
	{
		TreeNode root = NewScene();
		Import("lit", 6);
		Tree.SelectedNode = root.Nodes[1];
		string[] panels = { "Ambient Light", "Point Light", "Directional Light", "Spot Light", "Projected Light" };
		string[] counts = { "num_dir_lights", "num_point_lights", "num_spot_lights" };
		string[] counted = { "", "num_point_lights", "num_dir_lights", "num_spot_lights", "" };
		// The order goes from the default Directional (index 2) through every other type and ends
		// back at 2, so every step is a real change.
		foreach (int type in new[] { 1, 3, 4, 0, 2 })
		{
			mainView.bIsEdited = false;
			Find<ComboBox>(Info, "comboBoxLightType").SelectedIndex = type;
			Assert.True(mainView.bIsEdited);
			Assert.Equal(panels[type], Info.Controls[0].Text);
			// counted holds the selector that should read 1 for each type in panels order; ambient
			// and projected count in none, so all three read 0 for them.
			Assert.Equal(counts.Select(c => c == counted[type] ? "1" : "0"), counts.Select(c => Selector("litMat", c)));
		}
	}

	static string Bitmap(string name)
	{
		string file = Path.Combine(Directory.GetCurrentDirectory(), name);
		using (Bitmap b = new Bitmap(4, 4))
		{
			for (int x = 0; x < 4; x++)
				for (int y = 0; y < 4; y++)
					b.SetPixel(x, y, Color.FromArgb(x * 60, 0, 0));
			b.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
		}
		return file;
	}

	[Fact]
	public void ProjectedLightTakesATypedTexture()
	{
		TreeNode root = NewScene();
		Import("box", 6);
		Tree.SelectedNode = root.Nodes[1];
		Find<ComboBox>(Info, "comboBoxLightType").SelectedIndex = 4;
		TextBox texture = Find<TextBox>(Info, "textProjectedTexture");
		texture.Text = Bitmap("slide.bmp");
		// OnLeave is called directly because the box never loses focus in the test; leaving the
		// box is what loads the typed path.
		Editor.Call(texture, "OnLeave", EventArgs.Empty);
		XmlLightNode light = ((GEMLight)root.Nodes[1].Tag).baseLight;
		Assert.Equal(texture.Text, light.textureNode.source);
		Assert.NotNull(light.textureNode.d3dTexture);
		Assert.NotNull(Find<Panel>(Info, "panelProjectedTexture").BackgroundImage);
	}

	[Fact]
	public void ResourcesTabEditsTexturesMakesNormalMapsShowsPanelsAndResetsOnTabSwitch()
	{
		NewScene();
		Import("box", 6);
		TreeView resources = Editor.Get<TreeView>(View, "resourceTreeView");
		Editor.Get<TabControl>(View, "mainTabControl").SelectedIndex = 1;
		// The first group's first node is a texture; groups 1 to 3 hold the base mesh, material
		// and shader, whose panels are checked below.
		TreeNode texture = resources.Nodes[0].Nodes[0];
		XmlTextureNode node = (XmlTextureNode)texture.Tag;
		resources.SelectedNode = texture;
		mainView.bIsEdited = false;
		Find<TextBox>(Info, "textBoxRGBFilename").Text = Bitmap("height.bmp");
		Find<TextBox>(Info, "textBoxAlphaFilename").Text = Bitmap("alpha.bmp");
		Find<CheckBox>(Info, "checkBoxAlphaEnable").Checked = true;
		Find<RadioButton>(Info, "radioButtonWhite").Checked = true;
		Find<NumericUpDown>(Info, "numericUpDownBumpHeight").Value = 50;
		Assert.True(mainView.bIsEdited);
		Assert.True(node.useAlpha && node.transparentColor == Color.White && node.bumpHeight == 50);
		Assert.EndsWith("alpha.bmp", node.alphaSource);

		// Selecting another node and back reloads the panel from the texture, so the alpha preview
		// and the width of 4 come from what was stored.
		resources.SelectedNode = resources.Nodes[1];
		resources.SelectedNode = texture;
		Assert.NotNull(Find<Panel>(Info, "panelAlphaTexture").BackgroundImage);
		Assert.Equal(4, Find<NumericUpDown>(Info, "numericUpDownRGBWidth").Value);
		// The normal map is written beside the height image as height_norm.dds and becomes the
		// texture's source.
		Find<Button>(Info, "buttonMakeNormalMap").PerformClick();
		Assert.Equal(Path.Combine(Directory.GetCurrentDirectory(), "height_norm.dds"), node.source);
		Bitmap normal = (Bitmap)mainView.CheckImageFileValid(node.source);
		// The ramp rises along x, so red is at most 126 at the left edge and at least 129 at the
		// right, while green stays between 126 and 128 because nothing changes along y.
		Assert.InRange(normal.GetPixel(0, 1).R, 0, 126);
		Assert.InRange(normal.GetPixel(3, 1).R, 129, 255);
		Assert.InRange(normal.GetPixel(1, 1).G, 126, 128);

		string[] panels = { "Base Mesh", "Base Material", "Base Shader" };
		for (int i = 0; i < 3; i++)
		{
			resources.SelectedNode = resources.Nodes[i + 1].Nodes[0];
			Assert.Equal(panels[i], Info.Controls[0].Text);
		}
		// Switching back to the scene tab empties the info panel and clears the resource
		// selection.
		Editor.Get<TabControl>(View, "mainTabControl").SelectedIndex = 0;
		Assert.Empty(Info.Controls);
		Assert.Null(resources.SelectedNode);
	}
}
