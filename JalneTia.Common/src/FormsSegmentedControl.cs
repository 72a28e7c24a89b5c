/*
 * Subclasses the SegmentedControl plugin's control without changes, so it can be used from this
 * namespace.
 */
namespace JalneTia
{
    public class FormsSegmentedControl : SegmentedControl.FormsPlugin.Abstractions.SegmentedControl
    {
        public FormsSegmentedControl() : base()
        {
        }
    }
}
