/*
 * Checks a password against a list of common passwords embedded as an assembly resource, one per
 * line. The list is loaded on the first check through Lazy, then kept as a case-insensitive set,
 * so later checks are hash lookups. Lazy's default mode also runs the load only once across
 * threads.
 */
using System.Reflection;
using Mellatra.Core.Application.CommonPasswords.Interfaces;

namespace Mellatra.Core.Application.CommonPasswords;

public class CommonPasswordsService : ICommonPasswordsService
{
    private const string PasswordResourceName = "Mellatra.Core.Application.CommonPasswords.common_passwords.txt";
    
    private readonly Lazy<HashSet<string>> _passwords;

    public CommonPasswordsService()
    {
        _passwords = new Lazy<HashSet<string>>(LoadPasswordList);
    }
    
    public bool IsPasswordCommon(string password)
    {
        return _passwords.Value.Contains(password);
    }

    private HashSet<string> LoadPasswordList()
    {
        // A missing resource surfaces on the first IsPasswordCommon call, not at construction.
        using var stream = typeof(CommonPasswordsService).GetTypeInfo().Assembly.GetManifestResourceStream(PasswordResourceName) ??
                           throw new Exception("Can't find common password resource.");
        using var reader = new StreamReader(stream);

        // OrdinalIgnoreCase means "Password" and "PASSWORD" both match a listed "password".
        return new HashSet<string>(GetLines(reader), StringComparer.OrdinalIgnoreCase);
    }
    
    private IEnumerable<string> GetLines(StreamReader reader)
    {
        while (!reader.EndOfStream)
        {
            var line = reader.ReadLine();
            
            yield return line;
        }
    }
}
