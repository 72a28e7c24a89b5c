/*
 * Wraps a single value as an Entity; equality with another wrapper of the same T depends only on
 * the wrapped values, and any other comparison falls back to Entity's own. The hash code is left
 * to Entity.
 */
namespace JalneTia
{
    public class WrapperEntity<T> : Entity
    {
        public T Value { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as WrapperEntity<T>;
            if (other != null)
            {
                // A null Value compares equal only to another null Value.
                return object.Equals(Value, other.Value);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
