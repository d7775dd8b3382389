using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.Win32;
using PhotoshopWrapper;
using SmartObjectsUpdater;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program's parts as Program.Main joins them, with the settings file and Mono's
/// registry in a temporary folder, and drives its windows.
/// </summary>
static class App
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "sou-tests-" + Guid.NewGuid().ToString("N"));
    private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    private static Exception failure;

    static App()
    {
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
    }

    public static string SettingsFile
    {
        get { return (string)typeof(Settings).GetProperty("SettingsPath", Hidden).GetValue(null); }
    }

    /// <summary>
    /// Writes the settings file (removes it when xml is null) and has Settings.Instance read it anew.
    /// </summary>
    public static Settings Settings(string xml)
    {
        if (xml == null)
        {
            File.Delete(SettingsFile);
        }
        else
        {
            File.WriteAllText(SettingsFile, xml);
        }
        typeof(Settings).GetField("_instance", Hidden).SetValue(null, null);
        return SmartObjectsUpdater.Settings.Instance;
    }

    public static string Xml(string attributes, params string[][] projects)
    {
        return "<Settings " + attributes + "><ProjectList>" +
            string.Concat(projects.Select(p => "<ProjectList ProjectName=\"" + p[0] + "\" Folder=\"" + p[1] + "\" FilenameMask=\"" + p[2] + "\" />")) +
            "</ProjectList></Settings>";
    }

    public static string Folder(params string[] files)
    {
        string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        foreach (string file in files)
        {
            File.WriteAllText(Path.Combine(folder, file), string.Empty);
        }
        return folder;
    }

    /// <summary>
    /// Loads the wrappers from the program's folder, selects the CS5 one and opens the main window.
    /// </summary>
    public static MainForm Start(string settingsXml)
    {
        Settings(settingsXml);
        LanguageManager.LM.SetDefaultCulture();
        PhotoshopWrapperManager.Init(AppDomain.CurrentDomain.BaseDirectory);
        PhotoshopWrapperManager.SelectWrapperByVersionInfo(12);
        MainForm form = new MainForm(false);
        form.Show();
        Application.DoEvents();
        return form;
    }

    public static T Get<T>(object owner, string field)
    {
        return (T)owner.GetType().GetField(field, Hidden).GetValue(owner);
    }

    /// <summary>
    /// Raises a control's Click, or another of its events, as a user would.
    /// </summary>
    public static void Raise(Control control, string method = "OnClick")
    {
        if (control.Enabled)
        {
            typeof(Control).GetMethod(method, Hidden).Invoke(control, new object[] { EventArgs.Empty });
        }
    }

    /// <summary>
    /// Runs show, which opens a modal window of type T, and act on that window once it shows.
    /// </summary>
    public static void Modal<T>(Action show, Action<T> act) where T : Form
    {
        failure = null;
        WhenShown(f => f is T, f => act((T)f));
        show();
        if (failure != null)
        {
            ExceptionDispatchInfo.Capture(failure).Throw();
        }
    }

    /// <summary>
    /// Answers the next message box with the given button; returns a function that gives its text.
    /// </summary>
    public static Func<string> Answer(DialogResult answer)
    {
        string text = null;
        WhenShown(f => f.GetType().Name == "MessageBoxForm", f =>
        {
            text = (string)f.GetType().GetField("msgbox_text", Hidden).GetValue(f);
            f.GetType().GetMethod(answer + "Click", Hidden | BindingFlags.IgnoreCase).Invoke(f, new object[] { f, EventArgs.Empty });
        });
        return () => text;
    }

    private static void WhenShown(Func<Form, bool> match, Action<Form> act)
    {
        Timer timer = new Timer { Interval = 20 };
        timer.Tick += delegate
        {
            Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
            if (form == null)
            {
                return;
            }
            timer.Dispose();
            try
            {
                act(form);
            }
            catch (Exception e)
            {
                failure = e;
                form.Close();
            }
        };
        timer.Start();
    }

    /// <summary>
    /// Gives the scripts that reach the editor stand-in while run runs; sent is called as each arrives.
    /// </summary>
    public static List<string> Editor(Action run, Action<string> sent = null)
    {
        EditorOutput output = new EditorOutput { Sent = sent };
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.Scripts;
    }

    private class EditorOutput : StringWriter
    {
        public readonly List<string> Scripts = new List<string>();
        public Action<string> Sent;

        public override void WriteLine(string value)
        {
            Scripts.Add(value);
            if (Sent != null)
            {
                Sent(value);
            }
        }
    }

    /// <summary>
    /// Registers an editor version in Mono's registry as an installed editor does, after clearing the
    /// versions registered before.
    /// </summary>
    public static void Register(params KeyValuePair<int, string>[] versions)
    {
        foreach (string key in Registry.ClassesRoot.GetSubKeyNames())
        {
            Registry.ClassesRoot.DeleteSubKeyTree(key);
        }
        foreach (KeyValuePair<int, string> version in versions)
        {
            string clsid = "{00000000-0000-0000-0000-0000000000" + version.Key + "}";
            Registry.ClassesRoot.CreateSubKey(@"Photoshop.Application." + version.Key + @"\CLSID").SetValue("", clsid);
            Registry.ClassesRoot.CreateSubKey(@"Photoshop.Application." + version.Key + @"\CurVer").SetValue("", clsid);
            Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid + @"\LocalServer32").SetValue("", version.Value);
        }
    }
}
