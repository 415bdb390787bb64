using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using OpenNETCF.IoC;
using UI.Features;
using UI.Helpers;
using UI.Infrastructure.GUI;
using UI.Infrastructure.IoC;
using UI.Services;

[assembly: InternalsVisibleTo("Tests")]

namespace UI
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(Start());
        }

        /// <summary>
        /// Joins the program: the view stack first, since every view reads it when built; then
        /// the services and shared parts, the logging and Wi-Fi preferences, and the main window,
        /// which opens on the main menu.
        /// </summary>
        internal static FormContainer Start()
        {
            FormStack stack = new FormStack();
            RootWorkItem.Items.Add(stack, ItemNames.ViewStack);

            Bootstrapper.Initialize();

            PreferencesSettings preferences = RootWorkItem.Services.Get<UserSettingsService>().PreferencesSettings;
            LoggerHelper.Configure(preferences.TraceActive);
            if (preferences.AutoWifi)
                RENVIMEX.Core.JanusWLANPowerOn();

            FormContainer formContainer = new FormContainer();
            RootWorkItem.Items.Add(formContainer, ViewNames.FormContainer);
            formContainer.Load += delegate { stack.Push<MainMenuView>(); };
            return formContainer;
        }
    }
}
