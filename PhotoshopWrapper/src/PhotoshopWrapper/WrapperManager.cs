/*
 * Static hub that loads Photoshop automation wrappers from plugin DLLs, picks one as the active
 * wrapper, and runs generated JavaScript through it. Init must run first: it fills the wrapper
 * list and decrypts the script template that UpdateDocument fills in. AutoSelectWrapper or
 * SelectWrapperByMainWindowTitle then sets ActiveWrapper, and Open and UpdateDocument reach
 * Photoshop through DoJS and LaunchPhotoshop. Every outcome is appended to a shared message log,
 * and successful updates also raise a counter; callers read and reset both through the public
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Interop.Common;
using Microsoft.Win32;
using NormeTor.Caltaro.Plugins.Core;
using Caltaro.LanguageManager;

namespace PhotoshopWrapper
{
    public static class WrapperManager
    {
        /// <summary>
        /// Filled only by Init, which clears it first; the selection methods search it in order, so
        /// load order decides ties.
        /// </summary>
        public static List<BaseCSWrapper> PhotoshopWrappers = new List<BaseCSWrapper>();
        /// <summary>
        /// Script template decrypted by Init; it stays empty until Init has run.
        /// </summary>
        private static string _jsString = string.Empty;        
        /// <summary>
        /// Null until a selection method finds a match; LaunchPhotoshop and DoJS use it without
        /// checking.
        /// </summary>
        public static BaseCSWrapper ActiveWrapper = null;

        public static int ProcessedCount { get { return processedCountCounter; } }
        private static int processedCountCounter;

        /// <summary>
        /// ClearLog swaps in a new list rather than clearing this one, so arrays already taken by
        /// LogAsArray are unaffected.
        /// </summary>
        private static List<string> lastActionLog = new List<string>();        
        
        public static void ResetCounter()
        {
            processedCountCounter = 0;
        }
        
        public static void ClearLog()
        {
            lastActionLog = new List<string>();
        }


        public static string[] LogAsArray()
        {
            return lastActionLog.ToArray();
        }

        /// <summary>
        /// The file path is itself decrypted, that file is read, and its text is decrypted again to
        /// give the template. Every type in matching DLLs that implements BaseCSWrapper is
        /// instantiated; instances that fail the cast are skipped. Returns how many wrappers were
        /// loaded.
        /// </summary>
        public static int Init(string wrappersFolder)
        {
            string script = ReadString(PhotoshopCSApp.Crypto.DecryptStringAES("BqcIsWQAZZDwNTHyAGEsimq302FVIAK2Y+YERGRBXdU=", "Caltaro"));
            _jsString = PhotoshopCSApp.Crypto.DecryptStringAES(script, "Caltaro");
            PhotoshopWrappers.Clear();
            // Searches subfolders too, and only files ending in _CSWrapper.dll.
            string[] files = Directory.GetFiles(wrappersFolder, "*_CSWrapper.dll", SearchOption.AllDirectories);

            Dictionary<string, Type[]> dict = BasePluginManager.LoadPluginTypes(files, NormeTor.Caltaro.Plugins.Core.PluginCriteria.Implements, typeof(BaseCSWrapper));
            foreach (KeyValuePair<string, Type[]> kv in dict)
            {
                string key = kv.Key;
                Type[] types = kv.Value;
                foreach (Type t in types)
                {
                    BaseCSWrapper wrapper = BasePluginManager.CreateInstanceFrom(key, t) as BaseCSWrapper;
                    if (wrapper != null)
                        PhotoshopWrappers.Add(wrapper);

                }
            }

            return PhotoshopWrappers.Count;
        }

        /// <summary>
        /// AppendLine writes Environment.NewLine after every line, so line endings are normalised
        /// and the result always ends with a newline.
        /// </summary>
        private static string ReadString(string path)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string line;
            using (StreamReader sw = new StreamReader(path))
            {
                while ((line = sw.ReadLine()) != null)
                {
                    sb.AppendLine(line);
                }
                sw.Close();
            }
            return sb.ToString();
        }

        /// <summary>
        /// If ActiveWrapper is null, the call throws NullReferenceException, which the general
        /// catch logs before returning false. COM errors are logged but rethrown, so callers such
        /// as UpdateDocument see them.
        /// </summary>
        public static bool LaunchPhotoshop()
        {
            try
            {
                ActiveWrapper.LaunchPhotoshop();
                return true;
            }
            catch (COMException exc)
            {
                lastActionLog.Add(exc.Message);
                throw;
            }
            catch (Exception ex)
            {
                lastActionLog.Add(ex.Message);                
                return false;
            }

        }

        /// <summary>
        /// Only LogException is handled here; a COMException raised by LaunchPhotoshop passes
        /// through to the caller. An empty string means a failed launch or a logged script error.
        /// </summary>
        private static string DoJS(string script)
        {
            try
            {
                if (!WrapperManager.LaunchPhotoshop())
                    return string.Empty;
                string transaction_id = WrapperManager.ActiveWrapper.DoJavaScript(script);
                return transaction_id;
            }
            catch (LogException exc)
            {
                lastActionLog.Add(exc.Message);                
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills the template's first placeholder with the quoted, escaped PSD path and its second
        /// with the cache value in single quotes. A thrown error is logged and the original cache
        /// is returned, so the caller keeps its previous value.
        /// </summary>
        public static string UpdateDocument(string psdFile, string cache)
        {
            string psdFileName = Path.GetFileName(psdFile);
            if (!File.Exists(psdFile))
            {                
                lastActionLog.Add(string.Format(LanguageManager.LM.Get()["STR_PHSH_ERROR_NoSuchFile"], psdFileName));
            }

            psdFile = @"'" + EscapePath(psdFile) + @"'";

            string script = _jsString.Replace(@"<%1%>", psdFile);
            script = script.Replace(@"<%2%>", @"'" + cache + @"'");
            
            try
            {
                var result = DoJS(script);
                // This also counts runs where DoJS returned an empty string after a LogException
                // or a failed launch, since those cases do not throw.
                WrapperManager.processedCountCounter++;
                lastActionLog.Add(string.Format(LanguageManager.LM.Get()["STR_PHSH_OK_Updated"], psdFileName));
                return result;
            }
            catch (Exception exc)
            {
                lastActionLog.Add(string.Format(LanguageManager.LM.Get()["STR_PHSH_ERROR_Updated"], psdFileName, exc.Message));
                return cache;
            }

        }

        /// <summary>
        /// Backslashes must be doubled before quotes are escaped; the other order would double the
        /// backslash just added. Example: C:\a"b becomes C:\\a\"b.
        /// </summary>
        private static string EscapePath(string path)
        {
            path = path.Replace(@"\", @"\\");
            path = path.Replace(@"""", @"\""");
            return path;
        }

        /// <summary>
        /// Builds a one-line script of the form var d = app.open(new File("path")); the result of
        /// DoJS is discarded.
        /// </summary>
        public static void Open(string psdRef)
        {
            var sb = new System.Text.StringBuilder(@"var d = app.open(new File(");
            sb.AppendFormat(@"""{0}"")", EscapePath(psdRef));
            string script = sb.ToString();
            DoJS(script);
        }

        /// <summary>
        /// Tries registered versions from newest (12) down to 9 and selects the first one found.
        /// For version 10, a registry string containing Beta selects a wrapper whose ExtraInfo
        /// contains Beta. Returns -1 and leaves ActiveWrapper unchanged when none of these versions
        /// is registered.
        /// </summary>
        public static int AutoSelectWrapper()
        {
            var versions = GetPhotoshopVersionsFromRegistry();
            if (versions.ContainsKey(12))
            {
                SelectWrapperByVersionInfo(12);
                return 12;
            }
            if (versions.ContainsKey(11))
            {
                SelectWrapperByVersionInfo(11);
                return 11;
            }
            if (versions.ContainsKey(10))
            {
                if (versions[10].Contains("Beta"))
                {
                    SelectWrapperByVersionInfo(10, "Beta");
                    return 10;
                }
                SelectWrapperByVersionInfo(10);
                return 10;
            }
            if (versions.ContainsKey(9))
            {
                SelectWrapperByVersionInfo(9);
                return 9;
            }
            return -1;
        }

        public static List<BaseCSWrapper> GetWrappersForInstalledPS()
        {
            var result = new List<BaseCSWrapper>();
            foreach (var item in PhotoshopWrappers)
                if (item.CSVersionInfo != null)
                    result.Add(item);

            return result;
        }

        /// <summary>
        /// Maps each version 9 to 12 whose ProgID key exists under HKEY_CLASSES_ROOT to a version
        /// string. Registry errors are swallowed, and the versions read so far are returned.
        /// </summary>
        public static Dictionary<int, string> GetPhotoshopVersionsFromRegistry()
        {
            RegistryKey OurKey = Registry.ClassesRoot;
            RegistryKey AdobeRegistrySubKey = null;
            RegistryKey ProgUIDSubKey = null;
            RegistryKey VersionSubKey = null;

            Dictionary<int, string> versions = new Dictionary<int, string>();

            try
            {
                for (int v = 9; v <= 12; v++)
                {
                    AdobeRegistrySubKey = OurKey.OpenSubKey(@"Photoshop.Application." + v.ToString(), false);
                    if (AdobeRegistrySubKey == null)
                        continue;

                    string currentVersion = string.Empty;
                    // CurVer's default value names a ProgID, whose CLSID default value is read.
                    // Its last space-separated word is dropped: "A B C" becomes "A B". Without
                    // CurVer the version is still added, with an empty string.
                    ProgUIDSubKey = AdobeRegistrySubKey.OpenSubKey(@"CurVer");
                    if (ProgUIDSubKey != null)
                    {
                        string progUID = Convert.ToString(ProgUIDSubKey.GetValue(string.Empty));
                        VersionSubKey = OurKey.OpenSubKey(@"" + progUID + @"\CLSID");
                        if (VersionSubKey != null)
                        {
                            currentVersion = Convert.ToString(VersionSubKey.GetValue(string.Empty));
                            int lastSpaceIndex = currentVersion.LastIndexOf(" ");
                            if (lastSpaceIndex > -1)
                            {
                                currentVersion = currentVersion.Substring(0, lastSpaceIndex).TrimEnd();
                            }
                        }
                    }
                    versions.Add(v, currentVersion);

                    AdobeRegistrySubKey.Close();
                    if (ProgUIDSubKey != null)
                        ProgUIDSubKey.Close();
                    if (VersionSubKey != null)
                        VersionSubKey.Close();
                }
            }
            catch
            {
                OurKey.Close();
            }
            finally
            {
                if (AdobeRegistrySubKey != null)
                    AdobeRegistrySubKey.Close();
                if (ProgUIDSubKey != null)
                    ProgUIDSubKey.Close();
                if (VersionSubKey != null)
                    VersionSubKey.Close();

                OurKey.Close();
            }
            return versions;
        }

        public static void SelectWrapperByVersionInfo(int majorVersionPart)
        {
            SelectWrapperByVersionInfo(majorVersionPart, string.Empty);
        }

        /// <summary>
        /// Among wrappers with the given major version, the last one wins when either string is
        /// empty. When both are set, the first wrapper that has ExtraInfo ends the search; it is
        /// chosen only if its ExtraInfo contains extraInfo.
        /// </summary>
        public static void SelectWrapperByVersionInfo(int majorVersionPart, string extraInfo)
        {
            foreach (var item in PhotoshopWrappers)
            {
                if (item.MajorVersion == majorVersionPart)
                {
                    if (!string.IsNullOrEmpty(extraInfo) && !string.IsNullOrEmpty(item.ExtraInfo))
                    {
                        if (item.ExtraInfo.Contains(extraInfo))
                        {
                            ActiveWrapper = item;
                        }
                        break;
                    }
                    ActiveWrapper = item;
                }
            }
        }

        /// <summary>
        /// Returns the first of cs2 to cs8 found in the lowercased title, e.g. "Adobe Photoshop
        /// CS5" gives "cs5". Returns empty when no suffix is found.
        /// </summary>
        private static string GetSuffixForWindowTitle(string windowTitle)
        {
            windowTitle = windowTitle.ToLower();
            const int oldestSuffix = 2;
            const int latestSuffix = 9;

            for (int suffix = oldestSuffix; suffix < latestSuffix; suffix++)
            {
                if (windowTitle.Contains("cs" + suffix.ToString()))
                    return "cs" + suffix.ToString();
            }
            return string.Empty;

        }

        /// <summary>
        /// Clears ActiveWrapper, then matches the title suffix against each wrapper's CSIndex,
        /// ignoring case. A match without ExtraInfo is taken but can be replaced by a later match.
        /// A match with ExtraInfo is taken, and the loop stops, only if its FileVersion contains
        /// that ExtraInfo. With no match, the last major-version-9 wrapper is used, if there is
        /// one.
        /// </summary>
        public static void SelectWrapperByMainWindowTitle(string windowTitle)
        {
            string title = GetSuffixForWindowTitle(windowTitle);
            GetWrappersForInstalledPS();
            BaseCSWrapper wrapperFallBackCS9 = null;
            ActiveWrapper = null;
            foreach (var item in PhotoshopWrappers)
            {
                if (item.MajorVersion == 9)
                    wrapperFallBackCS9 = item;
                if (title != string.Empty)
                {
                    if (title.ToLower().Equals(item.CSIndex.ToLower()))
                    {
                        if (!string.IsNullOrEmpty(item.ExtraInfo))
                        {
                            if (item.CSVersionInfo == null)
                                continue;
                            if (!item.CSVersionInfo.FileVersion.ToLower().Contains(item.ExtraInfo.ToLower()))
                                continue;
                            ActiveWrapper = item;
                            break;
                        }
                        ActiveWrapper = item;
                    }
                }
            }
            if (ActiveWrapper == null && wrapperFallBackCS9 != null)
            {
                ActiveWrapper = wrapperFallBackCS9;
            }
        }

    }
}
