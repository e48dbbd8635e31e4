using System;
using System.Drawing;
using System.Windows.Forms;

namespace TOOL
{
	/// <summary>
	/// Read-only info of an index buffer subset and its material; mainView shows the two group
	/// boxes above the material editor.
	/// </summary>
	public class SubsetInfoPanel : System.Windows.Forms.Form
	{
		public System.Windows.Forms.GroupBox subsetBox { get { return groupBoxSubset; } }
		public System.Windows.Forms.GroupBox materialBox { get { return groupBoxMaterial; } }

		private System.Windows.Forms.GroupBox groupBoxSubset;
		private System.Windows.Forms.GroupBox groupBoxMaterial;

		public SubsetInfoPanel(IndexBufferSubset subset)
		{
			groupBoxSubset = new System.Windows.Forms.GroupBox();
			groupBoxSubset.Location = new System.Drawing.Point(8, 8);
			groupBoxSubset.Size = new System.Drawing.Size(424, 192);
			groupBoxSubset.Text = "Subset";
			AddRow(groupBoxSubset, "Name:", subset.id, 24);
			AddRow(groupBoxSubset, "Primitive:", subset.primitiveTypeString, 48);
			AddRow(groupBoxSubset, "Start Index:", subset.startString, 72);
			AddRow(groupBoxSubset, "Indices:", subset.countString, 96);
			AddRow(groupBoxSubset, "Faces:", subset.faceCount.ToString(), 120);
			AddRow(groupBoxSubset, "Vertex Buffer:", subset.vb, 144);
			AddRow(groupBoxSubset, "Index Buffer:", subset.ib, 168);

			groupBoxMaterial = new System.Windows.Forms.GroupBox();
			groupBoxMaterial.Location = new System.Drawing.Point(8, 208);
			groupBoxMaterial.Size = new System.Drawing.Size(424, 56);
			groupBoxMaterial.Text = "Material";
			AddRow(groupBoxMaterial, "Material:", subset.materialId, 24);

			this.Controls.Add(groupBoxSubset);
			this.Controls.Add(groupBoxMaterial);
			this.Text = "Subset Info";
		}

		private static void AddRow(GroupBox box, string label, string value, int y)
		{
			Label l = new Label();
			l.Location = new System.Drawing.Point(16, y);
			l.Size = new System.Drawing.Size(80, 16);
			l.Text = label;
			TextBox t = new TextBox();
			t.Enabled = false;
			t.Location = new System.Drawing.Point(104, y);
			t.Size = new System.Drawing.Size(240, 20);
			t.Text = value;
			box.Controls.Add(l);
			box.Controls.Add(t);
		}
	}
}
