/*
 * Holds fixed string labels: one event name and three action names, grouped in a nested static
 * class.
 */
namespace CalsaVel.Vegas.VegasUtilities
{
	public static class GA4
	{
		public static readonly string EventName = "WelcomeScreen";

		public static class EventAction
		{
			public static readonly string Unchecked = "Unchecked";
			public static readonly string Clicked = "Clicked";
			public static readonly string Selected = "Selected";
		}
	}
}
