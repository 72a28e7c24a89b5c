/*
 * The choices by which a job list can be narrowed.
 */
namespace JalneTia
{
    public enum JobListFilter
    {
        MyNew,
        MyToday,
        MyActive,
        AllActive,
        All
    }
}
