namespace wyDay.Controls
{
    /// <summary>
    /// Values mirror the Windows taskbar progress flags: NoProgress is 0 and the rest are single
    /// bits 1, 2, 4 and 8. Changing a value breaks that match.
    /// </summary>
    public enum ThumbnailProgressState
    {
        /// <summary>
        /// Shows no progress
        /// </summary>
        NoProgress = 0,
        /// <summary>
        /// Shows an "infinite" marquee progress
        /// </summary>
        Indeterminate = 0x1,
        /// <summary>
        /// Shows a progress bar
        /// </summary>
        Normal = 0x2,
        /// <summary>
        /// Shows the progress bar in red
        /// </summary>
        Error = 0x4,
        /// <summary>
        /// Shows the progress bar in yellow
        /// </summary>
        Paused = 0x8
    }
}
