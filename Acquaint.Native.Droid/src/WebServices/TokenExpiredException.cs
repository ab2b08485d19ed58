/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace Acquaint.Native.Droid.WebServices
{
	public class TokenExpiredException : System.Exception
	{
		public TokenExpiredException ()
		{
		}
	}
}
