/*
 * Carries a list of entity event log entries as one reply.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class EntityEventLogListData
    {
        public List<EntityEventLogData> EntityEventLogs { get; set; }
    }
}
