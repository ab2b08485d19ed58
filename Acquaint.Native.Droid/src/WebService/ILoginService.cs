/*
 * Contract for an asynchronous login using username, password and device name.
 */
using System.Threading.Tasks;

namespace Acquaint.Native.Droid.WebService
{
    public interface ILoginService
    {
        Task<bool> Login(string username, string password, string deviceName);
    }
}
