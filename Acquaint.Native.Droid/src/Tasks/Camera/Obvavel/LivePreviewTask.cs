/*
 * Declares an empty LivePreviewTask class with only a parameterless constructor.
 */
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Widget;


using Com.Obvavel.V2.Network;
using static Com.Obvavel.V2.Network.HttpConnector;

namespace Acquaint.Native.Droid.Tasks.Camera.Obvavel
{
    public class LivePreviewTask
    {
        public LivePreviewTask() { }
    }
}
