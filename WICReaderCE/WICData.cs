/*
 * Builds a fixed catalogue of the card once, in the static constructor. Files are keyed by file
 * id, and each file's fields are keyed first by file name, then by field name; Record and the file
 * classes look them up by name. Each AddFile call registers a file and an empty field table, so a
 * file's AddField calls must come after it. An unknown id or name gives null from GetFile, but
 * GetFields throws KeyNotFoundException. A duplicate id, file name or field name makes
 * Dictionary.Add throw, and that fails the type's initialization.
 */
using System.Collections.Generic;

namespace WICReaderCE
{
    /// <summary>
    /// The catalogue of the WIC card: its files, their access codes and the layout of their
    /// fields. Layout of the food-package records (EFWICFP, 5 records of 73 bytes): dates (2 bytes
    /// each), issuing time HHmm (BCD), issuing site (4 bytes binary), the data recovery flag (FF =
    /// set), then 10 benefit slots of category (BCD, 2 digits), subcategory (BCD, 3 digits) and
    /// units in hundredths (BCD, 6 digits).
    /// </summary>
    internal static class WICData
    {
        public const int BENEFIT_SLOTS = 10;

        /// <summary>
        /// Keyed by FILEID value. AddFile also adds the file's name to fields, so every file here
        /// has a field table, even an empty one.
        /// </summary>
        private static readonly Dictionary<ushort, File> files = new Dictionary<ushort, File>();
        private static readonly Dictionary<string, Dictionary<string, Field>> fields = new Dictionary<string, Dictionary<string, Field>>();

        static WICData()
        {
            // Each path lists the ancestors from the MF down. The MF passes none, so params gives
            // it an empty array.
            ushort mf = (ushort)FILEID.MF, dfSystem = (ushort)FILEID.DFSYSTEM, dfWic = (ushort)FILEID.DFWIC;

            AddFile("MF", FILEID.MF, FileType.Master, 0, "OPEN", "OPEN");
            AddFile("DFSYSTEM", FILEID.DFSYSTEM, FileType.Dedicated, 0, "OPEN", "OPEN", mf);
            AddFile("EFCARD", FILEID.EFCARD, FileType.Transparent, 0, "OPEN", "NONE", mf, dfSystem);
            AddField("EFCARD", "PAN", 0, 0, 10, FieldFormat.Digits, 0);
            AddField("EFCARD", "CSN", 0, 10, 8, FieldFormat.Digits, 0);
            AddFile("EFISSUER", FILEID.EFISSUER, FileType.Transparent, 0, "OPEN", "NONE", mf, dfSystem);
            AddFile("EFCARDSC", FILEID.EFCARDSC, FileType.Transparent, 0, "OPEN", "NONE", mf);
            AddFile("DFWIC", FILEID.DFWIC, FileType.Dedicated, 0, "OPEN", "OPEN", mf);

            // EFWICADMIN is the only linear variable file. Each of its fields lies at offset 0 of
            // its own record, 1 to 3; every other field gives record 0.
            AddFile("EFWICADMIN", FILEID.EFWICADMIN, FileType.LinearVariable, 0, "WICSC0", "WICSC1", mf, dfWic);
            AddField("EFWICADMIN", "MIN_VER", 1, 0, 1, FieldFormat.Digits, 2);
            AddField("EFWICADMIN", "MAJ_VER", 2, 0, 1, FieldFormat.Digits, 2);
            AddField("EFWICADMIN", "REF_DATE", 3, 0, 4, FieldFormat.Digits, 8);

            // Record length 73: 13 header bytes, then 6 bytes for each of the 10 slots.
            AddFile("EFWICFP", FILEID.EFWICFP, FileType.LinearFixed, 13 + 6 * BENEFIT_SLOTS, "WICSC2", "WICSC3", mf, dfWic);
            AddField("EFWICFP", "FIRST_REDEEM_DATE", 0, 0, 2, FieldFormat.Date, 0);
            AddField("EFWICFP", "END_REDEEM_DATE", 0, 2, 2, FieldFormat.Date, 0);
            AddField("EFWICFP", "ISSUING_DATE", 0, 4, 2, FieldFormat.Date, 0);
            AddField("EFWICFP", "ISSUING_TIME", 0, 6, 2, FieldFormat.Digits, 4);
            AddField("EFWICFP", "ISSUING_SITE_ID", 0, 8, 4, FieldFormat.Number, 0);
            AddField("EFWICFP", "DRF", 0, 12, 1, FieldFormat.Digits, 0);
            for (int slot = 1; slot <= BENEFIT_SLOTS; slot++)
            {
                // Slot 1 starts at 13 and slot 10 at 67. In slot 10, category is at 67,
                // subcategory at 68-69 and units at 70-72, which ends exactly at the 73-byte
                // record length.
                ushort offset = (ushort)(13 + 6 * (slot - 1));
                AddField("EFWICFP", "CATEGORY_" + slot, 0, offset, 1, FieldFormat.Digits, 2);
                AddField("EFWICFP", "SUBCATEGORY_" + slot, 0, (ushort)(offset + 1), 2, FieldFormat.Digits, 3);
                AddField("EFWICFP", "UNITS_" + slot, 0, (ushort)(offset + 3), 3, FieldFormat.Digits, 6);
            }

            // Record length 9 matches the last field, AUTHORIZATION_DATE, at offset 7 with 2
            // bytes.
            AddFile("EFWICFPACCESS", FILEID.EFWICFPACCESS, FileType.LinearFixed, 9, "WICSC4", "WICSC5", mf, dfWic);
            AddField("EFWICFPACCESS", "GROCER_STATUS_REASON", 0, 0, 1, FieldFormat.Digits, 2);
            AddField("EFWICFPACCESS", "GROCER_STATUS_DATE", 0, 1, 2, FieldFormat.Date, 0);
            AddField("EFWICFPACCESS", "HOT_CARD_REASON", 0, 3, 2, FieldFormat.Digits, 4);
            AddField("EFWICFPACCESS", "HOT_CARD_DATE", 0, 5, 2, FieldFormat.Date, 0);
            AddField("EFWICFPACCESS", "AUTHORIZATION_DATE", 0, 7, 2, FieldFormat.Date, 0);

            AddFile("EFWICTRANSCTR", FILEID.EFWICTRANSCTR, FileType.Transparent, 0, "WICSC6", "WICSC7", mf, dfWic);
            AddField("EFWICTRANSCTR", "CTC", 0, 0, 4, FieldFormat.Number, 0);
        }

        private static void AddFile(string name, FILEID id, FileType type, int recordLength, string read, string update, params ushort[] path)
        {
            files.Add((ushort)id, new File(name, id, type, recordLength, read, update, path));
            fields.Add(name, new Dictionary<string, Field>());
        }

        private static void AddField(string fileName, string name, int record, ushort offset, byte length, FieldFormat format, int digits)
        {
            fields[fileName].Add(name, new Field(name, record, offset, length, format, digits));
        }

        public static File GetFile(ushort fileId)
        {
            File file;
            return files.TryGetValue(fileId, out file) ? file : null;
        }

        /// <summary>
        /// Linear scan of the files, returning the first one whose name matches, or null.
        /// </summary>
        public static File GetFile(string fileName)
        {
            foreach (File file in files.Values)
            {
                if (file.FileName == fileName)
                {
                    return file;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the catalogue's own dictionary, not a copy, so changes to it reach every later
        /// lookup.
        /// </summary>
        public static Dictionary<string, Field> GetFields(string fileName)
        {
            return fields[fileName];
        }

        /// <summary>
        /// Null for an unknown field, but an unknown file name throws KeyNotFoundException from the
        /// indexer.
        /// </summary>
        public static Field GetField(string fileName, string fieldName)
        {
            Field field;
            return fields[fileName].TryGetValue(fieldName, out field) ? field : null;
        }
    }
}
