using System;
using System.Collections;

namespace TOOL
{
	/// <summary>
	/// Contains relevant information about each animation in the x3 file.
	/// </summary>
	public class XmlAnimationNode
	{
		private string			AnimationId;
		private SortedList		KeySetList;
		/// <summary>
		/// Static, so this list is shared by every instance and lasts for the whole process, not
		/// one file.
		/// </summary>
		private static SortedList	AnimationList;
		
		/// <summary>
		/// Initializes a new instance of the XmlAnimationNode class.
		/// </summary>
		/// <param name="baseId">
		/// The id of the animation.
		/// </param>
		public XmlAnimationNode(string baseId)
		{
			AnimationId = baseId;
			KeySetList = new SortedList();

			// The shared list is created lazily by the first constructor call, so animationList
			// returns null until an animation has been built.
			if (AnimationList == null)
			{
				AnimationList = new SortedList();
			}

			// Constructing a node registers it at once, and a later node with the same id replaces
			// the earlier one in the shared list.
			if (AnimationList.Contains(baseId) == true)
			{
				AnimationList.Remove(baseId);
				AnimationList.Add(baseId, this);
			}
			else 
			{
				AnimationList.Add(baseId, this);
			}
		}

		/// <summary>
		/// This function adds a keyset  to the animation.
		/// </summary>
		/// <param name="id">
		/// The id of the keyset to add.
		/// </param>
		/// <param name="count">
		/// How many keys exist in this keyset.
		/// </param>
		/// <param name="data">
		/// The data field for the keyset. [0,4,16]
		/// </param>
		public void AddKeySet(string id, string count, string data)
		{
			KeySet aKeySet = new KeySet(id, count, data);

			// Re-adding a keyset id discards the old keyset together with all keys already added
			// to it.
			if (KeySetList.Contains(id) == true)
			{
				KeySetList.Remove(id);
				KeySetList.Add(id,aKeySet);
			}
			else 
			{
				KeySetList.Add(id,aKeySet);
			}
		}

		/// <summary>
		/// This function adds a key to the desired keyset.
		/// </summary>
		/// <param name="setId">
		/// The id of the keyset to add the key to.
		/// </param>
		/// <param name="keyId">
		/// The id of the key to add.
		/// </param>
		/// <param name="type">
		/// The type of data for the key. [0,4,16]
		/// </param>
		/// <param name="data">
		/// The actual data for the key.
		/// </param>
		public void AddKeys(string setId, string keyId, string type, string data)
		{
			// A key for an unknown keyset id is dropped without error, so keysets must be added
			// before their keys.
			if (KeySetList.Contains(setId) == true)
			{
				KeySet aKeySet = (KeySet)KeySetList[setId];
				aKeySet.AddKeys(keyId, type, data);
			}
		}		

		/// <summary>
		/// Gets the list of animations.
		/// </summary>
		public static SortedList animationList
		{
			get { return AnimationList; }
		}
		
		/// <summary>
		/// Gets the id of this animation.
		/// </summary>
		public string animId
		{
			get { return AnimationId; }
		}

		/// <summary>
		/// Gets the list of KeySets in this animation.
		/// </summary>
		public SortedList keySetList
		{
			get { return KeySetList; }
		}
	}
}
