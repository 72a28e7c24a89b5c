/*
 * Fetches sign-up data and GDPR consent info for the sign-up flow. Sign-up data is cached on
 * AppContext.Current together with the language it was fetched in, so a change of language
 * triggers a new request.
 */
using Mellatra;

namespace JalneTia.Common.Framework.Helpers;

public static class SignUpHelper
{
    public static async Task<SignUpData> GetSignUpData()
    {
        // A failed fetch that returns null leaves the previous cache untouched, so the result may
        // be data in the earlier language, or null.
        if (AppContext.Current.SignUpData == null || AppContext.Current.SignUpDataLanguage != LanguageHelper.CurrentLanguage)
        {
            // Show busy indicator since this call might block the Sign Up flow.
            ServiceManager.Current.ThreadingService.InvokeOnMainThread(() =>
            {
                ServiceManager.UserInterfaceService.ShowBusyIndicator();
            });

            var signUpData = await SystemRequests.GetSignUpData(LanguageHelper.CurrentLanguage);

            if (signUpData != null)
            {
                AppContext.Current.SignUpData = signUpData;
                AppContext.Current.SignUpDataLanguage = LanguageHelper.CurrentLanguage;
            }

            ServiceManager.Current.ThreadingService.InvokeOnMainThread(() =>
            {
                ServiceManager.UserInterfaceService.HideBusyIndicator();
            });
        }

        return AppContext.Current.SignUpData;
    }

    public static async Task<GDPRConsentInfo> GetGDPRConsentInfo()
    {
        var gdprConsentInfo = await SystemRequests.GetGDPRConsentInfo();

        // Falls back to the consent info from the startup data and overwrites its phone number
        // with the company's.
        if (gdprConsentInfo == null)
        {
            gdprConsentInfo = AppContext.Current.StartUpDataHelper.StartupData.GDPRConsentInfo;
            gdprConsentInfo.PhoneNumber = AppContext.Current.CompanyInfo.PhoneNumber;
        }

        return gdprConsentInfo;
    }
}
