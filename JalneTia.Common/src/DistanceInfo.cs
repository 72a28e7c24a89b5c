using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
	/// <summary>
	/// Represents a model holding distance information between two locations.
	/// </summary>
	/// <remarks>
	/// For more information see the Google API documentation for 
	/// <a href="https://developers.google.com/maps/documentation/distancematrix/">Google Distance Matrix API</a>
	/// </remarks>
	public class DistanceInfo
	{
		/// <summary>
		/// Distance result status OK.
		/// Status ok indicates that no unexpected errors occurred; the Address was successfully parsed and
		/// at least one geocode was returned. Status ok doesn't necessarily mean that the
		/// returned geocode is correct, only that the service returned results to us.
		/// </summary>
		public const string DistanceInfoStatusOk = "OK";

		/// <summary>
		/// Distance result status Invalid Request.
		/// Status "INVALID_REQUEST" returns by the distance matrix service indicates a that the
		/// request contained missing or invalid parameters.
		/// </summary>
		public const string DistanceInfoStatusInvalidRequest = "INVALID_REQUEST";

		/// <summary>
		/// Distance result status MAX Elements Exceeded.
		/// Status "MAX_ELEMENTS_EXCEEDED" returned by the distance matrix API indicates that the
		/// product of origins and destinations exceeds the per-query limit.
		///  </summary>
		public const string DistanceInfoStatusMaxElementsExceeded = "MAX_ELEMENTS_EXCEEDED";

		/// <summary>
		/// Distance result status Over Daily Limit.
		/// Status "OVER_DAILY_LIMIT" returned by the distance Matrix API indicates any of the following:
		/// - The API key is missing or invalid.
		/// - Billing has not been enabled on your account.
		/// - A self-imposed usage cap has been exceeded.
		/// - The provided method of payment is no longer valid (for example, a credit card has expired).
		/// </summary>
		public const string DistanceInfoStatusOverDailyLimit = "OVER_DAILY_LIMIT";

		/// <summary>
		/// Distance result status Over Query Limit.
		/// Status "OVER_QUERY_LIMIT" returned by the distance matrix API indicates that the requester has exceeded the quota
		/// of requests for the day.
		/// </summary>
		public const string DistanceInfoStatusOverQueryLimit = "OVER_QUERY_LIMIT";

		/// <summary>
		/// Distance result status Request Denied.
		/// Status "REQUEST_DENIED" returned by the distance matrix API indicates that your request was denied, 
		/// generally because of lack of an invalid key parameter.
		/// </summary>
		public const string DistanceInfoStatusRequestDenied = "REQUEST_DENIED";

		/// <summary>
		/// Distance result status Unknown Error.
		/// Status "UNKNOWN_ERROR" returned by the distance matrix API indicates a distance matrix API request could not be processed due
		/// to a server error. The request may succeed if you try again.
		/// </summary>
		public const string DistanceInfoStatusUnknownError = "UNKNOWN_ERROR";

		/// <summary>
		/// Gets or sets the distance info status as returned by google API
		/// </summary>
		public string Status { get; set; }

		/// <summary>
		/// Gets or sets an error message when the status code indicates a system failure.
		/// This error message is returned by the distance matrix API and may contain more details regarding the 
		/// error and how to resolve it.
		/// </summary>
		[JsonProperty("error_message")]
		public string ErrorMessage { get; set; }

		/// <summary>
		/// Gets or sets the origin addresses
		/// </summary>
		[JsonProperty("origin_addresses")]
		public List<string> OriginAddresses { get; set; }

		/// <summary>
		/// Gets or sets the destination addresses.
		/// </summary>
		[JsonProperty("destination_addresses")]
		public List<string> DestinationAddresses { get; set; }

		/// <summary>
		/// Gets or sets the rows array containing the distance matrix elements.
		/// </summary>
		public List<DistanceInfoRow> Rows { get; set; }

		#region Helper Properties

		/// <summary>
		/// Gets a value indicating whether this instance is of error state.
		/// </summary>
		public bool IsError
		{
			// Any status other than OK counts as an error, including a null status. An error
			// message also counts as an error even when the status is OK.
			get { return Status != DistanceInfoStatusOk || !string.IsNullOrEmpty(ErrorMessage); }
		}

		/// <summary>
		/// Gets the contents of the element contained in the first element array item from the first row.
		/// Because we basically calculate the distance between 2 locations, the first element holds the results.
		/// </summary>
		/// <remarks>
		/// We mapped the structure of the response as received by the google API in a sense that
		/// <see cref="DistanceInfo"/> has a <see cref="Rows"/> property, which contains a list of <see cref="DistanceInfoRow"/> objects. Each
		/// <see cref="DistanceInfoRow"/> object has an <see cref="DistanceInfoRow.Elements"/> property
		/// that contains a list of <see cref="DistanceInfoRowElement"/> objects containing the results.
		/// </remarks>
		public DistanceInfoRowElement Element
		{
			get
			{
				// An empty Rows list returns null. Rows itself must be set before this property is
				// read.
				var rowElement = Rows.FirstOrDefault();
				if (rowElement == null)
				{
					return null;
				}

				// The first element of the first row holds the first origin paired with the first
				// destination. An empty Elements list gives null.
				return rowElement.Elements.FirstOrDefault();
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents a model that represents a row in a distance specific row in 
	/// the distance matrix API.
	/// </summary>
	public class DistanceInfoRow
	{
		/// <summary>
		/// Gets or sets list of elements in the specific row.
		/// </summary>
		public List<DistanceInfoRowElement> Elements { get; set; }
	}

	/// <summary>
	/// Represents a model that represents an element in a distance specific row in 
	/// the distance matrix API.
	/// </summary>
	public class DistanceInfoRowElement
	{
		/// <summary>
		/// Distance result status OK.
		/// Status ok indicates that the response contains a valid result.
		/// </summary>
		public const string DistanceInfoRowElementStatusOk = "OK";

		/// <summary>
		/// Distance result status Not Found.
		/// Status "NOT_FOUND" is returned when the origin and/or destination of this pairing could not be geocoded.
		/// </summary>
		public const string DistanceInfoRowElementStatusNotFound = "NOT_FOUND";

		/// <summary>
		/// Distance result status Zero Results.
		/// Status "ZERO_RESULTS" is returned when no route could be found between the origin and destination.
		/// </summary>
		public const string DistanceInfoRowElementStatusZeroResults = "ZERO_RESULTS";

		/// <summary>
		/// Distance result status Max Route Length Exceeded.
		/// Status "MAX_ROUTE_LENGTH_EXCEEDED" indicates that the requested route is too long and cannot be processed.
		/// </summary>
		public const string DistanceInfoRowElementStatusMaxRouteLengthExceeded = "MAX_ROUTE_LENGTH_EXCEEDED";

		/// <summary>
		/// Gets or sets the status indicating the current state of the result returned by the 
		/// distance matrix API.
		/// </summary>
		public string Status { get; set; }

		/// <summary>
		/// Gets or sets the formatted address with details about the length of time required to travel 
		/// between origin and destination.
		/// The duration value is an integer indicating the amount of time in seconds.
		/// </summary>
		public DistanceInfoDetail Duration { get; set; }

		/// <summary>
		/// Gets or sets the duration in traffic of the distance matrix API single result element.
		/// </summary>
		[JsonProperty("duration_in_traffic")]
		public DistanceInfoDetail DurationInTraffic { get; set; }

		/// <summary>
		/// Gets or sets the formatted address with details about the distance within the distance matrix API single result element.
		/// For display purposes, the distance value is returned in units determined by the system property of the distance matrix API request.
		/// If no units parameter is specified in the request, the unit system is chosen according to user's locale.
		/// 
		/// Resulting distance is displayed in meters and kilometers if the print is set to metric and miles
		/// if specified the print in the imperial system. The distance value is an integer expressed in meters.
		/// </summary>
		public DistanceInfoDetail Distance { get; set; }
	}

	/// <summary>
	/// Represents a model that holds data about an element in a distance matrix API.
	/// </summary>
	public class DistanceInfoDetail
	{
		/// <summary>
		/// Gets or sets a value indicating the amount of time in seconds for Duration, meters for Distance
		/// </summary>
		/// <remarks>
		/// The Google API distance matrix service gives two values in its response for result elements.
		///	Value field is a decimal or integer number (for Distance property in meters and for Duration in seconds)
		///	Text field is a string with formatted distance in the specific unit system (for example in km). 
		///	
		///	When formatting the distance or duration for display to the user,
		///	we recommend using the text
		///	</remarks>
		public int Value { get; set; }

		/// <summary>
		/// Gets or sets the formatted response value of a duration or distance in the distance 
		/// matrix API element.
		/// Numeric values are formatted for display within the google API in the language region
		/// specified when sending the request.
		/// </summary>
		/// <remarks>
		/// For formatting seperator and 1000 seperator, the google API always initially attempts to use the
		/// language and region included in the API request. If this language and region do not have associated 
		/// custom formatting rules, the web API attempts to fall back to a similar region (e.g. it formats
		/// using rules for en, rather than rules for en-AU). If no specific formatting rules are found
		/// for the language of the request, it uses the locale appropriate for viewers of this request's origin.
		/// In the case of a blank region parameter, the API will fall back to US rules.
		/// </remarks>
		public string Text { get; set; }
	}
}
