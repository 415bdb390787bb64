/*
 * A persistent item record whose six properties are stored through the numbered field attributes.
 * Items sort by ItemNumber, and a record without a Description counts as empty.
 */
using System;
using SimpleFileDB;

namespace UI.Model
{
    public class Item : SimpleFileDBEntity<Item>
    {
        [PersistentFieldDecimal("ItemNumber", 1)]
        public decimal ItemNumber { get; set; }

        [PersistentFieldString("Description", 2, 20)]
        public string Description { get; set; }

        [PersistentFieldString("SecondDescription", 3, 15)]
        public string SecondDescription { get; set; }

        [PersistentFieldBoolean("ScaleMerchandise", 4)]
        public bool ScaleMerchandise { get; set; }

        [PersistentFieldDecimal("Price", 5)]
        public decimal Price { get; set; }

        [PersistentFieldBoolean("RequirePriceEntry", 6)]
        public bool RequirePriceEntry { get; set; }

        public override int CompareTo(Item other)
        {
            // Orders by ItemNumber only, so items with equal numbers compare as equal.
            return this.ItemNumber.CompareTo(other.ItemNumber);
        }

        public override bool IsEmpty
        {
            get
            {
                // A null or empty Description marks the record empty, whatever its other fields
                // hold.
                return (string.IsNullOrEmpty(this.Description));
            }
        }

    }
}
