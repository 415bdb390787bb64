/*
 * Builds an 8-byte input data block from item usage and a counter. Callers add items with AddItem
 * and then read GetInputDataBlock, which joins a CRC32 of a string made from every item with the
 * big-endian counter. The CRC is recomputed on each read, so items added later change the next
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaRa.WSPI
{
    internal class ICCGenerator
    {
        /// <summary>
        /// Kept sorted by item code so the utilization string, and so its CRC, does not depend on
        /// the order items were added.
        /// </summary>
        private SortedList<string, Item> items;
        // Accepts unlimited number of Item Codes
        private int nextCTC;
        private byte[] crc32;

        public ICCGenerator(Int32 nextCTC)
        {
            this.items = new SortedList<string, Item>();
            this.nextCTC = nextCTC;
        }

        public byte[] CTC
        {
            get 
            {
                // On a little-endian machine this reverses to big-endian, so a counter of 1 gives
                // 00 00 00 01.
                byte[] bytes = BitConverter.GetBytes(nextCTC);
                Array.Reverse(bytes);
                return bytes;
            }
        }

        public void AddItem(string itemCode, decimal units)
        {
            // A repeated code adds to the existing units, so 1.5 and then 2 for the same code
            // gives 3.5.
            if (this.items.ContainsKey(itemCode))
            {
                this.items[itemCode].Units += units;
                return;
            }

            this.items.Add(itemCode, new Item(itemCode, units));
        }

        public byte[] CRC32
        {
            get
            {
                CRC32 crc32 = new CRC32();
                this.crc32 = new byte[4] {0x00, 0x00, 0x00, 0x00};
                Array.Copy(BitConverter.GetBytes(crc32.StringCRC(this.GetUtilizationString())), this.crc32, 4);
                Array.Reverse(this.crc32);
                return this.crc32;
            }
        }

        public byte[] GetInputDataBlock()
        {
            byte[] inputDataBlock = new byte[8];
            // Bytes 0 to 3 hold the CRC and bytes 4 to 7 hold the counter.
            Array.Copy(this.CRC32, 0, inputDataBlock, 0, 4);
            Array.Copy(this.CTC, 0, inputDataBlock, 4, 4);
            return inputDataBlock;
        }

        private string GetUtilizationString()
        {
            StringBuilder utilizationString = new StringBuilder();
            foreach (Item item in this.items.Values)
            {
                utilizationString.Append(item.ItemCode);
                // Units are written as three integer digits and two decimals with the point
                // removed, so code A1 with 2.5 units appends A100250.
                utilizationString.Append(item.Units.ToString("000.00", System.Globalization.CultureInfo.InvariantCulture).Replace(".", ""));
            }
            return utilizationString.ToString();
        }

        private class Item
        {
            public string ItemCode { get; set; }
            public decimal Units { get; set; }
            public Item(string itemCode, decimal units)
            {
                this.ItemCode = itemCode;
                this.Units = units;
            }
        }
    }
}
