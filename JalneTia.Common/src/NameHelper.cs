/*
 * Converts between one display name and its first and last parts. CombineName joins the non-empty
 * parts, while SplitFullName treats the last whitespace-separated word as the last name and all
 * earlier words as the first name.
 */
using System.Text;

namespace JalneTia;

public class NameHelper
{
    public static string CombineName(string firstName, string lastName)
    {
        var stringBuilder = new StringBuilder();
        // Null or empty parts are skipped, and the space is added only between two present parts,
        // so (null, "Lee") gives "Lee".
        if (!string.IsNullOrEmpty(firstName))
        {
            stringBuilder.Append(firstName);
        }

        if (!string.IsNullOrEmpty(lastName))
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append(" ");
            }

            stringBuilder.Append(lastName);
        }
        return stringBuilder.ToString();
    }

    public static FullName SplitFullName(string fullName)
    {
        if (string.IsNullOrEmpty(fullName))
        {
            return new FullName(null, null);
        }

        // A null separator array splits on any whitespace; a whitespace-only input trims to "" and
        // comes back as a one-word name with an empty first name and a null last name.
        var nameParts = fullName.Trim().Split((char[])null);
        if (!nameParts.Any())
        {
            return new FullName(null, null);
        }

        if (nameParts.Count() == 1)
        {
            return new FullName(nameParts.FirstOrDefault(), null);
        }

        if (nameParts.Count() == 2)
        {
            return new FullName(nameParts.FirstOrDefault(), nameParts.LastOrDefault());
        }
        else
        {
            // For three or more words, e.g. "Mary Ann Lee", the loop joins all but the last word
            // into "Mary Ann" and takes "Lee" as the last name.
            var numberOfWords = nameParts.Count();
            var firstName = string.Empty;
            var lastName = string.Empty;
            for (int i = 0; i < numberOfWords; i++)
            {
                if (i < numberOfWords - 1)
                {
                    firstName += firstName.Length > 0 ? " " + nameParts[i] : nameParts[i];
                }
                else
                {
                    lastName = nameParts[i];
                }
            }
            return new FullName(firstName, lastName);
        }
    }
}
