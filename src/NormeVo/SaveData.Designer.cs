namespace NormeVo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using OlmParsing;

    public partial class SaveData
    {
        /// <summary>
        /// Opens on the main window's archive: its path, folders and files, the main tree's folder
        /// nodes (the checked ones are exported), the reader, the product and the work folder.
        /// </summary>
        public SaveData(string sourceOLMPath, List<OLMFolderInfo> folders, List<OLMFileInfo> files, List<clsFolderList> folderList,
            ConversionWorker reader, Product product, string workPath)
        {
            InitializeComponent();
            SourceOLMPath = sourceOLMPath;
            olmfolderInfo = folders;
            olmFiles = files;
            folderLists = folderList;
            olmReader = reader;
            ProductInfo = product;
            tempPath = workPath;
            Text = ProductInfo.pd_title;
            foreach (clsFolderList folder in folderLists)
            {
                if (folder.TreeNode.Checked)
                {
                    folderTree.Nodes.Add(folder.FullPath);
                }
            }
        }

        private void OnFormatChecked(object sender, EventArgs e)
        {
            RadioButton radio = (RadioButton)sender;
            if (radio.Checked)
            {
                selectedFormat = radio.Text;
            }
        }

        private void OnBrowseClick(object sender, EventArgs e)
        {
            if (folderDialog.ShowDialog(this) == DialogResult.OK)
            {
                outputFolderPath = folderDialog.SelectedPath;
                outputFolderTextBox.Text = outputFolderPath;
            }
        }

        private void OnConvertClick(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(outputFolderPath))
            {
                MessageBox.Show("Choose an output folder", ProductInfo.pd_title);
                return;
            }
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(LoadData);
            worker.RunWorkerAsync();
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.optionsGroup = new GroupBox();
            this.pstRadio = new RadioButton();
            this.notesRadio = new RadioButton();
            this.emlRadio = new RadioButton();
            this.msgRadio = new RadioButton();
            this.emlxRadio = new RadioButton();
            this.htmlRadio = new RadioButton();
            this.mhtmlRadio = new RadioButton();
            this.vcfRadio = new RadioButton();
            this.icsRadio = new RadioButton();
            this.mboxRadio = new RadioButton();
            this.fileSizeLabel = new Label();
            this.fileSizeCombo = new ComboBox();
            this.singleMboxCheck = new CheckBox();
            this.filterGroup = new GroupBox();
            this.dateRangeCheck = new CheckBox();
            this.fromLabel = new Label();
            this.fromPicker = new DateTimePicker();
            this.toLabel = new Label();
            this.toPicker = new DateTimePicker();
            this.outputGroup = new GroupBox();
            this.outputFolderTextBox = new TextBox();
            this.browseButton = new Button();
            this.folderDialog = new FolderBrowserDialog();
            this.folderTree = new TreeView();
            this.conversionProgress = new ProgressBar();
            this.statusLabel = new Label();
            this.folderStatusLink = new LinkLabel();
            this.convertButton = new Button();
            this.cancelButton = new Button();
            this.loadingPanel = new Panel();
            this.loadingCircle = new MRG.Controls.UI.LoadingCircle();
            this.loadingLabel = new Label();
            this.SuspendLayout();
            // optionsGroup: the output formats, two columns of five, with the size and MBOX options
            RadioButton[] formatRadios = { pstRadio, notesRadio, emlRadio, msgRadio, emlxRadio, htmlRadio, mhtmlRadio, vcfRadio, icsRadio, mboxRadio };
            string[] formatTexts = { "PST (Outlook)", "Lotus Notes", "EML (Individuals - Thunderbird and Windows Mail)", "MSG (Individual - Outlook)",
                "EMLX (Individuals - Apple Mail)", "HTML (Individuals)", "MHTML (Individuals - Outlook)", "VCF (Individuals - Contacts)",
                "ICS (Individuals - Calendar)", "MBOX(.mbox) – Apple Mail" };
            for (int i = 0; i < formatRadios.Length; i++)
            {
                formatRadios[i].Text = formatTexts[i];
                formatRadios[i].Location = new Point(12 + (i / 5) * 350, 22 + (i % 5) * 26);
                formatRadios[i].Size = new Size(345, 24);
                formatRadios[i].CheckedChanged += new EventHandler(this.OnFormatChecked);
                this.optionsGroup.Controls.Add(formatRadios[i]);
            }
            this.pstRadio.Checked = true;
            this.fileSizeLabel.Location = new Point(12, 160);
            this.fileSizeLabel.Size = new Size(100, 20);
            this.fileSizeLabel.Text = "File size (GB):";
            this.fileSizeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.fileSizeCombo.Items.AddRange(new object[] { "1", "2", "5", "10" });
            this.fileSizeCombo.SelectedIndex = 0;
            this.fileSizeCombo.Location = new Point(116, 156);
            this.fileSizeCombo.Size = new Size(60, 24);
            this.singleMboxCheck.Location = new Point(362, 158);
            this.singleMboxCheck.Size = new Size(280, 24);
            this.singleMboxCheck.Text = "MBOX: one file for all folders";
            this.optionsGroup.Controls.Add(this.fileSizeLabel);
            this.optionsGroup.Controls.Add(this.fileSizeCombo);
            this.optionsGroup.Controls.Add(this.singleMboxCheck);
            this.optionsGroup.Location = new Point(12, 12);
            this.optionsGroup.Size = new Size(696, 192);
            this.optionsGroup.Text = "Output format";
            // filterGroup: the date range, from its start to its end
            this.dateRangeCheck.Location = new Point(12, 24);
            this.dateRangeCheck.Size = new Size(130, 24);
            this.dateRangeCheck.Text = "Filter by date";
            this.fromLabel.Location = new Point(150, 28);
            this.fromLabel.Size = new Size(40, 20);
            this.fromLabel.Text = "From";
            this.fromPicker.Location = new Point(192, 24);
            this.fromPicker.Size = new Size(220, 24);
            this.toLabel.Location = new Point(422, 28);
            this.toLabel.Size = new Size(30, 20);
            this.toLabel.Text = "To";
            this.toPicker.Location = new Point(454, 24);
            this.toPicker.Size = new Size(220, 24);
            this.filterGroup.Controls.Add(this.dateRangeCheck);
            this.filterGroup.Controls.Add(this.fromLabel);
            this.filterGroup.Controls.Add(this.fromPicker);
            this.filterGroup.Controls.Add(this.toLabel);
            this.filterGroup.Controls.Add(this.toPicker);
            this.filterGroup.Location = new Point(12, 210);
            this.filterGroup.Size = new Size(696, 60);
            this.filterGroup.Text = "Date range";
            // outputGroup: the output folder
            this.outputFolderTextBox.Location = new Point(12, 24);
            this.outputFolderTextBox.ReadOnly = true;
            this.outputFolderTextBox.Size = new Size(560, 24);
            this.browseButton.Location = new Point(580, 22);
            this.browseButton.Size = new Size(100, 26);
            this.browseButton.Text = "Browse...";
            this.browseButton.Click += new EventHandler(this.OnBrowseClick);
            this.outputGroup.Controls.Add(this.outputFolderTextBox);
            this.outputGroup.Controls.Add(this.browseButton);
            this.outputGroup.Location = new Point(12, 276);
            this.outputGroup.Size = new Size(696, 60);
            this.outputGroup.Text = "Output folder";
            // the checked folders, progress and buttons
            this.folderTree.Location = new Point(12, 344);
            this.folderTree.Size = new Size(696, 110);
            this.conversionProgress.Location = new Point(12, 462);
            this.conversionProgress.Size = new Size(696, 16);
            this.statusLabel.Location = new Point(12, 484);
            this.statusLabel.Size = new Size(696, 20);
            this.folderStatusLink.Location = new Point(12, 506);
            this.folderStatusLink.Size = new Size(400, 20);
            this.convertButton.Location = new Point(516, 530);
            this.convertButton.Size = new Size(90, 28);
            this.convertButton.Text = "Convert";
            this.convertButton.Click += new EventHandler(this.OnConvertClick);
            this.cancelButton.Location = new Point(618, 530);
            this.cancelButton.Size = new Size(90, 28);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += (sender, e) => this.Close();
            // loadingPanel, shown while converting
            this.loadingCircle.Location = new Point(10, 10);
            this.loadingCircle.Size = new Size(40, 40);
            this.loadingLabel.Location = new Point(60, 20);
            this.loadingLabel.Size = new Size(200, 20);
            this.loadingLabel.Text = "Converting...";
            this.loadingPanel.BorderStyle = BorderStyle.FixedSingle;
            this.loadingPanel.Controls.Add(this.loadingCircle);
            this.loadingPanel.Controls.Add(this.loadingLabel);
            this.loadingPanel.Location = new Point(210, 370);
            this.loadingPanel.Size = new Size(300, 62);
            this.loadingPanel.Visible = false;
            // SaveData
            this.ClientSize = new Size(720, 570);
            this.Controls.Add(this.loadingPanel);
            this.Controls.Add(this.optionsGroup);
            this.Controls.Add(this.filterGroup);
            this.Controls.Add(this.outputGroup);
            this.Controls.Add(this.folderTree);
            this.Controls.Add(this.conversionProgress);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.folderStatusLink);
            this.Controls.Add(this.convertButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
