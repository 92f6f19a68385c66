namespace NormeVo
{
    using System.Drawing;
    using System.Windows.Forms;

    public partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        private Panel topPanel;
        private Button openButton;
        private Button convertButton;
        private Label closeLabel;
        private Panel leftPanel;
        private TreeView folderTree;
        private OutlookStyleControls.OutlookBar outlookBar;
        private ImageList folderImageList;
        private BrightIdeasSoftware.ObjectListView messageListView;
        private BrightIdeasSoftware.OLVColumn fromColumn;
        private BrightIdeasSoftware.OLVColumn dateColumn;
        private BrightIdeasSoftware.OLVColumn subjectColumn;
        private TextBox mailViewBox;
        private ListView fileListView;
        private ImageList smallIconList;
        private ImageList largeIconList;
        private Panel loadingPanel;
        private MRG.Controls.UI.LoadingCircle loadingCircle;
        private Label loadingLabel;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private ToolStripStatusLabel categoryLabel;
        private ToolStripProgressBar progressBar;

        /// <summary>
        /// Builds the window; the splash shown by the launcher closes once it is done.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            Splasher.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.topPanel = new Panel();
            this.openButton = new Button();
            this.convertButton = new Button();
            this.closeLabel = new Label();
            this.leftPanel = new Panel();
            this.folderTree = new TreeView();
            this.outlookBar = new OutlookStyleControls.OutlookBar();
            this.folderImageList = new ImageList(this.components);
            this.messageListView = new BrightIdeasSoftware.ObjectListView();
            this.fromColumn = new BrightIdeasSoftware.OLVColumn();
            this.dateColumn = new BrightIdeasSoftware.OLVColumn();
            this.subjectColumn = new BrightIdeasSoftware.OLVColumn();
            this.mailViewBox = new TextBox();
            this.fileListView = new ListView();
            this.smallIconList = new ImageList(this.components);
            this.largeIconList = new ImageList(this.components);
            this.loadingPanel = new Panel();
            this.loadingCircle = new MRG.Controls.UI.LoadingCircle();
            this.loadingLabel = new Label();
            this.statusStrip = new StatusStrip();
            this.statusLabel = new ToolStripStatusLabel();
            this.categoryLabel = new ToolStripStatusLabel();
            this.progressBar = new ToolStripProgressBar();
            this.SuspendLayout();
            // topPanel
            this.topPanel.Controls.Add(this.openButton);
            this.topPanel.Controls.Add(this.convertButton);
            this.topPanel.Controls.Add(this.closeLabel);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Height = 40;
            this.openButton.Location = new Point(8, 8);
            this.openButton.Size = new Size(90, 26);
            this.openButton.Text = "Open";
            this.openButton.Click += new System.EventHandler(this.BrowseArchive);
            this.convertButton.Location = new Point(106, 8);
            this.convertButton.Size = new Size(90, 26);
            this.convertButton.Text = "Convert";
            this.convertButton.Click += new System.EventHandler(this.OnConvertClick);
            this.closeLabel.Cursor = Cursors.Hand;
            this.closeLabel.Dock = DockStyle.Right;
            this.closeLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.closeLabel.Width = 60;
            this.closeLabel.Text = "Close";
            this.closeLabel.Click += new System.EventHandler(this.closeLabel_Click);
            // leftPanel: the folder tree above the Outlook bar
            this.folderTree.Dock = DockStyle.Fill;
            this.folderTree.HideSelection = false;
            this.folderTree.AfterCheck += new TreeViewEventHandler(this.OnFolderNodeChecked);
            this.folderTree.AfterSelect += new TreeViewEventHandler(this.OnFolderSelected);
            this.outlookBar.Dock = DockStyle.Bottom;
            this.outlookBar.Height = 6 * 32;
            foreach (string buttonText in new[] { "Mail", "Contacts", "Calendar", "Journal", "Tasks", "Notes" })
            {
                this.outlookBar.Buttons.Add(new OutlookStyleControls.OutlookBarButton(buttonText));
            }
            this.outlookBar.ButtonClicked += new OutlookStyleControls.OutlookBar.ButtonClickEventHandler(this.OnOutlookBarButtonClick);
            this.leftPanel.Controls.Add(this.folderTree);
            this.leftPanel.Controls.Add(this.outlookBar);
            this.leftPanel.Dock = DockStyle.Left;
            this.leftPanel.Width = 280;
            // messageListView, the shown message and its attachments
            this.messageListView.Columns.AddRange(new ColumnHeader[] { this.fromColumn, this.dateColumn, this.subjectColumn });
            this.messageListView.Dock = DockStyle.Top;
            this.messageListView.Height = 220;
            this.messageListView.SelectedIndexChanged += new System.EventHandler(this.OnMessageSelected);
            this.fromColumn.Text = "To/From";
            this.fromColumn.Width = 220;
            this.dateColumn.Text = "Date";
            this.dateColumn.Width = 140;
            this.subjectColumn.Text = "Subject";
            this.subjectColumn.Width = 300;
            this.mailViewBox.Dock = DockStyle.Fill;
            this.mailViewBox.Multiline = true;
            this.mailViewBox.ReadOnly = true;
            this.mailViewBox.ScrollBars = ScrollBars.Both;
            this.fileListView.Dock = DockStyle.Bottom;
            this.fileListView.Height = 90;
            this.fileListView.View = View.List;
            // loadingPanel, shown while a load runs
            this.loadingCircle.Location = new Point(10, 10);
            this.loadingCircle.Size = new Size(40, 40);
            this.loadingLabel.Location = new Point(60, 20);
            this.loadingLabel.Size = new Size(300, 20);
            this.loadingPanel.BorderStyle = BorderStyle.FixedSingle;
            this.loadingPanel.Controls.Add(this.loadingCircle);
            this.loadingPanel.Controls.Add(this.loadingLabel);
            this.loadingPanel.Location = new Point(400, 250);
            this.loadingPanel.Size = new Size(380, 62);
            this.loadingPanel.Visible = false;
            // statusStrip
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.categoryLabel, this.progressBar, this.statusLabel });
            // Form1
            this.ClientSize = new Size(960, 640);
            this.Controls.Add(this.loadingPanel);
            this.Controls.Add(this.mailViewBox);
            this.Controls.Add(this.fileListView);
            this.Controls.Add(this.messageListView);
            this.Controls.Add(this.leftPanel);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.statusStrip);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = PdName;
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
