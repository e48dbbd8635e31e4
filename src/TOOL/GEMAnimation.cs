/*
 * Records an animation's settings as strings together with its key maps. Each constructed
 * animation is registered in a static SortedList keyed by id, which the static animations property
 * exposes. Constructing another animation with an existing id replaces the earlier entry.
 */
using System;
using System.Collections;

namespace TOOL
{
	public class GEMAnimation
	{
        string AnimationId;
        string BaseAnimationId;
        string PlaySpeed;
        string Loop;
        string MapRoot;
		SortedList KeyMaps;
        static SortedList Animations;				// Keep track of all animations currently in the system


		public GEMAnimation(string id, string baseId, string speed, string loop, string root)
		{
            AnimationId = id;
            BaseAnimationId = baseId;
            PlaySpeed = speed;
            Loop = loop;
            MapRoot = root;
			KeyMaps = new SortedList();

			// The shared registry is created by the first constructor call.
			if( Animations == null )
				Animations = new SortedList();

            // Removing before Add makes a repeated id replace the old entry, since SortedList.Add
            // throws ArgumentException on a duplicate key.
            if (Animations.Contains(id))
                Animations.Remove(id);
            
            Animations.Add(id,this);
		}

        public void AddKeyMap(string key, string name, string type, string property)
        {
			KeyMap km = new KeyMap(key, name, type, property);

            // The same replace rule applies per key: a later AddKeyMap with the same key
            // overwrites the earlier mapping.
            if (KeyMaps.Contains(key))
                KeyMaps.Remove(key);

            KeyMaps.Add(key, km);
        }

        #region Properties
		public static SortedList animations
		{
			get { return Animations; }
		}

		public SortedList keyMapList
		{
			get { return KeyMaps; }
		}

		public string animId
		{
			get { return AnimationId; }
		}

		public string baseAnimId
		{
			get { return BaseAnimationId; }
		}

		public string playSpeed
		{
			get { return PlaySpeed; }
		}

		public string loop
		{
            get { return Loop; }
        }

        public string mapRoot
        {
            get { return MapRoot; }
        }
        #endregion Properties
    }
}
