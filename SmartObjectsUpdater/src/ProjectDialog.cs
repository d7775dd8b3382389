/*
 * A modal dialog for creating or editing a project's name, folder and filename mask. Before
 * showing it, callers set IsExistingProject and Project so that the Load handler can fill the
 * fields and remember the old name. They also attach listeners through AddNameCheckListener: each
 * edit of the name raises projectNameChange, and a listener sets NameEventArgs.Flag to report a
 * clash, which disables OK. After the dialog closes, callers read the results through
 * GetProjectName, GetFolder and GetFilenameMask. At load, the captions are replaced with text from
 * LanguageManager.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using PhotoshopCSApp;

public sealed class ProjectDialog : Form
{
    /// <summary>
    /// Start folder for the browse dialog; it is overwritten with each folder the user picks, so
    /// the next browse opens there.
    /// </summary>
    internal string SelectedPath;

    /// <summary>
    /// Raised only from projectNameText_TextChanged; the Flag that listeners set decides whether OK
    /// is enabled.
    /// </summary>
    private EventHandler<NameEventArgs> projectNameChange;
    internal bool IsExistingProject;
    public SmartObjectsUpdater.ProjectInfo Project;

    private System.ComponentModel.IContainer components = null;
    private TextBox projectNameText;
    private Button okBtn;
    private Button cancelBtn;
    private Label projectNameLabel;
    private TextBox folderNameText;
    private Label folderLabel;
    private Button browseBtn;
    private Label helpLinkLabel;
    private Label folderHintLabel;
    private Label nameExistsLabel;
    private Label maskLabel;
    private TextBox maskFilenameText;
    private Label maskHintLabel;

    public ProjectDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The name the project had when it was loaded; editing the name back to it, in any letter
    /// case, is not treated as a clash.
    /// </summary>
    private string oldName = string.Empty;

    /// <summary>
    /// Synchronized on the instance so that adding and removing listeners cannot interleave.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void AddNameCheckListener(EventHandler<NameEventArgs> handler)
    {
        projectNameChange += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RemoveNameCheckListener(EventHandler<NameEventArgs> handler)
    {
        projectNameChange -= handler;
    }

    public string GetProjectName()
    {
        return projectNameText.Text;
    }

    public string GetFolder()
    {
        return folderNameText.Text;
    }

    public string GetFilenameMask()
    {
        return maskFilenameText.Text;
    }

    private void ProjectDialog_Load(object sender, EventArgs e)
    {
        this.Font = new Font(SystemFonts.IconTitleFont, FontStyle.Regular);
        LocalizeControls();
        // Project is read only when IsExistingProject is set, so a new project can leave it null.
        if (IsExistingProject)
        {
            oldName = Project.ProjectName;
            projectNameText.Text = Project.ProjectName;
            folderNameText.Text = Project.Folder;
            maskFilenameText.Text = Project.FilenameMask;
        }
    }

    private void LocalizeControls()
    {
        projectNameLabel.Text = LanguageManager.LM.Get()[StringResources.GetString(262605245)];
        nameExistsLabel.Text = LanguageManager.LM.Get()[StringResources.GetString(262605216)];
        helpLinkLabel.Text = LanguageManager.LM.Get()[StringResources.GetString(262605301)];
        folderLabel.Text = LanguageManager.LM.Get()[StringResources.GetString(262604820)];
        folderHintLabel.Text = LanguageManager.LM.Get()[StringResources.GetString(262604860)];
        browseBtn.Text = LanguageManager.LM.Get()[StringResources.GetString(262604832)];
        maskHintLabel.Text = LanguageManager.LM.Get()[StringResources.GetString(262604870)];
        okBtn.Text = LanguageManager.LM.Get()[StringResources.GetString(262604896)];
        cancelBtn.Text = LanguageManager.LM.Get()[StringResources.GetString(262604955)];
        maskLabel.Text = LanguageManager.LM.Get()[StringResources.GetString(262604942)];
    }

    private void projectNameText_TextChanged(object sender, EventArgs e)
    {
        // The name is trimmed and lowercased before it is compared or passed to listeners, so "
        // Foo " arrives as "foo".
        string name = ((TextBox)sender).Text.Trim().ToLower();
        if (projectNameChange != null)
        {
            // Going back to the original name of an existing project enables OK without asking the
            // listeners.
            if (IsExistingProject && oldName.ToLower().Equals(name.ToLower()))
            {
                okBtn.Enabled = true;
            }
            else
            {
                NameEventArgs args = new NameEventArgs(name);
                projectNameChange(this, args);
                // The warning label appears only for new projects; for an existing project, a
                // clash only disables OK.
                nameExistsLabel.Visible = args.Flag && !IsExistingProject;
                okBtn.Enabled = !args.Flag;
            }
        }
        // This check runs last, so it overrides any enabling above. With no listeners attached,
        // this method never enables OK, which starts out disabled.
        if (name == string.Empty)
        {
            okBtn.Enabled = false;
        }
    }

    private void cancelBtn_Click(object sender, EventArgs e)
    {
        this.Text = string.Empty;
    }

    private void okBtn_Click(object sender, EventArgs e)
    {
        // The name and the folder must each be non-blank after trimming. If one is blank, a
        // localized message is shown, focus moves to that box, and the dialog stays open.
        if (projectNameText.Text.Trim().Length == 0)
        {
            MessageBox.Show(LanguageManager.LM.Get()[StringResources.GetString(262604989)]);
            if (projectNameText.CanFocus)
            {
                projectNameText.Focus();
            }
            return;
        }
        if (folderNameText.Text.Trim().Length == 0)
        {
            MessageBox.Show(LanguageManager.LM.Get()[StringResources.GetString(262605015)]);
            if (folderNameText.CanFocus)
            {
                folderNameText.Focus();
            }
            return;
        }
        // Setting DialogResult closes the modal dialog with OK.
        DialogResult = DialogResult.OK;
    }

    private void TextBox_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter in the name or folder box sets OK directly, without the blank checks in
        // okBtn_Click and whether or not the OK button is enabled.
        if (e.KeyCode == Keys.Return)
        {
            DialogResult = DialogResult.OK;
        }
    }

    private void browseBtn_Click(object sender, EventArgs e)
    {
        // The chosen path goes into both the folder box and SelectedPath, and the dialog is
        // disposed either way.
        FolderBrowserDialog dialog = new FolderBrowserDialog();
        dialog.ShowNewFolderButton = true;
        dialog.SelectedPath = SelectedPath;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            folderNameText.Text = dialog.SelectedPath;
            SelectedPath = dialog.SelectedPath;
        }
        dialog.Dispose();
    }

    private void helpLinkLabel_Click(object sender, EventArgs e)
    {
        // Opens the target through ShellHelper, which retries with another launcher on some
        // failures.
        ShellHelper.OpenTarget(StringResources.GetString(262605047));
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
        projectNameText = new TextBox();
        okBtn = new Button();
        cancelBtn = new Button();
        projectNameLabel = new Label();
        folderNameText = new TextBox();
        folderLabel = new Label();
        browseBtn = new Button();
        helpLinkLabel = new Label();
        folderHintLabel = new Label();
        nameExistsLabel = new Label();
        maskLabel = new Label();
        maskFilenameText = new TextBox();
        maskHintLabel = new Label();
        this.SuspendLayout();
        // 
        // projectNameText
        // 
        projectNameText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        projectNameText.Location = new Point(14, 43);
        projectNameText.Name = StringResources.GetString(262604569);
        projectNameText.Size = new Size(438, 22);
        projectNameText.TabIndex = 0;
        projectNameText.TextChanged += new EventHandler(projectNameText_TextChanged);
        projectNameText.KeyDown += new KeyEventHandler(TextBox_KeyDown);
        // 
        // okBtn
        // 
        okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okBtn.Enabled = false;
        okBtn.Location = new Point(236, 381);
        okBtn.Name = StringResources.GetString(262604544);
        okBtn.Size = new Size(105, 32);
        okBtn.TabIndex = 3;
        okBtn.Text = StringResources.GetString(262604896);
        okBtn.UseVisualStyleBackColor = true;
        okBtn.Click += new EventHandler(okBtn_Click);
        // 
        // cancelBtn
        // 
        cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelBtn.DialogResult = DialogResult.Cancel;
        cancelBtn.Location = new Point(347, 381);
        cancelBtn.Name = StringResources.GetString(262604593);
        cancelBtn.Size = new Size(105, 32);
        cancelBtn.TabIndex = 4;
        cancelBtn.Text = StringResources.GetString(262604955);
        cancelBtn.UseVisualStyleBackColor = true;
        cancelBtn.Click += new EventHandler(cancelBtn_Click);
        // 
        // projectNameLabel
        // 
        projectNameLabel.AutoSize = true;
        projectNameLabel.Location = new Point(14, 17);
        projectNameLabel.Name = StringResources.GetString(262604578);
        projectNameLabel.Size = new Size(93, 16);
        projectNameLabel.TabIndex = 2;
        projectNameLabel.Text = StringResources.GetString(262604619);
        projectNameLabel.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // folderNameText
        // 
        folderNameText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        folderNameText.Location = new Point(14, 140);
        folderNameText.Name = StringResources.GetString(262604663);
        folderNameText.Size = new Size(438, 22);
        folderNameText.TabIndex = 1;
        folderNameText.KeyDown += new KeyEventHandler(TextBox_KeyDown);
        // 
        // folderLabel
        // 
        folderLabel.AutoSize = true;
        folderLabel.Location = new Point(14, 115);
        folderLabel.Name = StringResources.GetString(262604696);
        folderLabel.Size = new Size(50, 16);
        folderLabel.TabIndex = 2;
        folderLabel.Text = StringResources.GetString(262604682);
        folderLabel.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // browseBtn
        // 
        browseBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        browseBtn.Location = new Point(347, 175);
        browseBtn.Name = StringResources.GetString(262604728);
        browseBtn.Size = new Size(105, 32);
        browseBtn.TabIndex = 2;
        browseBtn.Text = StringResources.GetString(262604707);
        browseBtn.UseVisualStyleBackColor = true;
        browseBtn.Click += new EventHandler(browseBtn_Click);
        // 
        // helpLinkLabel
        // 
        helpLinkLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        helpLinkLabel.AutoSize = true;
        helpLinkLabel.Cursor = Cursors.Hand;
        helpLinkLabel.ForeColor = SystemColors.ControlDarkDark;
        helpLinkLabel.Location = new Point(14, 76);
        helpLinkLabel.Name = StringResources.GetString(262604755);
        helpLinkLabel.Size = new Size(210, 16);
        helpLinkLabel.TabIndex = 2;
        helpLinkLabel.Text = StringResources.GetString(262604788);
        helpLinkLabel.Click += new EventHandler(helpLinkLabel_Click);
        // 
        // folderHintLabel
        // 
        folderHintLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        folderHintLabel.ForeColor = SystemColors.ControlDarkDark;
        folderHintLabel.Location = new Point(14, 173);
        folderHintLabel.Name = StringResources.GetString(262604302);
        folderHintLabel.Size = new Size(314, 54);
        folderHintLabel.TabIndex = 2;
        folderHintLabel.Text = StringResources.GetString(262604340);
        // 
        // nameExistsLabel
        // 
        nameExistsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        nameExistsLabel.ForeColor = Color.Crimson;
        nameExistsLabel.Location = new Point(137, 15);
        nameExistsLabel.Name = StringResources.GetString(262604406);
        nameExistsLabel.Size = new Size(315, 23);
        nameExistsLabel.TabIndex = 5;
        nameExistsLabel.Text = StringResources.GetString(262604446);
        nameExistsLabel.TextAlign = ContentAlignment.MiddleRight;
        nameExistsLabel.Visible = false;
        // 
        // maskLabel
        // 
        maskLabel.AutoSize = true;
        maskLabel.Location = new Point(14, 234);
        maskLabel.Name = StringResources.GetString(262604465);
        maskLabel.Size = new Size(103, 16);
        maskLabel.TabIndex = 7;
        maskLabel.Text = StringResources.GetString(262604505);
        maskLabel.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // maskFilenameText
        // 
        maskFilenameText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        maskFilenameText.Location = new Point(14, 260);
        maskFilenameText.Name = StringResources.GetString(262604484);
        maskFilenameText.Size = new Size(438, 22);
        maskFilenameText.TabIndex = 6;
        maskFilenameText.Text = StringResources.GetString(262604526);
        // 
        // maskHintLabel
        // 
        maskHintLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        maskHintLabel.ForeColor = SystemColors.ControlDarkDark;
        maskHintLabel.Location = new Point(14, 294);
        maskHintLabel.Name = StringResources.GetString(262604514);
        maskHintLabel.Size = new Size(438, 57);
        maskHintLabel.TabIndex = 8;
        maskHintLabel.Text = StringResources.GetString(262604038);
        // 
        // ProjectDialog
        // 
        AcceptButton = okBtn;
        this.AutoScaleDimensions = new SizeF(134f, 134f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        CancelButton = cancelBtn;
        ClientSize = new Size(464, 425);
        this.Controls.Add(projectNameLabel);
        this.Controls.Add(maskHintLabel);
        this.Controls.Add(maskLabel);
        this.Controls.Add(maskFilenameText);
        this.Controls.Add(nameExistsLabel);
        this.Controls.Add(folderHintLabel);
        this.Controls.Add(helpLinkLabel);
        this.Controls.Add(cancelBtn);
        this.Controls.Add(browseBtn);
        this.Controls.Add(okBtn);
        this.Controls.Add(folderNameText);
        this.Controls.Add(projectNameText);
        this.Controls.Add(folderLabel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        KeyPreview = true;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = StringResources.GetString(262604135);
        ShowIcon = false;
        this.Text = StringResources.GetString(262604178);
        Load += new EventHandler(ProjectDialog_Load);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
