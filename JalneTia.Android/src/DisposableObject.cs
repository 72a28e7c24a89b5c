/*
 * Routes explicit disposal and finalization into one overridable cleanup hook.
 */
using System;

namespace JalneTia
{
    public class DisposableObject : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        ~DisposableObject()
        {
            Dispose(false);
        }

        /// <summary>
        /// Receives true from Dispose() and false from the finalizer; does nothing unless
        /// overridden.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
