/*
 * Contract for settings fragments whose Save completes asynchronously with a bool.
 */
using System.Threading.Tasks;

namespace Acquaint.Native.Droid.Fragments.Settings {
    public interface ISettingsFragment {
        Task<bool> Save();
    }
}
