using System.Windows.Forms;

/// <summary>
/// Content of a watch window tab. TabControlClosable closes it like the other module pages when
/// its tab is closed; it runs no thread of its own, so there is nothing to stop.
/// </summary>
public class WatchWindowControl : UserControl
{
    public bool Close()
    {
        return true;
    }
}
