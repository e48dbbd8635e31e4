/*
 * Base class keeping an integer reference count that callers raise or lower by one; the count is
 * never checked here.
 */
namespace TOOL
{
	/// <summary>
	/// Summary description for IRefCounted.
	/// </summary>
	public class IRefCounted
	{
		protected int RefCount = 0;

		public void IncrementRefCount()
		{
			RefCount += 1;
		}

		public void DecrmentRefCount()
		{
			RefCount -= 1;
		}

		public int refCount
		{
			get
			{
				return RefCount;
			}
		}
	}
}
