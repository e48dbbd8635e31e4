namespace TOOL
{
    public class GEMLight
    {
		string BaseLightId;
        
        /// <summary>
        /// The id is kept rather than the node, so baseLight looks it up each time and returns null
        /// once the node is removed.
        /// </summary>
        public GEMLight(string XmlLightNodeId)
        {
            BaseLightId = XmlLightNodeId;
        }

        public XmlLightNode baseLight
        {
            get { return (XmlLightNode)XmlLightNode.LightList[BaseLightId]; }
        }

        // GEM nodes point to source nodes For everything g.
        // If the source is deleted, then the GEM node becomes useless.
        // We refcount the source nodes so that us GEM nodes get cleaned up correctly
        public void CleanupResources()
        {
            XmlLightNode light = (XmlLightNode)XmlLightNode.LightList[this.BaseLightId];
            // Not all nodes have a base light... so light can be null
            if (light != null)
            {
                light.DecrmentRefCount();

                // If this source node has no more references
                // we remove it from the List
                if (light.refCount == 0)
                {
                    XmlLightNode.LightList.Remove(this.BaseLightId);
                }
            }
        }               
    }
}
