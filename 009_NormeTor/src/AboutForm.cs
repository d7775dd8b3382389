using System.Windows.Forms;
using PhotoshopWrapper;
using PhotoshopCSApp;
using Daminion.LanguageManager;

public sealed partial class AboutForm : Form
{
}
