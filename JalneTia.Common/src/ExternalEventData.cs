/*
 * Carries a list of external events as one reply.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class ExternalEventData
    {
        public List<ExternalEvent> Events { get; set; }
    }
}
