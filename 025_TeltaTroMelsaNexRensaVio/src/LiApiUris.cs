/*
 * Builds the service endpoint addresses from one server base. The base is read from the BASE_URL
 * app setting with trailing slashes removed, or from a built-in default. Static fields initialize
 * in text order, so _adminAddress must be declared before the members that append to it. Fixed
 * endpoints are created once at type initialization. Per-user and per-subscription endpoints are
 * formatted on each call by putting an identifier into a template.
 */
using System;
using System.Configuration;

namespace TeltaTro.MelsaNex.RensaVio
{
	public static class LiApiUris
	{
		/// <summary>
		/// Only a missing key falls back to the default; an empty setting is not null and is used
		/// as it stands.
		/// </summary>
		private static string _liApiServerAddress => ConfigurationManager.AppSettings[@"BASE_URL"]?.TrimEnd('/') ?? @"https://api.lorrira.com";

		/// <summary>
		/// Shared prefix for the user and subscription administration endpoints.
		/// </summary>
		private static readonly string _adminAddress = _liApiServerAddress + @"/saase2e/services/v2";
		public static Uri AdminUri { get; } = new Uri(_adminAddress + @"/subscriptions");

		public static Uri BaseUri { get; } = new Uri(_liApiServerAddress);
		public static Uri TokenUri { get; } = new Uri(_liApiServerAddress + @"/oauth/token");

		private const string _basic                = @"basic";
		private const string _premium              = @"premium";
		private const string _geocode              = @"geocode";
		private const string _capabilities         = @"capabilities";
		/// <summary>
		/// First slot takes the basic or premium tier, second takes geocode or capabilities; e.g.
		/// basic with geocode gives .../geocode-service/v1/transient/basic/geocode.
		/// </summary>
		private const string _geocodeUri           = @"/location-intelligence/geocode-service/v1/transient/{0}/{1}";
		public static Uri    GeocodeBasicUri { get; }
				= new Uri(_liApiServerAddress + string.Format(_geocodeUri, _basic,   _geocode));

		public static Uri GeocodePremiumUri { get; }
				= new Uri(_liApiServerAddress + string.Format(_geocodeUri, _premium, _geocode));

		public static Uri GeocodeBasicCapabilitiesUri { get; }
				= new Uri(_liApiServerAddress + string.Format(_geocodeUri, _basic,   _capabilities));

		public static Uri GeocodePremiumCapabilitiesUri { get; }
				= new Uri(_liApiServerAddress + string.Format(_geocodeUri, _premium, _capabilities));

		/// <summary>
		/// Each template takes one identifier at {0}; the change-plan template also carries fixed
		/// debug query parameters.
		/// </summary>
		private static readonly string _userInfoUrl           = _adminAddress + @"/users/{0}?type=email";
		private static readonly string _subscriptionStatsUrl  = _adminAddress + @"/subscriptions/{0}/apimPlatform/live/stats";
		private static readonly string _subscriptionInfoUrl   = _adminAddress + @"/subscriptions/{0}/apimPlatform";
		private static readonly string _subscriptionPlanUrl   = _adminAddress + @"/subscriptions/{0}";
		private static readonly string _changeSubscriptionUrl = _adminAddress + @"/subscriptions/{0}/plans?debuginfo=true&parmDebugInfo=true";

		/// <summary>
		/// The value placed at {0} is looked up as an email address, per the type=email query.
		/// </summary>
		public static Uri UserInfoUri(string userId)
		{
			return new Uri(string.Format(_userInfoUrl, userId));
		}

		public static Uri SubscriptionStatsUri(string subscriptionId)
		{
			return new Uri(string.Format(_subscriptionStatsUrl, subscriptionId));
		}

		public static Uri SubscriptionInfoUri(string subscriptionId)
		{
			return new Uri(string.Format(_subscriptionInfoUrl, subscriptionId));
		}

		public static Uri SubscriptionPlanUri(string subscriptionId)
		{
			return new Uri(string.Format(_subscriptionPlanUrl, subscriptionId));
		}

		/// <summary>
		/// Example: id abc gives the admin prefix plus /subscriptions/abc/plans followed by the
		/// debug query.
		/// </summary>
		public static Uri ChangeSubscriptionUri(string subscriptionId)
		{
			return new Uri(string.Format(_changeSubscriptionUrl, subscriptionId));
		}
	}
}
