namespace Common.Models.Settings
{
    /// <summary>
    /// Kinds of notification; All is the master switch, the same as Normal.
    /// </summary>
    public enum NotificationType
    {
        Normal,
        Info,
        Error,
        Warning,
        Success,
        All = Normal
    }
}
