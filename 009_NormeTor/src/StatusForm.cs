using System.Windows.Forms;
using Daminion.LanguageManager;
using Microsoft.Win32;
using PhotoshopCSApp;

public sealed partial class StatusForm: Form
{
    public StatusForm()
    {
        InitializeComponent();
    }
}
