/*
 * Runs NorveFenSDK.ReportData against a one-request HttpListener on the loopback address and
 * inspects both the posted form and the text shown to the user. Report picks a free port and
 * points reportUrl at it. It then answers with a chosen status and body and returns the form
 * parsed by Utils.ParseParam. MessageBox.LastText is cleared before each report, so a success can
 * be checked as showing nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MuLauncher.Tests
{
    public class ReportTests
    {
        static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused port. The probe is stopped so the
            // HttpListener can take that port next.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // Sends one report to a listener on this machine that answers with the given status and
        // body; returns the posted form.
        static JObject Report(int status, string answer)
        {
            string url = "http://127.0.0.1:" + FreePort() + "/api/tj.php";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url.Replace("tj.php", ""));
            listener.Start();
            try
            {
                // The accept starts before the report is sent, and served.Result blocks until the
                // handler has answered. An assertion that fails inside the handler surfaces there
                // as an exception.
                Task<string> served = listener.GetContextAsync().ContinueWith(task =>
                {
                    HttpListenerContext context = task.Result;
                    string form = new StreamReader(context.Request.InputStream).ReadToEnd();
                    Assert.Equal("application/x-www-form-urlencoded", context.Request.ContentType);
                    context.Response.StatusCode = status;
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                    return form;
                });
                NorveFenSDK.Instance.reportUrl = url;
                MessageBox.LastText = null;
                NorveFenSDK.Instance.ReportData("device_data");
                return Utils.ParseParam(served.Result);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ReportPostsSignedDeviceData()
        {
            ServerController.Instance.place_id = "place 7";
            JObject form = Report(200, "{\"code\":0}");

            // Field order is part of the expectation, not just the set of names.
            Assert.Equal(new[] { "do", "referer", "game", "union", "platform", "time", "device_imei", "sign" },
                form.Properties().Select(p => p.Name));
            Assert.Equal("device_data", (string)form["do"]);
            Assert.Equal("place 7", (string)form["referer"]);
            Assert.Equal(Utils.GetUUID(), (string)form["device_imei"]);
            // The signature is the lowercase MD5 of the key followed by game, device_imei, referer
            // and time, in that order.
            string signed = "YOUR_REPORT_SIGN_KEY" + form["game"] + form["device_imei"] + "place 7" + form["time"];
            string sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(signed))).ToLower();
            Assert.Equal(sign, (string)form["sign"]);
            Assert.Null(MessageBox.LastText);
        }

        [Fact]
        public void FailedReportShowsTheAnswer()
        {
            Report(500, "server busy");
            Assert.Equal("server busy", MessageBox.LastText);

            // Nothing listens on this new port, so the post fails without a response. The shown
            // text is then an exception message rather than a server body.
            NorveFenSDK.Instance.reportUrl = "http://127.0.0.1:" + FreePort() + "/api/tj.php";
            NorveFenSDK.Instance.ReportData("device_data");
            Assert.False(string.IsNullOrEmpty(MessageBox.LastText));
            Assert.NotEqual("server busy", MessageBox.LastText);
        }
    }
}
