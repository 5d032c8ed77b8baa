/*
 * Reads the Windows registry to learn about URL protocol handlers, and launches URLs through the
 * shell. A protocol counts as registered when its HKEY_CLASSES_ROOT key carries a "URL Protocol"
 * value. Icon lookup tries the current user's chosen handler program first, then the protocol's
 * own DefaultIcon entry. TryGetDefaultImage turns that icon into a bitmap and disposes the icon,
 * and GetDefaultImage reduces the result to an image or null.
 */
using System;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.IO;
using Microsoft.Win32;

namespace Privivan.Net;

public static class PluggableProtocolUtility
{
    private const string UrlProtocolKeyName = "URL Protocol";
    public static bool IsRegistered(string strProtocol)
    {
        using (RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(strProtocol))
        {
            if (registryKey != null)
            {
                // Only the presence of the value is tested, not its contents.
                object value = registryKey.GetValue(UrlProtocolKeyName);
                if (value != null)
                {
                    return true;
                }
            }
        }
        return false;
    }
    public static bool TryGetDefaultIcon(string strProtocol, out System.Drawing.Icon objOutDefaultIcon)
    {
        objOutDefaultIcon = null;

        // MSDN Reference 1 : http://msdn.microsoft.com/en-us/library/microsoft.win32.registrykey%28v=VS.90%29.aspx

        // First look at the current-user registry section.
        string keyName = "SOFTWARE\\Microsoft\\Windows\\Shell\\Associations\\UrlAssociations\\" + strProtocol + "\\UserChoice";
        using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(keyName))
        {
            if (registryKey != null)
            {
                // The UserChoice ProgId names a class under HKEY_CLASSES_ROOT whose
                // shell\open\command default value holds the launch command line.
                string strProgId = registryKey.GetValue("ProgId") as string;
                if (!string.IsNullOrEmpty(strProgId))
                {
                    string command = strProgId + "\\shell\\open\\command";
                    using RegistryKey registryKeyCommand = Registry.ClassesRoot.OpenSubKey(command);
                    if (registryKeyCommand != null)
                    {
                        string strExePath = registryKeyCommand.GetValue(null) as string;
                        if (!string.IsNullOrEmpty(strExePath))
                        {
                            // Split all the command line arguments to extract the executable from first argument.
                            string[] arrArguments = ApplicationUtility.ParseCommandLine(strExePath);
                            if (arrArguments is not null && arrArguments.Length > 0)
                            {
                                // The first parsed argument is the program path; for example,
                                // "C:\App\app.exe" "%1" yields C:\App\app.exe, whose own embedded
                                // icon is then extracted.
                                string strExe = arrArguments[0];
                                strExe = strExe?.Trim();
                                // A missing file or a failed extraction falls through to the
                                // DefaultIcon lookup below instead of returning false.
                                if (!string.IsNullOrEmpty(strExe) && File.Exists(strExe))
                                {
                                    objOutDefaultIcon = System.Drawing.Icon.ExtractAssociatedIcon(strExe);
                                    if (objOutDefaultIcon is not null)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Check if we have to look in the local machine section to obtain the icon.
        using (RegistryKey registryKeyProtocol = Registry.ClassesRoot.OpenSubKey(strProtocol))
        {
            // This is the same registration test as IsRegistered; without the URL Protocol value,
            // the DefaultIcon key is ignored.
            if (registryKeyProtocol is not null
                && registryKeyProtocol.GetValue(UrlProtocolKeyName) != null)
            {
                using RegistryKey registryKeyDefaultIcon = registryKeyProtocol.OpenSubKey("DefaultIcon");
                if (registryKeyDefaultIcon is not null)
                {
                    string strIconLocation = (string)registryKeyDefaultIcon.GetValue(null);
                    if (!string.IsNullOrEmpty(strIconLocation))
                    {
                        // -1 is kept when the location has no index part, as in "app.exe" or
                        // "app.exe,", while "app.exe,2" splits into app.exe and index 2. A
                        // non-numeric index makes Convert.ToInt32 throw out of this method.
                        int intIconIndex = -1;
                        string strExe = strIconLocation;
                        int intLastComma = strIconLocation.LastIndexOf(',');
                        // Requiring intLastComma > 0 also skips a location that begins with a
                        // comma, leaving the whole string as the path.
                        if (intLastComma > 0)
                        {
                            // String strIconLocation = <Exe>,<Icon Index>
                            // eg. "D:\\FirefoxPortable\\FirefoxPortable.exe,0"
                            strExe = strIconLocation.Substring(0, intLastComma);
                            if (intLastComma < strIconLocation.Length - 1)
                            {
                                intIconIndex = Convert.ToInt32(strIconLocation.Substring(intLastComma + 1));
                            }
                        }

                        if (File.Exists(strExe))
                        {
                            // shell32 needs an instance handle, which the first module of the
                            // calling assembly supplies. The index is passed by reference because
                            // the call may update it.
                            IntPtr hIcon = NativeMethods.ExtractAssociatedIcon(System.Runtime.InteropServices.Marshal.GetHINSTANCE(System.Reflection.Assembly.GetCallingAssembly().GetModules()[0]), strExe, ref intIconIndex);
                            if (hIcon != IntPtr.Zero)
                            {
                                // Icon.FromHandle does not take ownership of hIcon, so the caller
                                // gets an owned copy and the shell's handle is destroyed here.
                                objOutDefaultIcon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(hIcon).Clone();
                                Windows.Win32.NativeMethods.DestroyIcon(hIcon);
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    public static bool TryGetDefaultImage(string strProtocol, out System.Drawing.Image objOutImage)
    {
        objOutImage = null;
        // Only a found icon produces an image. The icon is disposed once converted, so callers
        // receive only the bitmap.
        if (TryGetDefaultIcon(strProtocol, out System.Drawing.Icon objDefaultIcon))
        {
            using (objDefaultIcon)
            {
                lock (objDefaultIcon)
                {
                    objOutImage = Privivan.Drawing.BitmapFactory.CreateFromIcon(objDefaultIcon, InterpolationMode.HighQualityBicubic);
                }
            }
        }
        else
        {
            return false;
        }
        return true;
    }
    public static System.Drawing.Image GetDefaultImage(string strProtocol)
    {
        if (TryGetDefaultImage(strProtocol, out System.Drawing.Image objOutImage))
        {
            return objOutImage;
        }
        return null;
    }
    /// <summary>
    /// Shell execution lets a bare URL string run its registered handler. The method returns true
    /// on success and never returns false; any failure is rethrown as an ApplicationException
    /// carrying the original exception text.
    /// </summary>
    public static bool Start(string strCommand)
    {
        try
        {
            var process = new Process();
            process.StartInfo.FileName = strCommand;
            process.StartInfo.UseShellExecute = true;
            process.Start();
            return true;
        }
        catch (Exception ex)
        {
            throw new ApplicationException(ex.ToString());
        }
    }
    /// <summary>
    /// Declares the shell32 call used for DefaultIcon entries; it returns an HICON that the caller
    /// must destroy.
    /// </summary>
    private static class NativeMethods
    {
        // MSDN Reference: http://msdn.microsoft.com/en-us/library/cc144191(VS.85).aspx
        [System.Runtime.InteropServices.DllImport("shell32.dll", EntryPoint = "ExtractAssociatedIcon")]
        public static extern IntPtr ExtractAssociatedIcon(IntPtr hinst, string file, ref int index);
    }
}
