using System.IO;
using System.Xml.Serialization;
using UI.Helpers;

namespace UI.Services
{
    /// <summary>
    /// The terminal's own settings, in groups that each save to their own file in the settings
    /// folder. A group never saved has its defaults.
    /// </summary>
    public class UserSettingsService
    {
        public UserSettingsService()
        {
            PreferencesSettings = SettingsGroup.Load<PreferencesSettings>();
            SAMSettings = SettingsGroup.Load<SAMSettings>();
            ControlSettings = SettingsGroup.Load<ControlSettings>();
            SynchronizationSettings = SettingsGroup.Load<SynchronizationSettings>();
            TransactionsSettings = SettingsGroup.Load<TransactionsSettings>();
        }

        public PreferencesSettings PreferencesSettings { get; private set; }

        public SAMSettings SAMSettings { get; private set; }

        public ControlSettings ControlSettings { get; private set; }

        public SynchronizationSettings SynchronizationSettings { get; private set; }

        public TransactionsSettings TransactionsSettings { get; private set; }
    }

    public abstract class SettingsGroup
    {
        private static string GetFileName(System.Type group)
        {
            return Path.Combine(FileSystemHelper.SettingsPath, group.Name + ".xml");
        }

        internal static T Load<T>() where T : SettingsGroup, new()
        {
            string fileName = GetFileName(typeof(T));
            if (!File.Exists(fileName))
                return new T();
            using (Stream stream = File.OpenRead(fileName))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public void Save()
        {
            Directory.CreateDirectory(FileSystemHelper.SettingsPath);
            using (Stream stream = File.Create(GetFileName(GetType())))
                new XmlSerializer(GetType()).Serialize(stream, this);
        }
    }

    public class PreferencesSettings : SettingsGroup
    {
        public PreferencesSettings()
        {
            NotificationTime = 2000;
            Timeout = 60000;
            MaxItems = 99;
            TerminalID = RENVIMEX.Core.GetDeviceID(false, true);
        }

        /// <summary>
        /// How long a notification stays, in milliseconds.
        /// </summary>
        public int NotificationTime { get; set; }

        /// <summary>
        /// Idle time after which a sale screen closes, in milliseconds.
        /// </summary>
        public int Timeout { get; set; }

        public bool AutoInputPanel { get; set; }

        public bool PrintBeginningBalance { get; set; }

        public bool TraceActive { get; set; }

        public bool AutoWifi { get; set; }

        public int MaxItems { get; set; }

        /// <summary>
        /// The device's serial number.
        /// </summary>
        public string TerminalID { get; set; }
    }

    public class SAMSettings : SettingsGroup
    {
        public SAMSettings()
        {
            Slot = 1;
        }

        /// <summary>
        /// The reader slot of the SAM, 1 or 2.
        /// </summary>
        public int Slot { get; set; }

        public string PIN { get; set; }
    }

    public class ControlSettings : SettingsGroup
    {
        /// <summary>
        /// Set after a software upgrade: the sale jobs wait for the next synchronization.
        /// </summary>
        public bool Upgraded { get; set; }
    }

    public class SynchronizationSettings : SettingsGroup
    {
        public SynchronizationSettings()
        {
            TrxKeepDays = 30;
            ServiceUrl = "http://127.0.0.1:8085/TerminalSyncService.asmx";
        }

        /// <summary>
        /// The back office's synchronization web service.
        /// </summary>
        public string ServiceUrl { get; set; }

        /// <summary>
        /// How many days uploaded transaction files are kept.
        /// </summary>
        public int TrxKeepDays { get; set; }
    }

    public class TransactionsSettings : SettingsGroup
    {
        public TransactionsSettings()
        {
            CurrentTrxNumber = 1;
        }

        /// <summary>
        /// Takes the number of a new sale: the current one, and the counter moves on.
        /// </summary>
        public int NextTrxNumber
        {
            get
            {
                int number = CurrentTrxNumber++;
                Save();
                return number;
            }
        }

        /// <summary>
        /// The number the next sale gets.
        /// </summary>
        public int CurrentTrxNumber { get; set; }
    }
}
