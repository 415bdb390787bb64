using System.IO;

namespace UI.Helpers
{
    /// <summary>
    /// Where the terminal keeps its data. The repository folder is replaced whole at each
    /// synchronization (by its temporary sibling), so the staged sales, the user settings and the
    /// logs live beside it, not in it.
    /// </summary>
    public static class FileSystemHelper
    {
        public const string DataPath = @"\FileBox\MWICData";

        public static string RepositoryPath
        {
            get { return Path.Combine(DataPath, "Repository"); }
        }

        public static string TempRepositoryPath
        {
            get { return Path.Combine(DataPath, "TempRepository"); }
        }

        public static string BackupPath
        {
            get { return Path.Combine(DataPath, "Backup"); }
        }

        public static string SettingsPath
        {
            get { return Path.Combine(DataPath, "Settings"); }
        }

        private static string GetFileName(string name, bool temp)
        {
            return Path.Combine(temp ? TempRepositoryPath : RepositoryPath, name);
        }

        public static string GetTerminalSettingsFileName(bool temp)
        {
            return GetFileName("TerminalSettings.dat", temp);
        }

        public static string GetTimeStampFileName(bool temp)
        {
            return GetFileName("TerminalTimestamp.dat", temp);
        }

        public static string GetCashierFileName(bool temp)
        {
            return GetFileName("Cashiers.dat", temp);
        }

        public static string GetWICAuthoritiesFileName(bool temp)
        {
            return GetFileName("WICAuthorities.dat", temp);
        }

        public static string GetItemsFileName(bool temp)
        {
            return GetFileName("Items.dat", temp);
        }

        public static string GetTerminalMessagesFileName(bool temp)
        {
            return GetFileName("TerminalMessages.dat", temp);
        }

        public static string GetTransactionFileName(bool temp)
        {
            return GetFileName("Transactions.dat", temp);
        }

        /// <summary>
        /// One APL, BEN and HCL file for each WIC authority, named by its BIN.
        /// </summary>
        public static string GetAPLFileName(string bin, bool temp)
        {
            return GetFileName(bin + ".apl", temp);
        }

        public static string GetBENFileName(string bin, bool temp)
        {
            return GetFileName(bin + ".ben", temp);
        }

        public static string GetHCLFileName(string bin, bool temp)
        {
            return GetFileName(bin + ".hcl", temp);
        }

        /// <summary>
        /// The card service's settings, read from the repository folder at session start.
        /// </summary>
        public static string GetWSPIFileName(bool temp)
        {
            return GetFileName("wspi.xml", temp);
        }

        /// <summary>
        /// Leaves the repository (or the temporary one) as an empty folder.
        /// </summary>
        public static void CreateDataFolder(bool temp)
        {
            string folder = temp ? TempRepositoryPath : RepositoryPath;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Hides the repository and backup folders and their files from the terminal's file
        /// browser, making the folders first on a new terminal.
        /// </summary>
        public static void HideFiles()
        {
            foreach (string folder in new[] { RepositoryPath, BackupPath })
            {
                DirectoryInfo directory = Directory.CreateDirectory(folder);
                directory.Attributes |= FileAttributes.Hidden;
                foreach (FileInfo file in directory.GetFiles())
                    file.Attributes |= FileAttributes.Hidden;
            }
        }
    }
}
