/*
 * Drives the main view's camera, picking, background and shader-preview handlers and checks the
 * resulting camera vectors, selection and files. A static frame holds a one-triangle scene that is
 * built on first use and rebuilt by the Zoom All test. The constructor, which xUnit runs before
 * each test, sets rotate-camera mode and perspective and renders one frame. Tests therefore share
 * the scene and the camera state left by earlier tests. Mouse input goes through Control's
 * protected OnMouse methods on the render panel, and private fields are reached through Editor's
 * reflection helpers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX;
using TOOL;
using Xunit;

public class PreviewJobsTests
{
	// One triangle whose bounding sphere is centred at its frame's origin, radius 3; the frame sits at x = 10.
	const string Xdx = @"<XDX version=""1.7"">
  <frame id=""tri"" value=""1 0 0 0 0 1 0 0 0 0 1 0 10 0 0 1"">
    <model id=""tri""><pass><material id=""grey""/><stream vertexBuffer=""vb""/>
      <draw indexBuffer=""ib"" primitive=""TRIANGLELIST"" start=""0"" count=""3""/></pass></model>
  </frame>
  <vertexBuffer id=""vb""><declVB><vregVB name=""POSITION""/><vregVB name=""NORMAL""/></declVB>
    <v>-3 0 0 0 0 -1</v><v>3 0 0 0 0 -1</v><v>0 1 0 0 0 -1</v></vertexBuffer>
  <indexBuffer id=""ib"">0 1 2</indexBuffer>
</XDX>";
	/// <summary>
	/// This is static because xUnit makes a new instance for each test, while the scene must
	/// outlive them.
	/// </summary>
	static TreeNode frame;

	public PreviewJobsTests()
	{
		mainView.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
		if (frame == null)
			frame = NewSceneWithTriangle();
		// A standard view, then one frame so the view inverse follows the camera, as the render loop does.
		Editor.Click("menuMouseModeRotateCamera_Click");
		Editor.Click("menuViewPerspective_Click");
		Render();
	}

	// A new scene, as File > New makes it, with the triangle's frame under Root.
	static TreeNode NewSceneWithTriangle()
	{
		Editor.Call(Editor.View, "ResetTool", false);
		string dir = Path.Combine(Path.GetTempPath(), "preview" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "tri.xdx"), Xdx);
		TreeNode node = new TreeNode();
		new TOOLFrame(node, Path.Combine(dir, "tri.xdx"), Editor.View.rootNode);
		node.Checked = true;
		Editor.View.rootNode.Nodes.Add(node);
		// The first child of the new node is what the tests treat as the triangle's frame; its
		// first child is the model that a click selects.
		return node.Nodes[0];
	}

	/// <summary>
	/// The active camera is the first entry of DXWindow.cameras, whose tree node carries a
	/// GEMCamera in its Tag.
	/// </summary>
	static XmlCameraNode Camera { get { return ((GEMCamera)((TreeNode)DXWindow.cameras[0]).Tag).baseCamera; } }
	static TreeView Tree { get { return Editor.Get<TreeView>(Editor.View, "sceneGraphTree"); } }
	static void Render() { Editor.Call(Editor.View, "Render"); }

	static void Mouse(string what, int x, int y)
	{
		Panel panel = Editor.Get<Panel>(Editor.Get<DXWindow>(Editor.View, "D3DWindow"), "renderPanel");
		// A left-button event with one click goes straight to the panel's own mouse handlers, as a
		// real mouse would.
		typeof(Control).GetMethod("OnMouse" + what, BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
	}

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		// Passes when the vectors differ by less than 0.001 in length; on failure the message
		// shows the actual vector.
		Assert.True((expected - actual).Length() < 1e-3f, actual.X + "," + actual.Y + "," + actual.Z);
	}

	[Fact]
	public void ZoomAllFramesTheScenesBoundingSphere()
	{
		// The new scene's default camera has the Zoom Default view, whose direction and up Zoom All keeps.
		frame = NewSceneWithTriangle();
		AssertNear(new Vector3(0, 0, 1), Camera.vAt - Camera.vFrom);
		Render();
		Editor.Click("menuViewZoomAll_Click");

		AssertNear(new Vector3(10, 0, 0), Camera.vAt);
		// The frame's translation puts the sphere's centre at x = 10 with radius 3; the eye sits
		// 7.5 back along the kept view direction, 2.5 times the radius.
		AssertNear(new Vector3(10, 0, -7.5f), Camera.vFrom);
		AssertNear(new Vector3(0, -1, 0), Camera.vUp);
	}

	[Fact]
	public void ZoomActiveObjectOnASubsetFramesItsMeshAndZoomDefaultLooksAlongZ()
	{
		// The node three levels below the frame is a subset of the model, and the camera still
		// frames the whole mesh.
		Tree.SelectedNode = frame.Nodes[0].Nodes[0].Nodes[0];
		Editor.Click("menuViewZoomActiveObj_Click");
		AssertNear(new Vector3(10, 0, 0), Camera.vAt);
		// The distance is the same 7.5 as for Zoom All, because this mesh is the only one in the
		// scene.
		Assert.Equal(7.5f, (Camera.vFrom - Camera.vAt).Length(), 3);

		Editor.Click("menuViewZoomDefault_Click");
		AssertNear(new Vector3(0, 0, 0), Camera.vFrom);
		AssertNear(new Vector3(0, 0, 1), Camera.vAt);
		AssertNear(new Vector3(0, -1, 0), Camera.vUp);
	}

	[Fact]
	public void TopViewLooksDownOnTheTargetAfterAZoom()
	{
		Editor.Click("menuViewZoomAll_Click");
		Editor.Click("menuViewTop_Click");

		Vector3 direction = Camera.vFrom - Camera.vAt;
		direction.Normalize();
		// The unit vector from target to eye is +z, while the target stays where Zoom All left it.
		AssertNear(new Vector3(0, 0, 1), direction);
		AssertNear(new Vector3(10, 0, 0), Camera.vAt);
	}

	[Fact]
	public void DragInRotateCameraModeOrbitsTheTarget()
	{
		Vector3 before = Camera.vFrom - Camera.vAt, at = Camera.vAt;
		Mouse("Down", 100, 100);
		Mouse("Move", 130, 100);
		Render();
		Mouse("Up", 130, 100);

		// 30 pixels at 0.01 each turn the view direction by atan(0.3) at the same distance.
		Vector3 after = Camera.vFrom - Camera.vAt;
		AssertNear(at, Camera.vAt);
		Assert.Equal(before.Length(), after.Length(), 3);
		// 30 pixels × 0.01 = 0.3, so the angle between the old and new directions is atan(0.3) ≈
		// 0.2915 rad, checked to 3 decimals.
		Assert.Equal(Math.Atan(0.3), Math.Acos(Vector3.Dot(before, after) / (before.Length() * after.Length())), 3);
	}

	[Fact]
	public void ClickInSelectModeSelectsTheModelUnderTheCursor()
	{
		// Zoom All centres the triangle, so the panel's centre pixel lies on it.
		Editor.Click("menuViewZoomAll_Click");
		Render();
		Editor.Click("menuMouseModeSelect_Click");
		Tree.SelectedNode = null;
		Panel panel = Editor.Get<Panel>(Editor.Get<DXWindow>(Editor.View, "D3DWindow"), "renderPanel");
		Mouse("Down", panel.Width / 2, panel.Height / 2);
		Render();
		Mouse("Up", panel.Width / 2, panel.Height / 2);

		Assert.Same(frame.Nodes[0], Tree.SelectedNode);
	}

	[Fact]
	public void BackgroundOkBuildsAndSavesTheCubeMap()
	{
		string face = Path.Combine(Path.GetTempPath(), "face" + Guid.NewGuid().ToString("N") + ".bmp");
		using (Bitmap bmp = new Bitmap(8, 8))
			bmp.Save(face, System.Drawing.Imaging.ImageFormat.Bmp);
		string saved = Path.Combine(mainView.BaseDirectory, "enginetextures", "cubemap.dds");
		// Both the copy under enginetextures and the one in the working directory are deleted, so
		// the asserts can only pass on files that this OK wrote.
		File.Delete(saved);
		File.Delete("cubemap.dds");

		Editor.Click("menuViewSetBackground_Click");
		SetBackground dialog = Editor.Get<SetBackground>(Editor.View, "setBackground");
		foreach (string text in new[] { "textUp", "textDown", "textLeft", "textRight", "textFront", "textBack" })
			Editor.Get<TextBox>(dialog, text).Text = face;
		Editor.Call(dialog, "buttonOK_Click", dialog, EventArgs.Empty);

		Assert.True(dialog.IsDisposed);
		// "DDS " is the four-byte magic that opens every DDS file.
		Assert.Equal("DDS ", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(saved), 0, 4));
		Assert.True(File.Exists("cubemap.dds"));
	}

	[Fact]
	public void FixedFunctionModeCompilesTheFastFfpShadersWithTheLightDefines()
	{
		// GetTempPath ends with a separator, so plain concatenation yields a file in the temp
		// folder.
		string temp = Path.GetTempPath() + "temp.vsh";
		Editor.Click("menuViewPCPreviewSettingsDrawFixedFunction_Click");
		Render();
		Assert.Contains("#define dir_light_active 1", File.ReadAllText(temp));
		Assert.Contains("high-performance", File.ReadAllText(temp));

		// In vertex-shader-only mode the source written to temp.vsh no longer has the
		// high-performance text, and the fixed-function pixel shader field is set.
		Editor.Click("menuViewPCPreviewSettingsDrawVSOnly_Click");
		Render();
		Assert.DoesNotContain("high-performance", File.ReadAllText(temp));
		Assert.NotNull(DXWindow.ffpPixelShader);
	}
}
