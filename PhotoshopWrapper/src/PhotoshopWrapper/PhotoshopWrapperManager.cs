/*
 * Keeps a shared list of editor wrapper objects loaded from plugin assemblies, one active wrapper
 * that launches the editor and runs scripts, and an in-memory message log. Init must run first: it
 * fills PhotoshopWrappers, which the selection methods then search. They set ActiveWrapper from
 * the versions registered under HKEY_CLASSES_ROOT or from a main window title. LaunchPhotoshop and
 * RunScript act on ActiveWrapper. If no wrapper was selected, the resulting exception is logged
 * and LaunchPhotoshop returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Interop.Common;
using Microsoft.Win32;

namespace PhotoshopWrapper
{
    public static class PhotoshopWrapperManager
    {
        /// <summary>
        /// Filled by Init and searched in list order by the selection methods, so list order
        /// decides which of several same-version wrappers is chosen.
        /// </summary>
        public static List<BaseCSWrapper> PhotoshopWrappers = new List<BaseCSWrapper>();
        /// <summary>
        /// Null until a selection method finds a match; Init does not reset it.
        /// </summary>
        public static BaseCSWrapper ActiveWrapper = null;

        private static List<string> _log = new List<string>();
        public static void ClearLog()
        {
            // Replaces the list rather than emptying it; arrays returned earlier by GetLog are
            // copies and keep their entries.
            _log = new List<string>();
        }
        public static string[] GetLog()
        {
            return _log.ToArray();
        }

        public static string GetLogAsText()
        {
            string str = string.Empty;
            foreach (string s in _log)
            {
                // Every entry, the last included, gets a trailing line break; an empty log yields
                // an empty string.
                str += s + Environment.NewLine;
            }

            return str;
        }

        /// <summary>
        /// The list is cleared first so repeated calls do not duplicate wrappers; the return value
        /// is the number of wrappers created, 0 when no matching file yields one.
        /// </summary>
        public static int Init(string wrappersFolder)
        {
            // clear all 
            PhotoshopWrappers.Clear();

            // get dll files
            string[] files = Directory.GetFiles(wrappersFolder, "Daminion.PhotoshopWrapper.*.dll", SearchOption.AllDirectories);

            // load assemblies
            Dictionary<string, Type[]> foundTypes =
                NormeTor.Daminion.Plugins.Core.BasePluginManager.LoadPluginTypes(files,
                                               NormeTor.Daminion.Plugins.Core.PluginCriteria.Application,
                                               typeof(BaseCSWrapper));

            // create wrappers
            foreach (KeyValuePair<string, Type[]> pair in foundTypes)
            {
                string fileName = pair.Key;
                Type[] types = pair.Value;

                foreach (Type type in types)
                {
                    // The as-cast yields null for instances that are not BaseCSWrapper, and those
                    // are skipped.
                    BaseCSWrapper wrapper = NormeTor.Daminion.Plugins.Core.BasePluginManager.CreateInstanceFrom(fileName, type) as BaseCSWrapper;
                    if (wrapper != null)
                    {
                        PhotoshopWrappers.Add(wrapper);
                    }
                }
            }

            return PhotoshopWrappers.Count;
        }

        public static bool LaunchPhotoshop()
        {
            try
            {
                // COM errors are logged and rethrown to the caller; any other exception, including
                // a null ActiveWrapper, is logged and reported as false.
                ActiveWrapper.LaunchPhotoshop();
                return true;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                _log.Add(ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                _log.Add(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Returns an empty string when the editor could not be launched or a LogException is
        /// caught; other exceptions, including COM errors rethrown by LaunchPhotoshop, reach the
        /// caller.
        /// </summary>
        public static string RunScript(string script)
        {
            try
            {
                if (!PhotoshopWrapperManager.LaunchPhotoshop())
                    return string.Empty;
                return ActiveWrapper.DoJavaScript(script);
            }
            catch (LogException ex)
            {
                _log.Add(ex.Message);
            }
            return string.Empty;
        }

        // predefined scripts

        public static void RunScript_OpenPSDImage(string psdRef)
        {
            // Example: C:\img\a.psd is normalized to /C|/img/a.psd and the script becomes var obj
            // = new ActiveDocument.Documents.Open("/C|/img/a.psd"); whose result is discarded.
            String script =
               "var obj = new ActiveDocument.Documents.Open(\"" + string.Format("{0}\");", EscapeScriptString(NormalizeURI(psdRef)));
            RunScript(script);
        }

        // misc

        private static string EscapeScriptString(string value)
        {
            if (value == null) return value;
            // Backslashes are doubled before quotes are escaped, so the backslash added before
            // each quote is not doubled again; a"b becomes a\"b.
            return value.Replace(@"\", @"\\").Replace("\"", "\\\"");
        }

        public static string NormalizeURI(string file)
        {
            // Example: C:\img\a.psd becomes C:/img/a.psd and then /C|/img/a.psd. A null argument
            // throws here.
            file = file.Replace(@"\", @"/");
            file = @"/" + file.Replace(":", "|");

            return file;
        }

        // select and create wrapper

        public static int AutoSelectWrapperFromRegistry()
        {
            // Checks versions from 13 down to 9 and returns the first one found, or -1. The
            // version is returned even if no wrapper has that MajorVersion, in which case
            // ActiveWrapper is left unchanged.
            Dictionary<int, string> psDict = PhotoshopWrapperManager.GetPhotoshopVersionsFromRegistry();
            if (psDict.ContainsKey(13))            // CS6
            {
                SelectWrapperByVersionInfo(13);
                return 13;
            }
            else if (psDict.ContainsKey(12))       // CS5
            {
                SelectWrapperByVersionInfo(12);
                return 12;
            }
            else if (psDict.ContainsKey(11))       // CS4
            {
                SelectWrapperByVersionInfo(11);
                return 11;
            }
            else if (psDict.ContainsKey(10))       // CS3
            {
                // The test is made on the install folder read from the registry, not on a version
                // number.
                if (psDict[10].Contains("7.0.1"))  // .1 version
                {
                    SelectWrapperByVersionInfo(10, "7.0.1");
                    return 10;
                }
                else
                {
                    SelectWrapperByVersionInfo(10);
                    return 10;
                }
            }
            else if (psDict.ContainsKey(9))        // CS2
            {
                SelectWrapperByVersionInfo(9);
                return 9;
            }

            return -1;
        }

        public static List<BaseCSWrapper> GetWrappersForInstalledPS()
        {
            List<BaseCSWrapper> result = new List<BaseCSWrapper>();
            // Wrappers whose CSVersionInfo is null are left out of the returned list.
            foreach (BaseCSWrapper wrapper in PhotoshopWrapperManager.PhotoshopWrappers)
                if (wrapper.CSVersionInfo != null) // means that the wrapper is initialized with PS
                    result.Add(wrapper);
                
            return result;
        }
        public static Dictionary<int, string> GetPhotoshopVersionsFromRegistry()
        {
            RegistryKey regKeyClassesRoot = Registry.ClassesRoot;
            RegistryKey regKeyApp = null;
            RegistryKey regKeyCurVer = null;
            RegistryKey regKeyServer = null;
            Dictionary<int, string> result = new Dictionary<int, string>();
            try
            {
                // Probes each class key from Photoshop.Application.9 to Photoshop.Application.13
                // and skips versions whose key is absent.
                for (int version = 9; version <= 13; version++)
                {
                    regKeyApp = regKeyClassesRoot.OpenSubKey("Photoshop.Application." + version, false);
                    if (regKeyApp != null)
                    {
                        // read registry version info
                        string verInfo = string.Empty;
                        // The default value of CurVer is used as the key name under CLSID whose
                        // LocalServer32 holds the server path.
                        regKeyCurVer = regKeyApp.OpenSubKey(@"CurVer");
                        if (regKeyCurVer != null)
                        {
                            // Reads the default value of the key; a missing value reads as empty.
                            string verRef = Convert.ToString(regKeyCurVer.GetValue(string.Empty));
                            regKeyServer = regKeyClassesRoot.OpenSubKey(@"CLSID\" + verRef + @"\LocalServer32");
                            if (regKeyServer != null)
                            {
                                // Example: C:\Apps\PS\Photoshop.exe is cut at the last backslash
                                // to C:\Apps\PS. Without a backslash the whole value is kept.
                                verInfo = Convert.ToString(regKeyServer.GetValue(string.Empty));
                                int lastSepPos = verInfo.LastIndexOf(@"\");
                                if (lastSepPos > -1)
                                {
                                    verInfo = verInfo.Substring(0, lastSepPos).TrimEnd(); // remove instance name (\Photoshop.exe -> )
                                }
                            }
                        }

                        // A version is recorded even when CurVer or LocalServer32 is missing, with
                        // an empty string as its info.
                        result.Add(version, verInfo);

                        regKeyApp.Close();
                        if (regKeyCurVer != null) regKeyCurVer.Close();
                        if (regKeyServer != null) regKeyServer.Close();
                    }
                }
            }
            catch
            {
                // Any exception ends the scan; the versions already added are still returned.
                regKeyClassesRoot.Close();
            }
            finally
            {
                if (regKeyApp != null) regKeyApp.Close();
                if (regKeyCurVer != null) regKeyCurVer.Close();
                if (regKeyServer != null) regKeyServer.Close();

                regKeyClassesRoot.Close();
            }

            return result;
        }

        public static void SelectWrapperByVersionInfo(int majorVersionPart)
        {
            // With an empty extraInfo, every wrapper of that major version is assigned in turn, so
            // the last one in list order wins.
            SelectWrapperByVersionInfo(majorVersionPart, string.Empty);
        }
        public static void SelectWrapperByVersionInfo(int majorVersionPart, string extraInfo)
        {
            foreach (BaseCSWrapper wrapper in PhotoshopWrapperManager.PhotoshopWrappers)
            {
                if (wrapper.MajorVersion == majorVersionPart)
                {
                    // When both values are present, only a wrapper whose ExtraInfo contains
                    // extraInfo is taken, and the loop stops. Otherwise the wrapper is taken and
                    // the loop goes on, so a later ExtraInfo match can still override it.
                    if (!string.IsNullOrEmpty(extraInfo) && !string.IsNullOrEmpty(wrapper.ExtraInfo))
                    {
                        if (wrapper.ExtraInfo.Contains(extraInfo))
                        {
                            PhotoshopWrapperManager.ActiveWrapper = wrapper;
                            break;
                        }
                    }
                    else
                    {
                        PhotoshopWrapperManager.ActiveWrapper = wrapper;
                    }
                }
            }
        }

        private static string ExtractVersionFromTitle(string windowTitle)
        {
            // A null title throws here. Example: "Adobe Photoshop CS5 Extended" lower-cases to a
            // match at i = 5 and returns "CS5"; titles without cs2 to cs8 return an empty string.
            windowTitle = windowTitle.ToLower();
            for (Int32 i = 2; i < 9; i++)
            {
                if (windowTitle.Contains("adobe photoshop cs" + i.ToString()))
                {
                    return "CS" + i.ToString();
                }
            }
            return string.Empty;
        }
        public static void SelectWrapperByMainWindowTitle(string windowTitle)
        {
            string fullName = ExtractVersionFromTitle(windowTitle);

            GetWrappersForInstalledPS();

            BaseCSWrapper cs2wrapper = null;
            // Cleared first so the fallback below can tell that nothing matched.
            PhotoshopWrapperManager.ActiveWrapper = null;
            foreach (BaseCSWrapper wrapper in PhotoshopWrapperManager.PhotoshopWrappers)
            {
                // Keeps the last wrapper with major version 9 as the fallback choice.
                if (wrapper.MajorVersion == 9) // search for CS2
                {
                    cs2wrapper = wrapper;
                }

                // Compared case-insensitively with CSIndex; an empty extracted name matches no
                // wrapper, leaving only the fallback.
                if (fullName != string.Empty && fullName.ToLower().Equals(wrapper.CSIndex.ToLower()))
                {
                    if (!string.IsNullOrEmpty(wrapper.ExtraInfo))
                    {
                        // A wrapper with ExtraInfo also needs its FileVersion to contain that
                        // text, and such a match ends the search; a wrapper without ExtraInfo is
                        // taken but can be replaced by a later match.
                        if (wrapper.CSVersionInfo != null && 
                            wrapper.CSVersionInfo.FileVersion.ToLower().Contains(wrapper.ExtraInfo.ToLower()))
                        {
                            PhotoshopWrapperManager.ActiveWrapper = wrapper;
                            break;
                        }
                    }
                    else
                    {
                        PhotoshopWrapperManager.ActiveWrapper = wrapper;
                    }
                }
            }

            if (PhotoshopWrapperManager.ActiveWrapper == null)
            {
                // If there is no major-version-9 wrapper either, ActiveWrapper stays null.
                if (cs2wrapper != null)
                {
                    PhotoshopWrapperManager.ActiveWrapper = cs2wrapper;
                }
            }
        }

        public static void AddToLog(string logEvent)
        {
            // Lets callers outside this class add entries to the same log read by GetLog and
            // GetLogAsText.
            _log.Add(logEvent);
        }
    }
}
