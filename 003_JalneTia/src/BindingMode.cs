namespace JalneTia
{
  /// <summary>
  /// A separate enum from the Xamarin.Forms BindingMode, so the two must not be mixed up.
  /// </summary>
  public enum BindingMode
  {
    TwoWay,
    OneWay,
    OneTime
  }
}
