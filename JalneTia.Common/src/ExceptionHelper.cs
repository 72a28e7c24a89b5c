/*
 * Reports an exception through the registered IExceptionService in the background, and swallows
 * any failure so that reporting never throws into the caller.
 */
using System;
using Mellatra.Core;

namespace JalneTia
{
    public static class ExceptionHelper
    {
        public static void HandleException(this Exception exception)
        {
            try
            {
                AppContext.GetService<IExceptionService>()
                    .SendExceptionInBackground(exception);
            }
            catch
            {
            }
        }
    }
}
