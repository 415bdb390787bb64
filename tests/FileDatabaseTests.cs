/*
 * Checks the fixed-width file store with three small entity types. Product and Line map properties
 * to fields through attributes that give a name, a number and, for strings, a width; Sale holds
 * Line details. Each test works in its own temporary file, which Dispose deletes. The tests cover
 * round trips of null, negative and culture-dependent values, record width on disk, binary and
 * linear search with LastIndex, and master records read back with their details.
 */
using System;
using System.IO;
using System.Linq;
using SimpleFileDB;
using Xunit;

namespace Tests
{
    public class Product : SimpleFileDBEntity<Product>
    {
        [PersistentFieldString("Code", 1, 6)]
        public string Code { get; set; }
        [PersistentFieldDecimal("Price", 2)]
        public decimal? Price { get; set; }
        [PersistentFieldBoolean("Active", 3)]
        public bool Active { get; set; }
        [PersistentFieldDateTime("Since", 4)]
        public DateTime? Since { get; set; }

        public override bool IsEmpty { get { return string.IsNullOrEmpty(Code); } }
        /// <summary>
        /// BinarySearch depends on this ordinal order, so codes must be appended already sorted.
        /// </summary>
        public override int CompareTo(Product other) { return string.CompareOrdinal(Code, other.Code); }
    }

    public class Line : SimpleFileDBEntity<Line>
    {
        [PersistentFieldInt32("Quantity", 1)]
        public int Quantity { get; set; }
        [PersistentFieldString("Upc", 2, 4)]
        public string Upc { get; set; }

        public override bool IsEmpty { get { return false; } }
        public override int CompareTo(Line other) { return Quantity.CompareTo(other.Quantity); }
    }

    public class Sale : SimpleFileDBComplexEntity<Sale, Line>
    {
        [PersistentFieldInt32("Number", 1)]
        public int Number { get; set; }

        public override bool IsEmpty { get { return false; } }
        public override int CompareTo(Sale other) { return Number.CompareTo(other.Number); }
    }

    public class FileDatabaseTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance. File.Delete does nothing when the file is missing, so tests
        /// that never create it still clean up.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dat");

        public void Dispose()
        {
            File.Delete(path);
        }

        /// <summary>
        /// Open(true) creates the file. Every product gets the same price, flag and time, so only
        /// Code varies between records.
        /// </summary>
        private FileStore<Product> Store(params string[] codes)
        {
            var store = new FileStore<Product>(path);
            store.Open(true);
            foreach (string code in codes)
                store.Append(new Product { Code = code, Price = 1.25m, Active = true, Since = new DateTime(2026, 1, 2, 13, 4, 5) });
            return store;
        }

        [Fact]
        public void StoresReadsBackAndUpdatesFixedWidthRecords()
        {
            // The file length is checked after the using block, once the store is closed.
            using (var store = Store("A1", "B2"))
            {
                Assert.Equal(2, store.Count());
                Product read = store.Read(1);
                Assert.Equal("B2", read.Code);
                Assert.Equal(1.25m, read.Price);
                Assert.True(read.Active);
                Assert.Equal(new DateTime(2026, 1, 2, 13, 4, 5), read.Since);

                // Null price, false and null date must survive the fixed-width text. Read takes a
                // zero-based index, and past the last record it returns null instead of throwing.
                store.UpdateRecord(0, new Product { Code = "A1", Price = null, Active = false, Since = null });
                Product updated = store.Read(0);
                Assert.Null(updated.Price);
                Assert.False(updated.Active);
                Assert.Null(updated.Since);
                Assert.Null(store.Read(2));
            }
            // 6 + 23 + 5 + 14 characters a record
            Assert.Equal(2 * 48, new FileInfo(path).Length);
        }

        [Fact]
        public void NegativeNumbersKeepTheRecordWidthAndReadBackInACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // A negative price and quantity must fit their widths and parse back under a comma
                // culture. The Line store has its own file, deleted in finally because Dispose
                // removes only path.
                using (var store = Store("A1"))
                {
                    store.Append(new Product { Code = "B2", Price = -12.5m });
                    Assert.Equal(1.25m, store.Read(0).Price);
                    Assert.Equal(-12.5m, store.Read(1).Price);
                }
                using (var lines = new FileStore<Line>(path + ".lines"))
                {
                    lines.Open(true);
                    lines.Append(new Line { Quantity = -3, Upc = "1111" });
                    Assert.Equal(-3, lines.Read(0).Quantity);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path + ".lines");
            }
        }

        [Fact]
        public void BinarySearchFindsEveryStoredKeyAndMissesAnAbsentOne()
        {
            string[] codes = { "A1", "B2", "C3", "D4", "E5" };
            using (var store = Store(codes))
            {
                // Each sorted code is found, and LastIndex holds its index. After a miss LastIndex
                // is -1, and Search sets it the same way.
                for (int i = 0; i < codes.Length; i++)
                {
                    Assert.Equal(codes[i], store.BinarySearch(new Product { Code = codes[i] }).Code);
                    Assert.Equal(i, store.LastIndex);
                }
                Assert.Null(store.BinarySearch(new Product { Code = "C0" }));
                Assert.Equal(-1, store.LastIndex);
                Assert.Equal("D4", store.Search(new Product { Code = "D4" }).Code);
                Assert.Equal(3, store.LastIndex);
                Assert.Null(store.Search(new Product { Code = "Z9" }));
                Assert.Equal(-1, store.LastIndex);
            }
        }

        [Fact]
        public void OpeningAMissingFileWithoutCreateFails()
        {
            // Without create, a missing file throws and the store stays closed.
            var store = new FileStore<Product>(path);
            Assert.Throws<FileNotFoundException>(() => store.Open(false));
            Assert.False(store.IsOpen);
        }

        [Fact]
        public void StoresMasterRecordsWithTheirDetails()
        {
            using (var store = new ComplexEntityFileStore<Sale, Line>(path))
            {
                store.Open(true);
                var first = new Sale { Number = 1 };
                first.AddDetail(new Line { Quantity = 2, Upc = "1111" });
                first.AddDetail(new Line { Quantity = 3, Upc = "2222" });
                store.Append(first);
                // Sale 2 has no details and sits between sales that do. Reading index 2 and
                // enumerating all must keep each sale's lines with it, in the order they were
                // added.
                store.Append(new Sale { Number = 2 });
                var third = new Sale { Number = 3 };
                third.AddDetail(new Line { Quantity = 7, Upc = "3333" });
                store.Append(third);

                Sale read = store.Read(2);
                Assert.Equal(3, read.Number);
                Assert.Equal("3333", read.Details.Single().Upc);

                var all = store.Cast<Sale>().ToList();
                Assert.Equal(new[] { 1, 2, 3 }, all.Select(s => s.Number));
                Assert.Equal(new[] { 2, 0, 1 }, all.Select(s => s.Details.Count));
                Assert.Equal(new[] { 2, 3 }, all[0].Details.Select(d => d.Quantity));
            }
        }
    }
}
