/*
 * Integer identifiers for frequently used countries, named so callers avoid bare numbers.
 */
namespace JalneTia
{
  public static class CommonCountries
  {
    public const int NewZealand = 80;
    public const int Australia = 6;
    public const int UnitedKingdom = 120; 
    public const int UnitedStates = 121;
    public const int Canada = 20;
    public const int SouthAfrica = 105;
    public const int France = 36;
  }
}
