// Stand-in for the host application's string table, which Vegas.LRZ reads. It holds English text
// for the ids the Windows Forms command shows; an id it lacks comes back as itself.
using System.Collections.Generic;

namespace CalsaVel.Vegas.Resources
{
    public static class StringTable
    {
        private static readonly Dictionary<string, string> s_strings = new Dictionary<string, string>
        {
            { "VegasUtilities.SelectAllAfterCursor.Title", "Select All After Cursor" },
            { "VegasUtilities.GroupBox.Title", "Select events on" },
            { "VegasUtilities.Button.AllTrack", "All tracks" },
            { "VegasUtilities.Button.SelectedTracks", "Selected tracks" },
            { "VegasUtilities.Button.ok", "OK" },
            { "VegasUtilities.Button.cancel", "Cancel" },
        };

        public static string Lookup(string id) { return s_strings.TryGetValue(id, out string text) ? text : id; }
    }
}
