/*
 * Runs code depending on whether the session is assigned to a given test group. Every variant
 * funnels into IsPartOfTestGroup, and the IfNot forms just call the If forms with the two actions
 * swapped.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalneTia
{
    public static class TestifyTestHelper
    {
        public static bool IsPartOfTestGroup(string test, int group)
        {
            // Test names match case-insensitively and groups exactly; no session info means not in
            // the group.
            return AppContext.Current.SessionInfo?.TestsAssigned.Exists(t => t.Test.Equals(test, StringComparison.OrdinalIgnoreCase) && t.Group == group) ?? false;
        }

        public static void IfPartOfTestGroup(string test, int group, Action includedAction, Action excludedAction = null)
        {
            // Either action may be null, in which case that branch does nothing.
            if (IsPartOfTestGroup(test, group))
                includedAction?.Invoke();
            else
                excludedAction?.Invoke();
        }

        public static void IfNotPartOfTestGroup(string test, int group, Action excludedAction, Action includedAction = null)
        {
            IfPartOfTestGroup(test, group, includedAction, excludedAction);
        }

        public static async Task IfPartOfTestGroup(string test, int group, Func<Task> includedFunc, Func<Task> excludedFunc = null)
        {
            // In the group but with no includedFunc, nothing runs.
            if (IsPartOfTestGroup(test, group))
                await (includedFunc?.Invoke() ?? Task.CompletedTask);
            else if (excludedFunc != null)
                await excludedFunc.Invoke();
        }

        public static async Task IfNotPartOfTestGroup(string test, int group, Func<Task> excludedFunc, Func<Task> includedFunc = null)
        {
            // Awaited so the caller sees the chosen function's completion and exceptions.
            await IfPartOfTestGroup(test, group, includedFunc, excludedFunc);
        }
    }
}
