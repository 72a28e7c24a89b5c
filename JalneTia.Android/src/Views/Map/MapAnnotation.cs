/*
 * Base for map pins: each subclass draws a bitmap for its item in its constructor and queues it,
 * and the queue becomes Google Maps markers once MapControl reports the map ready. Markers are
 * added grouped by annotation class, with icons scaled to a fixed size and shared through a cache
 * keyed by annotation kind. MapControl then reports added markers with their types, and the
 * annotation keeps the first marker matching its own class as ItemMarker. Selection and callout
 * taps are forwarded to the optional OnSelected, OnDeselected and OnEdit actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Util;
using Java.Sql;
using JalneTia.Framework;
using JalneTia.Framework.Cache;
using JalneTia.Framework.Extensions;
using JalneTia.Framework.Logic;

namespace JalneTia.Views.Map
{
    public interface IMapAnnotation
    {
        string Title { get; }
        string SubTitle { get; }
        object Entity { get; }
        Marker ItemMarker { get; }
        float TitleTextSize { get; }
        float SubTitleTextSize { get; }
        void Selected();
        void Unselected();
        void CalloutAccessoryControlTapped();
    }

    public class MapAnnotation<T> : IMapAnnotation
    {
        private float _scale = 1.0f;
        /// <summary>
        /// Markers waiting for the map; cleared after each processing pass.
        /// </summary>
        private readonly List<MapMarker> _addMarkerQueue = new List<MapMarker>();
        protected readonly MapControl MapControl;
        /// <summary>
        /// Every icon is scaled to 35 by 32 dips, converted to pixels, before it is cached.
        /// </summary>
        readonly SizeF _annotationSize = new SizeF(GraphicsHelper.ConvertDipsToPixel(35), GraphicsHelper.ConvertDipsToPixel(32));

        public Marker ItemMarker { get; private set; }
        protected bool IsMapReady => MapControl?.IsMapReady ?? false;
        public object Entity => Item;
        public T Item { get; }
        /// <summary>
        /// Subclasses override this with the item's location; the base falls back to 0,0.
        /// </summary>
        protected virtual LatLng Coordinate => new LatLng(0, 0);
        public string Title { get; protected set; }
        public string SubTitle { get; protected set; }
        public float TitleTextSize { get; private set; }
        public float SubTitleTextSize { get; private set; }
        public bool AnimateDrop { get; set; }
        protected bool ShowLabels { get; private set; }

        public Action<T> OnSelected { get; set; }
        public Action<T> OnDeselected { get; set; }
        public Action<T> OnEdit { get; set; }

        /// <summary>
        /// Subscribes before the derived constructor queues its marker, so a marker queued while
        /// the map is not ready is added by HandleOnMapIsReady; mapControl must be non-null because
        /// it is dereferenced here.
        /// </summary>
        protected MapAnnotation(T item, MapControl mapControl)
        {
            Item = item;
            AnimateDrop = true;
            ShowLabels = false;
            TitleTextSize = 13;
            SubTitleTextSize = 10;

            MapControl = mapControl;
            MapControl.OnMapIsReady += HandleOnMapIsReady;
            MapControl.OnMarkerAdded += HandleOnMarkerAdded;
        }

        protected void AddMarkerToQueue(Bitmap icon, GeoLocation location, IMapAnnotation annotation)
        {
            _addMarkerQueue.Add(new MapMarker
            {
                Icon = icon,
                Location = location,
                Type = annotation.GetType(),
                Annotation = annotation
            });

            // Queued markers are added at once when the map is ready; otherwise they wait for
            // OnMapIsReady.
            if (IsMapReady)
            {
                ProcessMarkerQueue();
            }
        }

        private void HandleOnMapIsReady(object sender, Android.Gms.Maps.GoogleMap e)
        {
            if (IsMapReady)
            {
                ProcessMarkerQueue();
            }
        }

        /// <summary>
        /// Adds address, then job, then staff member markers; entries of any other annotation class
        /// are dropped when the queue is cleared.
        /// </summary>
        private void ProcessMarkerQueue()
        {
            if (!_addMarkerQueue.Any()) return;

            ProcessMarkers<AddressAnnotation>();
            ProcessMarkers<JobAnnotation>();
            ProcessMarkers<StaffMemberAnnotation>();

            _addMarkerQueue.Clear();
        }

        private void ProcessMarkers<TAnnotation>()
        {
            _addMarkerQueue.Where(x => x.Annotation is TAnnotation).ForEach(m => {
                MapControl.AddMarker(GetMarkerForAnnotation(m.Icon, m.Location.ToLatLng(), GetMarkerTypeKey(m.Annotation)), m.Type);
            });
        }

        private string GetMarkerTypeKey(IMapAnnotation annotation)
        {
            switch(annotation)
            {
                case StaffMemberAnnotation _:
                    return "staffMember";
                case JobAnnotation _:
                    // Job icons are keyed by status colour; for example, colour value 255 gives
                    // "job_color255", so jobs sharing a colour share one cached icon.
                    return $"job_color{(Item as JobEntity)?.JobStatus.HighlightColourAsInt}";
                case AddressAnnotation _:
                    return "address";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Matches by runtime type only, so it takes the first reported marker of its own
        /// annotation class and then stops listening.
        /// </summary>
        private void HandleOnMarkerAdded(object sender, Dictionary<Marker, Type> e)
        {
            if (!e.Any(x => x.Value == GetType() && x.Key != null)) return;

            var marker = e.FirstOrDefault(x => x.Value == GetType());
            ItemMarker = marker.Key;
            MapControl.OnMarkerAdded -= HandleOnMarkerAdded;
        }

        public void Selected()
        {
            OnSelected?.Invoke(Item);
        }

        public void Unselected()
        {
            OnDeselected?.Invoke(Item);
        }

        public void CalloutAccessoryControlTapped()
        {
            OnEdit?.Invoke(Item);
        }

        private MarkerOptions GetMarkerForAnnotation(Bitmap iconBitmap, LatLng position, string markerKey)
        {
            // Scaling happens before the cache lookup, so it runs even when a cached icon is
            // returned.
            var icon = GetCachedIcon(GraphicsHelper.ScaleBitmap(iconBitmap, _annotationSize), markerKey);

            var options = new MarkerOptions()
                .Anchor(0f, 0f)
                .Draggable(false)
                .SetPosition(position)
                .SetIcon(icon);

            return options;
        }

        /// <summary>
        /// The first bitmap seen for a key becomes that key's icon, and later calls return it
        /// whatever bitmap is passed; for example, every address marker reuses the first address
        /// icon.
        /// </summary>
        private static BitmapDescriptor GetCachedIcon(Bitmap iconBitmap, string markerKey)
        {
            var icon = CacheStaticService.BitmapDescriptorCache.GetFromCache(markerKey) ?? BitmapDescriptorFactory.FromBitmap(iconBitmap);
            CacheStaticService.BitmapDescriptorCache.AddToCache(markerKey, icon);

            return icon;
        }

        /// <summary>
        /// _scale is fixed at 1, so this equals the map's density in dpi.
        /// </summary>
        protected float GetDeviceDensity()
        {
            return MapControl.DeviceDensityDpi * _scale;
        }
    }
}
