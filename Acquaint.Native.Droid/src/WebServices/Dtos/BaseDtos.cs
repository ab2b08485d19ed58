/*
 * Common fields inherited by the request and response bodies: device and platform details are
 * sent, and an error message and response code come back.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace Acquaint.Native.Droid.WebServices.Dtos
{
	[Preserve(AllMembers = true)]
	public class BaseResponse
	{
		public String errorMessage { get; set; }

		public String responseCode { get; set; }
	}

	[Preserve(AllMembers = true)]
	public class BaseRequest
	{
		public String deviceID { get; set; }

		public String platform { get; set; }

		public String platformVersion { get; set; }
	}
}
