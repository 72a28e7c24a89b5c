/*
 * Counts of draft estimates and of estimates awaiting acceptance, for summaries.
 */
namespace JalneTia
{
    public class EstimateSummaryData
    {
        public int DraftTotal { get; set; }

        public int AwaitingAcceptanceTotal { get; set; }
    }
}
