namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Controls
{
    /// <summary>
    /// Kind of a popup message; it picks the border colour and icons.
    /// </summary>
    public enum PopupType
    {
        Success,
        Failure,
        Warning,
    }
}
