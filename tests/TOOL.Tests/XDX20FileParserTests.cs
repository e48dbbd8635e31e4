using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using TOOL;
using Xunit;

public class XDX20FileParserTests
{
	// One triangle with positions and packed colours, one pass with a red diffuse material.
	const string Xdx = @"<XDX version=""1.7"">
  <frame id=""box"" value=""1 0 0 0 0 1 0 0 0 0 1 0 0 0 0 1"">
    <model id=""box""><pass><material id=""red""/><stream vertexBuffer=""vb""/>
      <draw indexBuffer=""ib"" primitive=""TRIANGLELIST"" start=""0"" count=""3""/>
      <constantPS parameter=""Diffuse"">1 0 0 1</constantPS></pass></model>
    <light id=""sun"" type=""POINT"" diffuse=""1 0.5 0"" position=""0 5 0"" range=""9""/>
  </frame>
  <vertexBuffer id=""vb""><declVB><vregVB name=""POSITION""/><vregVB name=""COLOR""/></declVB><!-- count=3 stride=16 -->
    <v>0 0 0 0xFF00FF00</v><v>1 0 0 0xFF0000FF</v><v>0 1 0 0x80FF0000</v></vertexBuffer>
  <indexBuffer id=""ib""><!-- count=3 -->0 1 2</indexBuffer>
</XDX>";

	static string TempFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "xdx20" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Imports the .xdx under the scene root as File > Open does for an .xdx file.</summary>
	static TreeNode Import(mainView view, string dir)
	{
		string xdx = Path.Combine(dir, "small.xdx");
		File.WriteAllText(xdx, Xdx);
		TreeNode node = new TreeNode();
		new TOOLFrame(node, xdx, view.rootNode);
		node.Checked = true;
		view.rootNode.Nodes.Add(node);
		return node;
	}

	static string V(Vector3 v)
	{
		return v.X + "," + v.Y + "," + v.Z;
	}

	static string Bytes(Stream s)
	{
		byte[] b = new byte[s.Length];
		s.Read(b, 0, b.Length);
		return BitConverter.ToString(b);
	}

	/// <summary>The tree as text: names, tags, checks, transforms, light, camera, mesh and material values.</summary>
	static void Describe(TreeNode node, StringBuilder s, string indent)
	{
		s.Append(indent + node.Text + " " + node.Tag.GetType().Name + " " + node.Checked);
		if(node.Tag is TOOLFrame)
		{
			TOOLFrame f = (TOOLFrame)node.Tag;
			s.Append(" " + V(f.position) + " " + V(f.rotation) + " " + V(f.scale));
		}
		if(node.Tag is GEMLight)
		{
			XmlLightNode l = ((GEMLight)node.Tag).baseLight;
			s.Append(" " + l.type + " " + l.lightColor.ToArgb() + " " + V(l.position) + " " + V(l.direction) + " " + l.range);
		}
		if(node.Tag is GEMCamera)
		{
			XmlCameraNode c = ((GEMCamera)node.Tag).baseCamera;
			s.Append(" " + V(c.vFrom) + " " + V(c.vAt) + " " + c.horizFOV + " " + c.zFar);
		}
		if(node.Tag is GEMMesh)
		{
			XmlMeshNode m = ((GEMMesh)node.Tag).baseMesh;
			foreach(DictionaryEntry e in m.vertexBuffers)
			{
				VertexBuffer vb = ((VertexBufferData)e.Value).vertexBuffer;
				s.Append(" " + Bytes(vb.Lock(0, 0, LockFlags.None)));
				vb.Unlock();
			}
			IndexBuffer ib = ((IndexBufferData)m.indexBuffers.GetByIndex(0)).indexBuffer;
			s.Append(" " + Bytes(ib.Lock(0, 0, LockFlags.None)));
			ib.Unlock();
		}
		if(node.Tag is IndexBufferSubset)
		{
			XmlMaterialNode mat = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList[((IndexBufferSubset)node.Tag).materialId];
			Parameter exp = (Parameter)mat.materialParameters["cSpecularExponent"];
			s.Append(" " + mat.GetColor("cDiffuseMaterial").ToArgb() + " " + exp.fValue + " " + mat.baseMaterialId);
		}
		s.AppendLine();
		foreach(TreeNode child in node.Nodes)
			Describe(child, s, indent + " ");
	}

	static string Describe(TreeNode node)
	{
		StringBuilder s = new StringBuilder();
		Describe(node, s, "");
		return s.ToString();
	}

	[Fact]
	public void XdxImportBuildsFramesModelMeshSubsetMaterialAndLight()
	{
		mainView view = Editor.View;
		view.ResetTool(false);
		TreeNode node = Import(view, TempFolder());

		Assert.Equal("small", node.Text);
		TreeNode frame = node.Nodes[0];
		Assert.Equal("box", frame.Text);
		Assert.Equal("box0", frame.Nodes[0].Text);
		TreeNode mesh = frame.Nodes[0].Nodes[0];
		Assert.Equal("box1", mesh.Text);
		Assert.Equal(3, ((GEMMesh)mesh.Tag).baseMesh.vertexCount);
		Assert.Equal("red", mesh.Nodes[0].Text);
		Assert.Equal("sun", frame.Nodes[1].Text);
		Assert.True(DXWindow.lights.Contains(frame.Nodes[1]));

		// The ubershader's constants and selectors show as the material's parameters.
		XmlMaterialNode red = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList["red"];
		Assert.Equal(System.Drawing.Color.Red.ToArgb(), red.GetColor("cDiffuseMaterial").ToArgb());
		Assert.True(((Parameter)red.materialColors["cDiffuseMaterial"]).isCompiledIn);
		Assert.Equal("1", ((XmlSelectorData)red.materialShader.selectors["vertex_color"]).macro.Definition);
	}

	[Fact]
	public void SavedSceneLoadsBackWithTheSameTreeAndValues()
	{
		mainView view = Editor.View;
		view.ResetTool(false);
		string dir = TempFolder();
		TreeNode node = Import(view, dir);
		// Edits as the frame, light, camera and material panels make them.
		TOOLFrame frame = (TOOLFrame)node.Nodes[0].Tag;
		frame.position = new Vector3(1, 2, 3);
		frame.rotation = new Vector3(0.5f, 0.25f, 0.125f);
		((GEMCamera)view.rootNode.Nodes[0].Tag).baseCamera.SetCameraDirection(new Vector3(0, 0, -10), new Vector3(0, 0, 0), new Vector3(0, 1, 0));
		((GEMLight)view.rootNode.Nodes[1].Tag).baseLight.lightColor = System.Drawing.Color.Blue;
		view.rootNode.Nodes[1].Checked = false;
		((XmlMaterialNode)XmlMaterialNode.InstanceMaterialList["red"]).SetParameter("cSpecularExponent", 32.5f);
		string before = Describe(view.rootNode);

		string file = Path.Combine(dir, "scene.xedx");
		new XDX20FileParser().Save(file, view.rootNode);
		view.ResetTool(true);
		TreeNode temp = new TreeNode("Temp");
		Assert.True(new XDX20FileParser().Load(file, temp));
		Editor.Get<TreeView>(view, "sceneGraphTree").Nodes.Add(temp.Nodes[0]);

		Assert.Equal(before, Describe(view.rootNode));
		Assert.Equal(2, DXWindow.lights.Count);
		Assert.Single(DXWindow.cameras);
		Editor.Call(view, "Render");

		// New Child from File > Mesh takes the first mesh of a file loaded beside the scene.
		TreeNode loose = new TreeNode();
		Assert.True(new XDX20FileParser().Load(file, loose));
		Assert.Equal("box1", mainView.FindMeshNode(loose).Text);
		view.ResetTool(false);
	}

	[Fact]
	public void FileThatIsNotASceneIsRefused()
	{
		string dir = TempFolder();
		string text = Path.Combine(dir, "text.xedx");
		File.WriteAllText(text, "not a scene");
		string xdx = Path.Combine(dir, "old.xedx");
		File.WriteAllText(xdx, Xdx);
		TreeNode parent = new TreeNode();

		Assert.False(new XDX20FileParser().Load(Path.Combine(dir, "missing.xedx"), parent));
		Assert.False(new XDX20FileParser().Load(text, parent));
		Assert.False(new XDX20FileParser().Load(xdx, parent));
		Assert.Empty(parent.Nodes);
	}

	[Fact]
	public void MaterialFileGivesItsBaseMaterialWithShaderAndValues()
	{
		Editor.View.ResetTool(false);
		string dir = TempFolder();
		foreach(string shader in new string[] { "ubershader.vsh", "ubershader.psh" })
			File.Copy(Path.Combine(mainView.MediaDirectory, shader), Path.Combine(dir, shader));
		string xml = Path.Combine(dir, "gold.xml");
		File.WriteAllText(xml, @"<XEDX version=""2.0"">
  <shader id=""ubershader""><vertexShader file=""ubershader.vsh"" entry=""vs_main"" target=""vs_2_0"" type=""HLSL""/>
    <pixelShader file=""ubershader.psh"" entry=""ps_main"" target=""ps_2_0"" type=""HLSL""/></shader>
  <material id=""Gold"" instanced=""False"" shader=""ubershader"">
    <color name=""cDiffuseMaterial"" class=""Vector"" type=""Float"" rows=""1"" columns=""4"" color=""1,0.5,0,1""/>
    <parameter name=""cSpecularExponent"" class=""Scalar"" type=""Float"" rows=""1"" columns=""1"" value=""40""/>
  </material>
</XEDX>");

		ArrayList materials = new XDX20FileParser().LoadMaterial(xml);

		XmlMaterialNode gold = (XmlMaterialNode)Assert.Single(materials);
		Assert.Equal("ubershader", gold.materialShaderId);
		Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 127, 0).ToArgb(), gold.GetColor("cDiffuseMaterial").ToArgb());
		Assert.Equal(40f, ((Parameter)gold.materialParameters["cSpecularExponent"]).fValue);
		Assert.Empty(new XDX20FileParser().LoadMaterial(Path.Combine(dir, "missing.xml")));
	}
}
