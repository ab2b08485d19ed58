// Stands in for the camera SDK's DeviceInfo and ImageData result types (filled by HttpConnector from the camera's answers).
namespace Com.Obvavel.V2.Network
{
    public class DeviceInfo : Java.Lang.Object
    {
        public DeviceInfo(string model)
        {
            Model = model;
        }

        public string Model { get; }
    }

    public class ImageData : Java.Lang.Object
    {
        readonly byte[] _RawData;

        public ImageData(byte[] rawData, Java.Lang.Double roll, Java.Lang.Double pitch, Java.Lang.Double yaw)
        {
            _RawData = rawData;
            Roll = roll;
            Pitch = pitch;
            Yaw = yaw;
        }

        public byte[] GetRawData() => _RawData;
        public Java.Lang.Double Roll { get; }
        public Java.Lang.Double Pitch { get; }
        public Java.Lang.Double Yaw { get; }
    }
}
