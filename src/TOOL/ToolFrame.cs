using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.Win32;


namespace TOOL
{
	/// <summary>
	/// Contains relevant information about each frame stored in the x3 file.
	/// </summary>
	public class TOOLFrame
	{
		private Matrix		LocalTransformation;
		private Matrix		GlobalConcatenation;
		private Vector3		Translation;
		private Vector3		Rotation;
		private Vector3		Scale;
		private Vector3		Center;
		/// <summary>
		/// Starts true so the first read of localTransform builds the matrix from the component
		/// fields.
		/// </summary>
		private bool		UpdateLocalTransform = true;

		/// <summary>
		/// Initializes a new instance of the TOOLFrame class.
		/// </summary>
		public TOOLFrame()
		{
			LocalTransformation = Matrix.Identity;
			GlobalConcatenation = Matrix.Identity;

			// Scale defaults to 1 on every axis so a new frame is not collapsed; translation,
			// rotation and center default to zero.
			Scale.X = Scale.Y = Scale.Z = 1.0f;
		}

		/// <summary>
		/// Initializes a new instance of the TOOLFrame class.
		/// </summary>
		/// <param name="sceneNode">
		/// The TreeNode to use for the Tag field of the treeview control.
		/// This is used to display the frame hierarchy of the x3 file.
		/// </param>
		/// <param name="objectPath">
		/// The path to the file to create.  Typically this is an x, xdk, or x3 file.
		/// </param>
		/// <param name="rootNode">
		/// The root node of the treeview control.
		/// </param>
		public TOOLFrame(TreeNode sceneNode, string objectPath, TreeNode rootNode)
		{
			// Assumes the path has an extension; with no "." LastIndexOf gives -1 and Substring
			// throws.
			int length		= objectPath.LastIndexOf(".");
			// With no separator this gives -1, and the increment below makes the name start at 0.
			int tempIndex	= objectPath.LastIndexOfAny(new char[] {'\\', '/'});
			tempIndex++;

			if (objectPath.Substring(length) == ".x")
			{
				// Load Mesh
				TOOLModel aModel = new TOOLModel(objectPath, sceneNode);
			}
			else if (objectPath.Substring(length) == ".xdx")
			{
				// X3 file.
				XDX15FileParser fileLoader = new XDX15FileParser(objectPath,sceneNode, rootNode); 
			}
			
			// Node text is the file name without folder or extension, e.g. "C:\\a\\box.x" gives
			// "box".
			sceneNode.Text	= objectPath.Substring(tempIndex,(length - tempIndex));
			sceneNode.ForeColor = System.Drawing.Color.DimGray;
			sceneNode.Tag = this;

			Scale.X = Scale.Y = Scale.Z = 1.0f;

			LocalTransformation = Matrix.Identity;
			GlobalConcatenation = Matrix.Identity;
		}

		/// <summary>
		/// Initializes a new instance of the TOOLFrame class.
		/// </summary>
		/// <param name="sceneNode">
		/// The Node to put in the Tag field of the treeview.
		/// </param>
		public TOOLFrame(TreeNode sceneNode)
		{
			sceneNode.Tag = this;

			Scale.X = Scale.Y = Scale.Z = 1.0f;

			LocalTransformation = Matrix.Identity;
			GlobalConcatenation = Matrix.Identity;
		}	
		
		/// <summary>
		/// This function computes the rotation matrix for the local transformation.
		/// </summary>
		public Matrix localTransform
		{
			get
			{
				if (UpdateLocalTransform == true)
				{
					Matrix translationMatrix = Matrix.Translation(Translation.X, Translation.Y, Translation.Z);
					Matrix scaleMatrix = Matrix.Scaling(Scale.X,Scale.Y,Scale.Z);
					// Rotation is applied about Z, then X, then Y, because row-vector matrices
					// apply left to right. RotationMatrix below must keep the same order.
					Matrix rotationMatrix = Matrix.RotationZ(Rotation.Z) * Matrix.RotationX(Rotation.X) * Matrix.RotationY(Rotation.Y);
					Matrix centerMatrix = Matrix.Translation(-Center.X,-Center.Y,-Center.Z);
					Matrix invertCenter = Matrix.Invert(centerMatrix);

					// Moves the pivot to the origin, rotates, moves back, then scales and
					// translates. With Center (1,0,0) and no rotation, scale or translation, a
					// point maps to itself.
					LocalTransformation = centerMatrix * rotationMatrix * invertCenter * scaleMatrix * translationMatrix;
					// The matrix is cached until position, rotation, scale or center changes, or a
					// Set* parser runs.
					UpdateLocalTransform = false;
				}

				return LocalTransformation;
			}

			set
			{
				// A matrix set directly is kept as is and is not decomposed, so the component
				// fields can disagree with it until one of them changes.
				LocalTransformation = value;
				UpdateLocalTransform = false;
			}
		}

		/// <summary>
		/// Gets the rotation matrix describing the rotation of this frame.  Used for instancing.
		/// </summary>
		public Matrix RotationMatrix
		{
			get
			{
				Matrix rotationMatrix = Matrix.RotationZ(Rotation.Z) * Matrix.RotationX(Rotation.X) * Matrix.RotationY(Rotation.Y);

				return rotationMatrix;
			}
		}

		/// <summary>
		/// Gets and Sets the World Transform.
		/// </summary>
		public Matrix worldTransform
		{ 
			get { return GlobalConcatenation; }
			set { GlobalConcatenation = value; }
		}	

		/// <summary>
		/// Gets and sets the position field of the frame.
		/// </summary>
		public Vector3 position
		{
			set
			{
				UpdateLocalTransform = true;
				Translation = value;
			}

			get 
			{
				return Translation; 
			}
		}

		/// <summary>
		/// Gets and sets the rotation field of the frame.
		/// </summary>
		public Vector3 rotation
		{
			set
			{
				UpdateLocalTransform = true;
				Rotation = value;
			}

			get 
			{ 
				return Rotation; 
			}
		}

		/// <summary>
		/// Gets and sets the scale field of the frame.
		/// </summary>
		public Vector3 scale
		{
			set
			{
				UpdateLocalTransform = true;
				Scale = value;
			}

			get 
			{ 
				return Scale; 
			}
		}

		/// <summary>
		/// Gets and sets the center field of the frame.
		/// </summary>
		public Vector3 center
		{
			set
			{
				UpdateLocalTransform = true;
				Center = value;
			}

			get
			{
				return Center;
			}
		}

		/// <summary>
		/// Converts the string to a matrix.
		/// </summary>
		/// <param name="matrixValues">
		/// A string describing the local transformation matrix.
		/// </param>
		public void SetLocalTransform(string matrixValues)
		{
			string[] splitValues = null;
			string seps = ",";
			char[] realSeps = seps.ToCharArray();

			
			splitValues = matrixValues.Split(realSeps);

			// Values separated by commas are tried first, then single spaces. Either form must
			// give at least 16 parts, or indexing below throws.
			if (splitValues.Length != 16)
			{
				seps = " ";
				realSeps = seps.ToCharArray();
				splitValues = matrixValues.Split(realSeps);
			}

			// Values fill the matrix row by row: the first four are M11 to M14 and the last four
			// are M41 to M44.
			LocalTransformation.M11 = (float)Convert.ToDouble(splitValues[0]);
			LocalTransformation.M12 = (float)Convert.ToDouble(splitValues[1]);
			LocalTransformation.M13 = (float)Convert.ToDouble(splitValues[2]);
			LocalTransformation.M14 = (float)Convert.ToDouble(splitValues[3]);
			LocalTransformation.M21 = (float)Convert.ToDouble(splitValues[4]);
			LocalTransformation.M22 = (float)Convert.ToDouble(splitValues[5]);
			LocalTransformation.M23 = (float)Convert.ToDouble(splitValues[6]);
			LocalTransformation.M24 = (float)Convert.ToDouble(splitValues[7]);
			LocalTransformation.M31 = (float)Convert.ToDouble(splitValues[8]);
			LocalTransformation.M32 = (float)Convert.ToDouble(splitValues[9]);
			LocalTransformation.M33 = (float)Convert.ToDouble(splitValues[10]);
			LocalTransformation.M34 = (float)Convert.ToDouble(splitValues[11]);
			LocalTransformation.M41 = (float)Convert.ToDouble(splitValues[12]);
			LocalTransformation.M42 = (float)Convert.ToDouble(splitValues[13]);
			LocalTransformation.M43 = (float)Convert.ToDouble(splitValues[14]);
			LocalTransformation.M44 = (float)Convert.ToDouble(splitValues[15]);

			// The component fields are rebuilt from the parsed matrix so later edits start from
			// it. Center is left unchanged, and the cache flag is not set, so the parsed matrix
			// stays in use.
			DecompData dcData		= FrameInfoPanel.DecompMatrix(LocalTransformation);
			Translation				= dcData.Translation;
			Rotation				= dcData.Rotation;
			Scale					= dcData.Scale;
		}
	
		/// <summary>
		/// Converts the string to a position Vector3.
		/// </summary>
		/// <param name="position">
		/// A vector describing the position of this object.
		/// </param>
		public void SetPosition(string position)
		{
			string[] splitValues = null;
			string seps = ",";
			char[] realSeps = seps.ToCharArray();
			// Expects at least three comma-separated numbers. Conversion uses the current
			// culture's number format.
			splitValues = position.Split(realSeps);

			Translation.X = Convert.ToSingle(splitValues[0]);
			Translation.Y = Convert.ToSingle(splitValues[1]);
			Translation.Z = Convert.ToSingle(splitValues[2]);

			UpdateLocalTransform = true;
		}

		/// <summary>
		/// Converts the string to the center Vector3 for this object.
		/// </summary>
		/// <param name="center">
		/// A vector describing the center of this object.
		/// </param>
		public void SetCenter(string center)
		{
			string[] splitValues = null;
			string seps = ",";
			char[] realSeps = seps.ToCharArray();
			splitValues = center.Split(realSeps);

			Center.X = Convert.ToSingle(splitValues[0]);
			Center.Y = Convert.ToSingle(splitValues[1]);
			Center.Z = Convert.ToSingle(splitValues[2]);

			UpdateLocalTransform = true;
		}

		/// <summary>
		/// Converts the string to the rotation Vector3 for this object.
		/// </summary>
		/// <param name="rotation">
		/// A vector describing the rotation of the object.
		/// </param>
		public void SetRotation(string rotation)
		{
			string[] splitValues = null;
			string seps = ",";
			char[] realSeps = seps.ToCharArray();
			splitValues = rotation.Split(realSeps);

			// The order in the string is Z, X, Y, matching the order the rotations are applied in.
			Rotation.Z = Convert.ToSingle(splitValues[0]);
			Rotation.X = Convert.ToSingle(splitValues[1]);
			Rotation.Y = Convert.ToSingle(splitValues[2]);

			UpdateLocalTransform = true;
		}

		/// <summary>
		/// Converts the string to the scale Vector3 for this object.
		/// </summary>
		/// <param name="scale">
		/// The scale to apply to the object.
		/// </param>
		public void SetScale(string scale)
		{
			string[] splitValues = null;
			string seps = ",";
			char[] realSeps = seps.ToCharArray();
			splitValues = scale.Split(realSeps);

			Scale.X = Convert.ToSingle(splitValues[0]);
			Scale.Y = Convert.ToSingle(splitValues[1]);
			Scale.Z = Convert.ToSingle(splitValues[2]);

			UpdateLocalTransform = true;
		}

		/// <summary>
		/// This function destroys all managed resources.
		/// </summary>
		public void CleanupResources()
		{
		}
	}
}
