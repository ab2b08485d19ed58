/*
 * Exception type for web request errors, optionally carrying a message.
 */
using System;

namespace Acquaint.Native.Droid.WebServices.Exceptions
{
	public class WebRequestException : Exception
	{
		public WebRequestException ()
		{
		}

		public WebRequestException (String message)
			: base (message)
		{
		}
	}
}
