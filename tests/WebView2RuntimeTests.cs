/*
 * Checks WebView2Runtime.GetCacheFolder in two modes. Without shared cache mode it gives a
 * WebView2 folder under the host's local application data and ignores the CacheFolder preference.
 * With IsHubSharedCacheModeOn it gives that preference with environment variables expanded.
 */
using System;
using System.IO;
using CalsaVel.Vegas;
using CalsaVel.Vegas.Browser;
using CalsaVel.Vegas.DomainManager;
using Xunit;

namespace VegasUtilities.Tests
{
    public class WebView2RuntimeTests
    {
        [Fact]
        public void CacheFolderIsTheHubSettingOnlyInSharedCacheMode()
        {
            Vegas vegas = TestHost.Create("<pref name=\"WebViewConfiguration/CacheFolder\">%HUB_TEST_ROOT%/Hub/Cache</pref>");
            Assert.Equal(Path.Combine(vegas.GetApplicationDataPath(Environment.SpecialFolder.LocalApplicationData), "WebView2"),
                         new WebView2Runtime(vegas, "").GetCacheFolder().Result);

            Vegas shared = TestHost.Create("<pref name=\"IsHubSharedCacheModeOn\">TRUE</pref>"
                                           + "<pref name=\"WebViewConfiguration/CacheFolder\">%HUB_TEST_ROOT%/Hub/Cache</pref>");
            // Makes %HUB_TEST_ROOT%/Hub/Cache expand to root/Hub/Cache.
            Environment.SetEnvironmentVariable("HUB_TEST_ROOT", "root");
            // The shared host is registered before the call, and the finally block registers
            // TestHost.Hub again so later hub tests find their host.
            VegasDomainManager.Register(shared);
            try
            {
                Assert.Equal(Path.Combine("root", "Hub", "Cache"), new WebView2Runtime(shared, "").GetCacheFolder().Result);
            }
            finally
            {
                VegasDomainManager.Register(TestHost.Hub);
            }
        }
    }
}
