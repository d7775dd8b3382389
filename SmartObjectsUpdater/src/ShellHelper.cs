/*
 * Static helpers for launching URLs, storing strings under a fixed per-user registry key,
 * converting rectangles to and from comma-separated text, and reading assembly metadata. Both
 * registry methods use the HKCURoot field and the same subkey path. SaveRegistryValue creates the
 * subkey when it is missing, while ReadRegistryValue returns an empty string when the subkey or
 * value is missing. Rectangles round-trip through FormatRectangle and ParseRectangle as
 * "x,y,width,height".
 */
using System;
using Microsoft.Win32;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

sealed class ShellHelper
{
    private static RegistryKey HKCURoot = Registry.CurrentUser;
    private static string regKeyStart = @"SOFTWARE\PhotoshopUpdateTool";
    public static void OpenTarget(string url)
    {
        try
        {
            System.Diagnostics.Process.Start(url);
        }
        catch (Exception e)
        {
            // The exception type is compared by its full name. A Win32Exception ends the attempt
            // silently; any other exception triggers one retry through IExplore, and a failure of
            // that retry is swallowed.
            string exceptionType = e.GetType().ToString();

            if (exceptionType != "System.ComponentModel.Win32Exception")
            {
                try
                {
                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.
                        ProcessStartInfo("IExplore", url);
                    System.Diagnostics.Process.Start(startInfo);
                }
                catch (Exception) { }
            }
        }
    }
    public static bool SaveRegistryValue(string varName, string varValue)
    {
        RegistryKey key = null;
        try
        {
            // Opened writable; if the key is absent it is created, so the first save also creates
            // the key.
            key = HKCURoot.OpenSubKey(regKeyStart, true);
            if (key == null)
            {
                key = HKCURoot.CreateSubKey(regKeyStart, RegistryKeyPermissionCheck.Default);
            }
            key.SetValue(varName, varValue);
            return true;
        }
        catch (Exception)
        {
            // Any failure, such as denied access, returns false instead of throwing.
            return false;
        }
        finally
        {
            if (key != null) key.Close();
            HKCURoot.Close();
        }
    }
    public static string ReadRegistryValue(string varName)
    {
        RegistryKey key = null;
        try
        {
            key = HKCURoot.OpenSubKey(regKeyStart, true);
            if (key == null)
            {
                return string.Empty;
            }
            // A missing value gives string.Empty, and a value that is not a string gives null from
            // the as cast.
            return key.GetValue(varName, string.Empty) as string;
        }
        catch (Exception)
        {
            return string.Empty;
        }
        finally
        {
            if (key != null) key.Close();
            HKCURoot.Close();
        }
    }
    public static Rectangle ParseRectangle(string rect)
    {
        Rectangle res = Rectangle.Empty;
        try
        {
            // Needs at least four integer parts, and any extra parts are ignored. For example,
            // "10,20,300,40" gives X=10, Y=20, Width=300, Height=40, while "10,20", null or
            // non-numeric text gives Rectangle.Empty.
            string[] items = rect.Split(',');
            res = new Rectangle(Convert.ToInt32(items[0]), Convert.ToInt32(items[1]),
                Convert.ToInt32(items[2]), Convert.ToInt32(items[3]));
        }
        catch
        {
            res = Rectangle.Empty;
        }
        return res;
    }
    public static string FormatRectangle(Rectangle rect)
    {
        // Writes the same order that ParseRectangle reads, so "10,20,300,40" parses back to the
        // same rectangle.
        return rect.X + "," + rect.Y + "," + rect.Width + "," + rect.Height;
    }

    public static string GetCompanyName()
    {
        // Reads the attributes of the assembly that called this method; an empty string means that
        // assembly has no such attribute.
        object[] attributes = Assembly.GetCallingAssembly().
                GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
        if (attributes.Length == 0)
        {
            return "";
        }
        return ((AssemblyCompanyAttribute)attributes[0]).Company;
    }
    public static string GetProductName()
    {
        object[] attributes = Assembly.GetCallingAssembly().
                GetCustomAttributes(typeof(AssemblyProductAttribute), false);
        if (attributes.Length == 0)
        {
            return "";
        }
        return ((AssemblyProductAttribute)attributes[0]).Product;
    }
}
