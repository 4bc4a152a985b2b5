namespace IPCSupport
{
    /// <summary>
    /// Pull settings
    /// </summary>
    public class PullSettings
    {
        /// <summary>
        /// Gets or sets the pull rate in minutes.
        /// </summary>
        /// <value>The pull rate in minutes.</value>
        public int PullRateInMinutes { get; set; }
    }
}
