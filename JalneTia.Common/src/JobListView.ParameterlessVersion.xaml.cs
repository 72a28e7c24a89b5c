/*
 * Gives the job list view a parameterless constructor that only loads its XAML-defined layout.
 */
using CommunityToolkit.Maui.Markup;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia;

public partial class JobListView : MauiView<JobListViewModel>
{
    public JobListView()
    {
        InitializeComponent();
    }
}
