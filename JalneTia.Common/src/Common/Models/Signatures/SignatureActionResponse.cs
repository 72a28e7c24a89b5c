namespace JalneTia.Common.Models.Signatures;

/// <summary>
/// What the signature pad hands back when the user signs: the signer's name and the signature image.
/// </summary>
public class SignatureActionResponse
{
    public string Name { get; set; }
    public byte[] SignatureData { get; set; }
}
