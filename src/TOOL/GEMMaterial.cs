/*
 * Holds the id of a source material and looks it up in XmlMaterialNode.InstanceMaterialList on
 * each access, as the camera and light wrappers do with their own lists.
 */
namespace TOOL
{
	public class GEMMaterial
	{
		string BaseMaterialId;
        
        public GEMMaterial(string XmlMaterialNodeId)
        {
            this.BaseMaterialId = XmlMaterialNodeId;
        }

        public XmlMaterialNode baseMaterial
        {
            get { return (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList[BaseMaterialId]; }
        }

        public void CleanupResources()
        {
            XmlMaterialNode mat = (XmlMaterialNode)XmlMaterialNode.InstanceMaterialList[this.BaseMaterialId];

            // Not all nodes have a base material... so mat can be null
            if (mat != null)
            {
                mat.DecrmentRefCount();

                // Once the decremented refCount reaches 0, the material is removed from the shared
                // list under this wrapper's id.
                if (mat.refCount == 0)
                {
                    XmlMaterialNode.InstanceMaterialList.Remove(this.BaseMaterialId);
                }
            }
        }               
	}
}
