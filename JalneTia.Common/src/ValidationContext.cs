/*
 * Describes the object and property being validated, with a display name for messages and the
 * member names to attach to results.
 */
using System.Reflection;

namespace JalneTia;

public class ValidationContext
{
    public object ObjectInstance { get; private set; } = null!;
    public PropertyInfo PropertyInfo { get; private set; } = null!;
    public string DisplayName { get; private set; }
    public string[] DataMemberNames { get; private set; }

    public ValidationContext(object instance, PropertyInfo propInfo)
    {
        ObjectInstance = instance;

        PropertyInfo = propInfo;
        // A null property is used for class-level custom validation: DisplayName stays null and
        // DataMemberNames is empty.
        if (propInfo is not null)
        {
            DisplayName = GetDisplayName(instance, propInfo);
        }
        DataMemberNames = propInfo is not null ? new string[] { propInfo.Name } : new string[] { };
    }

    /// <summary>
    /// When the class has a MetadataAttribute, the Description is read from the metadata type's
    /// property of the same name, otherwise from the property itself; without a Description the
    /// property name is returned.
    /// </summary>
    private string GetDisplayName(object instance, PropertyInfo propInfo)
    {
        PropertyInfo propertyInfo = propInfo;
        MetadataAttribute metadataAttribute = AttributeHelper.GetAttribute<MetadataAttribute>(instance.GetType());
        if (metadataAttribute is not null)
        {
            propertyInfo = metadataAttribute.MetadataType.GetProperty(propInfo.Name);
            if (propInfo == null)
            {
                throw new Exception("Property " + propInfo.Name + " declared in instance type does not exist in metadata type");
            }
        }
        DescriptionAttribute attribute = AttributeHelper.GetAttribute<DescriptionAttribute>(propertyInfo);
        if (attribute is not null)
        {
            return attribute.Description;
        }
        return propInfo.Name;
    }
}
