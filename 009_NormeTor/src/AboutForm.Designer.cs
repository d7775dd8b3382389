using PhotoshopCSApp;
using System.Windows.Forms;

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
        PhotoshopWrapper.PhotoshopWrapperManager.Init("^(\\w*)(_\\w*)*$");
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
