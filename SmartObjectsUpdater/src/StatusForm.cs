/*
 * Builds the status dialog by running its designer-generated layout code.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using PhotoshopCSApp;

public sealed partial class StatusForm: Form
{
    public StatusForm()
    {
        InitializeComponent();
    }
}
