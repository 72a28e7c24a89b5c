/*
 * Single read-only property that supplies a ViewModelStack to callers.
 */
namespace JalneTia.Common.Application;

public interface IViewModelStackProvider
{
    ViewModelStack ViewModelStack { get; }
}
