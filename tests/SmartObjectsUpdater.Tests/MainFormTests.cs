using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using PhotoshopWrapper;
using Xunit;

public class MainFormTests
{
    /// <summary>
    /// Project names in the combo's own order, so asserts on them also check ordering.
    /// </summary>
    private static string[] Names(MainForm form)
    {
        return App.Get<ComboBox>(form, "comboBox").Items.Cast<string>().ToArray();
    }

    /// <summary>
    /// File names from the second column, sorted so the asserts don't depend on the order the
    /// folder was listed in.
    /// </summary>
    private static string[] Rows(MainForm form)
    {
        return App.Get<ListView>(form, "listViewPSD").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).OrderBy(n => n).ToArray();
    }

    private static string Status(MainForm form)
    {
        return App.Get<ToolStripStatusLabel>(form, "labelStatus").Text;
    }

    [Fact]
    public void StartListsTheSavedProjectsAndSelectsTheSavedOne()
    {
        string folder = App.Folder("a.psd");
        // ActiveProjectIndex is zero-based, so "1" must bring up the second project, "Two".
        using (MainForm form = App.Start(App.Xml("ActiveProjectIndex=\"1\"", new[] { "One", folder, "*.psd" }, new[] { "Two", folder, "*.psd" })))
        {
            Assert.Equal(new[] { "One", "Two" }, Names(form));
            Assert.Equal("Two", App.Get<ComboBox>(form, "comboBox").SelectedItem);
            Assert.Equal("Add", App.Get<Label>(form, "labelAddProject").Text);
            Assert.Equal("Files", App.Get<TabStrip>(form, "tabStrip").Tabs[0].Text);
        }
    }

    [Fact]
    public void AddSavesTheProjectAndSelectsIt()
    {
        string folder = App.Folder("a.psd");
        using (MainForm form = App.Start(App.Xml("", new[] { "One", folder, "*.psd" })))
        {
            App.Modal<ProjectDialog>(() => App.Raise(App.Get<Label>(form, "labelAddProject")), dialog =>
            {
                App.Get<TextBox>(dialog, "projectNameText").Text = "Two";
                App.Get<TextBox>(dialog, "folderNameText").Text = folder;
                App.Get<TextBox>(dialog, "maskFilenameText").Text = "*.psd";
                App.Get<Button>(dialog, "okBtn").PerformClick();
            });

            Assert.Equal(new[] { "One", "Two" }, Names(form));
            Assert.Equal("Two", App.Get<ComboBox>(form, "comboBox").SelectedItem);
            // Reads the file back from disk, so the new project must already be saved once the
            // dialog closes, not only when the form closes.
            Assert.Equal("Two", App.Settings(File.ReadAllText(App.SettingsFile)).ProjectList[1].ProjectName);
        }
    }

    [Fact]
    public void TheDialogRefusesAnEmptyNameOrFolderAndFlagsATakenName()
    {
        string folder = App.Folder("a.psd");
        // Each flag starts at the opposite of the expected value, so an assert can only pass if
        // the dialog code really set it.
        bool okWithoutName = true, okWithTakenName = true, takenShown = false;
        DialogResult afterEmptyFolder = DialogResult.OK;
        Func<string> message = null;
        using (MainForm form = App.Start(App.Xml("", new[] { "One", folder, "*.psd" })))
        {
            App.Modal<ProjectDialog>(() => App.Raise(App.Get<Label>(form, "labelAddProject")), dialog =>
            {
                TextBox name = App.Get<TextBox>(dialog, "projectNameText");
                Button ok = App.Get<Button>(dialog, "okBtn");
                // A name of only spaces counts as empty and must keep OK disabled.
                name.Text = "  ";
                okWithoutName = ok.Enabled;
                // "ONE" differs from the existing "One" only in case; the taken-name check ignores
                // case.
                name.Text = "ONE";
                okWithTakenName = ok.Enabled;
                takenShown = App.Get<Label>(dialog, "nameExistsLabel").Visible;
                // The folder box is left empty. The click should raise a message box, answered OK,
                // and leave the dialog open with DialogResult None.
                name.Text = "Two";
                message = App.Answer(DialogResult.OK);
                ok.PerformClick();
                afterEmptyFolder = dialog.DialogResult;
                // The refused OK leaves the dialog open, so it is closed here.
                dialog.Close();
            });

            Assert.False(okWithoutName);
            Assert.False(okWithTakenName);
            Assert.True(takenShown);
            Assert.NotNull(message());
            Assert.Equal(DialogResult.None, afterEmptyFolder);
            Assert.Equal(new[] { "One" }, Names(form));
        }
    }

    [Fact]
    public void EditRenamesTheProjectInTheList()
    {
        string folder = App.Folder("a.psd");
        // Starts false so the assert shows OK really was enabled.
        bool okForOwnName = false;
        using (MainForm form = App.Start(App.Xml("", new[] { "One", folder, "*.psd" }, new[] { "Two", folder, "*.psd" })))
        {
            App.Get<ComboBox>(form, "comboBox").SelectedIndex = 0;
            App.Modal<ProjectDialog>(() => App.Raise(App.Get<Label>(form, "labelEditProject")), dialog =>
            {
                // The project's own unchanged name must not count as taken while editing.
                okForOwnName = App.Get<Button>(dialog, "okBtn").Enabled;
                App.Get<TextBox>(dialog, "projectNameText").Text = "Uno";
                App.Get<Button>(dialog, "okBtn").PerformClick();
            });

            Assert.True(okForOwnName);
            Assert.Equal(new[] { "Uno", "Two" }, Names(form));
            Assert.Equal("Uno", App.Settings(File.ReadAllText(App.SettingsFile)).ProjectList[0].ProjectName);
        }
    }

    [Fact]
    public void RemoveAsksThenRemovesAndMovesTheSelection()
    {
        string folder = App.Folder("a.psd");
        string[][] projects = new[] { "A", "B", "C", "D" }.Select(n => new[] { n, folder, "*.psd" }).ToArray();
        // Four projects with "B" (index 1) active.
        using (MainForm form = App.Start(App.Xml("ActiveProjectIndex=\"1\"", projects)))
        {
            ComboBox combo = App.Get<ComboBox>(form, "comboBox");
            Label remove = App.Get<Label>(form, "labelRemoveProject");

            // Answering No must leave the list untouched. The question names the active project.
            Func<string> question = App.Answer(DialogResult.No);
            App.Raise(remove);
            Assert.Equal("Remove 'B' from the project list?", question());
            Assert.Equal(new[] { "A", "B", "C", "D" }, Names(form));

            App.Answer(DialogResult.Yes);
            App.Raise(remove);
            Assert.Equal(new[] { "A", "C", "D" }, Names(form));
            // Removing B at index 1 keeps the selection at index 1, which is now C.
            Assert.Equal("C", combo.SelectedItem);

            // Removing the last item, D at index 2, moves the selection back to the new last item,
            // C.
            combo.SelectedIndex = 2;
            App.Answer(DialogResult.Yes);
            App.Raise(remove);
            Assert.Equal(new[] { "A", "C" }, Names(form));
            Assert.Equal("C", combo.SelectedItem);
            Assert.Equal(new[] { "A", "C" }, App.Settings(File.ReadAllText(App.SettingsFile)).ProjectList.Select(p => p.ProjectName));
        }
    }

    [Fact]
    public void TheFileListFollowsTheMaskWithTheCountInTheStatusBar()
    {
        // notes.txt doesn't match "*.psd", so only three rows are expected.
        string folder = App.Folder("a.psd", "b.psd", "page1.psd", "notes.txt");
        // The third project points at an empty folder, which checks the no-files status and the
        // disabled Update all button.
        using (MainForm form = App.Start(App.Xml("ActiveProjectIndex=\"0\"",
            new[] { "All", folder, "*.psd" }, new[] { "Pages", folder, "page*.psd" }, new[] { "Empty", App.Folder(), "*.psd" })))
        {
            Assert.Equal(new[] { "a.psd", "b.psd", "page1.psd" }, Rows(form));
            Assert.Equal("3 file(s)", Status(form));
            Assert.Equal("PSD files (*.psd)", App.Get<ListView>(form, "listViewPSD").Columns[1].Text);

            App.Get<ComboBox>(form, "comboBox").SelectedIndex = 1;
            Assert.Equal(new[] { "page1.psd" }, Rows(form));
            Assert.Equal("1 file(s)", Status(form));

            App.Get<ComboBox>(form, "comboBox").SelectedIndex = 2;
            Assert.Empty(Rows(form));
            Assert.Equal("No PSD files found", Status(form));
            Assert.False(App.Get<Button>(form, "buttonUpdateAll").Enabled);
        }
    }

    [Fact]
    public void UpdateSendsOneScriptPerFileAndMarksTheRows()
    {
        string folder = App.Folder("a.psd", "b.psd", "c.psd");
        using (MainForm form = App.Start(App.Xml("ActiveProjectIndex=\"0\"", new[] { "P", folder, "*.psd" })))
        {
            ListView list = App.Get<ListView>(form, "listViewPSD");
            string[] files = list.Items.Cast<ListViewItem>().Select(i => Path.Combine(folder, i.SubItems[1].Text)).ToArray();
            // Records how many rows show image 1 at the moment each script is sent.
            List<int> markedWhenSent = new List<int>();

            List<string> scripts = App.Editor(() => App.Get<Button>(form, "buttonUpdateAll").PerformClick(),
                s => markedWhenSent.Add(list.Items.Cast<ListViewItem>().Count(i => i.ImageIndex == 1)));

            // One script per file in list order: the quoted normalized path, then an empty quoted
            // argument.
            Assert.Equal(files.Select(f => "\"" + PhotoshopWrapperManager.NormalizeURI(f) + "\" \"\""), scripts);
            // 0, 1, 2 means a row is marked after its own script has gone out and before the next
            // one is sent.
            Assert.Equal(new[] { 0, 1, 2 }, markedWhenSent);
            Assert.Equal("3 file(s) processed", Status(form));
            Assert.Equal(2, App.Get<TabStrip>(form, "tabStrip").SelectedTabIndex);

            // Update sends only the selected rows; here that is the second file.
            list.Items[1].Selected = true;
            scripts = App.Editor(() => App.Get<Button>(form, "buttonUpdate").PerformClick());

            Assert.Equal(new[] { "\"" + PhotoshopWrapperManager.NormalizeURI(files[1]) + "\" \"\"" }, scripts);
            Assert.Equal("1 file(s) processed", Status(form));
        }
    }

    [Fact]
    public void AMissingFileIsLoggedAndStillSent()
    {
        string folder = App.Folder("a.psd", "b.psd");
        using (MainForm form = App.Start(App.Xml("ActiveProjectIndex=\"0\"", new[] { "P", folder, "*.psd" })))
        {
            // Deleted after start, so the row is still listed when Update all runs.
            File.Delete(Path.Combine(folder, "b.psd"));

            List<string> scripts = App.Editor(() => App.Get<Button>(form, "buttonUpdateAll").PerformClick());

            Assert.Equal(2, scripts.Count);
            // The missing file adds to the log but still gets its script.
            Assert.Equal(3, PhotoshopWrapperManager.GetLog().Length);
        }
    }

    [Fact]
    public void StopSendsNoFileAfterTheCurrentOne()
    {
        string folder = App.Folder("a.psd", "b.psd", "c.psd");
        using (MainForm form = App.Start(App.Xml("ActiveProjectIndex=\"0\"", new[] { "P", folder, "*.psd" })))
        {
            // Stop is clicked from inside the first send. The current file still counts as
            // processed, but nothing further is sent.
            List<string> scripts = App.Editor(() => App.Get<Button>(form, "buttonUpdateAll").PerformClick(),
                s => App.Get<Button>(form, "buttonStop").PerformClick());

            Assert.Single(scripts);
            Assert.Equal("1 file(s) processed", Status(form));
        }
    }

    [Fact]
    public void OpenSendsTheOpenScriptForTheSelectedFile()
    {
        string folder = App.Folder("a.psd");
        using (MainForm form = App.Start(App.Xml("ActiveProjectIndex=\"0\"", new[] { "P", folder, "*.psd" })))
        {
            ListView list = App.Get<ListView>(form, "listViewPSD");
            list.Items[0].Selected = true;
            // The expected text must match the wrapper's script character for character.
            string open = "var obj = new ActiveDocument.Documents.Open(\"" + PhotoshopWrapperManager.NormalizeURI(Path.Combine(folder, "a.psd")) + "\");";

            Assert.Equal(new[] { open }, App.Editor(() => App.Raise(list, "OnDoubleClick")));
            Assert.Equal(new[] { open }, App.Editor(() => App.Get<ToolStripMenuItem>(form, "menuItemOpenInPhotoshop").PerformClick()));

            // With no active wrapper, a double-click sends nothing and doesn't throw.
            PhotoshopWrapperManager.ActiveWrapper = null;
            Assert.Empty(App.Editor(() => App.Raise(list, "OnDoubleClick")));
        }
    }

    [Fact]
    public void StateIsKeptOnCloseAndRestoredOnStart()
    {
        string folder = App.Folder("a.psd");
        string projects = App.Xml("", new[] { "One", folder, "*.psd" }, new[] { "Two", folder, "*.psd" });
        Rectangle bounds;
        using (MainForm form = App.Start(projects))
        {
            App.Get<ComboBox>(form, "comboBox").SelectedIndex = 0;
            App.Get<TabStrip>(form, "tabStrip").SelectedTabIndex = 1;
            form.Bounds = new Rectangle(30, 40, 300, 500);
            bounds = form.Bounds;
            // Closing writes the selection, tab and bounds to the settings file.
            form.Close();
        }

        // Starts from the file the first form wrote, so the state makes a full round trip through
        // disk.
        using (MainForm form = App.Start(File.ReadAllText(App.SettingsFile)))
        {
            Assert.Equal(bounds, form.Bounds);
            Assert.Equal("One", App.Get<ComboBox>(form, "comboBox").SelectedItem);
            Assert.Equal(1, App.Get<TabStrip>(form, "tabStrip").SelectedTabIndex);
        }
    }

    [Fact]
    public void StartPullsOffScreenBoundsBackAndReopensTheResultsTabOnTheFiles()
    {
        Rectangle screen = Screen.PrimaryScreen.Bounds;
        // Bounds starting left of and above the screen and larger than it are clamped to the
        // primary screen. A saved tab 2 is not restored; the Files tab (0) opens instead.
        using (MainForm form = App.Start(App.Xml("FormBounds=\"-40,-30,20000,20000\" ActivePageIndex=\"2\"")))
        {
            Assert.Equal(new Rectangle(0, 0, screen.Width, screen.Height), form.Bounds);
            Assert.Equal(0, App.Get<TabStrip>(form, "tabStrip").SelectedTabIndex);
        }
        // A location far off screen is pulled back so 50 pixels stay visible. On a 1920x1080
        // screen that is (1870, 1030).
        using (MainForm form = App.Start(App.Xml("FormBounds=\"20000,20000,300,400\"")))
        {
            Assert.Equal(new Point(screen.Width - 50, screen.Height - 50), form.Location);
        }
    }

    [Fact]
    public void AMalformedSettingsFileGivesDefaults()
    {
        // Truncated XML must not throw: no projects, tab 1 selected, and the no-PSD label showing
        // on tab 0.
        using (MainForm form = App.Start("<Settings ActiveProjectIndex="))
        {
            Assert.Empty(Names(form));
            Assert.Equal(1, App.Get<TabStrip>(form, "tabStrip").SelectedTabIndex);
            App.Get<TabStrip>(form, "tabStrip").SelectedTabIndex = 0;
            Assert.True(App.Get<Label>(form, "labelNoPSD").Visible);
        }
    }
}
