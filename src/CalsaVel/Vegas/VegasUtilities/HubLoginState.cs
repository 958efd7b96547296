using CalsaVel.Vegas;
using CalsaVel.Vegas.Browser;
using CalsaVel.VegasUtilities;

using System;
using System.IO;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Runtime.Serialization.Json;
using Magix.Hub.Sdk.SdkInterface;
using Magix.Hub.Sdk.OpenIdConnectAuth.ExternalWebLogin;

// Our project
using VegasUtilities;

namespace CalsaVel.Vegas.VegasUtilities
{
    /*
	 Creates the Hub authentication provider and manages its local token cache.
	 */
    public class HubAuthProvider
    {
        /// <summary>
        /// Extension of the token cache file this application owns, named after the executing
        /// assembly.
        /// </summary>
        private const string MSAL_CACHE_FILE_EXT = ".msalcache.bin3";

        /// <summary>
        /// A new provider is built on every call from the SDK config; the only state they share is
        /// the token cache file.
        /// </summary>
        public static Magix.Hub.Sdk.OpenIdConnectAuth.MagixHubOpenIdConnectAuthenticationProvider GetMxAuthProvider()
        {
            var authenticationProvider = new Magix.Hub.Sdk.OpenIdConnectAuth.MagixHubOpenIdConnectAuthenticationProvider(new Magix.Hub.Sdk.OpenIdConnectAuth.Settings
            {
                ApiHostName = Magix.Hub.Sdk.Common.Helpers.ConfigSettings.Instance.ApiHostName,
                Authority = Magix.Hub.Sdk.Common.Helpers.ConfigSettings.Instance.Authority,
                ClientId = Magix.Hub.Sdk.Common.Helpers.ConfigSettings.Instance.ClientId,
                RedirectUrl = Magix.Hub.Sdk.Common.Helpers.ConfigSettings.Instance.RedirectUrl,
                Scopes = Magix.Hub.Sdk.Common.Helpers.ConfigSettings.Instance.Scopes,
                // Create a new token cache for the consuming application, so we don't step on the Hub Manager Tokens
                UserTokenCacheFilePath = System.IO.Path.Combine(Magix.Hub.Sdk.Common.Helpers.ConfigSettings.Instance.LocalDbFolder,
                                                                System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + MSAL_CACHE_FILE_EXT)
            });
            return authenticationProvider;
        }

        /// <summary>
        /// Deletes only this assembly's cache file; failures are ignored so a locked file never
        /// blocks the caller.
        /// </summary>
        public static void ResetMagixHubTokenCache()
        {
            // Remove the existing token cache, so we don't hang up the Hub Manager
            try
            {
                // Must build the same path as GetMxAuthProvider, or the delete misses the live
                // cache.
                var removeCache = System.IO.Path.Combine(Magix.Hub.Sdk.Common.Helpers.ConfigSettings.Instance.LocalDbFolder,
                                                                System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + MSAL_CACHE_FILE_EXT);
                if (File.Exists(removeCache))
                {
                    File.Delete(removeCache);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Cache of product, preference and login data; HubLoginState keeps one instance and rebuilds
    /// it from SetProductInformation.
    /// </summary>
    public class MagixId2
    {
        // This is what we need to retrieve and stash between invocations
        public string AutoLoginUrlString { get; set; }

        public string VegasHubWebURL { get; set; }

        public string VegasUrlProviderUrl { get; set; }

        // Stuff below here you don't care of

        public string Message { get; set; }

        public string UserHubtoken { get; set; }

        public string Product { get; set; }

        public string Build { get; set; }

        public string Major { get; set; }

        public string Minor { get; set; }

        public string TwoLetterLanguage { get; set; }

        public string Language { get; set; }

        public string Serialnumber { get; set; }

        public string ProductKey { get; set; }
    }

    /// <summary>
    /// FireLoginCancelledEvent sets only bCancelled; bLoggedIn stays false.
    /// </summary>
    public class LoginEventArgs : EventArgs
    {
        public bool bLoggedIn;
        public bool bCancelled;
    }

    /*
    This singleton class has bits and pieces related to the connection between VEGAS and Magix Hub cloud.
    There are URLs on the VEGAS backend, which deliver the URLs we can call in certain cases.
	*/
    public sealed class HubLoginState
    {
        public delegate void LoginStateChangeEventHandler(object sender, LoginEventArgs eventArgs);

        /// <summary>
        /// Guards only the creation of the singleton; the instance's own members have no lock.
        /// </summary>
        private static readonly object MyLock = new object();
        private static HubLoginState instance = null;
        /// <summary>
        /// Replaced with a new object each time the cancelled event fires.
        /// </summary>
        public LoginEventArgs loginEventArgs;

        // Logging
        private string hubLog = "hub.log";
        /// <summary>
        /// Serializes LogMessage and LogException so lines from several threads do not interleave
        /// in the file.
        /// </summary>
        private readonly object lockLogMessage = new object();
        private readonly HubUrlBuilder hubUrlBuilder = new HubUrlBuilder();

        private readonly Vegas _vegas;
        /// <summary>
        /// Holds the last token or a status marker such as "UNKNOWN", "ERROR", "TRIAL: n" or
        /// "LOGGED OUT".
        /// </summary>
        private string hubToken = "";
        private readonly MagixId2 vegasProductInformation = new MagixId2();

        /// <summary>
        /// Despite the subscribe method names, any handler on this event gets every login state
        /// change raised here.
        /// </summary>
        public event LoginStateChangeEventHandler ChangeEvent;
        public void SubscribeToLoginCancelledEvent(LoginStateChangeEventHandler theHandler)
        {
            ChangeEvent += theHandler;
        }
        public void UnsubscribeToLoginCancelledEvent(LoginStateChangeEventHandler theHandler)
        {
            ChangeEvent -= theHandler;
        }
        /// <summary>
        /// Raised by the dialog when it closes before sign-in finished; with no subscribers nothing
        /// happens.
        /// </summary>
        public void FireLoginCancelledEvent()
        {
            loginEventArgs = new LoginEventArgs();
            loginEventArgs.bCancelled = true;

            if (ChangeEvent != null) ChangeEvent(this, loginEventArgs);
        }

        /// <summary>
        /// Returns the app link built from a fresh auto-login link when signed in, the logout link
        /// otherwise, or an empty string on failure or a null link.
        /// </summary>
        public string GetHubUrlString()
        {
            string url = string.Empty;
            try
            {
                var authenticationProvider = HubAuthProvider.GetMxAuthProvider();

                // Checked first so a signed-out user never triggers an auto-login request.
                if (IsLoggedIn())
                {
                    // Get the AutoLoginUrl from the URL builder
                    Uri autoLoginUrl = Task.Run<Uri>(() => authenticationProvider.GetAutoLoginUrl(HubLoginState.Instance.ProductKey)).Result;

                    if (autoLoginUrl != null)
                    {
                        HubLoginState.Instance.AutoLoginUrlString = autoLoginUrl.AbsoluteUri;
                        HubLoginState.Instance.LogMessage("Retrieved AutoLoginUrl");

                        // The builder is shared, so this base link stays in place for later Build
                        // calls until the next WithBaseUrl.
                        hubUrlBuilder.WithBaseUrl(autoLoginUrl.AbsoluteUri);
                        url = hubUrlBuilder.Build(HubUrlBuilder.eUrlType.App);
                    }
                }
                else
                {
                    // Otherwise we go to the logout URL
                    url = GetAbsoluteLogoutUrlString();
                }
            }

            catch (Exception E)
			{
				HubLoginState.Instance.LogMessage("HubLoginDialog authenticationProvider.GetAutoLoginUrl Failed: "  + E.Message);
			}

			return url;
        }

        /// <summary>
        /// Returns an empty string if the provider call or the build throws.
        /// </summary>
        public string GetTtsUrlString()
        {
            string url = string.Empty;
            try
            {
                // Call the HTTP URL provider to get the "Hub Web" URL
                string text2speechUrl = HubUtilities.GetText2SpeechUrlFromUrlProvider();
                // Replaces the shared builder's base link, the same one used by the hub and logout
                // links.
                hubUrlBuilder.WithBaseUrl(text2speechUrl);
                url = hubUrlBuilder.Build(HubUrlBuilder.eUrlType.App);
            }
            catch (Exception E)
            {
                HubLoginState.Instance.LogMessage("GetTtsUrlString Failed: " + E.Message);
            }

            return url;
        }

        // Private to this class, accessible by calling GetHubUrlString
        // Setting this to null sets the product info as well
        public string AutoLoginUrlString
        {
            private get { return vegasProductInformation.AutoLoginUrlString; }
            // Null stays null; any other value is stored as it is.
            set { vegasProductInformation.AutoLoginUrlString = (value == null) ? null : value.ToString(); }
        }

        /// <summary>
        /// Status markers set by GetHubToken never get out as tokens; all of them, and empty, come
        /// back as null.
        /// </summary>
        public string HubUseToken
        {
            // Filter out the unknown hub tokens
            // Returns null if bad state
            get
            {
                // Filter out null as long we check validity
                if (string.IsNullOrEmpty(vegasProductInformation.UserHubtoken))
                    return null;

                // Prefix checks ignore case, so "Trial: 3" is caught as well as "TRIAL: 3".
                if (vegasProductInformation.UserHubtoken.StartsWith("UNKNOWN", StringComparison.InvariantCultureIgnoreCase))
                    return null;

                if (vegasProductInformation.UserHubtoken.StartsWith("ERROR", StringComparison.InvariantCultureIgnoreCase))
                    return null;

                if (vegasProductInformation.UserHubtoken.StartsWith("TRIAL", StringComparison.InvariantCultureIgnoreCase))
                    return null;

                if (vegasProductInformation.UserHubtoken.StartsWith("LOG", StringComparison.InvariantCultureIgnoreCase))
                    return null;

                return vegasProductInformation.UserHubtoken;
            }
        }

        private HubLoginState()
        {
            // The host is fetched here, so the first access to Instance needs the host domain to
            // be up.
            _vegas = DomainManager.VegasDomainManager.GetVegas();

            // Class logging to hub.log
            InitHubLog();

            // Cache the URL information related to the product and the login state
            SetProductInformation();
        }

        /// <summary>
        /// Double-checked lock: the outer test avoids locking once created, the inner one stops two
        /// threads building two instances.
        /// </summary>
        public static HubLoginState Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (MyLock)
                    {
                        if (instance == null)
                        {
                            instance = new HubLoginState();
                        }
                    }
                }
                return instance;
            }
        }

        // Read only, stabalize access to the Product Key
        public string ProductKey
        {
            // Only set by SetProductInformation from preferences; SyncWebLogin calls that again to
            // pick up changes.
            get => vegasProductInformation.ProductKey;
        }

        private void SetProductInformation()
        {
            // Get the product information from customized URLs (we need VEGAS private URLs)
            vegasProductInformation.TwoLetterLanguage = _vegas.AppCultureInfo.TwoLetterISOLanguageName;
            vegasProductInformation.Language = _vegas.AppCultureInfo.Name;
            vegasProductInformation.Product = _vegas.ShortAppName;
            vegasProductInformation.Serialnumber = _vegas.AppSerialNumber;
            // Copies the current hubToken, so a refresh after GetHubToken keeps the token it got.
            vegasProductInformation.UserHubtoken = hubToken;

            // Get the private URLs so we can make calls to Hub and get information on session
            vegasProductInformation.ProductKey = _vegas.GetPreference(TPreferenceStringType.kPreference_VEGASHUB_ProduktKey);
            vegasProductInformation.VegasHubWebURL = _vegas.GetPreference(TPreferenceStringType.kPreference_VEGASHUB_VegasHubWebURL);
            vegasProductInformation.VegasUrlProviderUrl = _vegas.GetPreference(TPreferenceStringType.kPreference_VEGASHUB_VegasUrlProviderUrl);

            // Defaults are overwritten by the out call; they only exist to satisfy definite
            // assignment.
            var major = 1U; var minor = 0U; var patch = 0U;
            _vegas.GetVersionInfo(out major, out minor, out patch);
            vegasProductInformation.Major = Convert.ToString(major);
            vegasProductInformation.Minor = Convert.ToString(minor);
            vegasProductInformation.Build = Convert.ToString(patch);       // Patch is what we call Build

            // Populate the URL builder with the initial values for the URL (which we don't need to change often)
            try
            {
                // The product key, culture and version set here go into every link the builder
                // makes later; a failure is only logged.
                hubUrlBuilder
                .WithProductKey(vegasProductInformation.ProductKey)
                .WithCulture(vegasProductInformation.Language)
                .WithMajor(vegasProductInformation.Major)
                .WithMinor(vegasProductInformation.Minor)
                .WithPatch(vegasProductInformation.Build);
            }
            catch (Exception E)
            {
                LogException(E, "Error setting up URL builder");
            }
        }

        public void TestAllUrls()
        {
            LogMessage(string.Format("AbsoluteLogoutUrl = {0}", GetAbsoluteLogoutUrlString()));
            LogMessage(string.Format("UrlState = {0}", GetUrlStateString()));
            LogMessage(string.Format("OnlineHelpUrl = {0}", GetOnlineHelpUrlProviderString()));
            LogMessage(string.Format("Text2SpeechQueryUrl = {0}", GetText2SpeechQueryUrlProviderString()));
            LogMessage(string.Format("Text2SpeechAuthenticationCallbackUrl = {0}", GetText2SpeechAuthenticationCallbackUrlString()));
        }

        // Clears (in our cache) the Auto-Login Url string, forcing us
        // to launch the MAGIX Hub login dialog the next time a user-invokable 
        // URL is needed
        public void ClearAutoLoginUrlString()
        {
            // Only the preference is cleared; the cached link in vegasProductInformation is left
            // as it is.
            _vegas.SetPreference(TPreferenceBOOLType.kPreference_VEGASHUB_UseAutoLoginUrl, false);
        }

        public void SetUseAutoLoginUrlString()
        {
            _vegas.SetPreference(TPreferenceBOOLType.kPreference_VEGASHUB_UseAutoLoginUrl, true);
        }

        // Forces URLs to not return Logout URLs if we're truly logged out from the cloud
        public void ClearLogoutUrlString()
        {
            _vegas.SetPreference(TPreferenceBOOLType.kPreference_VEGASHUB_UseLogoutUrl, false);
        }

        public void SetUseLogoutUrlString()
        {
            _vegas.SetPreference(TPreferenceBOOLType.kPreference_VEGASHUB_UseLogoutUrl, true);
        }

        // This might be a problem due to localization since no language information is present
        public string GetAbsoluteLogoutUrlString()
        {
            string absoluteUrlString = vegasProductInformation.VegasHubWebURL.TrimEnd('/') + "/logout";

            return hubUrlBuilder.WithBaseUrl(absoluteUrlString).Build(HubUrlBuilder.eUrlType.App);
        }

        // Call this to TEST getting to the Hub web site when Auto-Login isn't available
        public string GetUrlStateString()
        {
            // Ends in "state=" with no value; the caller appends one.
            string absoluteUrlString = vegasProductInformation.VegasHubWebURL.TrimEnd('/') + "/?state=";

            return absoluteUrlString;
        }

        public string GetOnlineHelpUrlProviderString()
        {
            // Help link is picked by two-letter language, so "en-US" gives "detail=help_en".
            string absoluteUrlString = vegasProductInformation.VegasUrlProviderUrl.TrimEnd('/') +
                                                          "/?detail=help_" + vegasProductInformation.TwoLetterLanguage;

            // Backend links use the Backend URL type, hub-facing ones use App.
            return hubUrlBuilder.WithBaseUrl(absoluteUrlString).Build(HubUrlBuilder.eUrlType.Backend);
        }

        public string GetText2SpeechQueryUrlProviderString()
        {
            string absoluteUrlString = vegasProductInformation.VegasUrlProviderUrl.TrimEnd('/') +
                                                          "/?detail=hub_tts_ui";

            return hubUrlBuilder.WithBaseUrl(absoluteUrlString).Build(HubUrlBuilder.eUrlType.Backend);
        }

        // This will allow you to use the login page inside a popup window and not the MAUI-based browser
        public string GetText2SpeechAuthenticationCallbackUrlString()
        {
            string absoluteUrlString = vegasProductInformation.VegasHubWebURL.TrimEnd('/') + "/authentication/login";

            return absoluteUrlString;
        }

        // Sets this instance for you
        public void SetAuthenticationProvider()
        {
            var authenticationProvider = HubAuthProvider.GetMxAuthProvider();
            MxHubUser.Instance.SetAuthenticationProvider(authenticationProvider);
        }

        public Magix.Hub.Sdk.OpenIdConnectAuth.MagixHubOpenIdConnectAuthenticationProvider GetAuthenticationProvider()
        {
            var authenticationProvider = HubAuthProvider.GetMxAuthProvider();
            return authenticationProvider;
        }

        // Get the Magix Hub token, to be forwarded to our ultimate destination (REST API)
        public async void GetHubToken()
        {
            Magix.Hub.Sdk.OpenIdConnectAuth.MagixHubOpenIdConnectAuthenticationProvider authenticationProvider = null;

            try
            {
                authenticationProvider = HubAuthProvider.GetMxAuthProvider();
                MxHubUser.Instance.SetAuthenticationProvider(authenticationProvider);
                var loggedIn = IsLoggedIn();

                if (!loggedIn)
                {
                    if (_vegas.IsTrialMode)
                    {
                        // Trial users who are signed out get a marker with days left, like "TRIAL:
                        // 14", which HubUseToken filters out.
                        hubToken = string.Format("TRIAL: {0}", _vegas.TrialDaysRemaining);
                    }
                    else
                    {
                        hubToken = "LOGGED OUT";
                    }
                }
                else
                {
                    // Force as "userlogin" to avoid deserialization error, to simulate what a web service would do.
                    authenticationProvider.SetOverrideScope(Magix.Hub.Sdk.OpenIdConnectAuth.MagixHubOpenIdConnectAuthenticationProvider.eScope.userlogin);
                    string retval = await authenticationProvider.GetToken();
                    hubToken = retval;

                    // An empty reply becomes "UNKNOWN" so it is stored as a filtered marker, not
                    // as an empty token.
                    if (hubToken == null || hubToken == "")
                    {
                        hubToken = "UNKNOWN";
                        _vegas.LogEvent("Hub token query returned null or empty string");
                    }
                }

                vegasProductInformation.UserHubtoken = hubToken;
            }
            catch (Exception E)
            {
                // Stored as well, so HubUseToken hands out no earlier token after a failure.
                hubToken = "ERROR";
                vegasProductInformation.UserHubtoken = hubToken;
                _vegas.LogEvent("Hub token query failed: " + E.ToString());
            }
            finally
            {
                if (authenticationProvider != null)
                {
                    authenticationProvider.SetOverrideScope(Magix.Hub.Sdk.OpenIdConnectAuth.MagixHubOpenIdConnectAuthenticationProvider.eScope.undefined);
                }
            }
        }

        /// <summary>
        /// Any exception from the hub check counts as signed out.
        /// </summary>
        public bool IsLoggedIn()
        {
            // We must always validate we're still logged in, as the hub could lose the authentication at any time.
            // Doing the check here also has the effect of populating some of the data. It does not do a heavy operation!

            try
            {
                return MxHubUser.Instance.IsLoggedIn();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Logout()
        {
            try
            {
                // If the hub logout throws, the preferences below are left as they were and only
                // the message is logged.
                MxHubUser.Instance.Logout();

                // Clear any Auto Login URL
                ClearAutoLoginUrlString();
                LogMessage("LOGGED OUT");

                // Signal that the next time we, we have no Auto-Login URL. So we can call that function again, and
                // have a full re-login dance. Also, if we're logged out we always return the Logout URL given by the
                // URL builder
                SetUseLogoutUrlString();
            }
            catch (Exception E)
			{
				LogMessage("LOGGED OUT ... " + E.Message);
			}
        }

        private void InitHubLog()
        {
            // Prepare a hubLog file in appropriate system path
            hubLog = System.IO.Path.Combine(_vegas.GetApplicationDataPath(System.Environment.SpecialFolder.LocalApplicationData), hubLog);

            // To show Systems with Issues, write to the first line of log the Windows release Id
            // HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion
            //          root int 32         32 bit SubTree           Path 
            string ReleaseId = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId", "").ToString();

            // note we created over the old log file in The Applciation Data area.
            using (StreamWriter sw = File.CreateText(hubLog))
            {
                string name = System.DateTime.Now.ToString() + " Windows Release Id: " + ReleaseId;


                sw.WriteLine(name);
            }
        }

        /// <summary>
        /// Signs in without the change notification; returns true for success, false for a cancel
        /// and when the dialog throws.
        /// </summary>
        public bool ShowLoginDialog()
        {
            try
            {
                var loginDialog = new HubLoginDialog(_vegas, false, false);
                loginDialog.m_dlgArgs.Title = Vegas.LRZ("VEGASHub.LoginDialogTitle");

                // load dialog Strings
                loginDialog.SetupDialogStrings();
                loginDialog.ShowDialog();

                // Reset the Auto-Login enabled string to normal
                SetUseAutoLoginUrlString();

                return !loginDialog.m_dlgArgs.WasCancelled;
            }
            catch (Exception)
            {
                // An exception while showing the dialog is reported as a cancel, not as success.
                return false;
            }
        }

        // Uses the HubLogin Dialog to log into Magix Hub.
        // Allows TimeLine to load automation to actually TRIGGER the DataMigration
        public bool ShowLoginDialogWithNotify()
        {
            try
            {
                var loginDialog = new HubLoginDialog(_vegas, false, true);
                loginDialog.m_dlgArgs.Title = Vegas.LRZ("VEGASHub.LoginDialogTitle");

                // load dialog Strings
                loginDialog.SetupDialogStrings();
                loginDialog.ShowDialog();

                // Reset the Auto-Login enabled string to normal
                SetUseAutoLoginUrlString();

                return !loginDialog.m_dlgArgs.WasCancelled;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // <returns>
        // This is only used in Debug builds, to return the final URL to the test dialogs
        // </returns>
        public string LoginRequested()
        {
            // Signed in: returns the hub link at once. Signed out: queues the login command and
            // returns an empty string.
            if (IsLoggedIn())
            {
                return SyncWebLogin();
            }
            else
            {
                PerformSdkLogin();
            }

            return "";
        }

        // Obtain (in Hub this requires a synchronous task) the AutoLoginUrlString
        public string SyncWebLogin()
        {
            try
            {
                // Refresh since the Product key in XML file can update at Runtime - this won't pick up that change
                SetProductInformation();

                // Only fetches a new auto-login link when none is cached; GetHubUrlString below
                // asks for a fresh one anyway.
                if (string.IsNullOrEmpty(AutoLoginUrlString))
                {
                    // Silent dialog: never shown, used only to run the blocking auto-login fetch.
                    var loginDialog = new HubLoginDialog(_vegas, true, false);

                    loginDialog.SynchrDoAutoLoginWork();
                }

                // Escapes the link before returning; any exception gives an empty string.
                string retval = Uri.EscapeUriString(GetHubUrlString());

                // Here we have a valid login url, or the logout url if AutoLogin isn't set or available
                return retval;
            }
            catch (Exception)
            {
                return "";
            }
        }

        // Perform web login from SDKInterfaceSamples
        private void PerformSdkLogin()
        {
            try
            {
                // Queued on the WPF dispatcher so the login command runs later on the UI thread,
                // not inside this caller's stack.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    DomainManager.VegasDomainManager.InvokeCustomCmdByName("View.VEGASHubLogin");
                }));
            }
            catch (Exception)
            {
                // throws exception if login fails.
            }
        }

        public void LogMessage(string message)
        {
            lock (lockLogMessage)
            {
                try
                {
                    using (StreamWriter w = System.IO.File.AppendText(hubLog))
                    {
                        // Each line is prefixed with the current local time in the current
                        // culture's format.
                        message = string.Format("{0}: {1}", DateTime.Now.ToString(), message);
                        w.WriteLine(message);
                    }
                }
                catch
                {
                    // Don't propagate this exception
                }
            }
        }

        /// <summary>
        /// With includeExceptionMessage false the exception is ignored and only the message is
        /// written; title is never used.
        /// </summary>
        public void LogException(Exception ex, string message, string title="", bool includeExceptionMessage = true)
        {
            lock (lockLogMessage)
            {
                try
                {
                    using (StreamWriter w = System.IO.File.AppendText(hubLog))
                    {
                        message = string.Format("{0}: {1}", DateTime.Now.ToString(), message);

                        // optionally include the Exception message
                        if (includeExceptionMessage)
                        {
                            w.WriteLine(string.Format("{0}. Exception message: {1}",
                                                      message,
                                                      ex.Message));
                        }
                        else
                            w.WriteLine(message);
                    }
                }
                catch
                {
                    // Don't propagate this exception
                }
            }           
        }
    }
}
