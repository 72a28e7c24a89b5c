/*
 * Holds the app's active flag, an Activated event and its trigger method.
 */
using System;

namespace Mellatra.Core.Infrastructure.Lifecycle.Interfaces;

public interface ILifecycleService
{
    event EventHandler Activated;

    bool IsActive { get; set; }

    void OnActivated();
}
