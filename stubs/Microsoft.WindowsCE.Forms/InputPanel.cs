// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the Windows CE soft input panel (the
// on-screen keyboard). This machine has none: Enabled only keeps the state it is given.
namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        public bool Enabled { get; set; }
    }
}
