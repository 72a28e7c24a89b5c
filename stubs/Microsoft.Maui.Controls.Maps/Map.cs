// Stand-in for Microsoft.Maui.Controls.Maps (Map, Pin): the map keeps its region, type and pins,
// builds pins from ItemsSource with ItemTemplate as the package does, and raises taps when the
// platform reports them (Clicked, SendMarkerClick). Nothing is drawn.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using IMap = Microsoft.Maui.Maps.IMap;

namespace Microsoft.Maui.Controls.Maps
{
    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Location location) => Location = location;

        public Location Location { get; }
    }

    public class Pin : Element, IMapPin
    {
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), PinType.Generic);

        public static readonly BindableProperty LocationProperty = BindableProperty.Create(nameof(Location), typeof(Location), typeof(Pin), default(Location));

        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), default(string));

        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), default(string));

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        public event EventHandler<PinClickedEventArgs> InfoWindowClicked;

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public Location Location
        {
            get => (Location)GetValue(LocationProperty);
            set => SetValue(LocationProperty, value);
        }

        public PinType Type
        {
            get => (PinType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public object MarkerId { get; set; }

        /// <summary>Raises MarkerClicked; the result says whether the info window is to be hidden.</summary>
        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }

        public bool SendInfoWindowClick()
        {
            var args = new PinClickedEventArgs();
            InfoWindowClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }
    }

    public class Map : View, IMap, IEnumerable<Pin>
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), default(MapType));

        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), default(bool));

        public static readonly BindableProperty IsZoomEnabledProperty = BindableProperty.Create(nameof(IsZoomEnabled), typeof(bool), typeof(Map), true);

        public static readonly BindableProperty IsScrollEnabledProperty = BindableProperty.Create(nameof(IsScrollEnabled), typeof(bool), typeof(Map), true);

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Map),
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Map),
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).CreatePinItems());

        public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.Create(nameof(ItemTemplateSelector), typeof(DataTemplateSelector), typeof(Map),
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).CreatePinItems());

        readonly ObservableCollection<Pin> _pins = new();
        MapSpan _visibleRegion;

        public Map()
        {
            _pins.CollectionChanged += (_, e) =>
            {
                foreach (Pin pin in e.NewItems ?? Array.Empty<Pin>())
                    pin.Parent = this;
            };
        }

        public Map(MapSpan region) : this()
        {
            LastMoveToRegion = region;
            _visibleRegion = region;
        }

        public event EventHandler<MapClickedEventArgs> MapClicked;

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public bool IsZoomEnabled
        {
            get => (bool)GetValue(IsZoomEnabledProperty);
            set => SetValue(IsZoomEnabledProperty, value);
        }

        public bool IsScrollEnabled
        {
            get => (bool)GetValue(IsScrollEnabledProperty);
            set => SetValue(IsScrollEnabledProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplateSelector ItemTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty);
            set => SetValue(ItemTemplateSelectorProperty, value);
        }

        public IList<Pin> Pins => _pins;

        IList<IMapPin> IMap.Pins => _pins.Cast<IMapPin>().ToList();

        public MapSpan LastMoveToRegion { get; private set; }

        public MapSpan VisibleRegion
        {
            get => _visibleRegion;
            set
            {
                if (_visibleRegion == value)
                    return;
                OnPropertyChanging();
                _visibleRegion = value;
                OnPropertyChanged();
            }
        }

        public IEnumerator<Pin> GetEnumerator() => _pins.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void MoveToRegion(MapSpan mapSpan)
        {
            LastMoveToRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            // Unlike the package, where MoveToRegion only asks the platform to move and
            // VisibleRegion changes once the platform reports the new region, this stub sets
            // VisibleRegion right away.
            VisibleRegion = mapSpan;
        }

        /// <summary>Called by the platform for a tap on the map.</summary>
        public void Clicked(Location location) => MapClicked?.Invoke(this, new MapClickedEventArgs(location));

        void OnItemsSourceChanged(IEnumerable oldItemsSource, IEnumerable newItemsSource)
        {
            if (oldItemsSource is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnItemsSourceCollectionChanged;
            if (newItemsSource is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnItemsSourceCollectionChanged;
            CreatePinItems();
        }

        void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => CreatePinItems();

        void CreatePinItems()
        {
            _pins.Clear();
            if (ItemsSource is null || (ItemTemplate is null && ItemTemplateSelector is null))
                return;

            foreach (var item in ItemsSource)
            {
                var template = ItemTemplateSelector?.SelectTemplate(item, this) ?? ItemTemplate;
                if (template?.CreateContent() is Pin pin)
                {
                    pin.BindingContext = item;
                    _pins.Add(pin);
                }
            }
        }
    }
}
