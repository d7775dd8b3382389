/*
 * Checks five standalone pieces: culture-dependent text lookup, an AES string round trip, project
 * settings keyed by name regardless of case, dialogs closed through their buttons, and a cracker
 * that measures text box heights per font. The culture test changes the thread culture that other
 * tests share, and it restores it in a finally block.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LanguageManager;
using NormeTor.Daminion.ClientCommon.Classes;
using PhotoshopCSApp;
using PhotoshopWrapper;
using SmartObjectsUpdater;
using Xunit;

public class PartsTests
{
    [Fact]
    public void TextsFollowTheCulture()
    {
        // Saved so the finally block can put it back even when an assertion fails midway.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        try
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            LM.AutoSelectCulture();
            Assert.Equal("Добавить", LM.Get()["Main.AddLabel.Text"]);
            // An unknown key yields an empty string instead of throwing.
            Assert.Equal(string.Empty, LM.Get()["No.Such.Key"]);

            // A culture with no texts of its own, as de-DE here, gets the English text.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            LM.AutoSelectCulture();
            Assert.Equal("Add", LM.Get()["Main.AddLabel.Text"]);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
            LM.SetDefaultCulture();
        }
    }

    [Fact]
    public void AesDecryptsWhatItEncryptsAndRefusesEmptyInput()
    {
        // The plaintext and key stay the same across the round trip, so a match proves decryption
        // reverses encryption.
        string cipher = Crypto.EncryptStringAES("%%_1 text", "DAM");

        Assert.NotEqual("%%_1 text", cipher);
        Assert.Equal("%%_1 text", Crypto.DecryptStringAES(cipher, "DAM"));
        // Empty plaintext, empty key and empty ciphertext are all refused with
        // ArgumentNullException, not ArgumentException.
        Assert.Throws<ArgumentNullException>(() => Crypto.EncryptStringAES("", "DAM"));
        Assert.Throws<ArgumentNullException>(() => Crypto.EncryptStringAES("text", ""));
        Assert.Throws<ArgumentNullException>(() => Crypto.DecryptStringAES("", "DAM"));
    }

    [Fact]
    public void SettingsKeepOneProjectPerNameWhateverItsCase()
    {
        Settings settings = App.Settings(null);
        int added = 0, removed = 0;
        settings.AddedProject += (s, e) => added++;
        settings.RemovedProject += (s, e) => removed++;

        // The event counters start at zero, so the final counts show exactly one add and one
        // remove.
        ProjectInfo first = settings.Add("Site", "a", "*.psd");

        // A name that differs only in case returns the existing project and ignores the new folder
        // and filter ("b", "*.jpg"), raising no second AddedProject.
        Assert.Same(first, settings.Add("SITE", "b", "*.jpg"));
        Assert.Equal("a", first.Folder);
        // An unknown name removes nothing and raises no RemovedProject, while "site" still matches
        // "Site".
        settings.Remove("nothing");
        settings.Remove("site");
        Assert.Empty(settings.ProjectList);
        Assert.Equal(1, added);
        Assert.Equal(1, removed);
    }

    [Fact]
    public void TheDialogsThatNothingOpensEachOpenAndClose()
    {
        using (AboutForm about = new AboutForm(true))
        {
            Assert.EndsWith(" (demo)", about.Text);
            // The second delegate receives the shown form, and clicking okBtn ends ShowDialog with
            // OK.
            App.Modal<AboutForm>(() => about.ShowDialog(), f => App.Get<Button>(f, "okBtn").PerformClick());
            Assert.Equal(DialogResult.OK, about.DialogResult);
        }
        foreach (Form form in new Form[] { new MessageForm(), new StatusForm(), new CountdownForm() })
        {
            using (form)
            {
                App.Modal<Form>(() => form.ShowDialog(), f => App.Get<Button>(f, "okBtn").PerformClick());
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }
        // With a count given, the cancel button ends the dialog with Cancel.
        using (CountdownForm countdown = new CountdownForm(5))
        {
            App.Modal<CountdownForm>(() => countdown.ShowDialog(), f => App.Get<Button>(f, "cancelBtn").PerformClick());
            Assert.Equal(DialogResult.Cancel, countdown.DialogResult);
        }
    }

    [Fact]
    public void TheCrackerMeasuresATextBoxOncePerFont()
    {
        using (Font font = new Font(FontFamily.GenericSansSerif, 12f))
        using (Font other = new Font(FontFamily.GenericSansSerif, 20f))
        {
            MSSonOfABitchContentsResizedEventCracker cracker = MSSonOfABitchContentsResizedEventCracker.Instance(font);

            Assert.True(cracker.TextBoxHeight > 0);
            // The same font returns the cached instance, so the text box is measured once per
            // font.
            Assert.Same(cracker, MSSonOfABitchContentsResizedEventCracker.Instance(font));
            // A 20pt font must give a taller box than 12pt.
            Assert.True(MSSonOfABitchContentsResizedEventCracker.Instance(other).TextBoxHeight > cracker.TextBoxHeight);
        }
    }

    [Fact]
    public void TheCrackerTakesItsMeasuringControlsOffTheOpenFormAgain()
    {
        using (Form form = new Form())
        using (Font font = new Font(FontFamily.GenericSansSerif, 14f))
        using (Font other = new Font(FontFamily.GenericSansSerif, 16f))
        {
            form.Show();
            // Takes the first open form from Application.OpenForms rather than assuming it is the
            // form shown above.
            Form first = Application.OpenForms[0];
            int controls = first.Controls.Count;

            Assert.True(MSSonOfABitchContentsResizedEventCracker.Instance(font).TextBoxHeight > 0);
            // The 14pt measurement leaves no extra control on the form.
            Assert.Equal(controls, first.Controls.Count);

            MSSonOfABitchContentsResizedEventCracker cracker = MSSonOfABitchContentsResizedEventCracker.Instance(other);
            // EditBoxHeight stays 0 until a ContentsResized event arrives.
            Assert.Equal(0, cracker.EditBoxHeight);
            // At this point the 16pt measuring control is the form's last control, and its first
            // child is taken as the rich text box.
            Control box = first.Controls[first.Controls.Count - 1].Controls[0];
            // OnContentsResized is protected, so reflection raises the event as if the box had
            // resized to a height of 17.
            typeof(RichTextBox).GetMethod("OnContentsResized", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(box, new object[] { new ContentsResizedEventArgs(new Rectangle(0, 0, 50, 17)) });
            // Runs pending messages so anything the handler posted back finishes before the height
            // and control count are checked.
            Application.DoEvents();

            Assert.Equal(17, cracker.EditBoxHeight);
            Assert.Equal(controls, first.Controls.Count);
        }
    }
}
