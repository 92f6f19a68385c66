using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using OlmParsing;
using SevenZip;

namespace NormeVo
{
    public partial class SaveData : Form
    {
        /// <summary>
        /// Container the designer uses for non-control components; Dispose releases everything
        /// added to it in one call.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private TextBox sourceTextBox;

        private GroupBox optionsGroup;

        private GroupBox outputGroup;

        private LinkLabel browseLink;

        private Button convertButton;

        private Button cancelButton;

        private Button browseButton;

        private ProgressBar conversionProgress;

        private Label statusLabel;

        private System.Windows.Forms.FolderBrowserDialog folderDialog;

        private LinkLabel helpLink;

        private TreeView folderTree;

        private StatusStrip statusStrip;

        private Panel mainPanel;

        private ImageList treeImages;

        private RadioButton pstRadio;

        private RadioButton olmRadio;

        private RadioButton emlRadio;

        private RadioButton msgRadio;

        private RadioButton mboxRadio;

        private RadioButton vcfRadio;

        private LinkLabel supportLink;

        private RadioButton separateRadio;

        private RadioButton mergeRadio;

        private CheckBox includeSubfoldersCheck;

        private Label formatLabel;

        private GroupBox filterGroup;

        private Label dateLabel;

        private ComboBox formatCombo;

        private CheckBox overwriteCheck;

        private GroupBox advancedGroup;

        private RadioButton allFoldersRadio;

        private Panel loadingPanel;

        private MRG.Controls.UI.LoadingCircle loadingCircle;

        private Label loadingLabel;

        private GroupBox dateGroup;

        private CheckBox dateRangeCheck;

        private Label fromLabel;

        private Label toLabel;

        private DateTimePicker fromPicker;

        private DateTimePicker toPicker;

        private RadioButton attachmentsRadio;

        private string sourceFilePath;

        private string outputFolderPath;

        private Mime currentMessage;

        private System.Threading.Thread workerThread;

        private System.Threading.ThreadStart workerStart;

        /// <summary>
        /// Source and target are separate stores, so reading one and writing the other can be
        /// tracked independently.
        /// </summary>
        private PersonalStorage sourceStorage;

        private PersonalStorage targetStorage;

        private FolderInfo currentFolderInfo;

        private string currentFolderName;

        private int processedCount;

        private string lastError;

        private string exportFileName;

        private string mailboxName;

        private int totalCount;

        private int currentIndex;

        private string logFileName;

        /// <summary>
        /// The log writer is not in components and is not closed by this Dispose.
        /// </summary>
        private System.IO.StreamWriter logWriter;

        private ConversionWorker converterEngine;

        private bool isConverting;

        private System.Drawing.Point dragStartPoint;

        private System.Drawing.Point lastMousePoint;

        private List<TreeNode> expandedNodes;

        public string nsfdestinationPath;

        public string AddressBooknsfdestinationPath;

        private TreeView addressBookTree;

        private string selectedPath;

        private string sourceFolderPath;

        private string exportPath;

        private List<clsFolderList> folderLists;

        private Product currentProduct;

        private List<OLMFolderInfo> olmFolders;

        private List<OLMFileInfo> olmFiles;

        /// <summary>
        /// The archive extractor is also not released by this Dispose.
        /// </summary>
        private SevenZipExtractor archiveExtractor;

        private string archivePath;

        /// <summary>
        /// This attribute stops the JIT from inlining Dispose into its callers; it does not change
        /// what the method does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when disposing is true; on the finalizer path
            // (disposing false) other managed objects may already be finalized and must not be
            // touched. components stays null if the designer added no such components.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base call runs on both paths and comes last, so the form's own handle and
            // controls are released after the components they may still reference.
            base.Dispose(disposing);
        }
    }
}
