using System;
using System.Collections.Generic;
using System.Linq;

namespace VegasUtilities
{
	/// <summary>
	/// Fluent builder. Each With method validates its input and returns this, and Build needs all
	/// six values set.
	/// </summary>
	public class HubUrlBuilder
	{
		/// <summary>
		/// The fields start empty so that Build can tell which setter was never called.
		/// </summary>
		private string productKey = string.Empty;
		private string baseUrl = string.Empty;
		private string major = string.Empty;
		private string minor = string.Empty;
		private string patch = string.Empty;
		private string culture = string.Empty;

		/// <summary>
		/// App puts the parameters in the fragment after '#', and Backend puts them in the query
		/// string after '?'.
		/// </summary>
		public enum eUrlType
		{
			App,
			Backend
		}

		/// <summary>
		/// Sets the product key for the HubUrlBuilder.
		/// </summary>
		/// <param name="productKey">The product key to set.</param>
		/// <returns>The updated HubUrlBuilder instance.</returns>
		/// <exception cref="System.ArgumentException">Thrown when the product key is null or empty.</exception>
		public HubUrlBuilder WithProductKey(string productKey)
		{
			if (string.IsNullOrEmpty(productKey))
			{
				throw new ArgumentException("Product key must not be null or empty");
			}
			this.productKey = productKey;
			return this;
		}

		/// <summary>
		/// Sets a custom https base URL to be used for the HubUrlBuilder.
		/// </summary>
		/// <param name="baseUrl">The base URL to set.</param>
		/// <returns>The updated HubUrlBuilder instance.</returns>
		/// <exception cref="System.ArgumentException">Thrown when the base URL is null or empty.</exception>
		public HubUrlBuilder WithBaseUrl(string baseUrl)
		{
			if (string.IsNullOrEmpty(baseUrl))
			{
				throw new ArgumentException("Base url must not be null or empty");
			}
			this.baseUrl = baseUrl;
		
			return this;
		}

		/// <summary>
		/// Sets the major version number for the HubUrlBuilder.
		/// </summary>
		/// <param name="major">The major version number to set.</param>
		/// <returns>The updated HubUrlBuilder instance.</returns>
		/// <exception cref="System.ArgumentException">Thrown when the major version number is null, empty, or not a number.</exception>
		public HubUrlBuilder WithMajor(string major)
		{
			if (string.IsNullOrEmpty(major))
			{
				throw new ArgumentException("Major must not be null or empty");
			}

			// The value is parsed only to validate it as an Int32, which allows surrounding
			// whitespace and a sign. The original text is stored, so " 7" or "007" reaches the URL
			// unchanged.
			int intValue;
			bool converted = Int32.TryParse(major, out intValue);
			if (!converted)
			{
				throw new ArgumentException("Major must be a number");
			}

			this.major = major;
			return this;
		}

		/// <summary>
		/// Sets the minor version number for the HubUrlBuilder.
		/// </summary>
		/// <param name="minor">The minor version number to set.</param>
		/// <returns>The updated HubUrlBuilder instance.</returns>
		/// <exception cref="System.ArgumentException">Thrown when the minor version number is null, empty, or not a number.</exception>
		public HubUrlBuilder WithMinor(string minor)
		{
			if (string.IsNullOrEmpty(minor))
			{
				throw new ArgumentException("Minor must not be null or empty");
			}

			// Same rule as WithMajor: the value is parsed only to validate it and is stored as
			// given.
			int intValue;
			bool converted = Int32.TryParse(minor, out intValue);
			if (!converted)
			{
				throw new ArgumentException("Minor must be a number");
			}

			this.minor = minor;
			return this;
		}

		/// <summary>
		/// Sets the patch version number for the HubUrlBuilder.
		/// </summary>
		/// <param name="patch">The patch version number to set.</param>
		/// <returns>The updated HubUrlBuilder instance.</returns>
		/// <exception cref="System.ArgumentException">Thrown when the patch version number is null, empty, or not a number.</exception>
		public HubUrlBuilder WithPatch(string patch)
		{
			if (string.IsNullOrEmpty(patch))
			{
				throw new ArgumentException("Patch must not be null or empty");
			}

			// Same rule as WithMajor: the value is parsed only to validate it and is stored as
			// given.
			int intValue;
			bool converted = Int32.TryParse(patch, out intValue);
			if (!converted)
			{
				throw new ArgumentException("Patch must be a number");
			}
			this.patch = patch;
			return this;
		}

		/// <summary>
		/// Sets the culture code for the HubUrlBuilder.
		/// </summary>
		/// <param name="culture">The culture code to set.</param>
		/// <returns>The updated HubUrlBuilder instance.</returns>
		/// <exception cref="System.ArgumentException">Thrown when the culture code is null or empty, or does not match the format "xx-XX".</exception>
		public HubUrlBuilder WithCulture(string culture)
		{
			if (string.IsNullOrEmpty(culture))
			{
				throw new ArgumentException("Culture must not be null or empty");
			}

			// This counts parts of exactly two characters. "en-US" passes, while "en" and "eng-US"
			// fail. Casing is not checked, and extra parts of other lengths are accepted.
			if (culture.Split('-').Count(p => p.Length == 2) != 2)
			{
				throw new ArgumentException("Culture must be in the format of xx-XX");
			}
			this.culture = culture;
			return this;
		}

		/// <summary>
		/// Builds the URL for the HubUrlBuilder.
		/// </summary>
		/// <param name="urlType">The type of URL to build.</param>
		/// <returns>The built URL.</returns>
		/// <exception cref="System.InvalidOperationException">Thrown when any of the required properties are not set.</exception>
		/// <exception cref="System.ArgumentException">Thrown when the base URL is not a valid https URL, or its query holds an element without '='.</exception>
		public string Build(eUrlType urlType)
		{
			if (string.IsNullOrEmpty(productKey) || string.IsNullOrEmpty(baseUrl) || string.IsNullOrEmpty(major) || string.IsNullOrEmpty(minor) || string.IsNullOrEmpty(patch) || string.IsNullOrEmpty(culture))
			{
				throw new InvalidOperationException("All properties must be set before calling Build()");
			}

			string requestStart = string.Empty;

			Dictionary<string, string> parameters = new Dictionary<string, string>();

			// A '?' takes precedence over '#'. When only '#' is present, the fragment is read as
			// key=value pairs.
			int indexOfHash = baseUrl.IndexOf('#');
			int indexOfQuestionMarks = baseUrl.IndexOf('?');
			int indexOfQuery = indexOfQuestionMarks > -1 ? indexOfQuestionMarks : indexOfHash;

			if (indexOfQuery > -1)
			{
				requestStart = baseUrl.Substring(0, indexOfQuery);
				string queryAdd = baseUrl.Substring(indexOfQuery + 1);

				// Empty elements, as after a trailing '#', are dropped by the split.
				string[] queryElements = queryAdd.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string queryElement in queryElements)
				{
					// Each element must contain '=', or the base url is refused. It is split at the
					// first '=' only, so a value that holds '=' is kept whole, and a repeated key
					// makes Add throw ArgumentException.
					string[] queryElementElements = queryElement.Split(new[] { '=' }, 2);
					if (queryElementElements.Length < 2)
						throw new ArgumentException("Base url query elements must be key=value pairs");
					parameters.Add(queryElementElements[0], queryElementElements[1]);
				}
			}
			else
			{
				requestStart = baseUrl;
			}

			// Only the part before the query is checked, so a malformed query throws before this
			// https check runs.
			if (!(Uri.TryCreate(requestStart, UriKind.Absolute, out Uri baseUri) && baseUri.Scheme == Uri.UriSchemeHttps))
			{
				throw new ArgumentException("Base url must be a valid https url");
			}

			// Indexer assignment overwrites same-named keys taken from the base url. Keys compare
			// case-sensitively, so a "ProductKey" pair would stay alongside.
			parameters["productkey"] = productKey;
			parameters["major"] = major;
			parameters["minor"] = minor;
			parameters["patch"] = patch;
			parameters["culture"] = culture;

			// Trailing slashes are trimmed and exactly one is re-added, and only the first pair
			// gets the '#' or '?' prefix. For example, a base ending in "/p/" with App gives
			// "/p/#productkey=K&major=1&minor=2&patch=3&culture=en-US".
			return requestStart.TrimEnd('/') + "/" + string.Join("&", parameters.Select((kv, i) => i==0 ? (urlType == eUrlType.App ? "#" : "?") + kv.Key + "=" + kv.Value : kv.Key + "=" + kv.Value));
		}
	}
}
