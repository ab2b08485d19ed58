// Stands in for the 360 camera SDK's HttpConnector (com.obvavel.v2.network): real HTTP to "http://" + the camera's address,
// speaking the JSON protocol served by stubs/CameraServer (see its Program.cs).
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Com.Obvavel.V2.Network
{
    public class HttpConnector
    {
        /// <summary>Bound like a Java enum: a reference type whose constants are the outcomes the camera reports.</summary>
        public sealed class ShootResult : Java.Lang.Object
        {
            public static readonly ShootResult SUCCESS = new(), FAIL_CAMERA_DISCONNECTED = new();
            ShootResult() { }
        }

        static readonly HttpClient Client = new() { Timeout = TimeSpan.FromSeconds(15) };
        readonly string _BaseUrl;

        public HttpConnector(string cameraIpAddress)
        {
            _BaseUrl = "http://" + cameraIpAddress;
        }

        public DeviceInfo LoadDeviceInfo()
        {
            return new DeviceInfo(Str(GetJson("/info"), "model"));
        }

        /// <summary>The body of the camera's multipart MJPEG response, open until the caller closes it.</summary>
        public Stream LoadLivePreview()
        {
            var response = Client.Send(new HttpRequestMessage(HttpMethod.Get, _BaseUrl + "/preview"), HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStream();
        }

        public Java.Lang.Double LoadExposureCompensation()
        {
            try { return new Java.Lang.Double(GetJson("/options/exposureCompensation").GetProperty("value").GetDouble()); }
            catch (Exception) { return null; }
        }

        public void UpdateExposureCompensation(Java.Lang.Double value)
        {
            try { Post("/options/exposureCompensation", JsonSerializer.Serialize(new { value = value.DoubleValue() })).EnsureSuccessStatusCode(); }
            catch (Exception e) { Console.Error.WriteLine("camera: exposure compensation not updated: " + e.Message); }
        }

        /// <summary>
        /// Starts a capture; on SUCCESS a background thread polls the command status until it is done, then calls
        /// OnObjectChanged(fileId) and OnCompleted, or OnError(message).
        /// </summary>
        public ShootResult TakePicture(IHttpEventListener listener)
        {
            string commandId;
            try
            {
                var response = Post("/commands/takePicture", "{}");
                response.EnsureSuccessStatusCode();
                commandId = Str(JsonDocument.Parse(response.Content.ReadAsStream()).RootElement, "id");
            }
            catch (Exception e)
            {
                listener.OnError(e.Message);
                return ShootResult.FAIL_CAMERA_DISCONNECTED;
            }

            new Thread(() =>
            {
                try
                {
                    for (var deadline = DateTime.UtcNow.AddSeconds(30); ; Thread.Sleep(200))
                    {
                        var status = GetJson("/commands/status?id=" + Uri.EscapeDataString(commandId));
                        string state = Str(status, "state");
                        if (state == "done")
                        {
                            listener.OnObjectChanged(Str(status, "fileId"));
                            listener.OnCompleted();
                            return;
                        }
                        if (state != "inProgress") { listener.OnError(Str(status, "error") ?? "capture failed"); return; }
                        if (DateTime.UtcNow > deadline) { listener.OnError("capture timed out"); return; }
                    }
                }
                catch (Exception e) { listener.OnError(e.Message); }
            }) { IsBackground = true, Name = "camera-capture" }.Start();
            return ShootResult.SUCCESS;
        }

        /// <summary>Downloads the photo; the app's listener takes no download progress, so none is reported.</summary>
        public ImageData GetImage(string fileId, IHttpDownloadListener listener)
        {
            using var response = Client.Send(new HttpRequestMessage(HttpMethod.Get, _BaseUrl + "/files/" + Uri.EscapeDataString(fileId)));
            response.EnsureSuccessStatusCode();
            var data = new MemoryStream();
            response.Content.ReadAsStream().CopyTo(data);
            return new ImageData(data.ToArray(), Angle(response, "X-Roll"), Angle(response, "X-Pitch"), Angle(response, "X-Yaw"));
        }

        static Java.Lang.Double Angle(HttpResponseMessage response, string header) =>
            response.Headers.TryGetValues(header, out var v) ? new Java.Lang.Double(double.Parse(string.Join("", v), CultureInfo.InvariantCulture)) : null;

        static string Str(JsonElement json, string name) =>
            json.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        JsonElement GetJson(string path)
        {
            using var response = Client.Send(new HttpRequestMessage(HttpMethod.Get, _BaseUrl + path));
            response.EnsureSuccessStatusCode();
            return JsonDocument.Parse(response.Content.ReadAsStream()).RootElement.Clone();
        }

        HttpResponseMessage Post(string path, string json) =>
            Client.Send(new HttpRequestMessage(HttpMethod.Post, _BaseUrl + path) { Content = new StringContent(json, Encoding.UTF8, "application/json") });
    }
}
