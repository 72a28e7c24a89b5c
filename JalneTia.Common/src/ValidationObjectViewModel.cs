/*
 * Edits a validation object. Edit stores the object and a result callback, then shows the view in
 * the chosen presentation style, which is modal by default. Done and DoneAsync report true and
 * dismiss only when the validator accepts the object, while Cancel reports false. Edit must run
 * first, because Done, DoneAsync and Cancel invoke the stored callback without a null check.
 */
namespace JalneTia
{
  public class ValidationObjectViewModel<T> : ViewModel where T : ValidationObject
  {
    private Action<bool>? _callback;
    private T? _object;

    public T? Object
    {
      get => _object;
      private set => SetProperty(ref _object, value);
    }

    public ValidationObjectViewModel() => PresentationStyle = ViewPresentationStyle.Modal;

    public void Edit(T obj, Action<bool> callback)
    {
      Object = obj;
      _callback = callback;
      switch(PresentationStyle)
      {
        case ViewPresentationStyle.Workspace:
          PushViewOnToWorkspace(TransitionAnimation.Slide);
          break;

        case ViewPresentationStyle.Popover:
          PresentPopover(true, true);
          break;

        case ViewPresentationStyle.Modal:
          PresentModalView(TransitionAnimation.Slide);
          break;
      }
    }

    public void Done()
    {
      if(!Validator.Validate(Object))
      {
        return;
      }

      _callback!.Invoke(true);
      DismissModalView(TransitionAnimation.Slide);
    }

    public async Task DoneAsync()
    {
      if(!Validator.Validate(Object))
      {
        return;
      }

      // The async form dismisses first, without animation, and only then reports success, which is
      // the reverse of Done's order.
      await DismissModalViewAsync(TransitionAnimation.None);
      _callback!.Invoke(true);
    }

    public void Cancel()
    {
      _callback!.Invoke(false);
      DismissModalView(TransitionAnimation.Slide);
    }

    public void Back()
    {
      _callback?.Invoke(false);
      PopViewFromWorkspace(TransitionAnimation.Slide);
    }
  }
}
