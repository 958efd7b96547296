/*
 * Looks up URLs by fetching JSON from a URL provider and reading its "link" entry. The
 * text-to-speech lookup blocks its caller until the answer arrives. The online-help lookup runs
 * asynchronously and passes its result to the Vegas object on the dispatcher.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using CalsaVel.Vegas;
using CalsaVel.Vegas.VegasUtilities;
using Newtonsoft.Json;
using System.Windows;
using CalsaVel.Vegas.DomainManager;
using System;

namespace VegasUtilities{

public static class HubUtilities
	{
		private  static HttpClient refHttpClient;

		private static async Task<string> GetUrlFromUrlProviderAsync(string urlProviderString){
			// The client is created on first use and then reused.
			if(refHttpClient == null){
				refHttpClient = new HttpClient();
			}
			string url = string.Empty;
			try {
				var uP = Stopwatch.StartNew();
				string uResponse = await refHttpClient.GetStringAsync(urlProviderString);
				var udict = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(uResponse);
				// A missing "link" key sets url to null, while any exception leaves it empty.
				udict.TryGetValue("link", out url);
			} catch (Exception ){
			}
			return url;
		}

		public static string GetText2SpeechUrlFromUrlProvider(){
			string queryURL = HubLoginState.Instance.GetText2SpeechQueryUrlProviderString();
			// Task.Run moves the lookup off the caller's context, so blocking on Result doesn't
			// stall its awaits.
			var utaskResult = Task.Run(() => GetUrlFromUrlProviderAsync(queryURL));
			var url = utaskResult.Result;
			return url;
		}
		
		


		public static async Task GetOnlineHelpUrlFromUrlProvider() {
			var onlinehelpurl = HubLoginState.Instance.GetOnlineHelpUrlProviderString();
			string concreteHelpURL = await GetUrlFromUrlProviderAsync(onlinehelpurl);
			await Application.Current.Dispatcher.InvokeAsync(() => {
					Vegas vegas = VegasDomainManager.GetVegas();
					vegas.SetOnlineHelpURL(concreteHelpURL);
			});
		}



    }
}
