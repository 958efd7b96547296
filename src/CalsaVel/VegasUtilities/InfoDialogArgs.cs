namespace CalsaVel.VegasUtilities
{
    /// <summary>
    /// What a message dialog shows, and whether it was closed without an answer.
    /// </summary>
    public interface IInfoDialogArgs
    {
        string Title { get; set; }
        string Description { get; set; }
        bool WasCancelled { get; set; }
    }

    public class InfoDialogArgs : IInfoDialogArgs
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public bool WasCancelled { get; set; }
    }
}
