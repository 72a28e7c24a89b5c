/*
 * Produces an attestation token string asynchronously for the running app.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Infrastructure.AppAttestation;

public interface IAppAttestationService
{
    Task<string> GenerateTokenAsync();
}
