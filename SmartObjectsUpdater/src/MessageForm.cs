using System.Windows.Forms;
using SmartObjectsUpdater;
using PhotoshopCSApp;

public sealed partial class MessageForm : Form
{
}
