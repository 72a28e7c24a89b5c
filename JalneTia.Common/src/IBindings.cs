/*
 * Adds a LegacyBindingCollection to the contract it inherits from IUnbind.
 */
namespace JalneTia
{
	public interface IBindings : IUnbind
	{
		LegacyBindingCollection LegacyBindings { get; }
	}
}
