using System;
using System.Collections;

namespace TOOL
{
	/// <summary>
	/// Holds the information for each keyset that exists in the x3 file.
	/// </summary>
	public class KeySet
	{
		private string		KeyId;
		private string		Count;
		private string		KeyData;
		private SortedList	KeyList;

		/// <summary>
		/// Initializes a new instance of the KeySet class.
		/// </summary>
		/// <param name="id">
		/// The id of the KeySet.
		/// </param>
		/// <param name="count">
		/// The amount of keys stored in here.
		/// </param>
		/// <param name="data">
		/// The type of data for the keys.  [0,4,16]
		/// Use 16 for matrix.
		/// </param>
		public KeySet(string id, string count, string data)
		{
			// Count is stored as passed and is not kept in step with KeyList, so it can differ
			// from keyList.Count.
			KeyId = id;
			Count = count;
			KeyData = data;
			// SortedList orders keys by id using string comparison, so "10" sorts before "2".
			KeyList = new SortedList();
		}

		/// <summary>
		/// This function adds a key to the KeySet.
		/// </summary>
		/// <param name="id">
		/// The id of the Key.
		/// </param>
		/// <param name="type">
		/// The data field for the Key.  [0,4,16]
		/// </param>
		/// <param name="data">
		/// The actual data for the key.
		/// </param>
		public void AddKeys(string id, string type, string data)
		{
			Keys aKey = new Keys(id, type, data);

			// A duplicate id replaces the earlier key rather than throwing, so the last key read
			// with a given id wins.
			if (KeyList.Contains(id) == true)
			{
				KeyList.Remove(id);
				KeyList.Add(id,aKey);
			}
			else 
			{
				KeyList.Add(id,aKey);
			}
		}		

		/// <summary>
		/// Gets the id of this KeySet.
		/// </summary>
		public string keyId
		{
			get { return KeyId; }
		}

		/// <summary>
		/// Gets the count of Keys in this KeySet.
		/// </summary>
		public string count
		{
			get { return Count; }
		}

		/// <summary>
		/// Gets the data type field for the key in this KeySet.
		/// </summary>
		public string keyData
		{
			get { return KeyData; }
		}

		/// <summary>
		/// Gets the loaded list of Keys in this KeySet.
		/// </summary>
		public SortedList keyList
		{
			get { return KeyList; }
		}
	}
}
