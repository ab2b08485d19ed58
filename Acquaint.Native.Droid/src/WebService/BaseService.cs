/*
 * Shared HTTP plumbing for the web services. It fills in request metadata, reads the server
 * address and token from Settings, and deserialises JSON responses into the requested type. Every
 * Post first probes the server's connection-test endpoint and fails if there is no answer within
 * five seconds. It then posts with a bearer token unless the call is an authentication attempt.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acquaint.Models.Converters;
using Acquaint.Native.Droid.WebServices;
using Acquaint.Native.Droid.WebServices.Exceptions;
using Acquaint.Native.Droid.WebServices.Dtos;
using Newtonsoft.Json;

namespace Acquaint.Native.Droid.WebService
{
    public abstract class BaseService
    {
        private static string OS = "ANDROID";

        public BaseService()
        {
            // Replaces the process-wide Json.NET defaults on every construction, so all
            // JsonConvert calls, including those in Get and Post, use MircosecondEpochConverter.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                Converters = { new MircosecondEpochConverter() }
            };
        }

        protected string baseAddress()
        {
            return Acquaint.Util.Settings.HiveURL;
        }

        protected string deviceID()
        {
            // A device id is created once as a new GUID, saved to Settings and reused from there
            // afterwards.
            if(string.IsNullOrWhiteSpace(Acquaint.Util.Settings.DeviceID))
            {
                Acquaint.Util.Settings.DeviceID = System.Guid.NewGuid().ToString();
            }
            return Acquaint.Util.Settings.DeviceID;
        }

        protected string token()
        {
            return Acquaint.Util.Settings.Token;
        }

        protected Acquaint.Native.Droid.WebServices.Dtos.BaseRequest setBaseRequestData (Acquaint.Native.Droid.WebServices.Dtos.BaseRequest request) 
        {

            request.deviceID = deviceID();
            request.platform = OS;
            // platformVersion is the SDK version string the device reports.
            request.platformVersion = Android.OS.Build.VERSION.Sdk;

            return request;
        }

        protected Task<ClassType> Post<ClassType>(string urlPart, object o)
        {
            return Post<ClassType> (urlPart, o, false);
        }

        protected async Task<ClassType> Get<ClassType>(string url)
		{

            HttpResponseMessage response = null;

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Acquaint.Util.Settings.Token);

                response = await client.GetAsync(new Uri(baseAddress() + url));
            }
           
            // A 401 throws TokenExpiredException; otherwise the body is deserialised whatever the
            // HTTP status code is.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new TokenExpiredException();
            }
            return JsonConvert.DeserializeObject<ClassType>(await response.Content.ReadAsStringAsync());
		}

        protected async Task<ClassType> Post<ClassType>(string urlPart, object o, bool isAuthAttempt)
        {

            var content = new StringContent(JsonConvert.SerializeObject(o), Encoding.UTF8, "application/json");
            HttpResponseMessage result = null;
            using (var client = new HttpClient())
			{
				// Task.WaitAny with 5000 ms bounds the probe; a negative index means it did not
				// finish in time, so the probe is cancelled and a WebRequestException is thrown,
				// which Login treats as offline.
				result = await Task.Run(() =>
				{
					var tokenSource = new CancellationTokenSource();
					var task = client.SendAsync(new HttpRequestMessage(HttpMethod.Get, baseAddress() + "/connectiontest"), tokenSource.Token);
					var index = Task.WaitAny(new[] { task }, 5000);
					if (index < 0)
					{
						tokenSource.Cancel();
						throw new WebRequestException("The network request timed out. Please check your network connection.");
					}
					else 
					{
						return task.GetAwaiter().GetResult();
					}

				}).ConfigureAwait(false);

                // Authentication attempts post without the Authorization header; all other calls
                // send the stored token.
                if(!isAuthAttempt)
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + Acquaint.Util.Settings.Token);
                
                var url = baseAddress() + urlPart;
                result = await client.PostAsync(new Uri(url), content);
            }
            // As in Get, a 401 on a call other than an authentication attempt throws
            // TokenExpiredException; otherwise the body is deserialised regardless of the HTTP
            // status code.
            if (!isAuthAttempt && result.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new TokenExpiredException();
            }
            return JsonConvert.DeserializeObject<ClassType>(await result.Content.ReadAsStringAsync());

        }
    }
}
