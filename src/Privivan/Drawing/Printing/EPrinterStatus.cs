/*
 * Printer status bits are combined with bitwise OR to report several conditions at once; for
 * example, Printing | TonerLow = 0x20400.
 */
using System;
using WinPrn = System.Printing;


namespace Privivan.Drawing.Printing
{
	[Flags]
	public enum EPrinterStatus : uint
	{
		/// <summary>
		/// Ready is zero, meaning no bit is set, so test it with == Ready, since HasFlag(Ready) is
		/// true for every status.
		/// </summary>
		Ready            =        0x00000000,
		Busy             =        0x00000200,
		DoorOpen         =        0x00400000,
		Error            =        0x00000002,
		Initializing     = (uint)0x00008000,
		IoActive         =        0x00000100,
		ManualFeed       =        0x00000020,
		NoToner          =        0x00040000,
		NotAvailable     =        0x00001000,
		Offline          =        0x00000080,
		OutOfMemory      =        0x00200000,
		OutputBinFull    =        0x00000800,
		PagePunt         =        0x00080000,
		PaperJam         =        0x00000008,
		PaperOut         =        0x00000010,
		PaperProblem     =        0x00000040,
		Paused           =        0x00000001,
		PendingDeletion  =        0x00000004,
		Printing         =        0x00000400,
		Processing       = (uint)0x00004000,
		TonerLow         =        0x00020000,
		UserIntervention =        0x00100000,
		Waiting          =        0x20000000,
		WarmingUp        =        0x00010000
	}
}
