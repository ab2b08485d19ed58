/*
 * Holds the server error response code as a public static string.
 */
using System;

namespace Acquaint.Native.Droid.WebServices.Dtos
{
	public class ResponseCodes
	{
		public ResponseCodes ()
		{
		}

		public static String SERVER_ERROR = "SERVER_ERROR";
	}
}
