using System.Windows.Forms;
using Daminion.LanguageManager;
using SmartObjectsUpdater;
using PhotoshopCSApp;

public sealed partial class MessageForm : Form
{
}
