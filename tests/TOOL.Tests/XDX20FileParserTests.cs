/*
 * Tests that the XDX scene parser refuses files it cannot load and adds nothing to the target
 * tree. The Xdx constant and the Describe helpers flatten a loaded tree into text, covering frame
 * transforms, lights, cameras, raw mesh buffer bytes and material values, so that two trees can be
 * compared as strings. TempFolder gives each test its own empty directory to write input files
 * into.
 */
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
	internal const string Xdx = @"<XDX version=""1.7"">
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
		// The "N" format gives 32 hex digits with no hyphens, so every call creates a fresh
		// folder.
		string dir = Path.Combine(Path.GetTempPath(), "xdx20" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	static string V(Vector3 v)
	{
		// Float-to-string concatenation uses the current culture's number format.
		return v.X + "," + v.Y + "," + v.Z;
	}

	static string Bytes(Stream s)
	{
		byte[] b = new byte[s.Length];
		s.Read(b, 0, b.Length);
		// Produces hyphen-separated hex pairs such as "FF-00-00".
		return BitConverter.ToString(b);
	}

	/// <summary>The tree as text: names, tags, checks, transforms, light, camera, mesh and material values.</summary>
	static void Describe(TreeNode node, StringBuilder s, string indent)
	{
		// Every node must carry a non-null Tag, because its type name is always printed.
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
			// All vertex buffers are dumped, but only the first index buffer is.
			foreach(DictionaryEntry e in m.vertexBuffers)
			{
				VertexBuffer vb = ((VertexBufferData)e.Value).vertexBuffer;
				// Lock(0, 0) locks the whole buffer, and each Lock is paired with an Unlock.
				s.Append(" " + Bytes(vb.Lock(0, 0, LockFlags.None)));
				vb.Unlock();
			}
			IndexBuffer ib = ((IndexBufferData)m.indexBuffers.GetByIndex(0)).indexBuffer;
			s.Append(" " + Bytes(ib.Lock(0, 0, LockFlags.None)));
			ib.Unlock();
		}
		if(node.Tag is IndexBufferSubset)
		{
			// The subset stores only a material id, which is resolved through the static material
			// list.
			XmlMaterialNode mat = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList[((IndexBufferSubset)node.Tag).materialId];
			Parameter exp = (Parameter)mat.materialParameters["cSpecularExponent"];
			s.Append(" " + mat.GetColor("cDiffuseMaterial").ToArgb() + " " + exp.fValue + " " + mat.baseMaterialId);
		}
		s.AppendLine();
		foreach(TreeNode child in node.Nodes)
			Describe(child, s, indent + " ");
	}

	internal static string Describe(TreeNode node)
	{
		StringBuilder s = new StringBuilder();
		Describe(node, s, "");
		return s.ToString();
	}

	[Fact]
	public void FileThatIsNotASceneIsRefused()
	{
		string dir = TempFolder();
		string text = Path.Combine(dir, "text.xedx");
		File.WriteAllText(text, "not a scene");
		string xdx = Path.Combine(dir, "old.xedx");
		File.WriteAllText(xdx, Xdx);
		// The same parent is shared by all three loads, so the Empty check proves none of them
		// added a node.
		TreeNode parent = new TreeNode();

		Assert.False(new XDX20FileParser().Load(Path.Combine(dir, "missing.xedx"), parent));
		Assert.False(new XDX20FileParser().Load(text, parent));
		Assert.False(new XDX20FileParser().Load(xdx, parent));
		Assert.Empty(parent.Nodes);
		Assert.Empty(new XDX20FileParser().LoadMaterial(Path.Combine(dir, "missing.xml")));
	}

}
