// Stand-in for the hub sign-in SDK's configuration, user and asset manager (a sign-in service, not
// rebuilt here): no network; the configuration points at this machine.
using System;
using System.IO;
using System.Threading.Tasks;
using Magix.Hub.Sdk.OpenIdConnectAuth;

namespace Magix.Hub.Sdk.Common.Helpers
{
    public class ConfigSettings
    {
        public static ConfigSettings Instance { get; } = new ConfigSettings();

        public string ApiHostName { get { return "localhost"; } }
        public string Authority { get { return "https://localhost/oidc"; } }
        public string ClientId { get { return "vegas-utilities"; } }
        public string RedirectUrl { get { return "https://localhost/signin-callback"; } }
        public string Scopes { get { return "openid profile"; } }
        public string LocalDbFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HubSdk"); }
        }
    }
}

namespace Magix.Hub.Sdk.SdkInterface
{
    public class MxHubUser
    {
        public static MxHubUser Instance { get; } = new MxHubUser();

        private MagixHubOpenIdConnectAuthenticationProvider m_provider;

        public void SetAuthenticationProvider(MagixHubOpenIdConnectAuthenticationProvider provider) { m_provider = provider; }

        public bool IsLoggedIn()
        {
            return m_provider != null && File.Exists(m_provider.Settings.UserTokenCacheFilePath);
        }

        public void Logout()
        {
            if (m_provider != null)
                File.Delete(m_provider.Settings.UserTokenCacheFilePath);
        }
    }
}

namespace Magix.Hub.Sdk.SdkInterface.API
{
    /// <summary>
    /// The hub's asset database; the stand-in has no other participants to notify.
    /// </summary>
    public class MxAssetManager
    {
        public MxAssetManager(string dbName, string dbPath) { }

        public Task TriggerChangeNotification() { return Task.CompletedTask; }
    }
}
