using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mellatra.Core.Utilities
{
    /// <summary>
    /// The JSON extensions.
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// The is valid json method checks whether the string passed is a valid Json. is used to display Json string that confirms to Json format
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>Returns boolean value to indicate the string is a valid Json</returns>
        /// <remarks>///visit http://stackoverflow.com/questions/14977848/ for detailed analysis to arrive at this code </remarks>
        public static bool IsValidJson(this string source)
        {
            // JToken.Parse throws ArgumentNullException on null and JsonReaderException on a malformed string, so null,
            // empty and broken input all land in the catch and return false rather than throwing.
            try
            {
                JTokenType token = JToken.Parse(source).Type;

                // Only objects and arrays count; a bare scalar such as "42" or "\"text\"" parses
                // but is rejected, so it is passed through unformatted.
                return token == JTokenType.Object || token == JTokenType.Array;
            }
            catch (JsonReaderException exception)
            {
                return false;
            }
            catch (ArgumentNullException)
            {
                return false;
            }
        }

        /// <summary>
        /// The format json method formats the input string to indent and read it better
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>Returns the formatted string</returns>
        /// <remarks> the code for this method is best explained: http://stackoverflow.com/questions/4810841/json-pretty-print-using-c-sharp </remarks>
        public static string FormatJson(this string source)
        {
            // Non-JSON input comes back unchanged, which lets callers run any response or request
            // body through this without checking it first.
            return IsValidJson(source)
                ? JsonConvert.SerializeObject(
                    JsonConvert.DeserializeObject(source),
                    Formatting.Indented)
                : source;
        }
    }
}
