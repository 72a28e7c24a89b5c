/*
 * Points a class at a separate type whose same-named properties carry its validation attributes
 * and descriptions.
 */
namespace JalneTia;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class MetadataAttribute : Attribute
{
    public Type MetadataType { get; private set; }
    public MetadataAttribute(Type metadataType)
    {
        MetadataType = metadataType;
    }
}
