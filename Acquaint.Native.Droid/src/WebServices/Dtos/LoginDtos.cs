/*
 * Login request and response bodies: a device name and credentials are sent, and user and location
 * IDs, a token and its expiry, parsed by the named converter, come back.
 */
using System;
using Acquaint.Models.Converters;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace Acquaint.Native.Droid.WebServices.Dtos
{
	[Preserve(AllMembers = true)]
	public class LoginRequest : BaseRequest
	{
		public String deviceName { get; set; }

		public String emailAddress { get; set; }

		public String password { get; set; }

	}

	[Preserve(AllMembers = true)]
	public class LoginResponse : BaseResponse
	{
		public int userID { get; set; }

		public int locationID { get; set; }

		public String token { get; set; }

		[JsonConverter(typeof(MircosecondEpochConverter))]
		public DateTime validUntil { get; set; }
	}
}
