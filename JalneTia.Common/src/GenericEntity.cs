/*
 * Holds a string Id, a display Text and an arbitrary Item object. Each one is assigned through
 * SetProperty on the Entity base, so all three share one update path.
 */
namespace JalneTia
{
    public class GenericEntity : Entity
    {
        public GenericEntity()
        {
            
        }

        private string _id;
        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        private string _text;
        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }
        private object _item;
        public object Item
        {
            get => _item;
            set =>SetProperty(ref _item,value);
        }
    }
}
