// Stand-in for the hub sign-in SDK's OpenID Connect provider (a sign-in service, not rebuilt here):
// no network; signed in means a token in the provider's UserTokenCacheFilePath.
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Magix.Hub.Sdk.OpenIdConnectAuth.ExternalWebLogin;

namespace Magix.Hub.Sdk.OpenIdConnectAuth
{
    public class Settings
    {
        public string ApiHostName { get; set; }
        public string Authority { get; set; }
        public string ClientId { get; set; }
        public string RedirectUrl { get; set; }
        public string Scopes { get; set; }
        public string UserTokenCacheFilePath { get; set; }
    }

    public class MagixHubOpenIdConnectAuthenticationProvider
    {
        public enum eScope { undefined, userlogin }

        private eScope m_overrideScope = eScope.undefined;

        public MagixHubOpenIdConnectAuthenticationProvider(Settings settings) { Settings = settings; }

        public Settings Settings { get; }

        public void SetOverrideScope(eScope scope) { m_overrideScope = scope; }

        /// <summary>
        /// Hands the callback the authorization URI and the redirect URI; a redirect that carries a
        /// code signs in and stores the token derived from it.
        /// </summary>
        public async Task<bool> Login(ExternalWebLoginCallback callback)
        {
            var redirectUri = new Uri(Settings.RedirectUrl);
            var authorizationUri = new Uri(string.Format("{0}/authorize?client_id={1}&response_type=code&scope={2}&redirect_uri={3}",
                Settings.Authority.TrimEnd('/'), Uri.EscapeDataString(Settings.ClientId), Uri.EscapeDataString(Settings.Scopes),
                Uri.EscapeDataString(redirectUri.AbsoluteUri)));
            Uri result;
            try
            {
                result = await callback(authorizationUri, redirectUri, CancellationToken.None);
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            if (result == null || !result.AbsoluteUri.StartsWith(redirectUri.AbsoluteUri))
                return false;
            string code = null;
            foreach (string parameter in result.Query.TrimStart('?').Split('&'))
            {
                if (parameter.StartsWith("code="))
                    code = Uri.UnescapeDataString(parameter.Substring(5));
            }
            if (string.IsNullOrEmpty(code))
                return false;
            Directory.CreateDirectory(Path.GetDirectoryName(Settings.UserTokenCacheFilePath));
            File.WriteAllText(Settings.UserTokenCacheFilePath, Convert.ToBase64String(Encoding.UTF8.GetBytes(Settings.ClientId + ":" + code)));
            return true;
        }

        public Task<string> GetToken()
        {
            return Task.FromResult(File.Exists(Settings.UserTokenCacheFilePath) ? File.ReadAllText(Settings.UserTokenCacheFilePath) : null);
        }

        /// <summary>
        /// A link on the API host for the product key, which carries the token; null when signed out.
        /// </summary>
        public async Task<Uri> GetAutoLoginUrl(string productKey)
        {
            string token = await GetToken();
            if (string.IsNullOrEmpty(token))
                return null;
            return new Uri(string.Format("https://{0}/autologin/{1}?t={2}", Settings.ApiHostName, Uri.EscapeDataString(productKey), token));
        }
    }
}

namespace Magix.Hub.Sdk.OpenIdConnectAuth.ExternalWebLogin
{
    /// <summary>
    /// Shows the authorization page and completes with the URI that the browser was redirected to.
    /// </summary>
    public delegate Task<Uri> ExternalWebLoginCallback(Uri authorizationUri, Uri redirectUri, CancellationToken cancellationToken);
}
