using System.Windows.Forms;
using PhotoshopWrapper;
using PhotoshopCSApp;

public sealed partial class AboutForm : Form
{
}
