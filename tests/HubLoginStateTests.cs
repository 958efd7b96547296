/*
 * Tests the HubLoginState singleton against the shared hub host from TestHost. They cover four
 * areas: link strings built from host preferences and their entries in hub.log, the TTS link
 * fetched from a separate URL provider process, sign-in state driven by the HubAuthProvider token
 * cache, and the login-cancelled event. Every test uses the same instance and the same log, so
 * checks count log entries relative to earlier ones rather than absolutely.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CalsaVel.Vegas;
using CalsaVel.Vegas.VegasUtilities;
using Xunit;

namespace VegasUtilities.Tests
{
    public class HubLoginStateTests
    {
        /// <summary>
        /// Matches the host that TestHost.Hub writes: product key PK-7, version 21.1.300 split into
        /// major, minor and patch, and culture de-DE.
        /// </summary>
        private const string Product = "productkey=PK-7&major=21&minor=1&patch=300&culture=de-DE";
        /// <summary>
        /// Field initializers run in declaration order, so reading TestHost.Hub here registers the
        /// host before HubLoginState.Instance is read on the next line.
        /// </summary>
        private readonly Vegas m_vegas = TestHost.Hub;
        private readonly HubLoginState m_hub = HubLoginState.Instance;

        [Fact]
        public void LinksAreBuiltFromTheHostPreferencesAndLogged()
        {
            // Provider links are expected as this local provider address plus a detail name, "&"
            // and the product query, for example "help_de&" followed by Product.
            string provider = "https://localhost:" + TestHost.ProviderPort + "/?detail=";
            string[] expected =
            {
                "AbsoluteLogoutUrl = https://localhost/hub/logout/#" + Product,
                "UrlState = https://localhost/hub/?state=",
                "OnlineHelpUrl = " + provider + "help_de&" + Product,
                "Text2SpeechQueryUrl = " + provider + "hub_tts_ui&" + Product,
                "Text2SpeechAuthenticationCallbackUrl = https://localhost/hub/authentication/login",
            };
            Assert.Equal(expected, new[]
            {
                "AbsoluteLogoutUrl = " + m_hub.GetAbsoluteLogoutUrlString(),
                "UrlState = " + m_hub.GetUrlStateString(),
                "OnlineHelpUrl = " + m_hub.GetOnlineHelpUrlProviderString(),
                "Text2SpeechQueryUrl = " + m_hub.GetText2SpeechQueryUrlProviderString(),
                "Text2SpeechAuthenticationCallbackUrl = " + m_hub.GetText2SpeechAuthenticationCallbackUrlString(),
            });

            // Each expected line must appear after ": " and end with a newline, so Contains
            // matches a whole log entry and not the start of a longer URL.
            m_hub.TestAllUrls();
            string log = TestHost.HubLog;
            foreach (string line in expected)
                Assert.Contains(": " + line + Environment.NewLine, log);
        }

        [Fact]
        public void TtsLinkComesFromTheUrlProvider()
        {
            // hub.log is shared and not cleared between tests, so earlier failure entries are
            // counted first and the last assert checks only the two added here.
            int failures = Regex.Matches(TestHost.HubLog, "GetTtsUrlString Failed").Count;
            using (new UrlProviderProcess(TestHost.ProviderPort))
                Assert.Equal("https://localhost/tts/#app=vegas&" + Product, m_hub.GetTtsUrlString());

            // A provider without a link for that detail, then no provider at all
            string links = Path.GetTempFileName();
            // The links file maps only help_en, so this provider has no link for the TTS detail.
            File.WriteAllText(links, "help_en https://localhost/help/en/\n");
            using (new UrlProviderProcess(TestHost.ProviderPort, links))
                Assert.Equal("", m_hub.GetTtsUrlString());
            // Disposing the process killed it and waited for exit, so nothing listens on the port
            // now; both calls give an empty string and each logs one failure.
            Assert.Equal("", m_hub.GetTtsUrlString());
            Assert.Equal(failures + 2, Regex.Matches(TestHost.HubLog, "GetTtsUrlString Failed").Count);
        }

        [Fact]
        public void SignInStateFollowsTheTokenCache()
        {
            // Starts signed out whatever earlier tests left in the cache.
            HubAuthProvider.ResetMagixHubTokenCache();
            m_hub.GetHubToken();
            Assert.False(m_hub.IsLoggedIn());
            Assert.Null(m_hub.HubUseToken);
            // While signed out, the hub link is the same as the absolute logout link.
            Assert.Equal(m_hub.GetAbsoluteLogoutUrlString(), m_hub.GetHubUrlString());

            var provider = m_hub.GetAuthenticationProvider();
            // The callback answers at once with the redirect URI plus "?code=abc", so login
            // completes without a browser.
            Assert.True(provider.Login((authorization, redirect, cancel) => Task.FromResult(new Uri(redirect.AbsoluteUri + "?code=abc"))).Result);
            m_hub.GetHubToken();
            string token = provider.GetToken().Result;
            Assert.True(m_hub.IsLoggedIn());
            Assert.Equal(token, m_hub.HubUseToken);
            // Once signed in, the hub link is an autologin link with the product key in the path
            // and the token ahead of the product query in the fragment.
            Assert.Equal("https://localhost/autologin/PK-7/#t=" + token + "&" + Product, m_hub.GetHubUrlString());

            // Logout also switches host preferences: auto-login URL off, logout URL on.
            m_hub.Logout();
            Assert.False(m_hub.IsLoggedIn());
            Assert.False(m_vegas.GetPreference(TPreferenceBOOLType.kPreference_VEGASHUB_UseAutoLoginUrl));
            Assert.True(m_vegas.GetPreference(TPreferenceBOOLType.kPreference_VEGASHUB_UseLogoutUrl));

            // Signs in again so a token cache file exists, which lets the next two lines show that
            // the reset deletes it.
            Assert.True(provider.Login((authorization, redirect, cancel) => Task.FromResult(new Uri(redirect.AbsoluteUri + "?code=abc"))).Result);
            HubAuthProvider.ResetMagixHubTokenCache();
            Assert.False(File.Exists(provider.Settings.UserTokenCacheFilePath));
        }

        [Fact]
        public void LoginCancelledEventReachesASubscriber()
        {
            // If the event never arrives this stays null, and the assert below throws
            // NullReferenceException instead of failing cleanly.
            LoginEventArgs received = null;
            HubLoginState.LoginStateChangeEventHandler handler = (sender, args) => received = args;
            m_hub.SubscribeToLoginCancelledEvent(handler);
            m_hub.FireLoginCancelledEvent();
            // Removing the handler keeps it off the shared singleton for later tests.
            m_hub.UnsubscribeToLoginCancelledEvent(handler);
            Assert.True(received.bCancelled);
            Assert.False(received.bLoggedIn);
        }
    }
}
