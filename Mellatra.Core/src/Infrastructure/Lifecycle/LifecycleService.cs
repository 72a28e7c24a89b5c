/*
 * Tells parts of the app when it becomes active: OnActivated raises the Activated event for
 * current subscribers. IsActive starts as true and is set by callers; OnActivated does not change
 * it.
 */
using System;
using Mellatra.Core.Infrastructure.Lifecycle.Interfaces;

namespace Mellatra.Core.Infrastructure.Lifecycle
{
    public class LifecycleService : ILifecycleService
    {
        public event EventHandler Activated;

        public void OnActivated()
        {
            Activated?.Invoke(this, EventArgs.Empty);
        }

        public bool IsActive { get; set; } = true;
    }
}
