namespace TOOL
{
	/// <summary>
	/// Holds the information for each key that exists in the x3 file.
	/// </summary>
	public class Keys
	{
		/// <summary>
		/// Fields are set once in the constructor and only exposed through getters, so a key never
		/// changes after creation.
		/// </summary>
		private string	KeyId;
		private string	DataType;
		private string	KeyData;

		/// <summary>
		/// Initializes a new instance of the Keys class.
		/// </summary>
		/// <param name="id">
		/// The id of the key.
		/// </param>
		/// <param name="type">
		/// The type of data held in this key.
		/// </param>
		/// <param name="data">
		/// The actual data held in this key.  Can be a matrix depending on the type data.
		/// </param>
		public Keys(string id, string type, string data)
		{
			KeyId = id;
			// The type string is kept as given and never checked against the data, so nothing
			// guarantees the data really holds a matrix.
			DataType = type;
			KeyData = data;
		}
		
		/// <summary>
		/// Gets the id of this key.
		/// </summary>
		public string keyId
		{
			get { return KeyId; }
		}

		/// <summary>
		/// Gets the type of this key.
		/// </summary>
		public string dataType
		{
			get { return DataType; }
		}

		/// <summary>
		/// Gets the data of this key.  Can be a matrix depending on the type data field.
		/// </summary>
		public string keyData
		{
			get { return KeyData; }
		}		
	}
}
