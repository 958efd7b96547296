namespace CalsaVel.Vegas.VegasUtilities
{
    /// <summary>
    /// Supported resolution formats.
    /// </summary>
    public enum Resolution
    {
        /// <summary>640x480 standard definition video.</summary>
        SD640x480,
        /// <summary>1280x720 high definition video.</summary>
        HD1280x720,
        /// <summary>1920x1080 high definition video.</summary>
        HD1920x1080,
        /// <summary>3840x2160 ultra high definition 4K video.</summary>
        FourK3840x2160,
    }
}
