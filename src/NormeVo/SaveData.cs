/*
 * Holds the conversion form's controls and state, plus helpers that pick the checked folders of a
 * source archive and build output paths and PST folders for them. Folder choice comes from
 * matching a path against folderLists, and a folder's entries from matching against olmFiles.
 * Output file names come from the archive's name in SourceOLMPath. The PST helpers share
 * targetStorage and mailboxName, so CreatePST must run before AddFolder or GetFolderInfo, and
 * ReleaseStore ends that use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using OlmParsing;
using SevenZip;
using Mime = MimeKit.MimeMessage;

namespace NormeVo
{
    public partial class SaveData : Form
    {
        private System.ComponentModel.IContainer components;

        private TextBox outputFolderTextBox;

        private GroupBox optionsGroup;

        private GroupBox outputGroup;

        private LinkLabel browseLink;

        private Button convertButton;

        private Button cancelButton;

        private Button browseButton;

        private ProgressBar conversionProgress;

        private Label statusLabel;

        private System.Windows.Forms.FolderBrowserDialog folderDialog;

        private LinkLabel folderStatusLink;

        private TreeView folderTree;

        private StatusStrip statusStrip;

        private Panel mainPanel;

        private ImageList treeImages;

        private RadioButton pstRadio;

        private RadioButton notesRadio;

        private RadioButton emlRadio;

        private RadioButton msgRadio;

        private RadioButton emlxRadio;

        private RadioButton htmlRadio;

        private LinkLabel supportLink;

        private RadioButton mhtmlRadio;

        private RadioButton vcfRadio;

        private CheckBox includeSubfoldersCheck;

        private Label fileSizeLabel;

        private GroupBox filterGroup;

        private Label dateLabel;

        private ComboBox fileSizeCombo;

        private CheckBox singleMboxCheck;

        private GroupBox advancedGroup;

        private RadioButton icsRadio;

        private Panel loadingPanel;

        private MRG.Controls.UI.LoadingCircle loadingCircle;

        private Label loadingLabel;

        private GroupBox dateGroup;

        private CheckBox dateRangeCheck;

        private Label fromLabel;

        private Label toLabel;

        private DateTimePicker fromPicker;

        private DateTimePicker toPicker;

        private RadioButton mboxRadio;

        private string selectedFormat;

        private string outputFolderPath;

        private Mime currentMessage;

        private System.Threading.Thread workerThread;

        private System.Threading.ThreadStart workerStart;

        private PersonalStorage sourceStorage;

        /// <summary>
        /// Written PST store, set by CreatePST and disposed and cleared by ReleaseStore.
        /// </summary>
        private PersonalStorage targetStorage;

        private FolderInfo currentFolderInfo;

        private string currentFolderName;

        private int processedCount;

        private string lastError;

        private string exportFileName;

        /// <summary>
        /// Name of the store's top folder, which GetFolderInfo looks up before it walks any path.
        /// </summary>
        private string mailboxName;

        private int totalCount;

        private int currentIndex;

        private string logFileName;

        private System.IO.StreamWriter logWriter;

        private ConversionWorker olmReader;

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

        /// <summary>
        /// Pairs folder paths with their tree nodes; checkInclude reads each node's Checked state
        /// from here.
        /// </summary>
        private List<clsFolderList> folderLists;

        private Product ProductInfo;

        private List<OLMFolderInfo> olmfolderInfo;

        /// <summary>
        /// Maps archive entries to their folder paths; processingFolder filters this list.
        /// </summary>
        private List<OLMFileInfo> olmFiles;

        private SevenZipExtractor archiveExtractor;

        private string SourceOLMPath;

        /// <summary>
        /// The work folder: the archive's extraction folder, where the MBOX branch keeps its
        /// temporary EML files.
        /// </summary>
        private string tempPath;

        /// <summary>
        /// Anything but "full" is a trial, which exports at most 30 items a folder.
        /// </summary>
        private string SoftwareAs = "trial";

        /// <summary>
        /// The PST's store name: the archive's name.
        /// </summary>
        private string DestinationStoreName
        {
            // For example, a source of "C:\data\Mail.olm" gives "Mail".
            get { return Path.GetFileNameWithoutExtension(SourceOLMPath); }
        }

        /// <summary>
        /// A folder is exported when its node is checked in the main window's tree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool checkInclude(string treeNodePath)
        {
            // A linear scan with ordinal, case-sensitive string equality; with duplicate paths,
            // the earliest entry decides.
            foreach (clsFolderList folder in folderLists)
            {
                if (folder.FullPath == treeNodePath)
                {
                    return folder.TreeNode.Checked;
                }
            }
            // A path absent from folderLists counts as unchecked, so its folder is skipped.
            return false;
        }

        /// <summary>
        /// The folder's entries, by exact match of the folder path, as the main window lists them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<ArchiveFileInfo> processingFolder(string folderPath)
        {
            List<ArchiveFileInfo> entries = new List<ArchiveFileInfo>();
            // Entries keep olmFiles order, and the match is exact, so "Inbox" does not pick up
            // entries of "Inbox/Sub"; no match gives an empty list.
            foreach (OLMFileInfo file in olmFiles)
            {
                if (file.FolderPath == folderPath)
                {
                    entries.Add(file.entry);
                }
            }
            return entries;
        }

        /// <summary>
        /// True when the date's day lies from the range's start to its end, both days included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool checkMessageDateBetweenDates(DateTime date, DateTime endDate, DateTime startDate)
        {
            // Note the parameter order: end before start. Comparing only .Date drops the time, so
            // a message late on the end day still counts; a start after the end matches nothing.
            return date.Date >= startDate.Date && date.Date <= endDate.Date;
        }

        /// <summary>
        /// A folder's tree path as a relative output path, each part a valid file name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string folderPathConvert(string folderTreePath)
        {
            // Both separator kinds are accepted; leading or doubled separators leave empty parts,
            // which survive into the joined result.
            string[] parts = folderTreePath.Split('\\', '/');
            for (int i = 0; i < parts.Length; i++)
            {
                // Splitting on the invalid characters and joining the pieces removes them, e.g.
                // "Re: a?b" becomes "Re ab".
                parts[i] = string.Concat(parts[i].Split(Path.GetInvalidFileNameChars()));
            }
            return string.Join("\\", parts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getPSTPath(string folderPath)
        {
            // For example, "C:\Out" with store "Mail" gives "C:\Out\Mail.pst".
            return Path.Combine(folderPath, DestinationStoreName + ".pst");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getNSFDestinationPath(string folderPath, bool addressBook)
        {
            // The "_Contacts" suffix keeps the address-book file from sharing a name with the mail
            // file, e.g. "Mail_Contacts.nsf" beside "Mail.nsf".
            return Path.Combine(folderPath, DestinationStoreName + (addressBook ? "_Contacts.nsf" : ".nsf"));
        }

        /// <summary>
        /// Creates the PST with one top folder named after the store; the exported folders go
        /// beneath it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreatePST(string pstPath, string storeName)
        {
            targetStorage = PersonalStorage.Create(pstPath);
            // Must be set here, since every later folder lookup starts from the top folder of this
            // name.
            mailboxName = storeName;
            targetStorage.RootFolder.AddSubFolder(mailboxName);
        }

        /// <summary>
        /// Adds each part of the folder path beneath the folder at parentPath ("" for the top
        /// folder), keeping the parts that already exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFolder(string folderPath, string parentPath)
        {
            // The parent must already exist; a missing parent resolves to null, and the first
            // AddSubFolder call then fails on it.
            FolderInfo folder = GetFolderInfo(parentPath);
            foreach (string part in folderPath.Split('\\', '/'))
            {
                // Skips empty parts left by leading, trailing or doubled separators.
                if (part != "")
                {
                    // Each added folder becomes the parent of the next part, so "A\B" under ""
                    // builds top\A\B.
                    folder = folder.AddSubFolder(part);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FolderInfo GetFolderInfo(string folderPath)
        {
            // Lookups start at the store's top folder, not at the PST root.
            FolderInfo folder = targetStorage.RootFolder.GetSubFolder(mailboxName);
            foreach (string part in folderPath.Split('\\', '/'))
            {
                // Once a part is not found, folder stays null and the remaining parts are skipped,
                // so any missing part yields null.
                if (part != "" && folder != null)
                {
                    folder = folder.GetSubFolder(part);
                }
            }
            return folder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseStore()
        {
            // The null check plus the reset below make a second call do nothing.
            if (targetStorage != null)
            {
                targetStorage.Dispose();
                targetStorage = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ByteArrayToFile(string fileName, byte[] byteArray)
        {
            try
            {
                // An existing file at that name is overwritten.
                File.WriteAllBytes(fileName, byteArray);
                return true;
            }
            catch
            {
                // Every exception, including a null array or a bad path, becomes false, and the
                // caller gets no detail.
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The designer's components are released only on an explicit dispose; the base call
            // handles the form itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
