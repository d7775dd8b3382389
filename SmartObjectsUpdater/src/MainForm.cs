/*
 * Lets the user keep named projects, each a folder plus a filename mask, list the files that
 * match, and run a script over each file after Photoshop is launched. OnLoad fills the combo box
 * from Settings and subscribes to its AddedProject and RemovedProject events, so later additions
 * and removals reach the combo box through those events. Choosing a project calls
 * UpdateFormControls, which rebuilds the file list from disk. Update and Update All go through
 * RunUpdate, GetFilesInFolder and ProcessFiles, which pumps messages after each file so Stop can
 * set _cancelled. FillResultsList then shows the wrapper log, and settings are saved after edits
 * and on close.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SmartObjectsUpdater;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using PhotoshopWrapper;

/// <summary>
/// Projects are found again by the text shown in the combo box, through GetProjectInfoByName, so
/// that text must stay equal to a project name in Settings. The name check in AddEditProject stops
/// duplicate names from being added.
/// </summary>
public sealed class MainForm : Form
{
    private System.ComponentModel.IContainer _components;
    private Button buttonUpdateAll;
    private ListView listViewPSD;
    private Button buttonCancel;
    private Label labelAddProject;
    private Label labelRemoveProject;
    private ComboBox comboBox;
    private Label labelProjectFolder;
    private Button buttonUpdate;
    private StatusStrip statusStrip;
    private ToolStripStatusLabel labelStatus;
    private ToolStripProgressBar progressBar;
    private Label labelSelectedFolder;
    private Label labelEditProject;
    private ContextMenuStrip contextMenuStrip;
    private ToolStripMenuItem menuItemShowInExplorer;
    private ToolStripMenuItem menuItemOpenInPhotoshop;
    private Panel panelHelp;
    private PictureBox pictureBoxHelp;
    private Panel panelMain;
    private ListView listViewResults;
    private Panel panelProjectLinks;
    private DevComponents.DotNetBar.TabStrip tabStrip;
    private DevComponents.DotNetBar.TabItem tabItemResults;
    private DevComponents.DotNetBar.TabItem tabItemFiles;
    private DevComponents.DotNetBar.TabItem tabItemHelp;
    private Label labelHelpTitle;
    private Label labelHelpSubtitle;
    private Label labelImgHelp;
    private ColumnHeader columnHeaderResults;
    private Button buttonStop;
    private RichTextBox rtbHelpDescription;
    private Panel panelListView;
    private Label labelNoPSD;
    private ColumnHeader columnHeaderIcon;
    private ColumnHeader columnHeaderFile;
    private ImageList imageList;

    /// <summary>
    /// Set by OnClick_ButtonStop and read by ProcessFiles before each file. The click can only be
    /// handled during a run because ProcessFiles calls Application.DoEvents after each file.
    /// RunUpdate resets it to false before each run.
    /// </summary>
    private bool _cancelled;
    /// <summary>
    /// Static, so every instance shares it. ProcessFiles resets it at the start of a run and adds
    /// one per file whose script reports success, and FillResultsList shows it.
    /// </summary>
    private static int _processedCount;

    #region Constructor & Destructor
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="devMode"></param>
    public MainForm( bool devMode )
    {
        // Must come first, because the title code below and every handler use the controls created
        // here.
        InitializeComponent();

        // The same resource string goes before the product name and again before the version.
        Text = StringResources.GetString( 262606617 ) + ProductName + StringResources.GetString( 262606617 ) + ProductVersion;
        if(devMode)
        {
            Text += " (DEVELOPER MODE ENABLED)";
        }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        // _components owns the context menu, the image list and the tab items created with it. The
        // null check covers a dispose that happens before InitializeComponent has run.
        if( disposing && ( _components != null ) )
        {
            _components.Dispose();
        }
        base.Dispose( disposing );
    }
    #endregion

    #region Designer
    /// <summary>
    /// Layout is suspended while the controls are built. Many Name and Text values come from
    /// StringResources by numeric id, and UpdateTexts in OnLoad replaces several of the display
    /// texts. The help panel, the file panel and the results list overlap inside panelMain. Each
    /// one is attached to a tab, so selecting a tab brings its control forward. buttonStop shares
    /// buttonUpdate's location and starts hidden.
    /// </summary>
    private void InitializeComponent()
    {
        _components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MainForm ) );
        buttonUpdateAll = new Button();
        listViewPSD = new ListView();
        columnHeaderIcon = new ColumnHeader();
        columnHeaderFile = new ColumnHeader();
        contextMenuStrip = new ContextMenuStrip( _components );
        menuItemOpenInPhotoshop = new ToolStripMenuItem();
        menuItemShowInExplorer = new ToolStripMenuItem();
        imageList = new ImageList( _components );
        buttonCancel = new Button();
        labelAddProject = new Label();
        labelRemoveProject = new Label();
        comboBox = new ComboBox();
        labelProjectFolder = new Label();
        buttonUpdate = new Button();
        statusStrip = new StatusStrip();
        labelStatus = new ToolStripStatusLabel();
        progressBar = new ToolStripProgressBar();
        labelSelectedFolder = new Label();
        labelEditProject = new Label();
        panelHelp = new Panel();
        labelImgHelp = new Label();
        pictureBoxHelp = new PictureBox();
        rtbHelpDescription = new RichTextBox();
        labelHelpSubtitle = new Label();
        labelHelpTitle = new Label();
        panelMain = new Panel();
        panelListView = new Panel();
        labelNoPSD = new Label();
        tabStrip = new DevComponents.DotNetBar.TabStrip();
        tabItemHelp = new DevComponents.DotNetBar.TabItem( _components );
        tabItemFiles = new DevComponents.DotNetBar.TabItem( _components );
        tabItemResults = new DevComponents.DotNetBar.TabItem( _components );
        listViewResults = new ListView();
        columnHeaderResults = new ColumnHeader();
        panelProjectLinks = new Panel();
        buttonStop = new Button();
        contextMenuStrip.SuspendLayout();
        statusStrip.SuspendLayout();
        panelHelp.SuspendLayout();
        ( (System.ComponentModel.ISupportInitialize)pictureBoxHelp ).BeginInit();
        panelMain.SuspendLayout();
        panelListView.SuspendLayout();
        panelProjectLinks.SuspendLayout();
        SuspendLayout();

        // buttonUpdateAll
        buttonUpdateAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonUpdateAll.Enabled = false;
        buttonUpdateAll.Location = new Point( 128, 676 );
        buttonUpdateAll.Margin = new Padding( 0 );
        buttonUpdateAll.Name = StringResources.GetString( 262606731 );
        buttonUpdateAll.Size = new Size( 140, 32 );
        buttonUpdateAll.TabIndex = 0;
        buttonUpdateAll.Text = StringResources.GetString( 262604220 );
        buttonUpdateAll.UseVisualStyleBackColor = true;
        buttonUpdateAll.Click += new EventHandler( OnClick_ButtonUpdateAll );

        // listViewPSD
        listViewPSD.BorderStyle = BorderStyle.None;
        listViewPSD.Columns.AddRange( new ColumnHeader[] { columnHeaderIcon, columnHeaderFile } );
        listViewPSD.ContextMenuStrip = contextMenuStrip;
        listViewPSD.Dock = DockStyle.Fill;
        listViewPSD.FullRowSelect = true;
        listViewPSD.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        listViewPSD.HideSelection = false;
        listViewPSD.Location = new Point( 0, 0 );
        listViewPSD.Name = StringResources.GetString( 262604253 );
        listViewPSD.Size = new Size( 367, 512 );
        listViewPSD.SmallImageList = imageList;
        listViewPSD.TabIndex = 5;
        listViewPSD.UseCompatibleStateImageBehavior = false;
        listViewPSD.View = View.Details;
        listViewPSD.SelectedIndexChanged += new EventHandler( OnSelectedIndexChanged_listView );
        listViewPSD.DoubleClick += new EventHandler( OnDblClick_listViewPSD );

        // columnHeaderIcon
        columnHeaderIcon.Text = string.Empty;
        columnHeaderIcon.Width = 26;

        // columnHeaderFile
        columnHeaderFile.Text = StringResources.GetString( 262604238 );
        columnHeaderFile.Width = 300;

        // contextMenuStrip
        contextMenuStrip.Items.AddRange( new ToolStripItem[] { menuItemOpenInPhotoshop, menuItemShowInExplorer } );
        contextMenuStrip.Name = StringResources.GetString( 262604286 );
        contextMenuStrip.Size = new Size( 248, 60 );

        // menuItemOpenInPhotoshop
        menuItemOpenInPhotoshop.Name = StringResources.GetString( 262604262 );
        menuItemOpenInPhotoshop.Size = new Size( 247, 28 );
        menuItemOpenInPhotoshop.Text = StringResources.GetString( 262603833 );
        menuItemOpenInPhotoshop.Click += new EventHandler( OnClick_OpenInPhotoshop );

        // menuItemShowInExplorer
        menuItemShowInExplorer.Name = StringResources.GetString( 262603811 );
        menuItemShowInExplorer.Size = new Size( 247, 28 );
        menuItemShowInExplorer.Text = StringResources.GetString( 262603899 );
        menuItemShowInExplorer.Click += new EventHandler( OnClick_ShowInExplorer );

        // imageList
        imageList.ImageStream = (ImageListStreamer)resources.GetObject( StringResources.GetString( 262603874 ) );
        imageList.TransparentColor = Color.Transparent;
        imageList.Images.SetKeyName( 0, StringResources.GetString( 262603905 ) );
        imageList.Images.SetKeyName( 1, StringResources.GetString( 262603952 ) );
        imageList.Images.SetKeyName( 2, StringResources.GetString( 262603943 ) );

        // buttonCancel
        buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonCancel.DialogResult = DialogResult.Cancel;
        buttonCancel.Location = new Point( 274, 676 );
        buttonCancel.Name = StringResources.GetString( 262603985 );
        buttonCancel.Size = new Size( 110, 32 );
        buttonCancel.TabIndex = 6;
        buttonCancel.Text = StringResources.GetString( 262603971 );
        buttonCancel.UseVisualStyleBackColor = true;
        buttonCancel.Click += new EventHandler( OnClick_ButtonCancel );

        // labelAddProject
        labelAddProject.AutoSize = true;
        labelAddProject.Cursor = Cursors.Hand;
        labelAddProject.Dock = DockStyle.Right;
        labelAddProject.ForeColor = Color.SteelBlue;
        labelAddProject.Location = new Point( 173, 0 );
        labelAddProject.Name = StringResources.GetString( 262604014 );
        labelAddProject.Size = new Size( 71, 16 );
        labelAddProject.TabIndex = 7;
        labelAddProject.Text = StringResources.GetString( 262603551 );
        labelAddProject.MouseLeave += new EventHandler( OnMouseLeave );
        labelAddProject.Click += new EventHandler( OnClick_AddProject );
        labelAddProject.MouseHover += new EventHandler( OnMouseEnter );

        // labelRemoveProject
        labelRemoveProject.AutoSize = true;
        labelRemoveProject.Cursor = Cursors.Hand;
        labelRemoveProject.Dock = DockStyle.Right;
        labelRemoveProject.Enabled = false;
        labelRemoveProject.ForeColor = Color.SteelBlue;
        labelRemoveProject.Location = new Point( 308, 0 );
        labelRemoveProject.Name = StringResources.GetString( 262603524 );
        labelRemoveProject.Size = new Size( 63, 16 );
        labelRemoveProject.TabIndex = 7;
        labelRemoveProject.Text = StringResources.GetString( 262603574 );
        labelRemoveProject.MouseLeave += new EventHandler( OnMouseLeave );
        labelRemoveProject.Click += new EventHandler( OnClick_RemoveProject );
        labelRemoveProject.MouseHover += new EventHandler( OnMouseEnter );

        // comboBox
        comboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBox.FormattingEnabled = true;
        comboBox.Location = new Point( 15, 45 );
        comboBox.Name = StringResources.GetString( 262603613 );
        comboBox.Size = new Size( 366, 24 );
        comboBox.TabIndex = 12;
        comboBox.SelectedIndexChanged += new EventHandler( OnSelChanged_Combobox );

        // labelProjectFolder
        labelProjectFolder.AutoSize = true;
        labelProjectFolder.Dock = DockStyle.Left;
        labelProjectFolder.Location = new Point( 0, 0 );
        labelProjectFolder.Name = StringResources.GetString( 262603593 );
        labelProjectFolder.Size = new Size( 68, 16 );
        labelProjectFolder.TabIndex = 13;
        labelProjectFolder.Text = StringResources.GetString( 262603637 );

        // buttonUpdate
        buttonUpdate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonUpdate.Enabled = false;
        buttonUpdate.Location = new Point( 15, 676 );
        buttonUpdate.Name = StringResources.GetString( 262603618 );
        buttonUpdate.Size = new Size( 110, 32 );
        buttonUpdate.TabIndex = 0;
        buttonUpdate.Text = StringResources.GetString( 262603663 );
        buttonUpdate.UseVisualStyleBackColor = true;
        buttonUpdate.Click += new EventHandler( OnClick_ButtonUpdate );

        // statusStrip
        statusStrip.Items.AddRange( new ToolStripItem[] { labelStatus, progressBar } );
        statusStrip.Location = new Point( 0, 724 );
        statusStrip.Name = StringResources.GetString( 262603700 );
        statusStrip.Size = new Size( 396, 28 );
        statusStrip.TabIndex = 15;
        statusStrip.Text = StringResources.GetString( 262603700 );

        // labelStatus
        labelStatus.Name = StringResources.GetString( 262603681 );
        labelStatus.Size = new Size( 56, 23 );
        labelStatus.Text = "IDS_UPDATING_MSG_READY";

        // progressBar
        progressBar.Alignment = ToolStripItemAlignment.Right;
        progressBar.Name = StringResources.GetString( 262603713 );
        progressBar.Size = new Size( 130, 22 );
        progressBar.Visible = false;

        // labelSelectedFolder
        labelSelectedFolder.AutoSize = true;
        labelSelectedFolder.Cursor = Cursors.Hand;
        labelSelectedFolder.ForeColor = Color.SteelBlue;
        labelSelectedFolder.Location = new Point( 13, 82 );
        labelSelectedFolder.Name = StringResources.GetString( 262603762 );
        labelSelectedFolder.Size = new Size( 106, 16 );
        labelSelectedFolder.TabIndex = 16;
        labelSelectedFolder.Text = StringResources.GetString( 262603284 );
        labelSelectedFolder.MouseLeave += new EventHandler( OnMouseLeave );
        labelSelectedFolder.Click += new EventHandler( OnClick_OpenFolder );
        labelSelectedFolder.MouseHover += new EventHandler( OnMouseEnter );

        // labelEditProject
        labelEditProject.AutoSize = true;
        labelEditProject.Cursor = Cursors.Hand;
        labelEditProject.Dock = DockStyle.Right;
        labelEditProject.Enabled = false;
        labelEditProject.ForeColor = Color.SteelBlue;
        labelEditProject.Location = new Point( 244, 0 );
        labelEditProject.Name = StringResources.GetString( 262603327 );
        labelEditProject.Size = new Size( 64, 16 );
        labelEditProject.TabIndex = 7;
        labelEditProject.Text = StringResources.GetString( 262603311 );
        labelEditProject.MouseLeave += new EventHandler( OnMouseLeave );
        labelEditProject.Click += new EventHandler( OnClick_EditProject );
        labelEditProject.MouseHover += new EventHandler( OnMouseEnter );

        // panelHelp
        panelHelp.BackColor = Color.White;
        panelHelp.Controls.Add( labelImgHelp );
        panelHelp.Controls.Add( pictureBoxHelp );
        panelHelp.Controls.Add( rtbHelpDescription );
        panelHelp.Controls.Add( labelHelpSubtitle );
        panelHelp.Controls.Add( labelHelpTitle );
        panelHelp.Dock = DockStyle.Fill;
        panelHelp.Location = new Point( 1, 1 );
        panelHelp.Name = StringResources.GetString( 262603354 );
        panelHelp.Padding = new Padding( 20 );
        panelHelp.Size = new Size( 367, 548 );
        panelHelp.TabIndex = 17;

        // labelImgHelp
        labelImgHelp.AutoSize = true;
        labelImgHelp.Dock = DockStyle.Top;
        labelImgHelp.Location = new Point( 20, 451 );
        labelImgHelp.Name = StringResources.GetString( 262603339 );
        labelImgHelp.Padding = new Padding( 0, 6, 0, 0 );
        labelImgHelp.Size = new Size( 232, 22 );
        labelImgHelp.TabIndex = 16;
        labelImgHelp.Text = StringResources.GetString( 262603382 );

        // pictureBoxHelp
        pictureBoxHelp.Dock = DockStyle.Top;
        pictureBoxHelp.Image = (Image)resources.GetObject( StringResources.GetString( 262605826 ) );
        pictureBoxHelp.Location = new Point( 20, 183 );
        pictureBoxHelp.Name = StringResources.GetString( 262605866 );
        pictureBoxHelp.Padding = new Padding( 0, 6, 0, 0 );
        pictureBoxHelp.Size = new Size( 327, 268 );
        pictureBoxHelp.SizeMode = PictureBoxSizeMode.AutoSize;
        pictureBoxHelp.TabIndex = 14;
        pictureBoxHelp.TabStop = false;

        // rtbHelpDescription
        rtbHelpDescription.BackColor = Color.White;
        rtbHelpDescription.BorderStyle = BorderStyle.None;
        rtbHelpDescription.DetectUrls = false;
        rtbHelpDescription.Dock = DockStyle.Top;
        rtbHelpDescription.Location = new Point( 20, 85 );
        rtbHelpDescription.Margin = new Padding( 0 );
        rtbHelpDescription.Name = StringResources.GetString( 262603439 );
        rtbHelpDescription.ReadOnly = true;
        rtbHelpDescription.Size = new Size( 327, 98 );
        rtbHelpDescription.TabIndex = 21;
        rtbHelpDescription.Text = StringResources.GetString( 262603474 );
        rtbHelpDescription.ContentsResized += new ContentsResizedEventHandler( OnContentsResized_richTextBox );

        // labelHelpSubtitle
        labelHelpSubtitle.AutoSize = true;
        labelHelpSubtitle.Dock = DockStyle.Top;
        labelHelpSubtitle.Location = new Point( 20, 39 );
        labelHelpSubtitle.Margin = new Padding( 0, 0, 3, 0 );
        labelHelpSubtitle.Name = StringResources.GetString( 262603252 );
        labelHelpSubtitle.Padding = new Padding( 0, 15, 0, 15 );
        labelHelpSubtitle.Size = new Size( 177, 46 );
        labelHelpSubtitle.TabIndex = 16;
        labelHelpSubtitle.Text = StringResources.GetString( 262602776 );

        // labelHelpTitle
        labelHelpTitle.AutoSize = true;
        labelHelpTitle.BackColor = Color.White;
        labelHelpTitle.Dock = DockStyle.Top;
        labelHelpTitle.Font = new Font( StringResources.GetString( 262602785 ), 9F, FontStyle.Bold, GraphicsUnit.Point, (byte)204 );
        labelHelpTitle.Location = new Point( 20, 20 );
        labelHelpTitle.Name = StringResources.GetString( 262602837 );
        labelHelpTitle.Size = new Size( 141, 19 );
        labelHelpTitle.TabIndex = 16;
        labelHelpTitle.Text = StringResources.GetString( 262602879 );

        // panelMain
        panelMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        panelMain.BackColor = SystemColors.ButtonShadow;
        panelMain.Controls.Add( panelListView );
        panelMain.Controls.Add( tabStrip );
        panelMain.Controls.Add( listViewResults );
        panelMain.Controls.Add( panelHelp );
        panelMain.Location = new Point( 15, 112 );
        panelMain.Name = StringResources.GetString( 262602904 );
        panelMain.Padding = new Padding( 1 );
        panelMain.Size = new Size( 369, 550 );
        panelMain.TabIndex = 19;

        // panelListView
        panelListView.Controls.Add( labelNoPSD );
        panelListView.Controls.Add( listViewPSD );
        panelListView.Dock = DockStyle.Fill;
        panelListView.Location = new Point( 1, 1 );
        panelListView.Name = StringResources.GetString( 262602887 );
        panelListView.Size = new Size( 367, 512 );
        panelListView.TabIndex = 22;

        // labelNoPSD
        labelNoPSD.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        labelNoPSD.BackColor = Color.White;
        labelNoPSD.Location = new Point( 8, 124 );
        labelNoPSD.Name = StringResources.GetString( 262606277 );
        labelNoPSD.Size = new Size( 350, 54 );
        labelNoPSD.TabIndex = 23;
        labelNoPSD.Text = StringResources.GetString( 262602931 );
        labelNoPSD.TextAlign = ContentAlignment.MiddleCenter;
        labelNoPSD.Visible = false;

        // tabStrip
        tabStrip.AntiAlias = true;
        tabStrip.AutoHideSystemBox = true;
        tabStrip.AutoSelectAttachedControl = true;
        tabStrip.CanReorderTabs = false;
        tabStrip.CloseButtonVisible = false;
        tabStrip.ColorScheme.TabBackground = SystemColors.Control;
        tabStrip.ColorScheme.TabBorder = SystemColors.ButtonShadow;
        tabStrip.ColorScheme.TabItemBackground = SystemColors.Control;
        tabStrip.ColorScheme.TabItemSelectedBorder = SystemColors.ButtonShadow;
        tabStrip.ColorScheme.TabItemSelectedBorderLight = Color.Empty;
        tabStrip.ColorScheme.TabItemSeparator = SystemColors.ButtonShadow;
        tabStrip.ColorScheme.TabPanelBorder = SystemColors.ButtonShadow;
        tabStrip.Cursor = Cursors.Hand;
        tabStrip.Dock = DockStyle.Bottom;
        tabStrip.FixedTabSize = new Size( 75, 0 );
        tabStrip.Location = new Point( 1, 513 );
        tabStrip.Name = StringResources.GetString( 262610694 );
        tabStrip.SelectedTab = tabItemHelp;
        tabStrip.Size = new Size( 367, 36 );
        tabStrip.Style = DevComponents.DotNetBar.eTabStripStyle.VS2005Document;
        tabStrip.TabIndex = 19;
        tabStrip.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
        tabStrip.Tabs.Add( tabItemFiles );
        tabStrip.Tabs.Add( tabItemHelp );
        tabStrip.Tabs.Add( tabItemResults );
        tabStrip.Text = StringResources.GetString( 262610743 );

        // tabItemHelp
        tabItemHelp.AttachedControl = panelHelp;
        tabItemHelp.Name = StringResources.GetString( 262610727 );
        tabItemHelp.Text = StringResources.GetString( 262610769 );

        // tabItemFiles
        tabItemFiles.AttachedControl = panelListView;
        tabItemFiles.Name = StringResources.GetString( 262610812 );
        tabItemFiles.Text = StringResources.GetString( 262610793 );

        // tabItemResults
        tabItemResults.AttachedControl = listViewResults;
        tabItemResults.Name = StringResources.GetString( 262610840 );
        tabItemResults.Text = StringResources.GetString( 262610827 );

        // listViewResults
        listViewResults.BackColor = Color.White;
        listViewResults.BorderStyle = BorderStyle.None;
        listViewResults.Columns.AddRange( new ColumnHeader[] { columnHeaderResults } );
        listViewResults.Dock = DockStyle.Fill;
        listViewResults.FullRowSelect = true;
        listViewResults.HeaderStyle = ColumnHeaderStyle.None;
        listViewResults.Location = new Point( 1, 1 );
        listViewResults.Name = StringResources.GetString( 262610878 );
        listViewResults.Size = new Size( 367, 548 );
        listViewResults.TabIndex = 18;
        listViewResults.UseCompatibleStateImageBehavior = false;
        listViewResults.View = View.Details;

        // columnHeaderResults
        columnHeaderResults.Text = StringResources.GetString( 262610856 );
        columnHeaderResults.Width = 360;

        // panelProjectLinks
        panelProjectLinks.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        panelProjectLinks.Controls.Add( labelAddProject );
        panelProjectLinks.Controls.Add( labelEditProject );
        panelProjectLinks.Controls.Add( labelRemoveProject );
        panelProjectLinks.Controls.Add( labelProjectFolder );
        panelProjectLinks.Location = new Point( 13, 13 );
        panelProjectLinks.Name = StringResources.GetString( 262610937 );
        panelProjectLinks.Size = new Size( 371, 27 );
        panelProjectLinks.TabIndex = 20;

        // buttonStop
        buttonStop.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        buttonStop.Location = new Point( 15, 676 );
        buttonStop.Name = StringResources.GetString( 262610921 );
        buttonStop.Size = new Size( 251, 32 );
        buttonStop.TabIndex = 21;
        buttonStop.Text = "IDS_LINKER_BUTTON_STOP_UPDATING";
        buttonStop.UseVisualStyleBackColor = true;
        buttonStop.Visible = false;
        buttonStop.Click += new EventHandler( OnClick_ButtonStop );

        // MainForm
        AutoScaleDimensions = new SizeF( 134F, 134F );
        AutoScaleMode = AutoScaleMode.Dpi;
        ClientSize = new Size( 396, 752 );
        Controls.Add( panelProjectLinks );
        Controls.Add( labelSelectedFolder );
        Controls.Add( statusStrip );
        Controls.Add( comboBox );
        Controls.Add( buttonCancel );
        Controls.Add( buttonUpdateAll );
        Controls.Add( buttonUpdate );
        Controls.Add( buttonStop );
        Controls.Add( panelMain );
        FormBorderStyle = FormBorderStyle.SizableToolWindow;
        Icon = (Icon)resources.GetObject( StringResources.GetString( 262605908 ) );
        MinimumSize = new Size( 246, 487 );
        Name = StringResources.GetString( 262610451 );
        Text = StringResources.GetString( 262610432 );
        TransparencyKey = Color.FromArgb( 0, 64, 64 );
        Load += new EventHandler( OnLoad );
        FormClosed += new FormClosedEventHandler( OnFormClosed );
        contextMenuStrip.ResumeLayout( false );
        statusStrip.ResumeLayout( false );
        statusStrip.PerformLayout();
        panelHelp.ResumeLayout( false );
        panelHelp.PerformLayout();
        ( (System.ComponentModel.ISupportInitialize)pictureBoxHelp ).EndInit();
        panelMain.ResumeLayout( false );
        panelListView.ResumeLayout( false );
        panelProjectLinks.ResumeLayout( false );
        panelProjectLinks.PerformLayout();
        ResumeLayout( false );
        PerformLayout();
    }
    #endregion

    #region Layout
    /// <summary>
    /// Processes the files in list order. Before each file it checks _cancelled, so the file being
    /// processed when Stop is clicked still finishes. For example, with 3 files and Stop clicked
    /// during the second, the second completes, the loop breaks before the third, and the bar shows
    /// 2 of 3. After each file the row is marked, the progress value and status text advance, and
    /// DoEvents repaints the form and lets the Stop click run.
    /// </summary>
    private void ProcessFiles( List<string> list )
    {
        string lastFilename = string.Empty;

        // Clears the log so that FillResultsList shows only this run's entries.
        PhotoshopWrapperManager.ClearLog();

        _processedCount = 0;

        foreach(string filename in list)
        {
            if(_cancelled)
            {
                break;
            }

            // The filename returned by one call is passed into the next, starting from an empty
            // string for the first file, so each script run can see which file came before it.
            lastFilename = ScriptRunner.ExecuteScript( filename, lastFilename, out bool result );
            if(result)
            {
                _processedCount ++;
            }

            // Update Table
            UpdateNameInTable( filename, true );

            progressBar.Value ++;
            labelStatus.Text = string.Format( LanguageManager.LM.Get()["StatusBar.Progress"], progressBar.Value, progressBar.Maximum );
            Application.DoEvents();
        }
    }

    /// <summary>
    /// Matches on the file name alone, with the path removed, against the second column and
    /// ignoring case through ToLower. For example, C:\p\A.PSD matches the row a.psd. Only the first
    /// match is used. Image index 1 marks the row as processed, and Update repaints at once because
    /// the loop has not yet returned to the message loop.
    /// </summary>
    private void UpdateNameInTable( string filename, bool setImageIndex )
    {
        filename = Path.GetFileName( filename );
        foreach(ListViewItem lvi in listViewPSD.Items)
        {
            string name = lvi.SubItems[1].Text;
            if(name == null)
            {
                break;
            }
            if(name.ToLower() == filename.ToLower())
            {
                // Clearing the selection first leaves only the current file selected. The
                // selection change reaches OnSelectedIndexChanged_listView, but buttonUpdate stays
                // disabled because buttonUpdateAll is disabled during a run.
                listViewPSD.SelectedItems.Clear();
                lvi.Selected = true;
                listViewPSD.EnsureVisible( lvi.Index );
                if(setImageIndex)
                {
                    lvi.ImageIndex = 1;
                }

                listViewPSD.Update();

                break;
            }
        }
    }

    /// <summary>
    /// Returns without touching the list when the folder is empty or does not exist. It uses the
    /// project's mask, or a resource default when the mask is empty, and searches only the top
    /// folder. Each row gets an empty icon column, the file name in the second column, and image
    /// index 0.
    /// </summary>
    private void UpdatePSDList( ProjectInfo projectInfo )
    {
        if(string.IsNullOrEmpty( projectInfo.Folder ))
        {
            return;
        }
        if(!Directory.Exists( projectInfo.Folder ))
        {
            return;
        }

        listViewPSD.Items.Clear();

        string mask = StringResources.GetString( 262604526 );
        if(!string.IsNullOrEmpty( projectInfo.FilenameMask ))
        {
            mask = projectInfo.FilenameMask;
        }

        string[] filenames = Directory.GetFiles( projectInfo.Folder, mask, SearchOption.TopDirectoryOnly );
        foreach(string filename in filenames)
        {
            ListViewItem lvi = listViewPSD.Items.Add( string.Empty );
            lvi.SubItems.Add( Path.GetFileName( filename ) );
            lvi.ImageIndex = 0;
        }
    }


    /// <summary>
    /// Wired to MouseHover, not MouseEnter, on the link labels. The underlined font is built from
    /// the form's Font, not the label's own, so the label takes on the form's family and size.
    /// Nothing changes when the label is already styled.
    /// </summary>
    private void OnMouseEnter( object sender, EventArgs e )
    {
        Label label = sender as Label;
        if(label.Font.Style == FontStyle.Regular)
        {
            label.Font = new Font( Font, FontStyle.Underline );
            label.Refresh();
        }
    }

    /// <summary>
    /// Undoes OnMouseEnter by restoring the regular style, again built from the form's Font.
    /// </summary>
    private void OnMouseLeave( object sender, EventArgs e )
    {
        Label label = sender as Label;
        if(label.Font.Style == FontStyle.Underline)
        {
            label.Font = new Font( Font, FontStyle.Regular );
            label.Refresh();
        }
    }
    #endregion

    #region Events
    /// <summary>
    /// OnLoad
    /// </summary>
    private void OnLoad( object sender, EventArgs e )
    {
        // Apply user font (Affects GUI size)
        Font = new Font( SystemFonts.IconTitleFont, FontStyle.Regular );

        // Runs after the font is set, and replaces the designer texts with the current language
        // strings.
        UpdateTexts();

        progressBar.Visible = false;

        // After this point, Settings.Add and Settings.Remove keep the combo box in step through
        // OnAddedProject and OnRemovedProject.
        Settings.Instance.AddedProject += new EventHandler<ProjectInfoEventArgs>( OnAddedProject );
        Settings.Instance.RemovedProject += new EventHandler<ProjectInfoEventArgs>( OnRemovedProject );

        comboBox.Items.Clear();
        // Each AddProject call selects the item it adds, so the last project ends up selected, and
        // each selection change runs OnSelChanged_Combobox.
        foreach(ProjectInfo projectInfo in Settings.Instance.ProjectList)
        {
            AddProject( projectInfo.ProjectName );
        }

        if(comboBox.Items.Count > 0)
        {
            // A saved index inside the range replaces that selection. For example, with 3 projects
            // a saved index of 1 selects the second project, while a saved 5 leaves the last one
            // selected.
            if((Settings.Instance.ActiveProjectIndex >= 0) && (Settings.Instance.ActiveProjectIndex < comboBox.Items.Count))
            {
                comboBox.SelectedIndex = Settings.Instance.ActiveProjectIndex;
            }
        }
        // With no projects, no selection change ever fires, so the controls are updated here
        // directly.
        if(comboBox.Items.Count == 0)
        {
            UpdateFormControls();
        }

        // Set GUI size and position
        Rectangle bounds = ShellHelper.ParseRectangle( Settings.Instance.FormBounds );
        // Empty bounds select tab 1, which is Help, given the order Files, Help, Results. Saved
        // bounds restore the saved tab, except that Results (2) becomes Files (0), because the
        // results list is cleared below.
        if(bounds.IsEmpty)
        {
            tabStrip.SelectedTabIndex = 1;
        }
        else
        {
            int activePageIndex = Settings.Instance.ActivePageIndex;
            if(activePageIndex == 2)
            {
                tabStrip.SelectedTabIndex = 0;
            }
            else
            {
                tabStrip.SelectedTabIndex = Settings.Instance.ActivePageIndex;
            }

            CheckWindowBounds( ref bounds );

            Bounds = bounds;
        }

        // Loads the script before any update can run.
        ScriptRunner.LoadScript();

        ClearList();

        Focus();
        Activate();
    }

    /// <summary>
    /// Tab indexes 0, 1 and 2 are Files, Help and Results, in the order they were added.
    /// UpdateFormControls overwrites the header of column 1 whenever a project is selected.
    /// </summary>
    private void UpdateTexts()
    {
        labelProjectFolder.Text = LanguageManager.LM.Get()["Main.ProjectsLabel.Text"];
        labelAddProject.Text = LanguageManager.LM.Get()["Main.AddLabel.Text"];
        labelEditProject.Text = LanguageManager.LM.Get()["Main.EditLabel.Text"];
        labelRemoveProject.Text = LanguageManager.LM.Get()["Main.RemoveLabel.Text"];

        listViewPSD.Columns[1].Text = LanguageManager.LM.Get()["Main.FileListViewColumn.PSDFiles"];

        labelNoPSD.Text = LanguageManager.LM.Get()["Main.InfoLabel.Text"];

        tabStrip.Tabs[0].Text = LanguageManager.LM.Get()["Main.TabStrip.Tabs[0].Text"];
        tabStrip.Tabs[1].Text = LanguageManager.LM.Get()["Main.TabStrip.Tabs[1].Text"];
        tabStrip.Tabs[2].Text = LanguageManager.LM.Get()["Main.TabStrip.Tabs[2].Text"];

        buttonUpdate.Text = LanguageManager.LM.Get()["Main.UpdateButton.Text"];
        buttonUpdateAll.Text = LanguageManager.LM.Get()["Main.UpdateAllButton.Text"];
        buttonCancel.Text = LanguageManager.LM.Get()["Close"];
        buttonStop.Text = LanguageManager.LM.Get()["Cancel"];

        labelStatus.Text = LanguageManager.LM.Get()["Ready"];

        labelHelpTitle.Text = LanguageManager.LM.Get()["Main.GettingStartedLabel.Text"];
        labelHelpSubtitle.Text = LanguageManager.LM.Get()["Main.CreateNewProjectLabel.Text"];
        rtbHelpDescription.Text = LanguageManager.LM.Get()["Main.LinkToExternalFilesBox.Text"];
        labelImgHelp.Text = LanguageManager.LM.Get()["Main.UpdateAllLabel.Text"];
    }

    /// <summary>
    /// Check the position of the form
    /// Set to default position if current position is wrong (For example if form is outside screen)
    /// </summary>
    /// <param name="bounds"></param>
    private void CheckWindowBounds( ref Rectangle bounds )
    {
        // Check left
        if(bounds.X < 0)
        {
            // Negative coordinates are clamped first, then the right and bottom edges, then the
            // size. All checks use only the primary screen, so a window saved on another monitor
            // is moved onto the primary one.
            bounds.X = 0;
        }

        // Check top
        if(bounds.Y < 0)
        {
            bounds.Y = 0;
        }

        // Check size of the window and position
        int screenW = Screen.PrimaryScreen.Bounds.Width;
        int screenH = Screen.PrimaryScreen.Bounds.Height;

        // Check right
        if((bounds.X + 50) > screenW)
        {
            // Keeps at least 50 pixels inside the screen. For example, on a 1920 pixel wide screen
            // a saved X of 1900 gives 1950, which is greater than 1920, so X becomes 1870.
            bounds.X = screenW - 50;
        }

        // Check bottom
        if((bounds.Y + 50) > screenH)
        {
            bounds.Y = screenH - 50;
        }

        // Check width of the screen
        if(bounds.Width > screenW)
        {
            bounds.Width = screenW;
        }

        // Check height of the  screen
        if(bounds.Height > screenH)
        {
            bounds.Height = screenH;
        }
    }

    /// <summary>
    /// OnClick. Add Project.
    /// </summary>
    private void OnClick_AddProject( object sender, EventArgs e )
    {
        AddEditProject( false );
    }

    /// <summary>
    /// OnClick. Edit Project.
    /// </summary>
    private void OnClick_EditProject( object sender, EventArgs e )
    {
        AddEditProject( true );
    }

    /// <summary>
    /// Add/Edit project
    /// </summary>
    /// <param name="editProject"></param>
    private void AddEditProject( bool editProject )
    {
        // The dialog opens at the last opened folder. When editing, it opens at the selected
        // project's folder instead. labelEditProject is enabled only while a project is selected,
        // which gives the edit path a selection. Cancelling the dialog saves nothing.
        ProjectDialog projectEditForm = new ProjectDialog
        {
            IsExistingProject = editProject,
            SelectedPath = Settings.Instance.LastOpenedFolder
        };
        // The dialog asks OnProjectEditForm_NameExists whether a name is already in use.
        projectEditForm.AddNameCheckListener( new EventHandler<NameEventArgs>( OnProjectEditForm_NameExists ) );

        ProjectInfo projectInfo = null;

        if(editProject)
        {
            projectInfo = GetSelectedProjectInfo();
            projectEditForm.Project = projectInfo;
            projectEditForm.SelectedPath = projectInfo.Folder;
        }

        if(projectEditForm.ShowDialog() == DialogResult.OK)
        {
            if(editProject)
            {
                if(projectInfo != null)
                {
                    // Writes the dialog values to the ProjectInfo returned by
                    // GetProjectInfoByName, then renames the combo entry so that lookups by name
                    // still find the project.
                    projectInfo.ProjectName = projectEditForm.GetProjectName();
                    projectInfo.Folder = projectEditForm.GetFolder();
                    projectInfo.FilenameMask = projectEditForm.GetFilenameMask();
                    NotifyProjectModified( projectInfo );
                }
            }
            else
            {
                // Nothing here adds the name to the combo box; that happens in OnAddedProject.
                Settings.Instance.Add( projectEditForm.GetProjectName(), projectEditForm.GetFolder(), projectEditForm.GetFilenameMask() );
            }

            // LastOpenedFolder changes only when the dialog returns a folder that is not empty.
            // The XML is saved for both adding and editing.
            if(projectEditForm.GetFolder() != string.Empty)
            {
                Settings.Instance.LastOpenedFolder = projectEditForm.GetFolder();
            }

            Settings.Instance.SaveToXML();
        }
    }

    /// <summary>
    /// Replaces the text of the selected entry with the new name. It then calls UpdateFormControls,
    /// which reloads the file list in case the folder or mask changed. With nothing selected,
    /// nothing happens.
    /// </summary>
    private void NotifyProjectModified( ProjectInfo projectInfo )
    {
        if(comboBox.SelectedIndex > -1)
            // is the item selected
        {
            comboBox.Items[comboBox.SelectedIndex] = projectInfo.ProjectName;
            UpdateFormControls();
        }
    }

    private void OnProjectEditForm_NameExists( object sender, NameEventArgs e )
    {
        // Flag is true when Settings already holds a project with this name.
        e.Flag = (Settings.Instance.GetProjectInfoByName( e.Name ) != null);
    }

    /// <summary>
    /// Get list-box selected project (null if not any selected)
    /// </summary>
    private ProjectInfo GetSelectedProjectInfo()
    {
        // Looks up the project by the combo text, and returns null when nothing is selected.
        if(comboBox.SelectedIndex >= 0)
        {
            return Settings.Instance.GetProjectInfoByName( comboBox.SelectedItem.ToString() );
        }
        return null;
    }

    /// <summary>
    /// Get selected File
    /// </summary>
    private string GetSelectedFile()
    {
        // Joins the selected project's folder with the second column of the first selected row.
        // Returns an empty string when no row is selected, and the File.Exists checks in the
        // context menu handlers then stop.
        if(listViewPSD.SelectedItems.Count > 0)
        {
            ProjectInfo projectInfo = GetSelectedProjectInfo();

            return Path.Combine( projectInfo.Folder, listViewPSD.SelectedItems[0].SubItems[1].Text );
        }
        return string.Empty;
    }

    /// <summary>
    /// OnClick. Remove selected project
    /// </summary>
    private void OnClick_RemoveProject( object sender, EventArgs e )
    {
        if(comboBox.SelectedIndex >= 0)
        {
            string selectedProject = comboBox.SelectedItem.ToString();
            // On Yes, Settings.Remove raises RemovedProject, which removes the combo entry, and
            // then the XML is saved. UpdateFormControls runs whether or not the user confirmed.
            if(MessageBox.Show( string.Format( LanguageManager.LM.Get()["Main.ConfirmRemoveProject"], selectedProject ),
                LanguageManager.LM.Get()["Confirm"], MessageBoxButtons.YesNo ) == DialogResult.Yes)
            {
                // The combo entry is removed through OnRemovedProject, not here.
                Settings.Instance.Remove( selectedProject );
                Settings.Instance.SaveToXML();
            }
        }

        UpdateFormControls();
    }

    /// <summary>
    /// Add project to combobox
    /// </summary>
    /// <param name="name"></param>
    private void AddProject( string name )
    {
        // Ignores names already in the list. A new name is selected at once, which runs
        // OnSelChanged_Combobox.
        if(!comboBox.Items.Contains( name ))
        {
            comboBox.Items.Add( name );
            comboBox.SelectedIndex = comboBox.Items.Count - 1;
        }
    }

    /// <summary>
    /// Remove project from combobox
    /// </summary>
    /// <param name="name"></param>
    private void RemoveProject( string name )
    {
        // Selects the item that moved into the removed slot, or the previous item when the last
        // was removed. For example, removing C (index 2) from A, B, C leaves 2 items, so index 2
        // equals the count, becomes 1, and B is selected. If the list becomes empty, no selection
        // is set.
        int index = comboBox.Items.IndexOf( name );
        if(index == -1)
        {
            return;
        }

        comboBox.Items.RemoveAt( index );

        if(comboBox.Items.Count > 0)
        {
            if(index == comboBox.Items.Count)
            {
                index = comboBox.Items.Count - 1;
            }

            if(index < comboBox.Items.Count)
            {
                comboBox.SelectedIndex = index;
            }
        }
    }

    /// <summary>
    /// On Added Project
    /// </summary>
    private void OnAddedProject( object sender, ProjectInfoEventArgs e )
    {
        AddProject( e.Project.ProjectName );
    }

    /// <summary>
    /// On Removed Project
    /// </summary>
    private void OnRemovedProject( object sender, ProjectInfoEventArgs e )
    {
        RemoveProject( e.Project.ProjectName );
    }

    /// <summary>
    /// Closing raises OnFormClosed, which saves the settings.
    /// </summary>
    private void OnClick_ButtonCancel( object sender, EventArgs e )
    {
        Close();
    }

    /// <summary>
    /// On Double Click
    /// </summary>
    private void OnDblClick_listViewPSD( object sender, EventArgs e )
    {
        // Open selected file in photoshop
        PhotoshopWrapperManager.RunScript_OpenPSDImage( GetSelectedFile() );
    }

    /// <summary>
    /// Selection changed...
    /// </summary>
    private void OnSelChanged_Combobox( object sender, EventArgs e )
    {
        // Rebuilds the controls for the new project and shows the Files tab. During OnLoad, the
        // saved tab choice later replaces it.
        UpdateFormControls();

        // Set tab to files
        tabStrip.SelectedTabIndex = 0;
    }

    /// <summary>
    /// Update GUI
    /// </summary>
    private void UpdateFormControls()
    {
        // Check if list-box selected any project
        bool itSelected = comboBox.SelectedIndex >= 0;

        // Check if we have any project
        bool haveProject = comboBox.Items.Count != 0;
        
        // Enable or disable labels
        labelEditProject.Enabled = itSelected;
        // labelSelectedFolder is also the clickable folder link, so it is enabled only while a
        // project is selected.
        labelRemoveProject.Enabled = itSelected;
        labelSelectedFolder.Enabled = itSelected;

        // Enable or disable combobox
        comboBox.Enabled = haveProject;

        // Show or not label (no project added)
        labelNoPSD.Visible = !haveProject;

        // clear listview
        listViewPSD.Items.Clear();

        // labelNoPSD is shown only when there are no projects at all, not when a folder has no
        // matching files.
        ProjectInfo projectInfo = GetSelectedProjectInfo();
        if(projectInfo != null)
        {
            labelSelectedFolder.Text = projectInfo.Folder;

            UpdatePSDList( projectInfo );

            // The column header shows the project's mask through the format string.
            listViewPSD.Columns[1].Text = string.Format( LanguageManager.LM.Get()["Main.FileListViewColumn.PSDFilesWithCount"],
                projectInfo.FilenameMask );
        }
        else
        {
            labelSelectedFolder.Text = string.Empty; // Folder

            labelStatus.Text = string.Empty; // Status

            listViewPSD.Columns[1].Text = LanguageManager.LM.Get()["Main.FileListViewColumn.PSDFiles"];
        }

        bool itemsExists = listViewPSD.Items.Count > 0;

        buttonUpdateAll.Enabled = itemsExists;
        // Right after a rebuild no row is selected, so Update stays disabled until the user
        // selects a row.
        buttonUpdate.Enabled = listViewPSD.SelectedItems.Count > 0 && itemsExists;

        // Show + specific text if no PSD files specified...
        if(!itemsExists)
        {
            // These messages replace the empty status set in the branch above whenever a project
            // is selected.
            labelStatus.Text = LanguageManager.LM.Get()["Main.StatusLabel.PSDFilesNotFound"];
        }
        else
        {
            labelStatus.Text = string.Format( LanguageManager.LM.Get()["Main.StatusLabel.FoundNPSDFiles"], listViewPSD.Items.Count );
        }
    }

    private void OnClick_ButtonUpdate( object sender, EventArgs e )
    {
        RunUpdate( true );
    }

    private void OnClick_ButtonUpdateAll( object sender, EventArgs e )
    {
        RunUpdate( false );
    }

    private void RunUpdate( bool selectedOnly )
    {
        try
        {
            // The finally block runs on every exit, including these early returns. The buttons are
            // therefore restored and the Results tab shown even when Photoshop does not launch or
            // no project is selected.
            if(!PhotoshopWrapperManager.LaunchPhotoshop())
            {
                return;
            }

            ProjectInfo projectInfo = GetSelectedProjectInfo();
            if(projectInfo == null)
            {
                return;
            }

            ClearList();

            buttonUpdateAll.Enabled = false;
            buttonUpdate.Enabled = false;

            // Stop sits where Update was and spans Update and Update All, so those two are hidden
            // while it shows.
            SwitchButtons( true );

            progressBar.Visible = true;
            progressBar.Value = 0;

            _cancelled = false;
            buttonStop.Enabled = true;

            // The file list is taken before processing starts, because ProcessFiles changes the list
            // view selection as it marks each file.
            List<string> list = GetFilesInFolder( projectInfo.Folder, selectedOnly );

            // Maximum equals the number of files and ProcessFiles increments Value once per file, so
            // Value never exceeds it. With an empty list the bar stays at 0 of 0.
            progressBar.Maximum = list.Count;

            ProcessFiles( list );
            // Handles any pending input and paint messages before the bar is hidden.
            Application.DoEvents();

            progressBar.Visible = false;

            // Rebuilds the list from disk, which resets every row icon to 0 and clears the
            // selection. FillResultsList then replaces the status text with the processed count.
            UpdateFormControls();
        }
        finally
        {
            SwitchButtons( false );
            FillResultsList();
            tabStrip.SelectedTab = tabItemResults;
        }
    }

    /// <summary>
    /// Clear results.
    /// </summary>
    private void ClearList()
    {
        listViewResults.Items.Clear();
    }

    /// <summary>
    /// Switch buttons.
    /// Enabled - show Stop process button
    /// Disable - show update buttons
    /// </summary>
    /// <param name="enable"></param>
    private void SwitchButtons( bool enable )
    {
        // Calls DoEvents so the swapped buttons are painted before the long processing loop
        // starts.
        buttonUpdateAll.Visible = !enable;
        buttonUpdate.Visible = !enable;

        buttonStop.Visible = enable;

        Application.DoEvents();
    }

    /// <summary>
    /// Fill results list. We do this at the end of processing.
    /// </summary>
    private void FillResultsList()
    {
        // Lists the log lines, then a blank row as a spacer, then the count line, which is also
        // put on the status bar. For example, 4 files with 3 successes give the count 3.
        listViewResults.Items.Clear();

        foreach(string item in PhotoshopWrapperManager.GetLog())
        {
            listViewResults.Items.Add( item );
        }

        listViewResults.Items.Add( string.Empty );

        string s = string.Format( LanguageManager.LM.Get()["Main.ProcessedXFiles"], _processedCount );
        listViewResults.Items.Add( s );
        labelStatus.Text = s;
    }

    /// <summary>
    /// Keeps list view order. With selectedOnly set, unselected rows are skipped. Paths are built
    /// from the project folder and the second column.
    /// </summary>
    private List<string> GetFilesInFolder( string folder, bool selectedOnly )
    {
        List<string> list = new List<string>();

        foreach(ListViewItem lvi in listViewPSD.Items)
        {
            if(selectedOnly)
            {
                if(!lvi.Selected)
                {
                    continue;
                }
            }

            string filename = Path.Combine( folder, lvi.SubItems[1].Text );
            if(filename == null)
            {
                break;
            }

            list.Add( filename );
        }

        return list;
    }

    /// <summary>
    /// OnClick. Label. Open folder
    /// </summary>
    private void OnClick_OpenFolder( object sender, EventArgs e )
    {
        // The label holds the selected project's folder, as set by UpdateFormControls. A missing
        // or empty folder does nothing.
        if(!Directory.Exists( labelSelectedFolder.Text ))
        {
            return;
        }

        string folder = labelSelectedFolder.Text;

        // Open folder in explorer
        System.Diagnostics.Process.Start( "explorer.exe", folder );
    }

    /// <summary>
    /// Context menu. Show selected file in explorer
    /// </summary>
    private void OnClick_ShowInExplorer( object sender, EventArgs e )
    {
        string filename = GetSelectedFile();
        if(!File.Exists( filename ))
        {
            return;
        }

        // Passes a resource prefix followed by the full path to explorer.exe.
        string arguments = StringResources.GetString( 262609733 ) + filename;
        System.Diagnostics.Process.Start( "explorer.exe", arguments );
    }

    /// <summary>
    /// Context menu. Open selected file in photoshop
    /// </summary>
    private void OnClick_OpenInPhotoshop( object sender, EventArgs e )
    {
        string filename = GetSelectedFile();
        if(!File.Exists( filename ))
        {
            return;
        }

        PhotoshopWrapperManager.RunScript_OpenPSDImage( filename );
    }

    /// <summary>
    /// On form closed
    /// </summary>
    private void OnFormClosed( object sender, FormClosedEventArgs e )
    {
        Application.DoEvents();

        // The saved bounds use FormatRectangle and are read back in OnLoad through ParseRectangle.
        // A saved Results tab index of 2 is changed to 0 on the next load.
        Settings.Instance.ActiveProjectIndex = comboBox.SelectedIndex;
        Settings.Instance.FormBounds = ShellHelper.FormatRectangle( Bounds );
        Settings.Instance.ActivePageIndex = tabStrip.SelectedTabIndex;

        Settings.Instance.SaveToXML();
    }

    /// <summary>
    /// File selection changed
    /// </summary>
    private void OnSelectedIndexChanged_listView( object sender, EventArgs e )
    {
        // While a run is active buttonUpdateAll is disabled, so this keeps Update disabled as
        // ProcessFiles changes the selection.
        buttonUpdate.Enabled = listViewPSD.SelectedItems.Count > 0 && buttonUpdateAll.Enabled;
    }

    private void OnClick_ButtonStop( object sender, EventArgs e )
    {
        // Disabling Stop prevents further clicks. ProcessFiles sees the flag before the next file.
        buttonStop.Enabled = false;
        _cancelled = true;
    }

    private void OnContentsResized_richTextBox( object sender, ContentsResizedEventArgs e )
    {
        // Grows the help text box to fit its contents plus 5 pixels. Because the controls are
        // docked to the top, the picture and label below it move down.
        rtbHelpDescription.Height = e.NewRectangle.Height + 5;
    }
    #endregion
}
