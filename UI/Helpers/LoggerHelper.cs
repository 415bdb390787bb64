/*
 * Rebuilds the log4net setup from scratch on each call. ResetConfiguration drops the earlier
 * appenders and levels, so calling it again after the trace preference changes gives no duplicate
 * file output. The root logger and the Transactions logger always get the same level.
 */
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using OpenNETCF.IoC;

namespace UI.Helpers
{
    /// <summary>
    /// Sends the program's log to the file registered as "LOGFILE" and the "Transactions" log to
    /// "TRXLOGFILE": everything while the trace preference is on, warnings and errors otherwise.
    /// </summary>
    public static class LoggerHelper
    {
        public static void Configure(bool traceActive)
        {
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            hierarchy.ResetConfiguration();
            Level level = traceActive ? Level.All : Level.Warn;

            hierarchy.Root.Level = level;
            hierarchy.Root.AddAppender(CreateAppender("LOGFILE"));

            Logger transactions = (Logger)hierarchy.GetLogger("Transactions");
            // Without this, Transactions entries would also reach the root logger's file.
            transactions.Additivity = false;
            transactions.Level = level;
            transactions.AddAppender(CreateAppender("TRXLOGFILE"));

            hierarchy.Configured = true;
        }

        private static IAppender CreateAppender(string fileItem)
        {
            PatternLayout layout = new PatternLayout("%date %-5level %logger - %message%newline");
            layout.ActivateOptions();
            // The file path comes from the container item with the same key as the appender's
            // name, so that item must be registered before Configure runs.
            FileAppender appender = new FileAppender
            {
                Name = fileItem,
                File = RootWorkItem.Items.Get<string>(fileItem),
                AppendToFile = true,
                Layout = layout
            };
            // The appender and its layout each need ActivateOptions before they can be used.
            appender.ActivateOptions();
            return appender;
        }
    }
}
