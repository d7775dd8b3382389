/*
 * Tests PhotoshopWrapperManager, whose wrapper list, active wrapper and log are static and shared
 * by every test. Each test therefore reloads the wrappers or sets ActiveWrapper first. Version and
 * server pairs are given through App.Register and read back by the registry lookups, which choose
 * a wrapper, derive each server's folder and decide which servers count as installed. Further
 * cases cover launching with no wrapper, calls on wrappers that were never launched, and the
 * script that opens a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Interop.Common;
using PhotoshopWrapper;
using Xunit;

public class WrapperTests
{
    /// <summary>
    /// Pairs a major version with the server command line registered for it.
    /// </summary>
    private static KeyValuePair<int, string> Version(int major, string server)
    {
        return new KeyValuePair<int, string>(major, server);
    }

    private static void Init()
    {
        PhotoshopWrapperManager.Init(AppDomain.CurrentDomain.BaseDirectory);
    }

    [Fact]
    public void InitLoadsTheFourWrappersFromTheProgramFolder()
    {
        int count = PhotoshopWrapperManager.Init(AppDomain.CurrentDomain.BaseDirectory);

        Assert.Equal(4, count);
        // Sorted first, since the load order of the four wrappers is not fixed.
        Assert.Equal(new[] { 9, 10, 11, 12 }, PhotoshopWrapperManager.PhotoshopWrappers.Select(w => w.MajorVersion).OrderBy(v => v));
    }

    [Fact]
    public void AutoSelectTakesTheHighestRegisteredVersion()
    {
        Init();
        // Cleared so that a -1 result shows that no wrapper was chosen, not one left by an earlier
        // test.
        PhotoshopWrapperManager.ActiveWrapper = null;
        App.Register();
        Assert.Equal(-1, PhotoshopWrapperManager.AutoSelectWrapperFromRegistry());
        Assert.Null(PhotoshopWrapperManager.ActiveWrapper);

        App.Register(Version(9, @"C:\CS2\Photoshop.exe"), Version(11, @"C:\CS4\Photoshop.exe"));
        Assert.Equal(11, PhotoshopWrapperManager.AutoSelectWrapperFromRegistry());
        Assert.Equal(11, PhotoshopWrapperManager.ActiveWrapper.MajorVersion);

        // The result is 10, not 11, which shows this call replaces the versions registered before.
        App.Register(Version(10, @"C:\Adobe Photoshop 7.0.1\Photoshop.exe /automation"));
        Assert.Equal(10, PhotoshopWrapperManager.AutoSelectWrapperFromRegistry());
        Assert.Equal(10, PhotoshopWrapperManager.ActiveWrapper.MajorVersion);
    }

    [Fact]
    public void TheRegistryGivesEachVersionTheFolderOfItsServer()
    {
        App.Register(Version(10, @"C:\Adobe Photoshop 7.0.1\Photoshop.exe /automation"), Version(12, "editor"));

        Dictionary<int, string> versions = PhotoshopWrapperManager.GetPhotoshopVersionsFromRegistry();

        Assert.Equal(new[] { 10, 12 }, versions.Keys.OrderBy(v => v));
        // The executable name and the /automation switch are dropped, while the spaces and dots in
        // the folder are kept.
        Assert.Equal(@"C:\Adobe Photoshop 7.0.1", versions[10]);
        // A server with no folder part comes back unchanged.
        Assert.Equal("editor", versions[12]);
    }

    [Fact]
    public void OnlyAWrapperWhoseRegisteredServerExistsCountsAsInstalled()
    {
        string editor = Path.Combine(App.Folder("Photoshop.exe"), "Photoshop.exe");
        // Version 12 points at an existing file, and version 11 at the same path with ".missing"
        // added.
        App.Register(Version(12, editor + " /automation"), Version(11, editor + ".missing /automation"));
        Init();

        Assert.Equal(new[] { 12 }, PhotoshopWrapperManager.GetWrappersForInstalledPS().Select(w => w.MajorVersion));
    }

    [Fact]
    public void SelectByWindowTitleTakesTheNamedReleaseOrFallsBackToTheMajorVersion9Wrapper()
    {
        Init();

        PhotoshopWrapperManager.SelectWrapperByMainWindowTitle("Adobe Photoshop CS4");
        Assert.Equal(11, PhotoshopWrapperManager.ActiveWrapper.MajorVersion);

        // An unknown release name falls back to the major version 9 wrapper.
        PhotoshopWrapperManager.SelectWrapperByMainWindowTitle("Adobe Photoshop CS8");
        Assert.Equal(9, PhotoshopWrapperManager.ActiveWrapper.MajorVersion);
    }

    [Fact]
    public void LaunchAnswersFalseWithNoWrapper()
    {
        PhotoshopWrapperManager.ActiveWrapper = null;
        // The log is cleared first so that the single entry comes from this failed launch.
        PhotoshopWrapperManager.ClearLog();

        Assert.False(PhotoshopWrapperManager.LaunchPhotoshop());
        Assert.Single(PhotoshopWrapperManager.GetLog());
    }

    [Fact]
    public void AWrapperThatWasNotLaunchedThrowsNotInitialized()
    {
        Init();
        foreach (BaseCSWrapper wrapper in PhotoshopWrapperManager.PhotoshopWrappers)
        {
            Assert.Equal(LogException.MsgPhotoshopIsNotInitialized, Assert.Throws<LogException>(() => wrapper.DoJavaScript("1")).Message);
            Assert.Equal(LogException.MsgPhotoshopIsNotInitialized, Assert.Throws<LogException>(() => wrapper.DoJavaScriptFile("a.jsx")).Message);
        }
    }

    [Fact]
    public void TheOpenScriptNamesTheFileAsNormalizeURIWritesItEscaped()
    {
        Init();
        PhotoshopWrapperManager.SelectWrapperByVersionInfo(12);

        List<string> scripts = App.Editor(() => PhotoshopWrapperManager.RunScript_OpenPSDImage(@"C:\my ""docs""\x.psd"));

        // "C:" becomes "/C|" and backslashes become slashes, while the quotes stay unescaped.
        Assert.Equal(@"/C|/my ""docs""/x.psd", PhotoshopWrapperManager.NormalizeURI(@"C:\my ""docs""\x.psd"));
        // Inside the script literal, each quote in the path is escaped with a backslash.
        Assert.Equal(new[] { @"var obj = new ActiveDocument.Documents.Open(""/C|/my \""docs\""/x.psd"");" }, scripts);
    }
}
