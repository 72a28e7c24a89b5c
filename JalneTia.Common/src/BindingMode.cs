namespace JalneTia
{
  /// <summary>
  /// A separate enum from the Xamarin.Forms BindingMode, so the two must not be mixed up.
  /// </summary>
  public enum BindingMode
  {
    TwoWay,
    OneWay,
    OneTime,
    /// <summary>
    /// Default listens on the source as OneWay does, and so does OneWayToSource as the views use it.
    /// </summary>
    Default,
    OneWayToSource
  }
}
