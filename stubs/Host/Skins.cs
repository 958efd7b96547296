// Stand-in for the host application's skin colours, which the dialogs read in SetupSkins.
using System.Drawing;

namespace CalsaVel.MediaSoftware.Skins
{
    public static class Skins
    {
        public static class Colors
        {
            public static Color ControlLightLight { get { return Color.FromArgb(78, 78, 78); } }
            public static Color ControlLight { get { return Color.FromArgb(64, 64, 64); } }
            public static Color ControlDark { get { return Color.FromArgb(48, 48, 48); } }
            public static Color ControlDarkDark { get { return Color.FromArgb(32, 32, 32); } }
            public static Color WindowText { get { return Color.FromArgb(220, 220, 220); } }
            public static Color Highlight { get { return Color.FromArgb(0, 120, 215); } }
            public static Color HighlightText { get { return Color.White; } }
            public static Color GrayText { get { return Color.FromArgb(128, 128, 128); } }
            public static Color ButtonShadow { get { return Color.FromArgb(96, 96, 96); } }
            public static Color Background { get { return Color.FromArgb(20, 20, 20); } }
        }
    }
}
