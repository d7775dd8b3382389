using PhotoshopCSApp;
using System.Windows.Forms;
using Daminion.LanguageManager;

public sealed partial class CountdownForm : Form
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button okBtn;
    private System.Windows.Forms.Button cancelBtn;
    private System.Windows.Forms.Label titleLabel;
    private System.Windows.Forms.Label messageLabel;
    private CredentialsPanel credentialsPanel;

    private int TimerCounter = 30;

    public CountdownForm()
    {
        InitializeComponent();
    }
    public CountdownForm(int timeOutSec)
    {
        InitializeComponent();
        TimerCounter = timeOutSec;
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
