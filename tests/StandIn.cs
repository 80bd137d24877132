using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace KGnTaplaBD.Tests
{
    /// <summary>
    /// Starts the stand-in application server with mono on a loopback port, keeps the lines it
    /// prints, and kills it when disposed.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const string Service = "KGnTaplaWCF";
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public string Address { get; }

        public StandIn(string? address = null)
        {
            Address = address ?? "localhost:" + FreePort();
            // The executable's path comes from the assembly metadata keyed "StandIn". Single
            // throws if that key is missing or repeated.
            string exe = typeof(StandIn).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "StandIn").Value!;
            var start = new ProcessStartInfo("mono") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(exe);
            start.ArgumentList.Add(Address);
            start.ArgumentList.Add(Service);
            process = Process.Start(start)!;
            // Every line pulses Printed's waiters. The final null, at end of output, also pulses
            // so a waiter can see the process has exited.
            process.OutputDataReceived += (_, e) => { lock (lines) { if (e.Data != null) lines.Add(e.Data); Monitor.PulseAll(lines); } };
            process.BeginOutputReadLine();
            // Waiting for "listening" means the host is open before any test connects.
            if (!Printed("listening"))
                throw new InvalidOperationException("the stand-in did not start: " + string.Join("\n", lines));
        }

        /// <summary>Waits up to 20 seconds for a printed line that holds the text.</summary>
        public bool Printed(string text)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            lock (lines)
            {
                // Every line kept so far is searched, so a line printed before the call also
                // matches.
                while (!lines.Any(l => l.Contains(text)))
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || process.HasExited)
                        return false;
                    Monitor.Wait(lines, left);
                }
                return true;
            }
        }

        /// <summary>A KGnTapla set to this stand-in, logged in as the user unless it is null.</summary>
        public KGnTapla Connect(string? user = "ana")
        {
            var tapla = new KGnTapla();
            tapla.Set_Appserver(Address, Service);
            if (user != null)
                Xunit.Assert.Equal(0, tapla.ProgramLogin(new object[] { user, "clave" }, out _, out _));
            return tapla;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system pick a free loopback port. It is released here so mono can
            // bind it.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }
}
