/*
 * Holds a wrapped action and an untyped context object, with hooks to run the action before and
 * after saving and loading.
 */
namespace JalneTia
{
	public interface IActionableHolder
	{
		IActionable WrappedAction { get; set; }

		object BeforeSavingContext { get; set; }

		void HandleWrappedActionBeforeSaving();

		void HandleWrappedActionAfterSaving();

		void HandleWrappedActionAfterLoading();

		void HandleWrappedActionBeforeLoading();
	}
}
