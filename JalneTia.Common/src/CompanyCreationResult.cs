/*
 * A sign-up result that also carries startup data for logging in.
 */
using System.Diagnostics.CodeAnalysis;

namespace JalneTia;

public class CompanyCreationResult : SignupResult
{
    public LoginWithStartupData LoginWithStartupData { get; set; }
}
