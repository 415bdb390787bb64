// Stand-in for StmPrinterControl, the driver of the terminal's built-in receipt printer (32
// columns with the 16x32 font). Each printed line is appended to the text file printer.txt in
// the program's folder; a centered line is centered in its 32 columns, a paper feed adds empty
// lines. Codes as the driver's: 999 is OK, 1000 a printer error (printing while not open).
using System;
using System.IO;

public static class StmPrinterControl
{
    const uint PRINTER_OK = 999;
    const uint PRINTER_ERROR = 1000;
    const int PRINTER_ALIGN_CENTER = 2101;
    const int LINE_SIZE = 32;

    static bool open;
    static bool centered;

    static string FileName
    {
        get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "printer.txt"); }
    }

    public static uint PrinterOpen()
    {
        open = true;
        centered = false;
        return PRINTER_OK;
    }

    public static void PrinterSetFontLang(int font)
    {
    }

    public static void PrinterSetAlign(int align)
    {
        centered = align == PRINTER_ALIGN_CENTER;
    }

    public static uint PrinterPrint(string text)
    {
        if (!open)
            return PRINTER_ERROR;
        string line = text.TrimEnd('\r', '\n');
        if (centered && line.Length < LINE_SIZE)
            line = line.PadLeft((LINE_SIZE + line.Length) / 2);
        File.AppendAllText(FileName, line + Environment.NewLine);
        return PRINTER_OK;
    }

    public static void PrinterLineFeed(int lines)
    {
        if (open)
            File.AppendAllText(FileName, new string('\n', lines).Replace("\n", Environment.NewLine));
    }

    public static void PrinterWaitComplete()
    {
    }

    public static void PrinterClose()
    {
        open = false;
    }
}
