/*
 * Looks up localized strings by key for the current culture and switches culture when a
 * CultureChangedMessage arrives through MessagingCenter, then tells bindings that all indexed
 * strings may have changed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Xamarin.Forms;

namespace JalneTia
{

    public class LocalizedResources : INotifyPropertyChanged
    {
        readonly System.Resources.ResourceManager ResourceManager;
        CultureInfo CurrentCultureInfo;

        /// <summary>
        /// A null language falls back to the current culture's name.
        /// </summary>
        public LocalizedResources(Type resource, string language = null)
            : this(resource, new CultureInfo(language ?? CultureInfo.CurrentCulture.Name))
        {

        }

        public LocalizedResources(Type resource, CultureInfo cultureInfo)
        {
            CurrentCultureInfo = cultureInfo;
            ResourceManager = new System.Resources.ResourceManager(resource);
            MessagingCenter.Subscribe<object, CultureChangedMessage>(this, string.Empty, OnCultureChanged);
        }

        void OnCultureChanged(object s, CultureChangedMessage cultureChangedMessage)
        {
            CurrentCultureInfo = cultureChangedMessage.NewCultureInfo;
            // Item is the default name of a C# indexer, so listeners bound through the indexer
            // re-read their strings.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item"));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string this[string key] => ResourceManager.GetString(key, CurrentCultureInfo);           
    }
}
