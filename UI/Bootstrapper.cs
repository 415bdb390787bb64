/*
 * Sets up the shared RootWorkItem container at startup. It registers the input panel, the
 * services, four SmartParts and two log file paths, then hides files, empties a control panel
 * file, registers a protocol handler and forwards terminal display changes as events. Initialize
 * is static and keeps no state of its own, so everything it sets up lives in RootWorkItem and in
 * the static instances it calls.
 */
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.IoC;
using UI.Features.EnterItem;
using UI.Features.Redemption.FoodBasket;
using UI.Features.SmartParts;
using UI.Helpers;
using UI.Infrastructure.IoC;
using UI.Services;
using UI.Services.ScanItem;
using UI.Services.TerminalTime;
using UI.Services.VoidItem;

namespace UI
{
	public class Bootstrapper
	{
		public static void Initialize()
		{
      // Register InpuPanel object as RootWorkItem.Items
      RootWorkItem.Items.AddNew<InputPanel>("inputPanel");

			// Register services as RootWorkItem.Services
      RootWorkItem.Services.AddOnDemand<SynchronizerService>();            
      // AddOnDemand registers each service type so that it is built when it is first requested,
      // while AddNew below builds its item or SmartPart at once; a SmartPart built here can only
      // be given services that are already registered.
      RootWorkItem.Services.AddOnDemand<RepositoryService>();
			RootWorkItem.Services.AddOnDemand<UserSettingsService>();
			RootWorkItem.Services.AddOnDemand<TerminalDateTimeService>();
      RootWorkItem.Services.AddOnDemand<SecurityService>();
      RootWorkItem.Services.AddOnDemand<ScanItemService>();
      RootWorkItem.Services.AddOnDemand<VoidItemService>();
      RootWorkItem.Services.AddOnDemand<SearchItemService>();
      RootWorkItem.Services.AddOnDemand<Services.TransactionConfirmation.ConfirmTransactionService>();
      RootWorkItem.Services.AddOnDemand<Services.ReceiptConfirmation.ReceiptConfirmationService>();
                  
      // Register SmartParts as RootWorkItem.SmartParts
      RootWorkItem.SmartParts.AddNew<SmartPartTerminalMode>(ViewNames.TerminalMode);           
      RootWorkItem.SmartParts.AddNew<SmartPartParticipantLed>(ViewNames.ParticipantLed);
			RootWorkItem.SmartParts.AddNew<SmartPartCashierLed>(ViewNames.CashierLed);
      RootWorkItem.SmartParts.AddNew<SmartPartAppHeader>(ViewNames.AppHeader);

      // Register logging file and transaction trace file
      RootWorkItem.Items.Add("\\FileBox\\MWICData\\logs\\log.txt", "LOGFILE");
      // Only the path strings are stored, and LOGFILE and TRXLOGFILE are the keys they are fetched
      // from Items by.
      RootWorkItem.Items.Add("\\FileBox\\MWICData\\logs\\trx.txt", "TRXLOGFILE");

      // Hide files and folders
      FileSystemHelper.HideFiles();
      try
      {
        // FileMode.Create makes the file or cuts an existing one to zero length, and the empty
        // catch lets startup go on if the file is locked or the folder cannot be written.
        System.IO.File.Open(@"\Windows\cplmain.cpl", System.IO.FileMode.Create).Close();
      }
      catch
      { }

      ObveTec.Net.ZHttpProtocol.Register();

      // The anonymous handler turns each TerminalDisplayChanged notification from the singleton
      // into a TerminalDisplayChangedEvent on the application's publisher, so subscribers need not
      // reference that singleton.
      RentaRa.WSPI.WICRegisterService.Instance.TerminalDisplayChanged += delegate { Events.EventPublisher.Publish(new Events.TerminalDisplayChangedEvent()); };
    }
	}
}
