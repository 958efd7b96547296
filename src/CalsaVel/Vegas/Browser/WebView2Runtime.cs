using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using CalsaVel.Vegas.BelrinorHubIntegration;
using CalsaVel.Vegas.BelrinorHubIntegration.Model;
using CalsaVel.Vegas.Resources;
using Keyboard = System.Windows.Input.Keyboard;
using Window = System.Windows.Window;

namespace CalsaVel.Vegas.Browser
{
public class WebView2Runtime
{
    public static string LRZ(string id) { return CalsaVel.Vegas.Vegas.LRZ($"VEGASHub.{id}"); }
    readonly private Vegas _vegas;
    private bool useBetaChannel; // Set to true to use the beta channel of WebView2 runtime. This is useful for testing new features before they are released to the stable channel.
    private string msgTitle = "";

    public WebView2Runtime(Vegas vegas, string msgTitle)
    {
        _vegas = vegas;
        this.msgTitle = msgTitle;
    }

    /// <summary>
    /// Returns false when the runtime is missing or too old and installs nothing; the container
    /// argument is not used here.
    /// </summary>
    public bool IsWebView2RuntimeAvailable(Object container)
    {
        try
        {
            if (useBetaChannel)
            {
                // Set environment variable to target beta channel
                Environment.SetEnvironmentVariable("WEBVIEW2_RELEASE_CHANNEL_PREFERENCE", "1");
            }
            // Throws WebView2RuntimeNotFoundException when no runtime is installed, which the
            // catch below reports as unavailable.
            var currentVersion = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString(null);
            // Holding left Shift and left Alt shows the detected runtime version before the check
            // runs.
            if (Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                VegasUtilities.InformationDialog msg = new VegasUtilities.InformationDialog(_vegas, false, false, false, false, false, "", "", false);
                msg.m_dlgArgs.Title = msgTitle;
                msg.m_dlgArgs.Description = LRZ("WebView2Version") + currentVersion;
                msg.SetupDialogStrings();
                msg.ShowDialog();
            }
            // Expects at least three dot-separated numeric parts; a shorter or non-numeric string
            // throws here, and only the runtime-not-found exception is caught.
            string[] versionInfo = currentVersion.Split('.');
            int major = int.Parse(versionInfo[0]);
            int build = int.Parse(versionInfo[2]);
            bool isBeta = currentVersion.Contains("beta");
            // Compares the version as a whole: any major above 92 passes, and major 92 needs build
            // 902 or more, so 93.0.100 passes and 92.0.901 fails.
            bool isVersionOK = (major > 92 || (major == 92 && build >= 902)) && !isBeta; // Version 92.0.902+ is required for Vegas Pro
            if (!isVersionOK)
            {
                return false;
            }
            return true;
        }
        catch (Microsoft.Web.WebView2.Core.WebView2RuntimeNotFoundException)
        {
            return false;
        }
    }
    /// <summary>
    /// Same version check as IsWebView2RuntimeAvailable, but it runs the bundled setup when the
    /// check fails and returns that result.
    /// </summary>
    public bool EnsureWebView2RuntimeAvailable(Object container)
    {
        // Try to ensure the WebView2 runtime is available and the version is good enough for Vegas Pro
        // WebRadio: Hub starts at 89.0.774 but build 90 is needed for Media type radio
        // AddCommercialPlus: build 90 is required for audio files
        // Proxy: build 91 is required for setting proxy mode
        // Cache folder: Build 92.0.902.67 is required see: https://learn.microsoft.com/en-us/microsoft-edge/webview2/release-notes/#version-9290274867-april-17-2025
        try
        {
            if (useBetaChannel)
            {
                // Set environment variable to target beta channel
                Environment.SetEnvironmentVariable("WEBVIEW2_RELEASE_CHANNEL_PREFERENCE", "1");
            }
            var currentVersion = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString(null);
            if (Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                VegasUtilities.InformationDialog msg = new VegasUtilities.InformationDialog(_vegas, false, false, false, false, false, "", "", false);
                msg.m_dlgArgs.Title = msgTitle;
                msg.m_dlgArgs.Description = LRZ("WebView2Version") + currentVersion;
                msg.SetupDialogStrings();
                msg.ShowDialog();
            }
            string[] versionInfo = currentVersion.Split('.');
            int major = int.Parse(versionInfo[0]);
            int build = int.Parse(versionInfo[2]);
            bool isBeta = currentVersion.Contains("beta");
            bool isVersionOK = (major > 92 || (major == 92 && build >= 902)) && !isBeta; // Version 92.0.902+ is required for Vegas Pro
            if (!isVersionOK)
            {
                // The runtime is present but does not pass the check, so setup runs as an upgrade.
                return InstallWebView2Runtime(true, container);
            }
            return true;
        }
        catch (Microsoft.Web.WebView2.Core.WebView2RuntimeNotFoundException)
        {
            // No runtime was found, so setup runs as a fresh install.
            return InstallWebView2Runtime(false, container);
        }
    }

    private bool InstallWebView2Runtime(bool upgrade, Object container)
    {
        // Use bootstrapper to install the WebView2 runtime
        // Alternatively: Check if WebView2 Runtime is installed by running
        // C:\Program Files (x86)\Microsoft\EdgeWebView\Application\106.0.1370.52\Installer\setup.exe
        // With /install for normal install and /silent /install for silent
        bool silent = true; // Set to false to show the default UI
        // The user is told about the install before setup starts, because setup blocks until it
        // exits.
        VegasUtilities.InformationDialog msg = new VegasUtilities.InformationDialog(_vegas, false, false, false, false, false, "", "", false);
        msg.m_dlgArgs.Title = msgTitle;
        if (upgrade)
        {
            msg.m_dlgArgs.Description = LRZ("WebView2RTUpgrade");
        }
        else
        {
            msg.m_dlgArgs.Description = LRZ("WebView2RTInstall");
        }
        msg.SetupDialogStrings();
        msg.ShowDialog();

        // change cursor to wait
        if (silent)
        {
            if (container is Window window)
            {
                window.Cursor = Cursors.Wait;
            }
            else if (container is UserControl userControl)
            {
                userControl.Cursor = Cursors.Wait;
            }
        }

        // The setup program is expected next to the host executable, not next to this assembly.
        string dllPath = Process.GetCurrentProcess().MainModule.FileName;
        string setupPath = Path.GetDirectoryName(dllPath);
        setupPath = Path.Combine(setupPath, "MicrosoftEdgeWebview2Setup.exe");

        var processInfo = new ProcessStartInfo(setupPath);
        // The runas verb asks for elevation, so a declined prompt throws and is reported through
        // the error dialog.
        processInfo.Verb = "runas";
        if (silent)
        {
            processInfo.Arguments = "/silent /install";
        }
        try
        {
            using (var process = Process.Start(processInfo))
            {
                // Returns true once setup exits, whatever its exit code, and does not check the
                // version again.
                process.WaitForExit();
                return true;
            }
        }
        catch (Exception ex)
        {
            VegasUtilities.InformationDialog msg2 = new VegasUtilities.InformationDialog(_vegas, false, false, false, false, false, "", "", false);
            msg2.m_dlgArgs.Title = msgTitle;
            msg2.m_dlgArgs.Description = LRZ("ErrWebView2RTInstall") + ex.Message;
            msg2.SetupDialogStrings();
            msg2.ShowDialog();
            return false;
        }
        finally
        {
            // Resets the wait cursor on both success and failure.
            if (silent)
            {
                if (container is Window window)
                {
                    window.Cursor = Cursors.Arrow;
                }
                else if (container is UserControl userControl)
                {
                    userControl.Cursor = Cursors.Arrow;
                }
            }
        }
    }

    /// <summary>
    /// Defaults to a WebView2 folder under local application data and swaps in the hub's configured
    /// folder only when shared cache mode is on.
    /// </summary>
    public async Task<string> GetCacheFolder()
    {
        string cacheFolder = string.Empty;
        try
        {
            cacheFolder = Path.Combine(_vegas.GetApplicationDataPath(Environment.SpecialFolder.LocalApplicationData), "WebView2");
            bool hubCacheOn = _vegas.GetPreference(TPreferenceBOOLType.IsHubSharedCacheModeOn);
            if (hubCacheOn)
            {
                // If HubIntegration.Settings is null, awaiting the null task throws, and the catch
                // keeps the default folder.
                var hubSettings = await HubIntegration.Settings?.GetHubSettingsAsync();
                if (hubSettings is IHubSettings)
                {
                    cacheFolder = hubSettings?.GetConfigurationValue("WebViewConfiguration", "CacheFolder");
                    // Expands environment variables and turns forward slashes into the platform
                    // separator, so %LOCALAPPDATA%/Hub/Cache becomes a normal Windows path.
                    cacheFolder = Environment.ExpandEnvironmentVariables(cacheFolder).Replace('/', Path.DirectorySeparatorChar);
                }
            }
        }
        catch (Exception)
        {
        }

        return cacheFolder;
    }
}
}
