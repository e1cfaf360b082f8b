/*
 * Checks the rules the jobs rely on in three ways: status mapping in CommonServices against a
 * throwaway server that answers with any requested status, a call to a port with no listener, and
 * cart and date-range checks driven through the app by Phone. Tests using Phone each start a fresh
 * backend and log in first.
 */
using System.Net;
using System.Net.Sockets;
using DordeZo.Common;
using DordeZo.DAO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Xunit;

namespace DordeZo.Tests
{
    /// <summary>The rules the jobs rest on: status mapping, and the checks made before a request.</summary>
    public class RuleTests
    {
        [Theory]
        [InlineData(404, "404", "URL Could Not be found")]
        [InlineData(500, "500", "Internal Server Error")]
        [InlineData(400, "400", "Bad Request")]
        [InlineData(408, "408", "Request Timeout")]
        [InlineData(503, "503", "Service Unavailable")]
        [InlineData(401, "401", "Unauthorized")]
        [InlineData(403, "999", "Unknown Issue")]
        public async Task CommonServicesTurnsHttpStatusesIntoStatusAndMessage(int httpStatus, string status, string message)
        {
            new CommonDataInitialize();
            var server = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            // One route echoes the status named in the path, so a single server covers every case;
            // the theory expects 403, which is outside the listed mappings, to come back as 999.
            server.MapPost("/{code:int}", (int code) => Results.StatusCode(code));
            await server.StartAsync();
            try
            {
                var url = server.Urls.First() + "/" + httpStatus;
                // Both ProcessBPCheck and ChangePassword get the same URL and an empty JSON body,
                // so both must map statuses the same way.
                var reply = await new CommonServices().ProcessBPCheck(url, "{}");
                Assert.Equal((status, message), (reply.status, reply.message));
                var changed = JsonConvert.DeserializeObject<DAO_RES_ChangePassword>(await new CommonServices().ChangePassword(url, "{}"));
                Assert.Equal((status, message), (changed.status, changed.message));
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                await server.StopAsync();
            }
        }

        [Fact]
        public async Task ProductsCallGivesNullWhenTheBackendCannotBeReached()
        {
            // Binding port 0 and then stopping yields a loopback port with no listener, so the
            // call must give null rather than throw.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.Null(await new CommonServices().GetProductsAPI("http://127.0.0.1:" + port + "/Products", "{}"));
        }

        [Fact]
        public void CartRefusesAZeroTotalAndAVolumeAboveTheDealersStock()
        {
            using var phone = new Phone();
            phone.LogIn();
            phone.Do("tap product_lifting.png", "tap add_volume_button.png", "tap নির্বাচন");
            Assert.Contains("Please enter product quantity", phone.Do("tap imgSubmit"));
            // D2001 has 20 of PRIMER 4L, the last tile.
            Assert.Contains("PRIMER 4L volume exceeds.", phone.Do("answer ok", "type #10 21", "tap imgSubmit"));
            Assert.DoesNotContain("DPU", phone.Screen);
        }

        [Fact]
        public void SearchTransactionsRefusesAnEndBeforeTheStartAndASpanOver31Days()
        {
            using var phone = new Phone();
            phone.LogIn();
            phone.Do("tap product_lifting.png", "tab 1");
            var today = DateTime.Today;
            // Moving the start back 32 days while the end stays put makes a 32-day span, one over
            // the limit.
            var tooLong = phone.Do("date dtpStartDate " + today.AddDays(-32).ToString("yyyy-MM-dd"), "tap imgSearch");
            Assert.Contains("Date difference should be maximum 31 days.", tooLong);
            phone.Do("answer ok", "answer ok", "date dtpStartDate " + today.ToString("yyyy-MM-dd"), "date dtpEndDate " + today.AddDays(-1).ToString("yyyy-MM-dd"));
            // Changing dates can raise further alerts; dismissing them all keeps them from
            // blocking the search tap.
            while (phone.Screen.Contains("[open alert]"))
                phone.Do("answer ok");
            Assert.Contains("Start date should be less than End date.", phone.Do("tap imgSearch"));
        }
    }
}
