using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FormPlugin_OralHealth.Tests
{
    public class RestApiTests
    {
        static readonly string Url = Environment.GetEnvironmentVariable("ORALHEALTH_URL") ?? "http://127.0.0.1:8080";
        static readonly HttpClient Http = new HttpClient();

        [Fact]
        public async Task PostWithUnknownTokenIsUnauthorized()
        {
            var body = new StringContent("{\"Patient_VisibleID\":\"X-1\"}", Encoding.UTF8, "application/json");
            var response = await Http.PostAsync(Url + "/api/OralHealthForm?AuthToken=unknown", body);
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }
    }
}
