using System.Text.RegularExpressions;
using AndroidHost;
using ApiServer;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DordeZo.Tests
{
    /// <summary>
    /// The app in the host stand-in against a fresh backend stand-in on a free loopback port, with
    /// the stored settings in a temporary folder.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        static readonly string Data = Directory.CreateTempSubdirectory("dordezo").FullName;
        static readonly StringWriter Sms = new StringWriter();
        readonly WebApplication server;
        readonly StringWriter screen = new StringWriter();
        readonly Host host;
        int seen;

        static Phone()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data);
            Console.SetOut(Sms);
        }

        public Phone(bool keepLogin = false)
        {
            if (!keepLogin)
                File.Delete(Path.Combine(Data, "Settings.json"));
            server = Backend.Create(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("DORDEZO_API_BASE_URI", server.Urls.First() + "/");
            host = new Host(screen);
            host.Start();
        }

        public bool Closed => host.Closed;

        /// <summary>Runs the commands and returns what the screen showed meanwhile.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
                host.Execute(command);
            var text = screen.ToString();
            var shown = text.Substring(seen);
            seen = text.Length;
            return shown;
        }

        /// <summary>The screen as the last command left it.</summary>
        public string Screen => Do("show");

        public string Otp(string bp) => Regex.Matches(Sms.ToString(), "ID " + bp + " is (\\d+)").Last().Groups[1].Value;

        public string LogIn(string bp = "c1001", string password = "1234") =>
            Do("type entBPNumber " + bp, "tap imgSubmit", "type entPass " + password, "tap imgSubmit");

        public void Dispose()
        {
            host.Dispose();
            // The host's main thread is no longer pumped: the stop must not wait on it.
            SynchronizationContext.SetSynchronizationContext(null);
            server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
