/*
 * Reserves a 56 by 56 spot with a 16 margin for a floating action button, whose show and hide
 * behaviour is supplied through ShowFunc and HideFunc, while OnFabClicked forwards taps to
 * Clicked.
 */
namespace JalneTia;

public class FloatingActionButtonWrapper : View
{
    public Func<Task> ShowFunc;
    public Func<Task> HideFunc;

    public event Action Clicked;

    public void OnFabClicked()
    {
        Clicked?.Invoke();
    }

    public FloatingActionButtonWrapper()
    {
        WidthRequest = 56;
        HeightRequest = 56;
        Margin = new Thickness(16);
    }

    public async Task Show()
    {
        // With no function assigned, Show and Hide return at once and do nothing.
        if(ShowFunc is null)
        {
            return;
        }

        await ShowFunc();
    }

    public async Task Hide()
    {
        if(HideFunc is null)
        {
            return;
        }

        await HideFunc();
    }
}
