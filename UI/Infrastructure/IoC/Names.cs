/*
 * Holds the string names for workspaces, items, views and services. Each group carries its own
 * prefix, "wks:", "item:", "view:" or "srv:", so the same suffix in different groups still gives
 * distinct strings.
 */
namespace UI.Infrastructure.IoC
{
    static class WorkspaceNames
    {
        public static string StackWorkspace = "wks:StackWorkspace";

        public static string TerminalModeWorkspace = "wks:TerminalModeWorkspace";

    }

    static class ItemNames
    {
        public static string ViewStack = "item:ViewStack";

        public static string Cashier = "item:Cashier";
    }

    /// <summary>
    /// Each view name is a separate string, so two views registered under these names never share a
    /// key.
    /// </summary>
    static class ViewNames
    {
        public static string FormContainer = "view:FormContainer";

        public static string QuestionView = "view:QuestionView";

        public static string InformationView = "view:InformationView";

        public static string NotificationView = "view:NotificationView";

        public static string MessageBox = "view:MessageBox";

        public static string SystemErrorView = "view:SystemErrorView";

        public static string BalanceInquiry = "view:BalanceInquiry";

        public static string TerminalMode = "view:TerminalMode";

        public static string ParticipantLed = "view:ParticipantLed";

        public static string CashierLed = "view:CashierLed";

        public static string AppHeader = "view:AppHeader";
    }

    static class ServiceNames
    {
        public static string TempRepository = "srv:TempRepository";

        public static string Repository = "srv:Repository";

    }
}
