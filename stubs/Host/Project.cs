// Stand-in for the host application's project model: the open project, its tracks and events, the
// cursor, time values and undo blocks, read from the host's XML state file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace CalsaVel.Vegas
{
    public class Project
    {
        public static Project ActiveProject { get; internal set; }

        internal Project(XElement project)
        {
            FilePath = (string)project?.Attribute("path") ?? "";
            Cursor = Timecode.FromSeconds((double?)project?.Attribute("cursor") ?? 0);
            Tracks = project == null ? new List<Track>() : project.Elements("track").Select(t => new Track(t)).ToList();
        }

        public string FilePath { get; }
        public List<Track> Tracks { get; }
        internal Timecode Cursor { get; set; }
    }

    public class Track
    {
        internal Track(XElement track)
        {
            Selected = (bool?)track.Attribute("selected") ?? false;
            Events = track.Elements("event").Select(e => new TrackEvent(e)).ToList();
        }

        public bool Selected { get; set; }
        public List<TrackEvent> Events { get; }
    }

    public class TrackEvent
    {
        internal TrackEvent(XElement trackEvent)
        {
            Start = Timecode.FromSeconds((double)trackEvent.Attribute("start"));
            Length = Timecode.FromSeconds((double)trackEvent.Attribute("length"));
            Selected = (bool?)trackEvent.Attribute("selected") ?? false;
        }

        public Timecode Start { get; }
        public Timecode Length { get; }
        public Timecode End { get { return Timecode.FromSeconds(Start.Seconds + Length.Seconds); } }
        public bool Selected { get; set; }
    }

    public class Transport
    {
        private readonly Project m_project;
        internal Transport(Project project) { m_project = project; }

        public Timecode CursorPosition
        {
            get { return m_project.Cursor; }
            set { m_project.Cursor = value; }
        }
    }

    /// <summary>
    /// A point in project time, in seconds.
    /// </summary>
    public class Timecode
    {
        private Timecode(double seconds) { Seconds = seconds; }
        public static Timecode FromSeconds(double seconds) { return new Timecode(seconds); }
        public double Seconds { get; }

        public static bool operator >(Timecode a, Timecode b) { return a.Seconds > b.Seconds; }
        public static bool operator <(Timecode a, Timecode b) { return a.Seconds < b.Seconds; }
        public override string ToString() { return Seconds.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Groups the changes made while it is open into one undo step; the stand-in keeps no history.
    /// </summary>
    public class UndoBlock : IDisposable
    {
        public UndoBlock(Project project, string name) { }
        public void Dispose() { }
    }
}
