namespace CalsaVel.Vegas.VegasUtilities
{
    /// <summary>
    /// Supported frame rates.
    /// </summary>
    public enum FrameRate
    {
        /// <summary>23.976 frames per second.</summary>
        FPS23_976,
        /// <summary>24 frames per second.</summary>
        FPS24,
        /// <summary>25 frames per second.</summary>
        FPS25,
        /// <summary>29.97 frames per second.</summary>
        FPS29_97,
        /// <summary>30 frames per second.</summary>
        FPS30,
        /// <summary>50 frames per second.</summary>
        FPS50,
        /// <summary>59.94 frames per second.</summary>
        FPS59_94,
        /// <summary>60 frames per second.</summary>
        FPS60,
    }
}
