using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CalsaVel.Vegas;
using CalsaVel.Vegas.DomainManager;
using CalsaVel.Vegas.VegasUtilities;
using Xunit;

// The tests share the HubLoginState singleton and hub.log.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VegasUtilities.Tests
{
    /// <summary>
    /// Makes stand-in hosts from state written here, and the one host that the hub tests share.
    /// </summary>
    public static class TestHost
    {
        public static readonly int ProviderPort = FreePort();
        private static Vegas s_hub;

        public static Vegas Create(string inner, string attributes = "")
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<host shortName=\"UtilitiesTest\" culture=\"de-DE\" version=\"21.1.300\" trialDaysRemaining=\"7\" "
                                    + attributes + ">" + inner + "</host>");
            return new Vegas(file);
        }

        /// <summary>
        /// The registered host that HubLoginState reads, created with the singleton.
        /// </summary>
        public static Vegas Hub
        {
            get
            {
                if (s_hub == null)
                {
                    s_hub = Create("<pref name=\"kPreference_VEGASHUB_ProduktKey\">PK-7</pref>"
                                   + "<pref name=\"kPreference_VEGASHUB_VegasHubWebURL\">https://localhost/hub/</pref>"
                                   + "<pref name=\"kPreference_VEGASHUB_VegasUrlProviderUrl\">https://localhost:" + ProviderPort + "/</pref>");
                    VegasDomainManager.Register(s_hub);
                    Assert.NotNull(HubLoginState.Instance);
                }
                return s_hub;
            }
        }

        public static string HubLog
        {
            get { return File.ReadAllText(Path.Combine(Hub.GetApplicationDataPath(Environment.SpecialFolder.LocalApplicationData), "hub.log")); }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// The URL provider stand-in, run as its own process until disposed.
    /// </summary>
    public sealed class UrlProviderProcess : IDisposable
    {
        private readonly Process m_process;

        public UrlProviderProcess(int port, string linksFile = "")
        {
            m_process = Process.Start(new ProcessStartInfo("mono", "UrlProvider.exe " + port + " " + linksFile)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // "URL provider listening on ..." once it accepts connections
            Assert.NotNull(m_process.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            m_process.Kill();
            m_process.WaitForExit();
        }
    }
}
