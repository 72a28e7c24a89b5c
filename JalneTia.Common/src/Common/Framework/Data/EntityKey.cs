using System.Globalization;

namespace JalneTia
{
    /// <summary>
    /// Identifies an entity by its type and key value. Keys compare by their invariant text, so a
    /// key read back from the server as text or as another number type still matches.
    /// </summary>
    public sealed class EntityKey : IEquatable<EntityKey>
    {
        public EntityKey(Type type, object values)
        {
            EntityType = type;
            Key = values;
        }

        public Type EntityType { get; }

        public object Key { get; }

        internal string KeyText => KeyToText(Key);

        internal static string KeyToText(object key)
        {
            return key == null ? null : Convert.ToString(key, CultureInfo.InvariantCulture).ToLowerInvariant();
        }

        public bool Equals(EntityKey other)
        {
            return other != null && other.EntityType == EntityType && other.KeyText == KeyText;
        }

        public override bool Equals(object obj) => Equals(obj as EntityKey);

        public override int GetHashCode() => HashCode.Combine(EntityType, KeyText);

        public override string ToString() => $"{EntityType?.Name}:{KeyText}";
    }
}
