/*
 * Creating an instance calls HubUtilities.GetOnlineHelpUrlFromUrlProvider once; the class keeps no
 * state.
 */
using System.Windows.Forms;
using CalsaVel.Vegas;

namespace VegasUtilities
{
	public class GetOnlineHelpUrlCmd
	{
		public GetOnlineHelpUrlCmd()
		{
			HubUtilities.GetOnlineHelpUrlFromUrlProvider();
		}
	}
}
