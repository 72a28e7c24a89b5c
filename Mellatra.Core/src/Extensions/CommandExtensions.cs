/*
 * Runs any ICommand so callers can await it: async relay commands are awaited to completion, while
 * other commands execute synchronously and the returned task is already finished.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace Mellatra.Core.Extensions;
public static class CommandExtensions
{
    public static async Task RunAsync(this ICommand command, object? parameter = default)
    {
        if (command is IAsyncRelayCommand asyncRelayCommand)
        {
            await asyncRelayCommand.ExecuteAsync(parameter);
        }
        else
        {
            command.Execute(parameter);
        }
    }
}
