using TOOL;
using Xunit;

public class ParameterTests
{
	[Fact]
	public void ArrayConstantNameLosesItsBracketAndMarksTheParameterAnArray()
	{
		XmlMaterialNode material = new XmlMaterialNode("m");
		string name = "lights[";
		material.AddParameter(ref name, false, "light colours");

		Assert.Equal("lights", name);
		Parameter p = (Parameter)material.materialParameters["lights"];
		Assert.True(p.isArray);
		Assert.Equal("light colours", p.comment);
	}
}
