/*
 * Starts the site as a child process on a free loopback port, waits until Menu.aspx answers, and
 * offers helpers for signed-in requests and for reading page variables, with Dispose stopping the
 * process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace FT.iNetNet.Tests
{
    // The site as the README's start script serves it, on a free port of its own.
    public class Site : IDisposable
    {
        public const string Desktop = "Mozilla/5.0 (X11; Linux x86_64)";
        /// <summary>
        /// This agent contains "Mobile", which Utility.IsMobileDevice also checks, and Desktop's
        /// agent does not.
        /// </summary>
        public const string IPhone = "Mozilla/5.0 (iPhone; CPU iPhone OS 17_0 like Mac OS X) AppleWebKit/605.1.15 Mobile/15E148";
        /// <summary>
        /// Four directories above the test binaries, where start.sh and App_Data are looked for.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../"));
        public static readonly string ErrorLog = Path.Combine(Root, "App_Data/ErrorLog.txt");
        private readonly Process server;
        private readonly string address;

        public Site()
        {
            // Port 0 makes the OS assign a free port, and the listener is stopped at once so the
            // server can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            address = "http://127.0.0.1:" + port;
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh"));
            start.Environment["PORT"] = port.ToString();
            server = Process.Start(start);
            // Polls once a second for up to 120 tries until Get returns a page, and the
            // constructor still returns if none comes.
            for (int attempt = 0; attempt < 120 && Get(new HttpClient(), "/src/Menu.aspx") == null; attempt++)
            {
                Thread.Sleep(1000);
            }
        }

        // A client with cookies of its own, signed in through the stand-in with the given query.
        public HttpClient SignIn(string query)
        {
            // A cookie container of its own keeps this client's session cookie apart from other
            // clients.
            HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
            Get(client, "/stubs/SignIn.aspx?UserId=U1&UserCode=DLR1&GroupId=G1&GroupCode=GRP1&OCToken=T1&OMIP=OM1&" + query);
            return client;
        }

        public string Get(HttpClient client, string path, string userAgent = Desktop)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, address + path);
            request.Headers.UserAgent.ParseAdd(userAgent);
            try
            {
                // EnsureSuccessStatusCode throws HttpRequestException on a non-success status, as
                // a refused connection does, so both yield null.
                return client.Send(request).EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }

        public static string Field(string page, string name)
        {
            // With no match, Groups[1].Value is empty, so a missing variable reads as an empty
            // string.
            return Regex.Match(page, "var " + name + " = '([^']*)'").Groups[1].Value;
        }

        public void Dispose()
        {
            // kill sends SIGTERM to the bash process, and the second wait returns once it has
            // exited.
            Process.Start("kill", server.Id.ToString()).WaitForExit();
            server.WaitForExit();
        }
    }
}
