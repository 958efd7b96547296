// Stand-in for the host application's hub integration settings: each "section/key" value is the
// host preference of that name.
using System.Threading.Tasks;
using CalsaVel.Vegas.BelrinorHubIntegration.Model;

namespace CalsaVel.Vegas.BelrinorHubIntegration
{
    public static class HubIntegration
    {
        public static HubSettingsSource Settings { get; } = new HubSettingsSource();
    }

    public class HubSettingsSource
    {
        public Task<IHubSettings> GetHubSettingsAsync()
        {
            return Task.FromResult<IHubSettings>(new HubSettings(DomainManager.VegasDomainManager.GetVegas()));
        }
    }

    internal class HubSettings : IHubSettings
    {
        private readonly Vegas m_vegas;
        internal HubSettings(Vegas vegas) { m_vegas = vegas; }
        public string GetConfigurationValue(string section, string key) { return m_vegas.GetPreferenceValue(section + "/" + key); }
    }
}

namespace CalsaVel.Vegas.BelrinorHubIntegration.Model
{
    public interface IHubSettings
    {
        string GetConfigurationValue(string section, string key);
    }
}
