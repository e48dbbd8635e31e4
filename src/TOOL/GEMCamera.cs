namespace TOOL
{
	public class GEMCamera
	{
		string BaseCameraId;
        
        /// <summary>
        /// The id is kept rather than the node, so baseCamera looks it up each time and returns
        /// null once the node is removed.
        /// </summary>
        public GEMCamera(string XmlCameraNodeId)
        {
            BaseCameraId = XmlCameraNodeId;
        }

        public XmlCameraNode baseCamera
        {
            get { return (XmlCameraNode)XmlCameraNode.CameraList[BaseCameraId]; }
        }
		

        // GEM nodes point to source nodes For everything g.
        // If the source is deleted, then the GEM node becomes useless.
        // We refcount the source nodes so that us GEM nodes get cleaned up correctly
        public void CleanupResources()
        {
            XmlCameraNode cam = (XmlCameraNode)XmlCameraNode.CameraList[this.BaseCameraId];
            // Not all nodes have a base camera... so cam can be null
            if (cam != null)
            {
                cam.DecrmentRefCount();

                // If this source node has no more references
                // we remove it from the List
                if (cam.refCount == 0)
                {
                    XmlCameraNode.CameraList.Remove(this.BaseCameraId);
                }
            }
        }               
	}
}
