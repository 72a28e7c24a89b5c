/*
 * Read-only data for a map annotation: its backing entity, title, subtitle and their text sizes.
 */
namespace JalneTia.Views.Map
{
    public interface IMapAnnotation
    {
        object Entity { get; }
        string Title { get; }
        string SubTitle { get; }
        float TitleTextSize { get; }
        float SubTitleTextSize { get; }
    }
}
