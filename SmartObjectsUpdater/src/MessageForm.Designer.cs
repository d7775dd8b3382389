using System.ComponentModel;
using System.Windows.Forms;
using SmartObjectsUpdater;
using System.Drawing;

public sealed partial class MessageForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button okBtn;
    private System.Windows.Forms.Label messageLabel;
    public MessageForm()
    {
        InitializeComponent();
    }
    private void InitializeComponent()
    {
        messageLabel = new Label();
        okBtn = new Button();
        this.SuspendLayout();
        // 
        // messageLabel
        // 
        messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        messageLabel.Location = new Point(14, 14);
        messageLabel.Name = "messageLabel";
        messageLabel.Size = new Size(327, 72);
        messageLabel.TabIndex = 0;
        // 
        // okBtn
        // 
        okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okBtn.DialogResult = DialogResult.OK;
        okBtn.Location = new Point(236, 100);
        okBtn.Name = "okBtn";
        okBtn.Size = new Size(105, 32);
        okBtn.TabIndex = 1;
        okBtn.Text = "OK";
        okBtn.UseVisualStyleBackColor = true;
        // 
        // MessageForm
        // 
        AcceptButton = okBtn;
        ClientSize = new Size(355, 146);
        this.Controls.Add(messageLabel);
        this.Controls.Add(okBtn);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = "MessageForm";
        this.ResumeLayout(false);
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
