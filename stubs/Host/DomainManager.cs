// Stand-in for the host application's domain manager, through which the plug-in reaches the host
// and runs the host's commands by name.
using System;
using System.Collections.Generic;

namespace CalsaVel.Vegas.DomainManager
{
    public static class VegasDomainManager
    {
        private static Vegas s_vegas;
        private static readonly Dictionary<string, Action> s_commands = new Dictionary<string, Action>();

        /// <summary>
        /// The host part calls this once with its Vegas and its custom commands.
        /// </summary>
        public static void Register(Vegas vegas, Dictionary<string, Action> commands = null)
        {
            s_vegas = vegas;
            s_commands.Clear();
            foreach (KeyValuePair<string, Action> command in commands ?? new Dictionary<string, Action>())
                s_commands[command.Key] = command.Value;
        }

        public static Vegas GetVegas() { return s_vegas; }

        public static void InvokeCustomCmdByName(string name)
        {
            if (!s_commands.TryGetValue(name, out Action command))
                throw new ArgumentException("Unknown command: " + name);
            command();
        }
    }
}
