/*
 * Wraps an entity as a selectable row with a display name, an optional image and a selection flag.
 * Each setter goes through SetProperty, so bound views can track changes.
 */
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class SelectableItem : ObservableObject
    {
        private string _displayName;
        public string DisplayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }
        private byte[] _displayImageData;
        public byte[] DisplayImageData
        {
            get => _displayImageData;
            set => SetProperty(ref _displayImageData, value);
        }
        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
        private Entity _entity;
        public Entity Entity
        {
            get => _entity;
            // The private setter means the wrapped entity is set once in the constructor and
            // cannot be swapped by callers.
            private set => SetProperty(ref _entity, value);
        }

        public SelectableItem(Entity entity, bool isSelected, string displayName, byte[] displayImageData = null)
            : base()
        {
            Entity = entity;
            IsSelected = isSelected;
            DisplayName = displayName;
            DisplayImageData = displayImageData;
        }
    }
}
