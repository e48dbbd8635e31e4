/*
 * Holds one key mapping as four read-only strings: the key, the target object's id and type, and
 * the property. GEMAnimation.AddKeyMap stores these keyed by the key id.
 */
namespace TOOL
{
	public class KeyMap
	{

        private string KeyId, ObjectId, ObjectType, PropertyId;

        public KeyMap(string key, string name, string type, string property)
        {
			KeyId = key;
            ObjectId = name;
            ObjectType = type;
            PropertyId = property;
        }

        public string keyId
        {
            get { return KeyId; }
        }

        public string objectId
        {
            get { return ObjectId; }
        }

        public string objectType
        {
            get { return ObjectType; }
        }

        public string propertyId
        {
            get { return PropertyId; }
        }
	};
}
