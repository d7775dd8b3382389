/*
 * Loads an encrypted script template from disk, then fills it in for each file and runs it through
 * PhotoshopWrapperManager. LoadScript must be called before ExecuteScript, because the template
 * starts out empty. ExecuteScript replaces two placeholders, runs the result, logs success or
 * failure, and reports the outcome through its out flag.
 */
using System.IO;
using System.Text;
using PhotoshopCSApp;
using PhotoshopWrapper;

public sealed class ScriptRunner
{
    private static string script = string.Empty;

    public static void LoadScript()
    {
        string res = FileToString(@"epd\script_for_download.jsx");

        script = Crypto.DecryptStringAES(res, @"DAM");
    }

    #region File to String

    /// <summary>
    /// Rebuilds the text line by line with AppendLine, so every line, including the last, ends with
    /// Environment.NewLine.
    /// </summary>
    private static string FileToString(string path)
    {
        // Read file using StreamReader. Reads file line by line
        StringBuilder sb = new StringBuilder();
        string ln;
        using (StreamReader sr = new StreamReader(path))
        {
            while ((ln = sr.ReadLine()) != null)
            {
                sb.AppendLine(ln);
            }
            sr.Close();
        }
        return sb.ToString();
    }

    #endregion

    public static string ExecuteScript(string pathToReplace, string logPath, out bool result)
    {
        string fileName = Path.GetFileName(pathToReplace);
        // A missing file is only logged; the script still runs.
        if (!File.Exists(pathToReplace))
        {
            PhotoshopWrapperManager.AddToLog(string.Format(LanguageManager.LM.Get()[StringResources.GetString(262605062)], fileName));
        }
        // The target path is normalized and quoted for %%_1; the log path is quoted but not
        // normalized for %%_2.
        pathToReplace = "\"" + PhotoshopWrapper.PhotoshopWrapperManager.NormalizeURI(pathToReplace) + "\"";
        string newScript = script.Replace("%%_1", pathToReplace);
        newScript = newScript.Replace("%%_2", @"""" + logPath + @"""");

        try
        {
            string exec = PhotoshopWrapper.PhotoshopWrapperManager.RunScript(newScript);

            PhotoshopWrapper.PhotoshopWrapperManager.AddToLog(
                string.Format(LanguageManager.LM.Get()[StringResources.GetString(262605173)], fileName));
            result = true;

            return exec;
        }
        catch (System.Exception exc)
        {
            PhotoshopWrapper.PhotoshopWrapperManager.AddToLog(
                string.Format(LanguageManager.LM.Get()[StringResources.GetString(262605215)],
                    fileName, exc.Message));
            result = false;

            // On failure, this returns the log path instead of the script output, so callers must
            // check result to know which one they got.
            return logPath;
        }
    }
}
