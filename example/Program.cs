// Plays the host's part, and no more: creates the stand-in host from the XML state file named first,
// registers it, and calls the entry point named second, as the host does.
using System;
using System.IO;
using CalsaVel.Vegas;
using CalsaVel.Vegas.DomainManager;
using CalsaVel.Vegas.VegasUtilities;
using VegasUtilities;

public static class Program
{
    public static int Main(string[] args)
    {
        // Both the state file and the entry point are required; with fewer arguments the program
        // exits with code 2 before any file is read.
        if (args.Length < 2)
        {
            Console.Error.WriteLine("Usage: Example.exe STATE.xml (SelectAllAfterCursor | Hub)");
            return 2;
        }
        var vegas = new Vegas(args[0]);
        // Must come before the entry point runs, because Vegas.COM and the hub settings reach the
        // host through VegasDomainManager.GetVegas.
        VegasDomainManager.Register(vegas);
        switch (args[1])
        {
            case "SelectAllAfterCursor":
                // Only construction happens here and the instance is not kept; the loop below
                // prints each event's start, end and selection so the result can be checked.
                new SelectAllAfterCursor(vegas);
                Console.WriteLine("Cursor at {0}", vegas.Transport.CursorPosition);
                for (int t = 0; t < vegas.Project.Tracks.Count; t++)
                {
                    // Tracks are printed numbered from 1, so index 0 shows as "Track 1".
                    foreach (TrackEvent evt in vegas.Project.Tracks[t].Events)
                        Console.WriteLine("Track {0}: event {1} to {2}, selected: {3}", t + 1, evt.Start, evt.End, evt.Selected);
                }
                return 0;
            case "Hub":
                HubLoginState hub = HubLoginState.Instance;
                hub.TestAllUrls();
                // Expects hub.log in the application's folder under LocalApplicationData, which
                // GetApplicationDataPath creates if it is missing.
                Console.Write(File.ReadAllText(Path.Combine(vegas.GetApplicationDataPath(Environment.SpecialFolder.LocalApplicationData), "hub.log")));
                Console.WriteLine("Hub link: {0}", hub.GetHubUrlString());
                Console.WriteLine("TTS link: {0}", hub.GetTtsUrlString());
                hub.GetHubToken();
                // A null token prints as "(none)".
                Console.WriteLine("Hub token in use: {0}", hub.HubUseToken ?? "(none)");
                return 0;
            // Exit codes: 0 when an entry point ran, 1 for an unknown name, 2 for missing
            // arguments.
            default:
                Console.Error.WriteLine("No entry point {0} (state file {1})", args[1], args[0]);
                return 1;
        }
    }
}
