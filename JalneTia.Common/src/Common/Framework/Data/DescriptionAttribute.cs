namespace JalneTia
{
    /// <summary>
    /// A display name for a property or enum value: either plain text, or the name of a static
    /// string property on a resource class (AppStrings) read in the current culture each time.
    /// An unknown resource name reads as the name itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private readonly Type _resourceType;
        private readonly string _resourceName;

        public DescriptionAttribute(string description) : base(description)
        {
        }

        public DescriptionAttribute(Type resourceType, string resourceName)
        {
            _resourceType = resourceType;
            _resourceName = resourceName;
        }

        public override string Description
        {
            get
            {
                if (_resourceType == null)
                    return base.Description;

                var property = _resourceType.GetProperty(_resourceName, BindingFlags.Public | BindingFlags.Static);
                return property?.GetValue(null) as string ?? _resourceName;
            }
        }
    }
}
