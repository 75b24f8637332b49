/*
 * Checks the host's request handling from outside by sending real HTTP requests through the
 * statically imported helpers. A wrong token gets a refusal with Status false. An OPTIONS
 * preflight gets permissive CORS headers. Bodies that are not the expected JSON do not stop later
 * calls from being answered.
 */
using System.Net.Http;
using System.Linq;
using Xunit;
using static AppServices.Tests.Service;

namespace AppServices.Tests
{
    public class HostTests
    {
        [Fact]
        public void WrongTokenGetsTheInvalidTokenAnswer()
        {
            var answer = Call("ClientAuthenticate", new { TokenNo = "wrong", LoginID = "E1001", Password = "x" });
            Assert.Equal("Invalid Token Number.", answer.GetProperty("Message").GetString());
            Assert.False(answer.GetProperty("Status").GetBoolean());
        }

        [Fact]
        public void PreflightGetsTheCorsHeaders()
        {
            var request = new HttpRequestMessage(HttpMethod.Options, BaseUrl + "ClientAuthenticate");
            request.Headers.Add("Origin", "http://app.example");
            // Result blocks until the response arrives, because the Fact is synchronous; a failed
            // send surfaces here as an AggregateException.
            var response = Http.SendAsync(request).Result;
            Assert.True(response.IsSuccessStatusCode);
            Assert.Equal("*", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Contains("POST", response.Headers.GetValues("Access-Control-Allow-Methods").Single());
            // Compared exactly, so the header list must keep this order and spelling.
            Assert.Equal("Content-Type, Accept", response.Headers.GetValues("Access-Control-Allow-Headers").Single());
        }
    

        [Fact]
        public void ABodyThatIsNotTheOperationsJsonLeavesTheServiceRunning()
        {
            // Neither answer is read; these requests only have to be survived. The first sends
            // plain text to a JSON operation; the next sends a JSON object that names TokenNo
            // twice.
            Http.PostAsync(BaseUrl + "GetHolidayYear", new StringContent("x", System.Text.Encoding.UTF8, "text/plain")).Wait();
            Http.PostAsync(BaseUrl + "GetHolidayYear", new StringContent("{\"TokenNo\":\"a\",\"TokenNo\":\"b\"}", System.Text.Encoding.UTF8, "application/json")).Wait();
            // Any answer to this later call shows the host is still serving after the two bad
            // bodies.
            var answer = Call("ClientAuthenticate", new { TokenNo = "wrong" });
            Assert.Equal("Invalid Token Number.", answer.GetProperty("Message").GetString());
        }
    }
}
