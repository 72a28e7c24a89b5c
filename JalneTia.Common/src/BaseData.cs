/*
 * An abstract base whose AttachToDomainContext hook does nothing unless a subclass overrides it.
 */
namespace JalneTia
{
    public abstract class BaseData
    {
        public virtual void AttachToDomainContext(MellatraDomainContext domainContext)
        {
        }
    }
}
