/*
 * Declares how exceptions are sent in the background and how app version, user details and custom
 * key-value data accompany them.
 */
using System;
using System.Collections.Generic;

namespace JalneTia
{
  public interface IExceptionService
  {
    void SendExceptionInBackground(Exception exception);
    void SetAppVersionNumber();
    void AttachUserInfoToException();
    void DetachUserInfoFromException();
    void SetCustomDataForException(Dictionary<string, string> customData);
  }
}
