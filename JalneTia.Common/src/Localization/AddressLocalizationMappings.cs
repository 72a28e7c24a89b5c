namespace JalneTia.Localization
{
    /// <summary>
    /// Named by the customer code for its address captions; it holds no mappings of its own, the
    /// captions come from AppStrings.
    /// </summary>
    public static class AddressLocalizationMappings
    {
    }
}
