/*
 * Event signatures for the terminal's device ports, each taking the sender and its own argument
 * type. ModemVca2EventHandler uses the same CdmaEventArgs as CdmaEventHandler.
 */
namespace RENVIMEX
{
	public delegate void CdmaEventHandler(object sender, CdmaEventArgs e);

	public delegate void ModemDmEventHandler(object sender, ModemDmEventArgs e);

	public delegate void ModemVca2EventHandler(object sender, CdmaEventArgs e);

	public delegate void MsrEventHandler(object sender, MsrEventArgs e);

	public delegate void PrinterEventHandler(object sender, PrinterEventArgs e);

	public delegate void PrinterVerEventHandler(object sender, PrinterVerEventArgs e);

	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

	public delegate void ExtPinPadEventHandler(object sender, ExtPinPadEventArgs e);
}
