using PhotoshopCSApp;
using System.Windows.Forms;
using System.Drawing;

sealed partial class AboutForm
{
    private System.ComponentModel.IContainer components = null;
    public bool IsTestBuild = false;
    private System.Windows.Forms.Label titleLabel1;
    private System.Windows.Forms.Button okBtn;
    private System.Windows.Forms.PictureBox pictureBox1;
    public AboutForm(bool demoVersion)
    {
        InitializeComponent();
        this.Text = ProductName + " " + ProductVersion;
        if (demoVersion)
        {
            this.Text += " (demo)";
        }
        PhotoshopWrapper.PhotoshopWrapperManager.Init(Application.StartupPath);
    }
    private void InitializeComponent()
    {
        titleLabel1 = new Label();
        okBtn = new Button();
        pictureBox1 = new PictureBox();
        ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
        this.SuspendLayout();
        // 
        // pictureBox1
        // 
        pictureBox1.Location = new Point(14, 14);
        pictureBox1.Name = "pictureBox1";
        pictureBox1.Size = new Size(64, 64);
        pictureBox1.TabIndex = 0;
        pictureBox1.TabStop = false;
        // 
        // titleLabel1
        // 
        titleLabel1.AutoSize = true;
        titleLabel1.Location = new Point(92, 14);
        titleLabel1.Name = "titleLabel1";
        titleLabel1.Size = new Size(0, 16);
        titleLabel1.TabIndex = 1;
        // 
        // okBtn
        // 
        okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okBtn.DialogResult = DialogResult.OK;
        okBtn.Location = new Point(236, 100);
        okBtn.Name = "okBtn";
        okBtn.Size = new Size(105, 32);
        okBtn.TabIndex = 2;
        okBtn.Text = "OK";
        okBtn.UseVisualStyleBackColor = true;
        // 
        // AboutForm
        // 
        AcceptButton = okBtn;
        ClientSize = new Size(355, 146);
        this.Controls.Add(pictureBox1);
        this.Controls.Add(titleLabel1);
        this.Controls.Add(okBtn);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = "AboutForm";
        ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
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
