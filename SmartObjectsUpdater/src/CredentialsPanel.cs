/*
 * A user control that takes a login and password and writes both, passed through
 * Crypto.DESEncrypt, as values under the current user's registry key via
 * ShellHelper.SaveRegistryValue. A separate clickable label opens a fixed web address through
 * Process.Start. The control captions and names come from StringResources lookups.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PhotoshopCSApp;

public sealed class CredentialsPanel: UserControl
{
    private System.ComponentModel.IContainer components = null;
    private GroupBox callGroupBox;
    private Label loginLabel;
    private TextBox passwordText;
    private Label passwordLabel;
    private TextBox loginText;
    private Label descriptionLabel;
    private Button setCallBtn;
    private Label defaultLinkLabel;

    public CredentialsPanel()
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

    private void InitializeComponent()
    {
        callGroupBox = new GroupBox();
        defaultLinkLabel = new Label();
        setCallBtn = new Button();
        descriptionLabel = new Label();
        loginLabel = new Label();
        passwordText = new TextBox();
        passwordLabel = new Label();
        loginText = new TextBox();
        callGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // callGroupBox
        // 
        callGroupBox.Controls.Add(defaultLinkLabel);
        callGroupBox.Controls.Add(setCallBtn);
        callGroupBox.Controls.Add(descriptionLabel);
        callGroupBox.Controls.Add(loginLabel);
        callGroupBox.Controls.Add(passwordText);
        callGroupBox.Controls.Add(passwordLabel);
        callGroupBox.Controls.Add(loginText);
        callGroupBox.Location = new Point(3, 3);
        callGroupBox.Name = StringResources.GetString(262609781);
        callGroupBox.Size = new Size(404, 262);
        callGroupBox.TabIndex = 13;
        callGroupBox.TabStop = false;
        callGroupBox.Text = StringResources.GetString(262609765);
        // 
        // defaultLinkLabel
        // 
        defaultLinkLabel.AutoSize = true;
        defaultLinkLabel.Cursor = Cursors.Hand;
        defaultLinkLabel.ForeColor = Color.MediumBlue;
        defaultLinkLabel.Location = new Point(13, 59);
        defaultLinkLabel.Name = StringResources.GetString(262606812);
        defaultLinkLabel.Size = new Size(116, 16);
        defaultLinkLabel.TabIndex = 14;
        defaultLinkLabel.Text = StringResources.GetString(262605047);
        defaultLinkLabel.Click += new EventHandler(defaultClick);
        // 
        // setCallBtn
        // 
        setCallBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        setCallBtn.Location = new Point(16, 209);
        setCallBtn.Name = StringResources.GetString(262609805);
        setCallBtn.Size = new Size(105, 32);
        setCallBtn.TabIndex = 13;
        setCallBtn.Text = StringResources.GetString(262609795);
        setCallBtn.UseVisualStyleBackColor = true;
        setCallBtn.Click += new EventHandler(setCallBtn_Click);
        // 
        // descriptionLabel
        // 
        descriptionLabel.AutoSize = true;
        descriptionLabel.Location = new Point(13, 36);
        descriptionLabel.Name = StringResources.GetString(262605763);
        descriptionLabel.Size = new Size(277, 16);
        descriptionLabel.TabIndex = 12;
        descriptionLabel.Text = StringResources.GetString(262609840);
        // 
        // loginLabel
        // 
        loginLabel.AutoSize = true;
        loginLabel.Location = new Point(13, 97);
        loginLabel.Name = StringResources.GetString(262609919);
        loginLabel.Size = new Size(123, 16);
        loginLabel.TabIndex = 11;
        loginLabel.Text = StringResources.GetString(262609906);
        // 
        // passwordText
        // 
        passwordText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        passwordText.Location = new Point(16, 173);
        passwordText.Name = StringResources.GetString(262609429);
        passwordText.Size = new Size(370, 22);
        passwordText.TabIndex = 10;
        // 
        // passwordLabel
        // 
        passwordLabel.AutoSize = true;
        passwordLabel.Location = new Point(13, 151);
        passwordLabel.Name = StringResources.GetString(262609418);
        passwordLabel.Size = new Size(109, 16);
        passwordLabel.TabIndex = 11;
        passwordLabel.Text = StringResources.GetString(262609465);
        // 
        // loginText
        // 
        loginText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        loginText.Location = new Point(16, 120);
        loginText.Name = StringResources.GetString(262609441);
        loginText.Size = new Size(370, 22);
        loginText.TabIndex = 10;
        // 
        // CredentialsPanel
        // 
        this.AccessibleName = StringResources.GetString(262609494);
        this.AutoScaleMode = AutoScaleMode.None;
        this.AutoSize = true;
        this.Controls.Add(callGroupBox);
        this.Name = StringResources.GetString(262609494);
        this.Size = new Size(419, 272);
        callGroupBox.ResumeLayout(false);
        callGroupBox.PerformLayout();
        this.ResumeLayout(false);
    }

    private void setCallBtn_Click(object sender, EventArgs e)
    {
        string user = loginText.Text.Trim();
        string pswd = passwordText.Text.Trim();
        // Both trimmed fields must be non-empty; otherwise the click does nothing and no value is
        // written.
        if (user.Length == 0 || pswd.Length == 0) return;
        // Each value is encrypted before it is written, and the two writes are separate calls.
        ShellHelper.SaveRegistryValue("AESOCallUserName", Crypto.DESEncrypt(user));
        ShellHelper.SaveRegistryValue("AESOCallPassword", Crypto.DESEncrypt(pswd));
        MessageBox.Show("Warning! Changes will be applied after Photoshop app is restarted!");
    }

    private void defaultClick(object sender, EventArgs e)
    {
        string url = "http://peldania.com/interactivemovies/AESOCall";
        try
        {
            System.Diagnostics.Process.Start(url);
        }
        catch (System.ComponentModel.Win32Exception win32Exc)
        {
            // Only a Win32Exception with this error code shows its message; any other
            // Win32Exception is dropped without feedback.
            if (win32Exc.ErrorCode == -2147467259)
            {
                MessageBox.Show(win32Exc.Message);
            }
        }
        catch (Exception exc)
        {
            MessageBox.Show(exc.Message);
        }
    }
}
