/*
 * Gives subclasses a dispose hook: Dispose() calls the overridable Dispose(bool) with true and the
 * finalizer calls it with false, and the base version does nothing.
 */
using System;

namespace JalneTia
{
	public class DisposableObject : IDisposable
	{
		public void Dispose()
		{ Dispose(true); }

		~DisposableObject()
		{ Dispose(false); }

		protected virtual void Dispose(bool disposing)
		{ }
	}
}
