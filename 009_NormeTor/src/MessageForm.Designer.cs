using System.ComponentModel;
using System.Windows.Forms;
using Daminion.LanguageManager;
using SmartObjectsUpdater;

public sealed partial class MessageForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button okBtn;
    private System.Windows.Forms.Label messageLabel;
    public MessageForm()
    {
        InitializeComponent();
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
