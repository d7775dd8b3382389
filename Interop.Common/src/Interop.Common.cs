/*
 * Provides an abstract base that concrete wrappers fill in with a title, index, major version and
 * script-running calls, plus a lazily built file-version lookup through the Windows registry. The
 * lookup opens the versioned "Photoshop.Application.<MajorVersion>" key, reads its CLSID, follows
 * it to the LocalServer32 command line, strips a trailing switch and reads version info from the
 * resulting path. Also declares an exception type carrying two shared message texts.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Interop.Common
{
    public abstract class BaseCSWrapper {
        private FileVersionInfo csVersionInfo;

        public abstract string Title { get; }
        public abstract string CSIndex { get; }
        public abstract int MajorVersion { get; }
        public abstract void LaunchPhotoshop();
        public abstract string DoJavaScript(string text);
        public abstract string DoJavaScriptFile(string file);

        public virtual string ExtraInfo {
            get { return String.Empty; }
        }

        public FileVersionInfo CSVersionInfo {
            get {
                // A null result is not cached, so a failed lookup runs again on every read.
                if (csVersionInfo == null) {
                    csVersionInfo = GetCSVersionInfo();
                }
                return csVersionInfo;
            }
        }

        /// <summary>
        /// Any exception is swallowed and every miss returns null; the finally block closes
        /// whichever keys were opened.
        /// </summary>
        private FileVersionInfo GetCSVersionInfo() {
            RegistryKey root = Registry.ClassesRoot;
            RegistryKey appKey = null;
            RegistryKey clsidKey = null;
            RegistryKey serverKey = null;
            try {
                // MajorVersion chooses which versioned key is opened, read-only.
                appKey = root.OpenSubKey("Photoshop.Application." + MajorVersion, false);
                if (appKey != null) {
                    string psPath = String.Empty;
                    //try to read access path from CLSID key
                    clsidKey = appKey.OpenSubKey("CLSID");
                    if (clsidKey != null) {
                        //read Local server Value name
                        string classKey = clsidKey.GetValue("").ToString();
                        serverKey = root.OpenSubKey(@"CLSID\" + classKey + @"\LocalServer32");
                        if (serverKey != null) {
                            psPath = serverKey.GetValue("").ToString();
                            // Example: "C:\PS\Photoshop.exe /Automation" is cut at the last "/"
                            // and trimmed to "C:\PS\Photoshop.exe".
                            int n = psPath.LastIndexOf("/");
                            if (n > -1) {
                                psPath = psPath.Substring(0, n).TrimEnd();
                            }
                            // Version info is read only when the stripped path names an existing
                            // file.
                            if (File.Exists(psPath)) {
                                return FileVersionInfo.GetVersionInfo(psPath);
                            }
                        }
                    }
                }
            }
            catch {
            }
            finally {
                if (appKey != null)
                    appKey.Close();
                if (clsidKey != null)
                    clsidKey.Close();
                if (serverKey != null)
                    serverKey.Close();
                root.Close();
            }
            return null;
        }
    }

    public class LogException : ApplicationException
    {
        public static string MsgPhotoshopIsNotInitialized = "Photoshop instance is not initalized";
        public static string MsgPhotoshopIsBusy = "Photoshop is busy. Probably a dialog window is opened";

        public LogException(string message) : base(message) { }
        public LogException() { }
    }
}
