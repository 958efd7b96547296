// Stand-in for the host application's domain manager, through which the plug-in reaches the host
// and runs the host's commands by name.
namespace CalsaVel.Vegas.DomainManager
{
    public static class VegasDomainManager
    {
        private static Vegas s_vegas;

        /// <summary>
        /// The host part calls this once with its Vegas.
        /// </summary>
        public static void Register(Vegas vegas) { s_vegas = vegas; }

        public static Vegas GetVegas() { return s_vegas; }

        /// <summary>
        /// The stand-in host has no commands of its own: it notes the request in its event log.
        /// </summary>
        public static void InvokeCustomCmdByName(string name) { s_vegas.LogEvent("Command invoked: " + name); }
    }
}
