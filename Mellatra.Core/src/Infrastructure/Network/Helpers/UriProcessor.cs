using System.Reflection;
using System.Web;

namespace Mellatra.Core.Infrastructure.Network.Helpers;

public static class UriProcessor
{
    /// <summary>
    /// Setups the URI.
    /// </summary>
    /// <typeparam name="TQueryParameter">The type of the query parameter.</typeparam>
    /// <param name="baseUrl">The base URL.</param>
    /// <param name="controllerName">Name of the controller.</param>
    /// <param name="operationName">Name of the operation.</param>
    /// <param name="queryParameter">The request parameter.</param>
    /// <returns>The uri.</returns>
    public static Uri SetupUri<TQueryParameter>(string? baseUrl, string? controllerName, string? operationName, TQueryParameter? queryParameter = null) where TQueryParameter : class
    {
        var url = $"{baseUrl}/api/{controllerName}/{operationName}";

        var queryParams = ProcessQueryParams(queryParameter);

        if (!queryParams.Any())
        {
            return new Uri(url);
        }

        // Parameters are already encoded, so Id=5 and Name "a b" give "?Id=5&Name=a+b".
        var queryParamString = string.Join("&",
            queryParams.Select(param => param.Key + "=" + param.Value));

        return new Uri(url + "?" + queryParamString);
    }

    /// <summary>
    /// Processes the GET parameters.
    /// </summary>
    /// <typeparam name="TQueryParameter">The type of the query parameter.</typeparam>
    /// <param name="queryParameter">The request parameter.</param>
    /// <returns>The GET parameters key value pair.</returns>
    private static Dictionary<string, string> ProcessQueryParams<TQueryParameter>(TQueryParameter? queryParameter = null) where TQueryParameter : class
    {
        var queryParams = new Dictionary<string, string>();

        // These values have no useful public properties to turn into a query.
        if (queryParameter is null || queryParameter is string || queryParameter is Guid || queryParameter is bool)
        {
            return queryParams;
        }

        // Every public property is used, including ones from base classes.
        foreach (var property in queryParameter.GetType().GetProperties().ToArray())
        {
            try
            {
                var queryValue = property.GetValue(queryParameter, null);
                // Null properties are left out of the query entirely.
                if (queryValue is null) continue;

                var key = HttpUtility.UrlEncode(property.Name);
                var value = HttpUtility.UrlEncode(queryValue.ToString());

                // TryAdd keeps the first key if two properties encode to the same name.
                queryParams.TryAdd(key!, value!);
            }
            catch
            {
                //ignored
            }
        }

        return queryParams;
    }
    
    public static Uri AddParameter(this Uri baseUrl, string paramName, string paramValue)
    {
        var uriBuilder = new UriBuilder(baseUrl);
        var query = HttpUtility.ParseQueryString(uriBuilder.Query);
        // Replaces any existing value for the name instead of adding a second one.
        query[paramName] = paramValue;
        uriBuilder.Query = query.ToString();
        return uriBuilder.Uri;
    }
}
