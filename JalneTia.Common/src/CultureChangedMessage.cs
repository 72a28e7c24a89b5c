/*
 * Wraps one settable CultureInfo value, named as the newly applied culture.
 */
using System.Globalization;

namespace JalneTia
{
    public class CultureChangedMessage
    {
        public CultureInfo NewCultureInfo { get; set; }
    }
}
