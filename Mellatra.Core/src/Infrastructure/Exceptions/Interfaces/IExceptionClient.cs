/*
 * Exception reporting client that attaches or detaches user info and submits exceptions.
 */
using System;

using Mellatra.Core.Infrastructure.Exceptions.Models;

namespace Mellatra.Core.Infrastructure.Exceptions.Interfaces;

public interface IExceptionClient
{
    /// <summary>
    /// Set-only, so callers supply a factory for extra exception data but cannot read it back.
    /// </summary>
    Func<AdditionalExceptionData> AdditionalExceptionDataFunc { set; }

    void AttachUserInfo(ExceptionClientUserInfo userInfo);

    void DetachUserInfo();

    void SubmitException(SubmitExceptionRequest request);
}
