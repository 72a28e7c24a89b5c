/*
 * List row that shows a staff member's full name next to a small staff icon. The row is disabled
 * when it is constructed. OnBind and OnUnbind go through the StaffMember setter, which rebinds
 * Text to FullName.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
  public class StaffMemberListItemView : ListTextView
  {
    private StaffMemberEntity _staffMember;

    public StaffMemberEntity StaffMember
    {
      get => _staffMember;
      set
      {
        // For the same member nothing is rebound and no change is raised.
        if (_staffMember == value)
        {
          return;
        }

        _staffMember = value;
        // Clearing first drops the binding to the previously shown member; with null the row is
        // left unbound.
        this.Bindings.Clear();

        if (value != null)
        {
          this.Bindings.Add(nameof(StaffMemberListItemView.Text), value, nameof(StaffMemberEntity.FullName), BindingMode.OneWay);
        }

        this.RaisePropertyChanged(nameof(StaffMember));
      }
    }

    public StaffMemberListItemView(Context context) : base(context)
    {
      Initialize();
    }

    public StaffMemberListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      Initialize();
    }

    protected StaffMemberListItemView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
      Initialize();
    }

    public StaffMemberListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
      Initialize();
    }

    private void Initialize()
    {
      // Every constructor runs this, so the icon and the disabled state apply however the row is
      // created.
      this.LeftAccessoryImage = this.Context.Resources.GetDrawable(Resource.Drawable.staff_icon_small);
      this.IsEnabled = false;
    }

    protected override void OnBind(object item)
    {
      this.StaffMember = (StaffMemberEntity)item;
    }

    protected override void OnUnbind()
    {
      this.StaffMember = null;
      base.OnUnbind();
    }
  }
}
