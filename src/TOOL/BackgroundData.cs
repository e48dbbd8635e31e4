/*
 * Holds the scene background settings: one colour, one background image filename, six cube-face
 * image filenames, a flag for whether image mode is chosen, and a changed flag per cube face. Each
 * value has a lowercase property that reads or writes its field directly, with no checks and no
 * side effects. Setting a face filename does not touch that face's changed flag, so the two must
 * be updated separately.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using D3D = Microsoft.DirectX.Direct3D;

namespace TOOL
{
	///////////////////////////////////////////////////////////////////////////////////
	// name: BackgroundData
	// desc: data for the scene background colour and images
	///////////////////////////////////////////////////////////////////////////////////
	public class BackgroundData
	{
		/// <summary>
		/// All filenames are stored exactly as assigned; nothing here checks the path or loads the
		/// file.
		/// </summary>
		private string BackgroundImageFilename;	
		/// <summary>
		/// Each cube face has its own filename field and a matching changed flag below.
		/// </summary>
		private string CubeUpFilename;
        private string CubeDownFilename;
        private string CubeLeftFilename;
        private string CubeRightFilename;
        private string CubeFrontFilename;
        private string CubeBackFilename;
		private Color BackgroundColor;
		/// <summary>
		/// Nothing in this class links this flag to the filenames or the colour.
		/// </summary>
		private bool ImageRadioChecked;

		/// <summary>
		/// These flags change only through their own properties, never when a filename is assigned,
		/// and nothing here clears them.
		/// </summary>
		private bool CubeUpChanged; 	// did we add a new background image this round
		private bool CubeDownChanged;	// did we add a new background image this round
		private bool CubeRightChanged;	// did we add a new background image this round
		private bool CubeLeftChanged; 	// did we add a new background image this round
		private bool CubeFrontChanged; 	// did we add a new background image this round
		private bool CubeBackChanged; 	// did we add a new background image this round
	
		/// <summary>
		/// Defaults are a dark grey colour, empty filenames, image mode off and every face flag
		/// false.
		/// </summary>
		public BackgroundData()
		{
			BackgroundColor = Color.DarkGray;
			BackgroundImageFilename = "";
			CubeUpFilename = "";
			CubeDownFilename = "";
			CubeLeftFilename = "";
			CubeRightFilename = "";
			CubeFrontFilename = "";
			CubeBackFilename = "";
			ImageRadioChecked = false;
			CubeUpChanged = false;
			CubeDownChanged = false;
			CubeRightChanged = false;
			CubeLeftChanged = false;
			CubeFrontChanged = false;
			CubeBackChanged = false;
		}

        /// <summary>
        /// Every property in this class is a plain pass-through to its field, so any value is
        /// accepted.
        /// </summary>
        public Color backgroundColor
        {
            get { return BackgroundColor; }
            set { BackgroundColor = value; }
        }

        public string cubeBackFilename
        {
            get { return CubeBackFilename; }
            set { CubeBackFilename = value; }
        }

        public string cubeFrontFilename
        {
            get { return CubeFrontFilename; }
            set { CubeFrontFilename = value; }
        }

        public string cubeRightFilename
        {
            get { return CubeRightFilename; }
            set { CubeRightFilename = value; }
        }

        public string cubeLeftFilename
        {
            get { return CubeLeftFilename; }
            set { CubeLeftFilename = value; }
        }

		public string cubeDownFilename
		{
			get { return CubeDownFilename; }
			set { CubeDownFilename = value; }
		}

        public string cubeUpFilename
        {
            get { return CubeUpFilename; }
            set { CubeUpFilename = value; }
        }

        public string backgroundImageFilename
        {
            get { return BackgroundImageFilename; }
            set { BackgroundImageFilename = value; }
        }

        public bool imageRadioChecked
        {
            get { return ImageRadioChecked; }
            set { ImageRadioChecked = value; }
        }

        /// <summary>
        /// Reading a flag does not reset it; it stays true until it is set false through this
        /// property.
        /// </summary>
        public bool cubeUpChanged
        {
            get { return CubeUpChanged; }
            set { CubeUpChanged = value; }
        }

	    public bool cubeDownChanged
        {
            get { return CubeDownChanged; }
            set { CubeDownChanged = value; }
        }

        public bool cubeRightChanged
        {
            get { return CubeRightChanged; }
            set { CubeRightChanged = value; }
        }

        public bool cubeLeftChanged
        {
            get { return CubeLeftChanged; }
            set { CubeLeftChanged = value; }
        }

        public bool cubeFrontChanged
        {
            get { return CubeFrontChanged; }
            set { CubeFrontChanged = value; }
        }

        public bool cubeBackChanged
        {
            get { return CubeBackChanged; }
            set { CubeBackChanged = value; }
        }
	}
}
