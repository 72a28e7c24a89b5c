/*
 * Keeps two static Feature-to-bool dictionaries, one for local overrides and one for values from
 * the API, and treats a feature as on only when both agree. Both dictionaries are created lazily
 * from the same defaults, so before any API update the API side mirrors the defaults. The API side
 * is merged from string-keyed server data or set per feature. The local side is reset, replaced
 * wholesale, or edited through a list of FeatureItem objects. Callers query with IsFeatureEnabled
 * or run a callback with IfFeatureEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalneTia.Common.Application.Company.Extensions;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class FeatureToggleHelper
    {
        /// <summary>
        /// Editable view of one local toggle, with both setters routed through SetProperty from
        /// ObservableObject.
        /// </summary>
        public class FeatureItem : ObservableObject
        {
            private Feature _feature;
            public Feature Feature { 
                get { 
                    return _feature; 
                } 
                set { 
                    SetProperty(ref _feature, value); 
                } 
            }

            /// <summary>
            /// The displayed name is just the enum member's name.
            /// </summary>
            public string Title
            { get { return Feature.ToString(); } }

            private bool _isEnabled;
            public bool IsEnabled { 
                get { 
                    return _isEnabled; 
                } 
                set { 
                    SetProperty(ref _isEnabled, value); 
                } 
            }
        }

        /// <summary>
        /// When true, the API value is ignored and only the local toggle decides.
        /// </summary>
        public static bool DisableAPIFeatureToggle { get; set; }

        static Dictionary<Feature, bool> _apiFeaturesToggle;
        /// <summary>
        /// Built lazily from the defaults on first use.
        /// </summary>
        static Dictionary<Feature, bool> ApiFeaturesToggle { get => _apiFeaturesToggle ?? (_apiFeaturesToggle = SetupLocalFeatureToggle()); }

        /// <summary>
        /// Only names that match an existing key are applied; all other names are dropped.
        /// </summary>
        public static void UpdateApiFeatureToggle(Dictionary<string, bool> apiFeatureToggles)
        {
            SetToggleValues(apiFeatureToggles, ApiFeaturesToggle);
        }

        static Dictionary<Feature, bool> _localFeaturesToggle;
        static Dictionary<Feature, bool> LocalFeaturesToggle { get => _localFeaturesToggle ?? (_localFeaturesToggle = SetupLocalFeatureToggle()); }

        public static void ResetLocalFeatureToggles()
        {
            // Discards overrides and restores the defaults.
            _localFeaturesToggle = SetupLocalFeatureToggle();
        }

        public static void OverwriteLocalFeatureToggles(List<FeatureItem> featureItems)
        {
            // Replaces the whole local dictionary, so any feature absent from the list reads as
            // disabled in IsFeatureEnabled.
            _localFeaturesToggle = featureItems.ConvertToDictionary();
        }

        public static void OverwriteLocalFeatureToggle(Feature feature, bool newValue)
        {
            // Round-trips through the item list, so a feature not already in the local dictionary
            // is not added and the call changes nothing.
            var toToggles = GetFeatureItems();
            toToggles?.ForEach(item => {
                if (item.Feature == feature)
                    item.IsEnabled = newValue;
            });
            OverwriteLocalFeatureToggles(toToggles);
        }

        public static void OverwriteApiFeatureToggle(Feature feature, bool newValue)
        {
            // The indexer adds the key if it is missing, unlike the local single-feature
            // overwrite.
            ApiFeaturesToggle[feature] = newValue;
        }

        /// <summary>
        /// The toggleable features with their default values.
        /// </summary>
        static Dictionary<Feature, bool> SetupLocalFeatureToggle()
        {
            return new Dictionary<Feature, bool>
            {
                { Feature.AccountingTwoWaySyncUI, true },
                { Feature.BetterModals, true },
                { Feature.BillsOcr, true },
                { Feature.EnhancedQuotesInvoices, true },
                { Feature.ExtendedTemplates, false },
                { Feature.LinkToWebSettings, true },
                { Feature.MobileQuickNote, true },
                { Feature.PayNowEmail, true },
                { Feature.ReferralOffersWeb, true },
                { Feature.RichTextAssistant, true },
                { Feature.SMSAddOn, true },
                { Feature.TaskList, true },
                { Feature.CaldeTra, false },
                { Feature.Website, true },
                { Feature.XeroTwoWaySync, true },
                { Feature.ZendeskEnabledMobile, true },
                { Feature.ZendeskMessagingMobile, true }
            };
        }

        private static void SetToggleValues(Dictionary<string, bool> valuesToStore, Dictionary<Feature, bool> storage)
        {
            foreach (var toggle in valuesToStore)
            {
                // Matches the incoming name against enum names ignoring case, so "tasklist"
                // updates Feature.TaskList. The matches are copied into a list before the write,
                // so storage is not modified while it is being enumerated.
                var matchedToggles = storage.Where(featureToggle => string.Equals(featureToggle.Key.ToString(), toggle.Key, StringComparison.OrdinalIgnoreCase)).ToList();
                if (matchedToggles.Any())
                {
                    var matchedToggle = matchedToggles.First();
                    storage[matchedToggle.Key] = toggle.Value;
                }
            }
        }

        /// <summary>
        /// Returns the entire list of LOCAL feature toggles.
        /// </summary>
        public static List<FeatureItem> GetFeatureItems()
        {
            var items = new List<FeatureItem>();
            foreach (var keyValuePair in LocalFeaturesToggle)
                items.Add(new FeatureItem { Feature = keyValuePair.Key, IsEnabled = keyValuePair.Value });
            return items;
        }

        /// <summary>
        /// Refers the boolean value of a feature to decide whether or not a specified task will continue.
        /// </summary>
        public static bool IsFeatureEnabled(Feature feature)
        {
            // get local enabled features
            LocalFeaturesToggle.TryGetValue(feature, out bool isLocalOverride);
            // get API enabled features
            ApiFeaturesToggle.TryGetValue(feature, out bool isAPIEnabled);

            // A missing key reads as false in either dictionary. For example, ExtendedTemplates
            // defaults to false locally, so it stays off whatever the API sends; TaskList is on
            // only if the API also reports true or DisableAPIFeatureToggle is set.
            var result = (isAPIEnabled || DisableAPIFeatureToggle) && isLocalOverride;
            return result;
        }

        /// <summary>
        /// Run a certain callback if a feature has been enabled.
        /// </summary>
        /// <param name="feature">The enabled feature</param>
        /// <param name="enabledAction">Behaviour if this Feature is Enabled, runs x()</param>
        /// <param name="disabledAction">Behaviour if this Feature is Disabled, run x()</param>
        public static void IfFeatureEnabled(Feature feature, Action enabledAction, Action disabledAction = null)
        {
            if (IsFeatureEnabled(feature))
            {
                // With the feature on and a null enabledAction, nothing runs; the disabled branch
                // is not taken.
                enabledAction?.Invoke();
            }
            else
            {
                disabledAction?.Invoke();
            }
        }

        public static async Task IfFeatureEnabled(Feature feature, Func<Task> enabledFunc, Func<Task> disabledFunc = null)
        {
            // Unlike the synchronous overload, a null enabledFunc falls through to disabledFunc
            // even when the feature is on.
            if (IsFeatureEnabled(feature) && enabledFunc != null)
            {
                await enabledFunc.Invoke();
            }
            else if (disabledFunc != null)
            {
                await disabledFunc.Invoke();
            }
        }

        /// <summary>
        /// This also checks the current freemium state; if True, the feature is reported as disabled.
        /// </summary>
        public static bool IsMobileQuickNoteEnabled()
        {
            var companyInfo = AppContext.Current.CompanyInfo;
            // A missing CompanyInfo counts as not freemium.
            var freemiumEnabled = companyInfo?.IsFreemium() == true;
            return IsFeatureEnabled(Feature.MobileQuickNote) && !freemiumEnabled;
        }
    }
}
