/*
 * Exercises the scene editor's File menu, New Child from File and the material Browse button by
 * calling the shared main window's handlers through Editor and answering the modal dialogs they
 * open. Each test gets a fresh temporary folder holding small.xdx, clears the edited flag and
 * starts from a new scene, so every test begins with the default camera and light plus whatever it
 * imports. The tree is checked through Names, which flattens it into one bracketed string.
 * Materials, textures, lights and cameras are checked through the static lists that loading fills.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DirectX;
using TOOL;
using Xunit;

/// <summary>The File menu, New Child from File and the material Browse button, run through their handlers.</summary>
public class FileJobsTests
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "filejobs" + Guid.NewGuid().ToString("N"));
	readonly string xdx;

	public FileJobsTests()
	{
		Directory.CreateDirectory(dir);
		xdx = Path.Combine(dir, "small.xdx");
		// small.xdx is the sample text from XDX20FileParserTests; Imported below is the tree it
		// gives.
		File.WriteAllText(xdx, XDX20FileParserTests.Xdx);
		// Cleared before New Scene so that no save prompt opens, since the window is shared
		// between tests and may be left edited.
		mainView.bIsEdited = false;
		Editor.Click("menuFileNewScene_Click");
	}

	static mainView View { get { return Editor.View; } }

	/// <summary>Runs a handler whose next modal dialog is answered with button (and file).</summary>
	static void Run(string handler, string button, string file = null)
	{
		// The answer is the button alone or "button:file", the form that Answer splits at its
		// first colon.
		Editor.Answer(() => Editor.Click(handler), file == null ? button : button + ":" + file);
	}

	/// <summary>The tree's names, e.g. "Root(Default,Default)".</summary>
	static string Names(TreeNode node)
	{
		// A node with children a and b gives "n(a,b)"; a leaf gives only its own text.
		string s = node.Text;
		for(int i = 0; i < node.Nodes.Count; i++)
			s += (i == 0 ? "(" : ",") + Names(node.Nodes[i]) + (i == node.Nodes.Count - 1 ? ")" : "");
		return s;
	}

	/// <summary>
	/// Root holds the Default camera and light, then the file node small with frame box, model
	/// box0, mesh box1, subset red and the light sun.
	/// </summary>
	const string Imported = "Root(Default,Default,small(box(box0(box1(red)),sun)))";

	[Fact]
	public void NewSceneOnAnEditedSceneCancelKeepsYesSavesNoDiscards()
	{
		Run("menuFileOpenScene_Click", "Open", xdx);
		mainView.bIsEdited = true;

		// Cancel on the save prompt keeps the imported tree and the edited flag.
		Run("menuFileNewScene_Click", "Cancel");
		Assert.Equal(Imported, Names(View.rootNode));
		Assert.True(mainView.bIsEdited);

		string file = Path.Combine(dir, "kept.xedx");
		// Yes answers the save prompt and the Save answer fills the file dialog that follows; only
		// after saving is the tree reset.
		Editor.Answer(() => Editor.Click("menuFileNewScene_Click"), "Yes", "Save:" + file);
		Assert.Equal("Root(Default,Default)", Names(View.rootNode));
		Assert.False(mainView.bIsEdited);

		Run("menuFileOpenScene_Click", "Open", file);
		Assert.Equal(Imported, Names(View.rootNode));
		mainView.bIsEdited = true;
		// No discards the edits and the new scene replaces the tree.
		Run("menuFileNewScene_Click", "No");
		Assert.Equal("Root(Default,Default)", Names(View.rootNode));
	}

	[Fact]
	public void ClosingAnEditedSceneAsksToSave()
	{
		mainView.bIsEdited = true;
		CancelEventArgs e = new CancelEventArgs();
		// OnClosing is called directly with its event args; Cancel on the prompt sets e.Cancel so
		// the window stays open, while No lets it close.
		Editor.Answer(() => Editor.Call(View, "OnClosing", e), "Cancel");
		Assert.True(e.Cancel);

		e = new CancelEventArgs();
		Editor.Answer(() => Editor.Call(View, "OnClosing", e), "No");
		Assert.False(e.Cancel);
	}

	[Fact]
	public void SaveAsShowsTheFileInTheTitleAndSaveWritesItAgain()
	{
		mainView.bIsEdited = true;
		// Cancelling the file dialog writes nothing and keeps the edited flag.
		Run("menuFileSaveAsScene_Click", "Cancel");
		Assert.True(mainView.bIsEdited);
		Run("menuFileSaveAsScene_Click", "Save", Path.Combine(dir, "first.xedx"));
		string file = Path.Combine(dir, "scene.xedx");
		// After two Save As runs the title follows the latest file, and plain Save below writes to
		// it again.
		Run("menuFileSaveAsScene_Click", "Save", file);
		Assert.False(mainView.bIsEdited);
		Assert.Equal("Scene Editor - " + file, View.Text);
		Assert.True(File.Exists(file));

		File.Delete(file);
		mainView.bIsEdited = true;
		// Save needs no dialog once the scene has a file; it recreates the deleted scene.xedx.
		Editor.Click("menuFileSave_Click");
		Assert.True(File.Exists(file));
	}

	[Fact]
	public void OpenImportsAnXdxAndBringsBackASavedScene()
	{
		// The red material takes a diffuse texture from beside the .xdx.
		File.WriteAllText(xdx, XDX20FileParserTests.Xdx.Replace("<stream", @"<textureState texture=""t"" map=""DIFFUSE""/><stream")
			.Replace("</XDX>", @"<texture id=""t"" source=""a.bmp""/></XDX>"));
		// A 2 by 2 bitmap is enough for the texture to load.
		using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(2, 2))
			bmp.Save(Path.Combine(dir, "a.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
		Run("menuFileOpenScene_Click", "Open", xdx);
		File.Delete(Path.Combine(mainView.MediaDirectory, "a.bmp")); // the import's copy in the media folder
		Assert.Equal(Imported, Names(View.rootNode));
		// Nodes[2] is small, and four levels down is mesh box1, whose base mesh has 3 vertices.
		Assert.Equal(3, ((GEMMesh)View.rootNode.Nodes[2].Nodes[0].Nodes[0].Nodes[0].Tag).baseMesh.vertexCount);
		// The ubershader's constants and selectors show as the material's parameters.
		XmlMaterialNode red = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList["red"];
		Assert.Equal(System.Drawing.Color.Red.ToArgb(), red.GetColor("cDiffuseMaterial").ToArgb());
		Assert.True(((Parameter)red.materialColors["cDiffuseMaterial"]).isCompiledIn);
		Assert.Equal("1", ((XmlSelectorData)red.materialShader.selectors["vertex_color"]).macro.Definition);
		// Edits as the frame, light, camera and material panels make them.
		TOOLFrame frame = (TOOLFrame)View.rootNode.Nodes[2].Nodes[0].Tag;
		frame.position = new Vector3(1, 2, 3);
		frame.rotation = new Vector3(0.5f, 0.25f, 0.125f);
		((GEMCamera)View.rootNode.Nodes[0].Tag).baseCamera.SetCameraDirection(new Vector3(0, 0, -10), new Vector3(0, 0, 0), new Vector3(0, 1, 0));
		((GEMLight)View.rootNode.Nodes[1].Tag).baseLight.lightColor = System.Drawing.Color.Blue;
		View.rootNode.Nodes[1].Checked = false;
		red.SetParameter("cSpecularExponent", 32.5f);
		// Describe captures the whole tree with these edits so that the reopened scene can be
		// compared with it in one check.
		string before = XDX20FileParserTests.Describe(View.rootNode);
		// Saved into another folder, which then holds the shaders and the texture too.
		string file = Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "other")).FullName, "scene.xedx");
		Run("menuFileSaveAsScene_Click", "Save", file);
		Editor.Get<TreeView>(View, "sceneGraphTree").SelectedNode = View.rootNode.Nodes[2].Nodes[0].Nodes[0].Nodes[0].Nodes[0];
		Editor.Click("menuFileNewScene_Click");

		Run("menuFileOpenScene_Click", "Open", file);
		Assert.Equal(before, XDX20FileParserTests.Describe(View.rootNode));
		Assert.NotNull(((XmlTextureNode)XmlTextureNode.TextureList["red:t"]).d3dTexture);
		Assert.Equal("Scene Editor - " + file, View.Text);
		// Reopening gives the Default light and sun, and one camera, instead of adding to what the
		// earlier scene held.
		Assert.Equal(2, DXWindow.lights.Count);
		Assert.Single(DXWindow.cameras);
		// Rendering the reopened scene must not throw.
		Editor.Call(View, "Render");
	}

	[Fact]
	public void NewChildFromFileFrameLoadsUnderTheSelectedNode()
	{
		Run("menuFileOpenScene_Click", "Open", xdx);
		string file = Path.Combine(dir, "scene.xedx");
		Run("menuFileSaveAsScene_Click", "Save", file);
		Editor.Click("menuFileNewScene_Click");
		TreeView tree = Editor.Get<TreeView>(View, "sceneGraphTree");

		// Nodes[1] is the Default light; both files are loaded as its children.
		tree.SelectedNode = View.rootNode.Nodes[1];
		Run("menuActionNewChildFileFrame_Click", "Open", file);
		// The second file turns its light into a spot light with direction (-0.5, 0.6124, 0.6124).
		File.WriteAllText(xdx, XDX20FileParserTests.Xdx.Replace("type=\"POINT\"", "type=\"SPOT\" direction=\"-0.5 0.6123724 0.6123724\""));
		Run("menuActionNewChildFileFrame_Click", "Open", xdx);
		// The renamed spot light keeps its own direction, and its panel opens.
		TreeNode sun1 = View.rootNode.Nodes[1].Nodes[1].Nodes[0].Nodes[1];
		XmlLightNode light = ((GEMLight)sun1.Tag).baseLight;
		Assert.Equal("sun1", light.lightId);
		Assert.Equal(new[] { -0.5f, 0.6124f, 0.6124f }, new[] { light.vDirection.X, light.vDirection.Y, light.vDirection.Z }.Select(f => (float)Math.Round(f, 4)));
		tree.SelectedNode = sun1;
		// Names the scene has already are numbered.
		Assert.Equal("Root(Default,Default(Root(Default1,Default1,small(box(box0(box1(red)),sun))),small(box1(box01(box11(red)),sun1))))",
			Names(View.rootNode));
		// Four lights: the Default light, the .xedx's Default1 and sun, and the spot light sun1.
		Assert.Equal(4, DXWindow.lights.Count);
		Assert.True(mainView.bIsEdited);
	}

	[Fact]
	public void NewChildFromFileMeshGoesIntoTheSelectedModel()
	{
		Run("menuFileOpenScene_Click", "Open", xdx);
		string file = Path.Combine(dir, "scene.xedx");
		Run("menuFileSaveAsScene_Click", "Save", file);
		TreeNode model = View.rootNode.Nodes[2].Nodes[0].Nodes[0];
		Editor.Get<TreeView>(View, "sceneGraphTree").SelectedNode = model;

		// Each mesh file adds its mesh under the model beside box1, renamed box11 and then box111.
		Run("menuActionNewChildFileMesh_Click", "Open", file);
		Run("menuActionNewChildFileMesh_Click", "Open", xdx);
		// A file that holds no mesh adds nothing.
		File.WriteAllText(Path.Combine(dir, "empty.xdx"), "<XDX version=\"1.7\"/>");
		Run("menuActionNewChildFileMesh_Click", "Open", Path.Combine(dir, "empty.xdx"));
		Assert.Equal("box0(box1(red),box11(red),box111(red))", Names(model));
		// The model's mesh list grows with the tree: 3 meshes after two loads and one file with no
		// mesh.
		Assert.Equal(3, ((TOOLModel)model.Tag).meshes.Count);
	}

	[Fact]
	public void BrowseLoadsABaseMaterialIntoTheSelectedSubset()
	{
		Run("menuFileOpenScene_Click", "Open", xdx);
		string shaders = Path.Combine(mainView.MediaDirectory, "ubershader");
		string xml = Path.Combine(dir, "gold.xml");
		// gold.xml names the media folder's ubershader by absolute path and defines the base
		// material Gold with cSpecularExponent 40.
		File.WriteAllText(xml, @"<XEDX version=""2.0"">
  <shader id=""ubershader""><vertexShader file=""" + shaders + @".vsh"" entry=""vs_main"" target=""vs_2_0"" type=""HLSL""/>
    <pixelShader file=""" + shaders + @".psh"" entry=""ps_main"" target=""ps_2_0"" type=""HLSL""/></shader>
  <material id=""Gold"" instanced=""False"" shader=""ubershader"">
    <parameter name=""cSpecularExponent"" class=""Scalar"" type=""Float"" rows=""1"" columns=""1"" value=""40""/>
  </material>
</XEDX>");
		Editor.Get<TreeView>(View, "sceneGraphTree").SelectedNode = View.rootNode.Nodes[2].Nodes[0].Nodes[0].Nodes[0].Nodes[0];
		Control panel = Editor.Get<Panel>(View, "panelMaterialEdit");
		// The Browse button sits inside the panel's first control, so it is found by a recursive
		// search.
		Button browse = (Button)panel.Controls[0].Controls.Find("buttonShaderBrowse", true)[0];

		// Browse opens a file dialog answered with gold.xml; the selected subset's material red
		// then takes Gold as its base, along with the value 40.
		Editor.Answer(() => browse.PerformClick(), "Open:" + xml);
		XmlMaterialNode red = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList["red"];
		Assert.Equal("Gold", red.baseMaterialId);
		Assert.Equal(40f, ((Parameter)red.materialParameters["cSpecularExponent"]).fValue);
		Assert.True(mainView.bIsEdited);
	}
}
