using PhotoshopCSApp;
using System.Windows.Forms;
using System.Drawing;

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
    private void InitializeComponent()
    {
        titleLabel = new Label();
        messageLabel = new Label();
        credentialsPanel = new CredentialsPanel();
        okBtn = new Button();
        cancelBtn = new Button();
        this.SuspendLayout();
        // 
        // titleLabel
        // 
        titleLabel.AutoSize = true;
        titleLabel.Font = new Font(Font, FontStyle.Bold);
        titleLabel.Location = new Point(14, 14);
        titleLabel.Name = "titleLabel";
        titleLabel.Size = new Size(0, 16);
        titleLabel.TabIndex = 0;
        // 
        // messageLabel
        // 
        messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        messageLabel.Location = new Point(14, 40);
        messageLabel.Name = "messageLabel";
        messageLabel.Size = new Size(424, 72);
        messageLabel.TabIndex = 1;
        // 
        // credentialsPanel
        // 
        credentialsPanel.Location = new Point(14, 118);
        credentialsPanel.Name = "credentialsPanel";
        credentialsPanel.TabIndex = 2;
        // 
        // okBtn
        // 
        okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okBtn.DialogResult = DialogResult.OK;
        okBtn.Location = new Point(222, 402);
        okBtn.Name = "okBtn";
        okBtn.Size = new Size(105, 32);
        okBtn.TabIndex = 3;
        okBtn.Text = "OK";
        okBtn.UseVisualStyleBackColor = true;
        // 
        // cancelBtn
        // 
        cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelBtn.DialogResult = DialogResult.Cancel;
        cancelBtn.Location = new Point(333, 402);
        cancelBtn.Name = "cancelBtn";
        cancelBtn.Size = new Size(105, 32);
        cancelBtn.TabIndex = 4;
        cancelBtn.Text = "Cancel";
        cancelBtn.UseVisualStyleBackColor = true;
        // 
        // CountdownForm
        // 
        AcceptButton = okBtn;
        CancelButton = cancelBtn;
        ClientSize = new Size(452, 448);
        this.Controls.Add(titleLabel);
        this.Controls.Add(messageLabel);
        this.Controls.Add(credentialsPanel);
        this.Controls.Add(okBtn);
        this.Controls.Add(cancelBtn);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = "CountdownForm";
        this.ResumeLayout(false);
        this.PerformLayout();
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
