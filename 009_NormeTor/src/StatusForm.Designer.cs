using System.ComponentModel;
using Microsoft.Win32;

sealed partial class StatusForm
{
    private IContainer components = null;
    private System.Windows.Forms.Button okBtn;
    private System.Windows.Forms.Label titleLabel;
    private System.Windows.Forms.Label messageLabel;
    private CredentialsPanel credentialsPanel;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
