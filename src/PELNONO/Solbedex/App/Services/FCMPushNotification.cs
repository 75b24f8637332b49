using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Web.Script.Serialization;

namespace PELNONO.Solbedex.App.Services
{
    /// <summary>
    /// Sends a push message to one device through the push service whose address the "FCMUrl" app
    /// setting names: a JSON POST of the device id and the message.
    /// </summary>
    public static class FCMPushNotification
    {
        public static void SendPushNotification(string DeviceID, string Message)
        {
            var payload = new Dictionary<string, object>
            {
                { "to", DeviceID },
                { "notification", new Dictionary<string, string> { { "title", "ESS" }, { "body", Message } } }
            };
            using (WebClient client = new WebClient())
            {
                client.Encoding = System.Text.Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadString(ConfigurationManager.AppSettings["FCMUrl"], "POST", new JavaScriptSerializer().Serialize(payload));
            }
        }
    }
}
