using CalsaVel.Vegas;
using CalsaVel.Vegas.Browser;
using CalsaVel.Vegas.VegasUtilities;
using CalsaVel.MediaSoftware.Skins;
using VegasUtilities;

using System;
using System.IO;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Magix.Hub.Sdk;
using Magix.Hub.Sdk.OpenIdConnectAuth;
using Magix.Hub.Sdk.OpenIdConnectAuth.ExternalWebLogin;
using Magix.Hub.Sdk.Common.Helpers;
using Microsoft.Web.WebView2.Core;
using Magix.Hub.Sdk.SdkInterface;
using Magix.Hub.Sdk.SdkInterface.API;
using System.Windows.Interop;
using CalsaVel.VegasUtilities;
using Microsoft.Win32;

namespace CalsaVel.Vegas.Browser
{
    /*
	 * The login dialog. MAGIX Hub authentication requires a 
	 * HTML dialog we deliver as an WebBrowser element.
	 * Microsoft engineers made it hard to build this dialog.
	 */
	public partial class HubLoginDialog : System.Windows.Window
	{
		/// <summary>
		/// Injected host application; the dialog reaches preferences, paths and error dialogs only
		/// through this reference.
		/// </summary>
		private Vegas _vegas;
		public IInfoDialogArgs m_dlgArgs = new InfoDialogArgs();
		/// <summary>
		/// Resource ids are looked up with a "VEGASHub." prefix, so LRZ("ErrWebView2Init") reads
		/// "VEGASHub.ErrWebView2Init".
		/// </summary>
		public static string LRZ(string id) { return Vegas.LRZ("VEGASHub." + id); }

		/// <summary>
		/// Completed by Browser_NavigationStarting when the browser reaches the redirect address;
		/// UserLogin replaces it on every login attempt.
		/// </summary>
		private TaskCompletionSource<Uri> tcs;
		private Uri redirectUri;
		private MxAssetManager assetManager;
		private bool silentlyGetAutoLoginUrl;
		/// <summary>
		/// Stays false until Login returns, so a window closed during sign-in fires the cancelled
		/// event in OnClose.
		/// </summary>
		private bool fDidDlgCloseNormally;					// set to true after the login completes
		internal string hubDBName = "VegasDMAM";			// database Name
		internal string hubDBPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
															"VEGAS\\HubDB");
		/// <summary>
		/// False suppresses the change notification in NotifyHubSdkParticipants even after a
		/// successful login.
		/// </summary>
		private bool fTriggerNotify = true;					// Allows AdminGUI to set it false so that it doesn't do Notify

		/// <summary>
		/// With silentlyGetAutoLogin true the window is never populated, skinned or navigated; it
		/// only serves as a host for the auto-login calls.
		/// </summary>
		public HubLoginDialog(Vegas vegas, bool silentlyGetAutoLogin = false, bool fTriggerNotify = true)
		{
			try
			{
				_vegas = vegas;
				silentlyGetAutoLoginUrl = silentlyGetAutoLogin;
				this.fTriggerNotify = fTriggerNotify;
				this.InitializeComponent();

				if (!silentlyGetAutoLoginUrl)
				{
					// MAGIX Hub Dialog not rendered, only do Auto-Login work
					SetupDialogStrings();
					SetupSkins();
				}
			}
			catch (Exception E)
			{
				// Construction failures are not rethrown, so the caller may get a partly set up
				// dialog.
				LogErrorEvent("HubLoginDialog Init Failed: " + E.Message);
			}
		}

		public void SetupDialogStrings()
		{
			Title = m_dlgArgs.Title;
		}

		/// <summary>
		/// Copies alpha as well, so translucent skin colors stay translucent in WPF.
		/// </summary>
		private System.Windows.Media.Color GetWPFColor(System.Drawing.Color c)
		{
			return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
		}
		public System.Windows.Media.Brush NormalColor { get; set; }
		public System.Windows.Media.Brush HoverColor { get; set; }
		public System.Windows.Media.Brush PressColor { get; set; }
		public System.Windows.Media.Brush TextColor { get; set; }
		public System.Windows.Media.Brush SelectedColor { get; set; }
		public System.Windows.Media.Brush HighlightTextColor { get; set; }
		public System.Windows.Media.Brush GrayTextColor { get; set; }
		public System.Windows.Media.Brush BorderLineColor { get; set; }
		public System.Windows.Media.Brush BackgroundColor { get; set; }

		private void SetupSkins()
		{
			// Skins - get VEGAS Colors and overwrite the button colors
			BackgroundColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlLightLight));
			NormalColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlLight));
			HoverColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlDark));
			PressColor = new SolidColorBrush(GetWPFColor(Skins.Colors.ControlDarkDark));
			TextColor = new SolidColorBrush(GetWPFColor(Skins.Colors.WindowText));
			SelectedColor = new SolidColorBrush(GetWPFColor(Skins.Colors.Highlight));
			HighlightTextColor = new SolidColorBrush(GetWPFColor(Skins.Colors.HighlightText));
			GrayTextColor = new SolidColorBrush(GetWPFColor(Skins.Colors.GrayText));
			BorderLineColor = new SolidColorBrush(GetWPFColor(Skins.Colors.Background));

			// The window background uses the hover shade, not BackgroundColor.
			Background = HoverColor;
		}

		/*
		 * Fire the built-in browser to connect to hub
		 */
		private async void OnLoad(object sender, RoutedEventArgs e)
		{
			// Do nothing if we're MAGIX Hub Dialog is not rendered
			if (silentlyGetAutoLoginUrl)
				return;

			// Runs only for the visible dialog; the silent path returned above before touching the
			// browser.
			var webView2Helper = new WebView2Runtime(_vegas, m_dlgArgs.Title);

			// Ensure that CoreWebView2 is installed.
			if(webView2Helper.EnsureWebView2RuntimeAvailable(this))
			{
				// Create the environment before we show the dialog
				WebBrowser.CoreWebView2InitializationCompleted += CoreWebView2InitializationCompleted;

				// The initialization handler is attached before the environment is created so it
				// cannot miss the completion event.
				try
				{
					// Setup Browser environment
					var userDataFolder = System.IO.Path.Combine(_vegas.GetApplicationDataPath(System.Environment.SpecialFolder.LocalApplicationData), "WebView2");
					// A per-user data folder under local application data keeps browser state out
					// of the install folder.
					var environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
					await WebBrowser.EnsureCoreWebView2Async(environment);
				}
				catch (Exception ex)
				{
					InformationDialog infoDlg = new InformationDialog(_vegas, false, false, false, false, false);
					infoDlg.m_dlgArgs.Title = m_dlgArgs.Title;
					infoDlg.m_dlgArgs.Description = LRZ("ErrWebView2Init") + ex.Message;

					infoDlg.SetupDialogStrings();
					infoDlg.ShowDialog();

					// A failed browser start counts as a cancel, so callers never treat it as a
					// sign-in.
					m_dlgArgs.WasCancelled = true;      // The absense of a url is not what we want
					Close();
					return;
				}

				// Do work to do the login and get the auto-login URL
				try
				{
					var authenticationProvider = HubAuthProvider.GetMxAuthProvider();

					// Cleared right before Login so a close during the await is seen as abnormal;
					// set again only when Login returns without throwing.
					fDidDlgCloseNormally = false;           // set by external dialog box door to prevent event trigger
					bool result = await authenticationProvider.Login(UserLogin);
					fDidDlgCloseNormally = true;

					// Get the AutoLoginUrl from the URL builder
					if (result)
					{
						HubLoginState.Instance.LogMessage("LOGGED IN");

						// A blank hub link after sign-in means no auto-login link came back, so it
						// is fetched again with retries.
						if (string.IsNullOrEmpty(HubLoginState.Instance.GetHubUrlString()))
						{
							// Try again to get the AutoLoginUrl
							DoAutoLoginWork();
						}
					}

					// Login returning false is the only case reported as cancelled here; an
					// exception is handled in the catch below.
					m_dlgArgs.WasCancelled = result ? false : true;     // If result is false, then login was cancelled

					// Notify Hubs we are connected when SyncWeb Login triggers this
					NotifyHubSdkParticipants(result);
				}
				catch (Exception ex)
				{
					InformationDialog infoDlg = new InformationDialog(_vegas, false, false, false, false, false);
					infoDlg.m_dlgArgs.Title = m_dlgArgs.Title;
					infoDlg.m_dlgArgs.Description = LRZ("ErrVEGASHubLogin") + ex.Message;

					infoDlg.SetupDialogStrings();
					infoDlg.ShowDialog();

					// An exception also leaves fDidDlgCloseNormally false, so closing fires the
					// cancelled event too.
					m_dlgArgs.WasCancelled = true;      // Set incorrctly to Cancelled, due to exception
				}
			}
			else
			{
				// No browser runtime, and none could be installed: no sign-in took place.
				m_dlgArgs.WasCancelled = true;
			}

			// Everything is already good and handled, close this dialog
			Close();
		}

		// Notify our Hub participants we are now connected
		private async void NotifyHubSdkParticipants(bool login)
		{
			// Only a real login triggers the notification, and only when the caller allowed it
			// through fTriggerNotify.
			if (login && fTriggerNotify)
			{
				// A new asset manager is made per notification, bound to the VegasDM database
				// under the roaming application data folder.
				assetManager = new MxAssetManager(hubDBName, hubDBPath);
				await assetManager.TriggerChangeNotification();
			}
		}

		/*
		 * Do the MAGIX Hub login inside a MAGIX Hub Login dialog
		 */
		public async void DoAutoLoginWork()
		{
			// An exception from this async void method would reach no caller's catch, so an empty
			// product key is logged like the other failures here and ends the work.
			DateTime start = DateTime.Now;
			if (string.IsNullOrEmpty(HubLoginState.Instance.ProductKey))
			{
				LogErrorEvent("HubLoginDialog: Product Key is empty.");
				return;
			}

			// Query the autologinurl
			Uri autoLoginUrl;
			// At most 20 attempts; the loop pre-decrements, so retryCount reads 20 on the first
			// failure and 1 on the last one.
			int retryCount = 20;
			bool processComplete = false;

			do
			{
				try
				{
					var authenticationProvider = HubAuthProvider.GetMxAuthProvider();

					// Get the AutoLoginUrl from the URL builder
					autoLoginUrl = await authenticationProvider.GetAutoLoginUrl(HubLoginState.Instance.ProductKey);

					// A null link without an exception does not end the loop; it just counts as
					// another attempt.
					if (autoLoginUrl != null)
					{
						processComplete = true;

						HubLoginState.Instance.AutoLoginUrlString = autoLoginUrl.AbsoluteUri;
						HubLoginState.Instance.LogMessage("Retrieved AutoLoginUrl");
					}

					TimeSpan duration = DateTime.Now - start;
				}
				catch (Exception ex)
				{
					// The logged count is the number left before this attempt, not after it.
					LogErrorEvent(string.Format("HubLoginDialog: authenticationProvider.GetAutoLoginUrl failed, " +
                        "remaining retires: {0},\"{1}\" ", retryCount, ex.Message));
				}

				if (processComplete)
				{
					break;
				}

			} while (--retryCount > 0);
		}

		// Intended for Test Only with Automation
		public void SynchrDoAutoLoginWork()
		{
			try
			{
				var authenticationProvider = HubAuthProvider.GetMxAuthProvider();

				// Get the AutoLoginUrl from the URL builder
				Uri autoLoginUrl = Task.Run<Uri>(() => authenticationProvider.GetAutoLoginUrl(HubLoginState.Instance.ProductKey)).Result;

				if (autoLoginUrl != null)
				{
					HubLoginState.Instance.AutoLoginUrlString = autoLoginUrl.AbsoluteUri;
					HubLoginState.Instance.LogMessage("Retrieved AutoLoginUrl");
				}
			}
			catch (Exception ex)
			{
				LogErrorEvent("HubLoginDialog authenticationProvider.GetAutoLoginUrl Failed: " + ex.Message);
			}
		}

		private static void LogErrorEvent(string msg)
		{
			HubLoginState.Instance.LogMessage(msg);
		}

		/// <summary>
		/// Browser chrome, context menus and shortcut keys are turned off so the page acts only as
		/// a sign-in form.
		/// </summary>
		private void CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
		{
			if (e.IsSuccess)
			{
				WebBrowser.CoreWebView2.Settings.IsStatusBarEnabled = false;
				WebBrowser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
				WebBrowser.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;

				// Listen for navigation events
				WebBrowser.CoreWebView2.NavigationStarting += Browser_NavigationStarting;
			}
		}

		/*
		 * When we close, cleanup the browser and fire the event
		 * to notify the application we are logged in. 
		 */
		private void OnClose(object sender, EventArgs e)
		{
			// The browser is disposed on every close, so this window cannot be shown again.
			if (WebBrowser != null)
			{
				WebBrowser.Dispose();
			}

			// We didn't come back normally, so cancel
			if (!fDidDlgCloseNormally)
				HubLoginState.Instance.FireLoginCancelledEvent();
		}

		/// <summary>
		/// Called by the SDK login; the returned task finishes when navigation reaches redirectUri
		/// or the token is cancelled.
		/// </summary>
		private Task<Uri> UserLogin(Uri authorizationUri, Uri redirectUri, CancellationToken cancellationToken)
		{
			tcs = new TaskCompletionSource<Uri>();
			// Cancellation moves the task to cancelled, which the SDK sees as an aborted sign-in.
			cancellationToken.Register(() => tcs.SetCanceled());
			this.redirectUri = redirectUri;
			WebBrowser.CoreWebView2.Navigate(authorizationUri.ToString());
			return tcs.Task;
		}

		private void Browser_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
		{
			// Only navigations whose address starts with the redirect address are handled; every
			// other page loads as usual.
			if (string.IsNullOrWhiteSpace(redirectUri?.ToString()) || !e.Uri.StartsWith(redirectUri.ToString()))
			{
				return;
			}

			// The full redirect address is handed back so the SDK can read the response parameters
			// from it.
			var uri = new Uri(e.Uri);
			// Use TrySetResult to prevent 'Page is redirecting too many times' exception when userlogin is specified
			if (!tcs.TrySetResult(uri))
			{
				if (tcs.Task.IsCompleted)
				{
					// Already completed, don't bother messing around throwing away all useful information in stacktraces and logs,
					// especially since page will not be displayed again since we handled navigation.
					return;
				}
				else if (tcs.Task.IsCanceled)
				{
					// Same
					return;
				}
			}

			// We are still hijacking navigation for marked navigation, but 
			// just prevent it so that we prevent accumulating http redirect responses.
			// Can probably improve, but fixed crash without implementing a full redirect loop setup.
			e.Cancel = true;
		}
	}
}
