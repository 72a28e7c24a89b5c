/*
 * Holds a weak reference to an object along with a name, which defaults to the object's runtime
 * type name.
 */
namespace JalneTia.Common.Presentation.Memory
{
	public class CollectionTarget
	{
		public CollectionTarget(object reference, string name = null)
		{
			Name = name ?? reference.GetType().Name;
			Reference = new WeakReference(reference);
		}

		public string Name { get; }
		public WeakReference Reference { get; }
	}
}
