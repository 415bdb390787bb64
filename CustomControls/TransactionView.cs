/*
 * Keeps each sale line twice, as a view model in the list and as display text in the ListBox,
 * always appended together so a row's position in the ListBox equals its position in the list;
 * SelectedItem depends on that match.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace CustomControls
{
    /// <summary>
    /// List of the lines of a sale. Added lines get Index 0, 1, 2 … in order; a void adds a
    /// voided line with the Index of the line it voids, so later indexes do not shift.
    /// </summary>
    public class TransactionView : UserControl
    {
        private readonly List<TransactionLineViewModel> lines = new List<TransactionLineViewModel>();
        private readonly ListBox listBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        /// <summary>
        /// Next Index for an added line; voids reuse an existing Index and do not advance it.
        /// </summary>
        private int count;

        public TransactionView()
        {
            Controls.Add(listBox);
        }

        public IEnumerable<TransactionLineViewModel> Lines
        {
            get { return lines; }
        }

        public TransactionLineViewModel SelectedItem
        {
            // A negative SelectedIndex (no row selected) gives null.
            get { return listBox.SelectedIndex < 0 ? null : lines[listBox.SelectedIndex]; }
        }

        public void Clear()
        {
            lines.Clear();
            listBox.Items.Clear();
            count = 0;
        }

        public void AddItem(string description, decimal price, int quantity, decimal splittedAmount)
        {
            // Post-increment: on an empty view the first line gets Index 0 and count becomes 1.
            Add(new TransactionLineViewModel { Index = count++, Description = description, UnitPrice = price, Multiplicity = quantity, SplittedAmount = splittedAmount });
        }

        public void VoidItem(TransactionLineViewModel line, int quantity)
        {
            Add(new TransactionLineViewModel { Index = line.Index, Voided = true, Description = line.Description, UnitPrice = line.UnitPrice, Multiplicity = quantity });
        }

        private void Add(TransactionLineViewModel line)
        {
            lines.Add(line);
            listBox.Items.Add(string.Format("{0}{1} {2} {3}", line.Voided ? "VOID " : "", line.Description, line.Details, line.LineAmount.ToString("0.00")));
            // Selecting the last row makes the newest line SelectedItem.
            listBox.SelectedIndex = listBox.Items.Count - 1;
        }
    }
}
