namespace GUI.Messages
{
    /// <summary>
    /// Sent through the MvvmLight messenger when the main window has loaded; the control panel,
    /// softphone, make-call, call history and settings view models load their data on it.
    /// </summary>
    public class MainWindowMessage
    {
    }
}
