using System.Windows.Forms;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
    /// <summary>
    /// The list a ListItem belongs to; the item has it drawn again when it changes.
    /// </summary>
    public class ListBoxEx : Control
    {
    }
}
