/*
 * Banner popup kinds; Success is the only value and the default.
 */
namespace JalneTia;

public enum BannerPopupType
{
    Success,
}
