using System;
using System.Collections;
using System.Collections.Generic;

namespace OpenNETCFbyWELBEZO.Windows.Forms
{
	/// <summary>
	/// Collection of the RowItems shown by a ListGrid.
	/// </summary>
	public class RowItemCollection : CollectionBase
	{
		/// <summary>
		/// Add, Remove and Insert read this without a null check, so the grid must be supplied.
		/// </summary>
		private ListGrid parent;

		public RowItemCollection(ListGrid parent)
		{
			this.parent = parent;
		}
		/// <summary>
		/// Add a new RowItem to the collection
		/// </summary>
		public RowItem Add(RowItem value)
		{
			//Assign the parent's font if one isn't specified
			if (value.Font == null)
				value.Font = parent.Font;
			//Assign the parent's color if one isn't specified
			if (value.ForeColor == System.Drawing.Color.Empty)
				value.ForeColor = parent.ForeColor;

			//Because the RowItem provides most of the information(data,
			//	font, and forecolor) for the cells, we have to
			//	assign it's parent so that we can access parent's
			//	information(font, and forecolor)
			value.Parent = parent;
			//Add the value to the collection
			List.Add(value);

			//Tell the parent to refresh itself
			if (parent != null)
				parent.RefreshItems();
			return value;
		}
		/// <summary>
		/// Add a new RowItem to the collection
		/// </summary>
		public RowItem Add(string value)
		{
			//Create a new RowItem, and
			RowItem tempRow = new RowItem();
			//Assign the new RowItem it's parent,
			tempRow.Parent = parent;
			//Create a new CellItem as well
			tempRow.CellItems.Add(value);
			//Give it the parent's font,
			tempRow.Font = parent.Font;
			//Give it the parent's forecolor,
			tempRow.ForeColor = parent.ForeColor;
			//Add it to the collection
			if (!List.Contains(tempRow))
				List.Add(tempRow);

			//Tell the parent to refresh itself
			parent.RefreshItems();
			//Return the RowItem created
			return tempRow;
		}
		/// <summary>
		/// Removes a RowItem from the collection.
		/// </summary>
		public void Remove(RowItem value)
		{
			// The underlying list throws if the row is absent, so the redraw below is then
			// skipped.
			List.Remove(value);
			parent.RefreshItems();
		}
		/// <summary>
		/// Inserts a RowItem into a given index
		/// </summary>
		public void Insert(int index, RowItem value)
		{
			List.Insert(index, value);
			// Inserted rows keep their own font and colour, because only Add fills in the grid's
			// defaults.
			parent.RefreshItems();
		}
		/// <summary>
		/// Determines if the CollectionBase contains a specific RowItem.
		/// </summary>
		public bool Contains(RowItem value)
		{
			return List.Contains(value);
		}
		/// <summary>
		/// Gets or sets the RowItem at the specified index.
		/// </summary>
		public RowItem this[int index]
		{
			get
			{
				// An index at or past the end returns null instead of throwing; with Count 3,
				// index 3 gives null. A negative index still reaches List[index] and throws.
				if ((index + 1) > List.Count)
					return null;
				return (RowItem)List[index];

			}
			set
			{
				// Unlike Add, setting a row here keeps its own font, colour and parent, and the
				// grid is not redrawn.
				List[index] = value;
			}
		}
		/// <summary>
		/// Determines the index of a specific RowItem.
		/// </summary>
		public int IndexOf(RowItem value)
		{
			return List.IndexOf(value);
		}
	}
}
