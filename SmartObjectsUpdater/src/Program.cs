using System;
using System.Windows.Forms;
using PhotoshopWrapper;

static class Program
{
    [STAThread]
    static void Main()
    {
        LanguageManager.LM.AutoSelectCulture();
        PhotoshopWrapperManager.Init(Application.StartupPath);
        PhotoshopWrapperManager.AutoSelectWrapperFromRegistry();
        Application.Run(new MainForm(false));
    }
}
