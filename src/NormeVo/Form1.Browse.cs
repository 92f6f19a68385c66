/*
 * Lets the user open an .olm archive, shows its folders as a tree filtered by item category, lists
 * the messages of a chosen folder and shows one message with its attachments. BrowseArchive resets
 * the tree and list, puts a root node named after the archive in the tree and starts
 * OnLoadArchiveWork on a BackgroundWorker. OnFolderSelected returns at once until
 * isFolderTreeLoaded is true. After that, it matches the selected node to an OLMFolderInfo entry,
 * stores that path in currentFolderPath and starts LoadMessages on a new worker, which reads each
 * matching entry through olmReader into clsMessageHeader rows. Picking a row calls DisplayMail,
 * which writes attachments under extractionPath\Winmail; the next LoadMessages run deletes that
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Welbelix;
using Aspose.Email.Mapi;
using System.Management;
using System.ComponentModel;
using SevenZip;
using System.Runtime.CompilerServices;
using MRG.Controls.UI;


namespace NormeVo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Temp folder for this archive, set in BrowseArchive and passed to
        /// olmReader.PrepareTempPath; its Winmail subfolder holds attachments saved by DisplayMail.
        /// </summary>
        private string extractionPath;

        /// <summary>
        /// Full path of the chosen .olm file; OnFolderSelected strips it from tree paths and
        /// SaveData receives it.
        /// </summary>
        private string archivePath;

        /// <summary>
        /// File name with every ".olm" substring removed (for example "Mail.olm" becomes "Mail");
        /// it is the text of the tree's root node, which BuildFolderTree strips from folder paths.
        /// </summary>
        private string archiveFileName;

        /// <summary>
        /// Reset to false each time a new archive is opened.
        /// </summary>
        private bool hasOlmFolders;

        /// <summary>
        /// Folder records of the open archive; replaced with a new list in BrowseArchive, given to
        /// olmReader on each selection and matched against tree paths in OnFolderSelected.
        /// </summary>
        private List<OLMFolderInfo> olmfolderInfo = new List<OLMFolderInfo>();

        /// <summary>
        /// One record per archive entry with its folder path; fileinfo filters it to get the
        /// messages of one folder.
        /// </summary>
        private List<OLMFileInfo> olmfileInfo = new List<OLMFileInfo>();

        /// <summary>
        /// Source records for BuildFolderTree; each supplies a backslash-separated FullPath and a
        /// type string used for category filtering.
        /// </summary>
        private List<clsFolderList> folderList = new List<clsFolderList>();

        /// <summary>
        /// Passed to olmReader.SetExtractor before each folder load so reads go through the current
        /// archive.
        /// </summary>
        private SevenZipExtractor archiveExtractor;

        /// <summary>
        /// A single reader is created with the form and shared by the loaders, DisplayMail and the
        /// SaveData dialog.
        /// </summary>
        private OlmParsing.ConversionWorker olmReader = new OlmParsing.ConversionWorker();

        /// <summary>
        /// Guard for OnFolderSelected: selections are ignored while this is false.
        /// </summary>
        private bool isFolderTreeLoaded;

        /// <summary>
        /// Replaced with a new list at the start of each LoadMessages run and filled with one
        /// header per readable entry.
        /// </summary>
        private List<clsMessageHeader> messageHeaders;

        /// <summary>
        /// Entries of the folder being loaded, as returned by fileinfo.
        /// </summary>
        private List<ArchiveFileInfo> archiveFiles;

        /// <summary>
        /// Folder path LoadMessages reads; OnFolderSelected clears it and sets it only on an exact
        /// match.
        /// </summary>
        private string currentFolderPath;

        /// <summary>
        /// Copy of currentFolderPath taken when a load is started.
        /// </summary>
        private string selectedFolderPath;

        /// <summary>
        /// Cleared by OnFolderSelected when it handles a selection.
        /// </summary>
        private bool isSelectionPending;

        /// <summary>
        /// Supplies image-list indexes for attachment files in fileListView.
        /// </summary>
        private IconListManager iconManager;


        /// <summary>
        /// Event handler run on the UI thread, so the Invoke calls below run their delegates
        /// synchronously on that thread. Cancelling the dialog leaves all current state as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BrowseArchive(object sender, System.EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                // Only .olm files are offered; RestoreDirectory false lets the dialog leave the
                // process's current directory where the user browsed.
                openFileDialog1.Filter = "olm files (*.olm)|*.olm;";
                openFileDialog1.RestoreDirectory = false;
                openFileDialog1.ShowHelp = true;
                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The temp folder name is fixed, so every archive opened in this process uses
                    // the same folder, and PrepareTempPath is called on it before the archive is
                    // loaded.
                    extractionPath = System.IO.Path.GetTempPath() + "zXCAEWF430FDSF23D23F32FfvdZXCVasdZED3G20";
                    olmReader.PrepareTempPath(extractionPath);
                    archivePath = openFileDialog1.FileName;
                    archiveFileName = System.IO.Path.GetFileName(archivePath);
                    // Replace removes every ".olm", not only the extension, so "a.olm.b.olm"
                    // becomes "a.b".
                    archiveFileName = archiveFileName.Replace(".olm", "");
                    hasOlmFolders = false;
                    olmfolderInfo = new List<OLMFolderInfo>();
                    // The root node must exist before OnLoadArchiveWork and BuildFolderTree run,
                    // since BuildFolderTree returns early on an empty tree and strips the root
                    // text from paths.
                    folderTree.Invoke(
                    new MethodInvoker(
                  delegate ()
                  {
                      folderTree.Nodes.Clear();
                      folderTree.Nodes.Add(archiveFileName);
                  }));
                    folderTree.Invoke(new MethodInvoker(
                 delegate ()
                 {
                     folderTree.ExpandAll();
                 }));
                    // The message list from the previous archive is cleared before the new load
                    // starts.
                    messageListView.Invoke(
                     (MethodInvoker)(
                           () =>
                           {
                               messageListView.ClearObjects();
                           }
                    ));
                    try
                    {
                        try
                        {

                            // The archive is loaded off the UI thread; no completion handler is
                            // attached here, and the empty catch only covers the start of the
                            // worker.
                            BackgroundWorker worker = new BackgroundWorker();
                            worker.DoWork += new DoWorkEventHandler(OnLoadArchiveWork);
                            worker.RunWorkerAsync();


                        }
                        catch (Exception ex) { }

                        // Set right after the worker starts, so the label appears before loading
                        // has finished.
                        statusLabel.Text = "file was opened";
                        statusLabel.Visible = true;
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.Message, CurrentProduct.pd_title);
                    }

                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// The tree is disabled while SetNodeCheckedRecursive runs with the node's new check state,
        /// then re-enabled; both branches pass e.Node.Checked, so the if only selects the literal.
        /// The check marks feed the export in SaveData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFolderNodeChecked(object sender, TreeViewEventArgs e)
        {

            folderTree.Invoke(
              new MethodInvoker(
               delegate ()
               {
                   folderTree.Enabled = false;
               }));

            if (e.Node.Checked)
            {
                SetNodeCheckedRecursive(e.Node, true);
            }
            else
            {
                SetNodeCheckedRecursive(e.Node, false);
            }
            folderTree.Invoke(
             new MethodInvoker(
              delegate ()
              {
                  folderTree.Enabled = true;
              }));

        }

        /// <summary>
        /// Rebuilds everything under the root node for one category. The listType strings are
        /// matched case-sensitively and must be spelled as OnOutlookBarButtonClick passes them; any
        /// other value leaves only the emptied root. "MailFolder" takes every folderList item,
        /// while the other categories keep items whose type contains the category word in lower
        /// case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildFolderTree(string listType)
        {

            // Before an archive is opened there is no root node to fill.
            if (folderTree.Nodes.Count == 0) return;

            folderTree.Nodes[0].Nodes.Clear();
            // Folder paths are split on backslash, and each node key is the joined path so far
            // ending in a backslash.
            char separator = '\\';

            foreach (clsFolderList folderItem in folderList)
            {

                if (listType == "MailFolder")
                {

                    string childNode = "";
                    TreeNode newNode = null;
                    string folderPath = folderItem.FullPath;
                    if (folderPath != null)
                    {
                        // Replace removes the root text wherever it occurs in the path. Example:
                        // FullPath "Mail\Inbox\Work" with root "Mail" gives "\Inbox\Work", which
                        // splits into "", "Inbox" and "Work"; the empty segment is skipped and the
                        // keys become "Inbox\" and "Inbox\Work\".
                        folderPath = folderPath.Replace(folderTree.Nodes[0].Text, "");

                        foreach (string Node in folderPath.Split(separator))
                        {
                            if (Node != "")
                            {
                                childNode = childNode + Node + separator;
                                int ImageIndex = GetImageIndex(Node, folderItem.type);
                                // Find searches the whole tree by key, so a folder shared by
                                // several items is added once and later segments hang under the
                                // existing node. Keys include the parent path, so equal names
                                // under different parents stay separate.
                                TreeNode[] nodes = folderTree.Nodes.Find(childNode, true);
                                if (nodes.Length == 0)
                                {
                                    // newNode is null only for the first new segment of a path,
                                    // which goes directly under the root.
                                    if (newNode == null)
                                    {
                                        newNode = folderTree.Nodes[0].Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                    }
                                    else
                                    {
                                        newNode = newNode.Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                    }
                                }
                                else
                                {
                                    newNode = nodes[0];
                                }
                                // Every node on the path is expanded, so the built tree shows
                                // fully open.
                                newNode.Expand();
                            }
                        }
                    }
                }
                else if (listType == "contact")
                {
                    string childNode = "";
                    TreeNode newNode = null;
                    string folderPath = folderItem.FullPath;
                    if (folderPath != null)
                    {
                        // Only items whose type contains "contact" are shown; the path handling
                        // below is the same as for mail folders.
                        if (folderItem.type.ToLower().Contains("contact"))
                        {

                            folderPath = folderPath.Replace(folderTree.Nodes[0].Text, "");

                            foreach (string Node in folderPath.Split(separator))
                            {
                                if (Node != "")
                                {
                                    childNode = childNode + Node + separator;
                                    int ImageIndex = GetImageIndex(Node, folderItem.type);
                                    TreeNode[] nodes = folderTree.Nodes.Find(childNode, true);
                                    if (nodes.Length == 0)
                                    {
                                        if (newNode == null)
                                        {
                                            newNode = folderTree.Nodes[0].Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                        else
                                        {
                                            newNode = newNode.Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                    }
                                    else
                                    {
                                        newNode = nodes[0];
                                    }
                                    newNode.Expand();
                                }
                            }
                        }
                    }


                }
                else if (listType == "Calendar")
                {

                    string childNode = "";
                    TreeNode newNode = null;
                    string folderPath = folderItem.FullPath;
                    if (folderPath != null)
                    {

                        // Same path handling, keeping only items whose type contains "calendar".
                        if (folderItem.type.ToLower().Contains("calendar"))
                        {
                            folderPath = folderPath.Replace(folderTree.Nodes[0].Text, "");

                            foreach (string Node in folderPath.Split(separator))
                            {
                                if (Node != "")
                                {
                                    childNode = childNode + Node + separator;
                                    int ImageIndex = GetImageIndex(Node, folderItem.type);
                                    TreeNode[] nodes = folderTree.Nodes.Find(childNode, true);
                                    if (nodes.Length == 0)
                                    {
                                        if (newNode == null)
                                        {
                                            newNode = folderTree.Nodes[0].Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                        else
                                        {
                                            newNode = newNode.Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                    }
                                    else
                                    {
                                        newNode = nodes[0];
                                    }
                                    newNode.Expand();
                                }
                            }
                        }
                    }
                }
                else if (listType == "Task")
                {

                    string childNode = "";
                    TreeNode newNode = null;
                    string folderPath = folderItem.FullPath;
                    if (folderPath != null)
                    {
                        // Same path handling, keeping only items whose type contains "task".
                        if (folderItem.type.ToLower().Contains("task"))
                        {
                            folderPath = folderPath.Replace(folderTree.Nodes[0].Text, "");

                            foreach (string Node in folderPath.Split(separator))
                            {
                                if (Node != "")
                                {
                                    childNode = childNode + Node + separator;
                                    int ImageIndex = GetImageIndex(Node, folderItem.type);
                                    TreeNode[] nodes = folderTree.Nodes.Find(childNode, true);
                                    if (nodes.Length == 0)
                                    {
                                        if (newNode == null)
                                        {
                                            newNode = folderTree.Nodes[0].Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                        else
                                        {
                                            newNode = newNode.Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                    }
                                    else
                                    {
                                        newNode = nodes[0];
                                    }
                                    newNode.Expand();
                                }
                            }
                        }
                    }
                }
                else if (listType == "journal")
                {

                    string childNode = "";
                    TreeNode newNode = null;
                    string folderPath = folderItem.FullPath;
                    if (folderPath != null)
                    {
                        // Same path handling, keeping only items whose type contains "journal".
                        if (folderItem.type.ToLower().Contains("journal"))
                        {
                            folderPath = folderPath.Replace(folderTree.Nodes[0].Text, "");

                            foreach (string Node in folderPath.Split(separator))
                            {
                                if (Node != "")
                                {
                                    childNode = childNode + Node + separator;
                                    int ImageIndex = GetImageIndex(Node, folderItem.type);
                                    TreeNode[] nodes = folderTree.Nodes.Find(childNode, true);
                                    if (nodes.Length == 0)
                                    {
                                        if (newNode == null)
                                        {
                                            newNode = folderTree.Nodes[0].Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                        else
                                        {
                                            newNode = newNode.Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                    }
                                    else
                                    {
                                        newNode = nodes[0];
                                    }
                                    newNode.Expand();
                                }
                            }
                        }
                    }

                }
                else if (listType == "note")
                {

                    string childNode = "";
                    TreeNode newNode = null;
                    string folderPath = folderItem.FullPath;
                    if (folderPath != null)
                    {
                        // Same path handling, keeping only items whose type contains "note".
                        if (folderItem.type.ToLower().Contains("note"))
                        {
                            folderPath = folderPath.Replace(folderTree.Nodes[0].Text, "");

                            foreach (string Node in folderPath.Split(separator))
                            {
                                if (Node != "")
                                {
                                    childNode = childNode + Node + separator;
                                    int ImageIndex = GetImageIndex(Node, folderItem.type);
                                    TreeNode[] nodes = folderTree.Nodes.Find(childNode, true);
                                    if (nodes.Length == 0)
                                    {
                                        if (newNode == null)
                                        {
                                            newNode = folderTree.Nodes[0].Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                        else
                                        {
                                            newNode = newNode.Nodes.Add(childNode, Node, ImageIndex, ImageIndex);
                                        }
                                    }
                                    else
                                    {
                                        newNode = nodes[0];
                                    }
                                    newNode.Expand();
                                }
                            }
                        }
                    }
                }

            }

        }

        /// <summary>
        /// The button's position in the bar picks the category, so the bar must keep this order:
        /// mail, contacts, calendar, journal, tasks, notes. Index -1 or any index above 5 falls to
        /// the mail list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOutlookBarButtonClick(object sender, OutlookStyleControls.OutlookBar.ButtonClickEventArgs e)
        {
            int index = outlookBar.Buttons.IndexOf(e.SelectedButton);

            switch (index)
            {
                case 0:
                    BuildFolderTree("MailFolder");
                    categoryLabel.Text = "Mail Folder list";
                    break;
                case 1:
                    BuildFolderTree("contact");
                    categoryLabel.Text = "Contact list";
                    break;
                case 2:
                    BuildFolderTree("Calendar");
                    categoryLabel.Text = "Calendar list";
                    break;
                case 3:
                    BuildFolderTree("journal");
                    categoryLabel.Text = "Journal list";
                    break;
                case 4:
                    BuildFolderTree("Task");
                    categoryLabel.Text = "Task list";
                    break;
                case 5:
                    BuildFolderTree("note");
                    categoryLabel.Text = "Note list";
                    break;

                default:
                    BuildFolderTree("MailFolder");
                    categoryLabel.Text = "Mail Folder list";
                    break;

            }
        }

        /// <summary>
        /// Linear scan that keeps olmfileInfo order; paths must be equal as exact, case-sensitive
        /// strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<ArchiveFileInfo> fileinfo(string spath)
        {
            List<ArchiveFileInfo> alfileinfo = new List<ArchiveFileInfo>();
            //If folder selected find email
            foreach (OLMFileInfo fileItem in olmfileInfo)
            {

                if (spath == fileItem.FolderPath)
                {
                    alfileinfo.Add(fileItem.entry);
                }

            }
            return alfileinfo;
        }

        /// <summary>
        /// Runs on a BackgroundWorker thread when started from OnFolderSelected, so every control
        /// access is routed through Invoke when InvokeRequired is true. Both branches clear the
        /// list and show the loading panel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadMessages(object sender, DoWorkEventArgs e)
        {
            if (folderTree.InvokeRequired)
            {
                folderTree.Invoke(
                  new MethodInvoker(
                   delegate ()
                   {
                       folderTree.Enabled = false;
                       messageListView.ClearObjects();
                       loadingPanel.Visible = true;
                       loadingCircle.Active = true;
                   }));
            }
            else
            {
                folderTree.Enabled = false;
                messageListView.ClearObjects();
                loadingPanel.Visible = true;
                loadingCircle.Active = true;

            }


            try
            {
                // Each load starts a new list, so headers from the previous folder are not kept.
                messageHeaders = new List<clsMessageHeader>();
            }
            catch (Exception ex)
            {

            }

            // fileinfo always returns a new list, which is empty when no entry matches
            // currentFolderPath.
            // currentFolderPath is a field that OnFolderSelected sets just before it starts this
            // worker. A second selection made while the worker runs can change it mid-load.
            archiveFiles = fileinfo(currentFolderPath);


            if (folderTree.InvokeRequired)
            {
                folderTree.Invoke(
                  new MethodInvoker(
                   delegate ()
                   {
                       // Column captions are reset on every load.
                       fromColumn.Text = "To/From ";
                       dateColumn.Text = "Date ";
                       subjectColumn.Text = "Subject ";
                   }));
            }
            else
            {
                fromColumn.Text = "To/From ";
                dateColumn.Text = "Date ";
                subjectColumn.Text = "Subject ";
            }

            // DisplayMail writes attachments here; clearing it removes files saved for the
            // previous message before new messages are listed.
            string path = extractionPath + "\\Winmail";

            if (Directory.Exists(path))
            {
                try
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(path);

                    foreach (System.IO.FileInfo file in dirInfo.GetFiles())
                    {
                        try
                        {
                            System.IO.File.Delete(file.FullName);
                        }
                        catch (Exception ex)
                        { }
                    }
                    // Subfolders go with the folder; a file that cannot be deleted leaves the
                    // folder in place and the messages are still listed.
                    Directory.Delete(path, true);
                }
                catch
                {

                }
            }

            foreach (ArchiveFileInfo archiveEntry in archiveFiles)
            {
                clsMessageHeader objMessageHeader = new clsMessageHeader();

                // This is called once per archive entry, so the load time grows with the number of
                // messages in the folder. An entry that cannot be read is left out of the list.
                MapiMessage msg;
                try
                {
                    msg = olmReader.ReadMessage(archiveEntry, archiveEntry.FileName);
                }
                catch
                {
                    continue;
                }

                // The entry is kept so DisplayMail can read the full message again later.
                objMessageHeader.entry = archiveEntry;
                objMessageHeader.Att = false;
                // Att marks rows whose message has at least one attachment.
                if (msg.Attachments != null && msg.Attachments.Count > 0)
                {
                    objMessageHeader.Att = true;
                }
                objMessageHeader.isRead = false;

                string senderText = msg.SenderName;
                // A name and address become "name <address>"; with no address only the name is
                // shown.
                if (msg.SenderEmailAddress != "" && msg.SenderEmailAddress != null)
                {
                    senderText = senderText + " <" + msg.SenderEmailAddress + ">";
                }

                objMessageHeader.szTYPE = msg.MessageClass;
                objMessageHeader.szFrom = senderText;
                objMessageHeader.szSubject = msg.Subject;
                // DeliveryTime is stored as text, formatted by the current culture.
                objMessageHeader.szDate = msg.DeliveryTime.ToString();
                messageListView.AddObject(objMessageHeader);
                messageHeaders.Add(objMessageHeader);

                if (folderTree.InvokeRequired)
                {
                    // The label ends up showing the subject of the last message read.
                    folderTree.Invoke((MethodInvoker)delegate { statusLabel.Text = objMessageHeader.szSubject; });
                }
                else
                {
                    statusLabel.Text = objMessageHeader.szSubject;
                }

            }



            // Restores the tree and hides the loading panel once every entry has been tried.
            if (folderTree.InvokeRequired)
            {
                folderTree.Invoke(
                  new MethodInvoker(
                   delegate ()
                   {

                       folderTree.Enabled = true;
                       loadingPanel.Visible = false;
                       loadingCircle.Active = false;

                   }));
            }
            else
            {
                folderTree.Enabled = true;
                loadingPanel.Visible = false;
                loadingCircle.Active = false;
            }

        }

        /// <summary>
        /// Fires after a tree selection; nothing happens until the archive has finished loading.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFolderSelected(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (!isFolderTreeLoaded)
                { return; }

                // The reader gets the current folder list and extractor before each load, since
                // BrowseArchive replaces them per archive.
                olmReader.SetFolders(olmfolderInfo);
                olmReader.SetExtractor(archiveExtractor);
                try
                {
                    isSelectionPending = false;
                    // If no node is selected, node.FullPath throws and the empty inner catch ends
                    // the handler without a message.
                    TreeNode node = folderTree.SelectedNode;
                    currentFolderPath = "";
                    string folderPath = node.FullPath;
                    // The longer form with the trailing backslash is removed first, so no leading
                    // separator remains: "C:\a.olm\Inbox" becomes "Inbox", whereas the reverse
                    // order would leave "\Inbox". The remainder must equal a FolderTreePath
                    // exactly.
                    folderPath = folderPath.Replace(archivePath + "\\", "");
                    folderPath = folderPath.Replace(archivePath, "");
                    if (!string.IsNullOrEmpty(folderPath))
                    {
                        // The first matching folder wins.
                        foreach (OLMFolderInfo folder in olmfolderInfo)
                        {
                            string treePath = folder.FolderTreePath;
                            if (folderPath == treePath)
                            {
                                currentFolderPath = treePath;
                                break;
                            }
                        }
                    }
                    // When no folder matches, no load starts and the list keeps what it showed
                    // before.
                    if (!string.IsNullOrEmpty(currentFolderPath))
                    {
                        selectedFolderPath = currentFolderPath;
                        // A new worker is started per selection; earlier workers are not cancelled
                        // and all read the shared currentFolderPath.
                        var worker = new BackgroundWorker();
                        worker.DoWork += new DoWorkEventHandler(LoadMessages);
                        worker.RunWorkerAsync();


                    }
                }
                catch
                {
                }

            }
            catch (Exception exx)
            {
                MessageBox.Show(exx.Message);
            }
        }



        /// <summary>
        /// Returns true only when the whole array was written; a missing directory or a null array
        /// ends in the catch and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SaveBytesToFile(string path, byte[] target)
        {
            try
            {
                // FileMode.Create overwrites an existing file. If Write throws, the stream is still
                // closed, and the method returns false after logging to the console.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(target, 0, target.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception caught in process: {0}", ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// A new converter is created on each call and its HTML result is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ConvertRtfToHtml(string rtfText)
        {
            MarkupConverter.MarkupConverter converter = new MarkupConverter.MarkupConverter();
            return converter.ConvertRtfToHtml(rtfText);
        }

        /// <summary>
        /// Reads the message again and shows its headers and body; each attachment is saved in
        /// the Winmail folder, which LoadMessages clears, and listed with its file icon where the
        /// shell can give one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayMail(clsMessageHeader hm)
        {
            // The message is read again from its archive entry rather than taken from the header
            // row.
            MapiMessage msg = olmReader.ReadMessage(hm.entry, hm.entry.FileName);
            string to = "";
            string cc = "";
            // Only To and Cc recipients are shown; every address ends with "; ", so each list has
            // a trailing separator.
            foreach (MapiRecipient rec in msg.Recipients)
            {
                string address = rec.DisplayName + " <" + rec.EmailAddress + ">; ";
                if (rec.RecipientType == MapiRecipientType.MAPI_TO)
                {
                    to += address;
                }
                else if (rec.RecipientType == MapiRecipientType.MAPI_CC)
                {
                    cc += address;
                }
            }
            // The plain-text body is preferred; when it is empty the HTML body is shown as raw
            // text.
            string body = string.IsNullOrEmpty(msg.Body) ? msg.BodyHtml : msg.Body;
            // Line endings are made uniform by turning CRLF into LF first and then every LF into
            // CRLF, so "a\r\nb\nc" becomes "a\r\nb\r\nc" without doubled returns. The multiline
            // text box needs CRLF to break lines.
            mailViewBox.Text = "From: " + msg.SenderName + " <" + msg.SenderEmailAddress + ">\r\n"
                + "To: " + to + "\r\n"
                + "Cc: " + cc + "\r\n"
                + "Date: " + msg.DeliveryTime + "\r\n"
                + "Subject: " + msg.Subject + "\r\n\r\n"
                + (body ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");

            fileListView.Items.Clear();
            string path = extractionPath + "\\Winmail";
            // CreateDirectory does nothing if the folder exists, and it recreates the folder after
            // LoadMessages deleted it.
            Directory.CreateDirectory(path);
            foreach (var attachment in msg.Attachments)
            {
                // GetFileName drops any directory part of the attachment name; two attachments
                // with the same name end up in one file, the later one overwriting the earlier.
                string filePath = path + "\\" + Path.GetFileName(attachment.FileName);
                // The result is ignored, so an attachment is listed even when saving it failed.
                SaveBytesToFile(filePath, attachment.BinaryData);
                // Index -1 means no icon when the icon manager throws.
                int imageIndex = -1;
                try
                {
                    imageIndex = iconManager.AddFileIcon(filePath);
                }
                catch
                {
                }
                // The item's Tag holds the saved file path; the text is the attachment's original
                // name.
                fileListView.Items.Add(attachment.FileName, imageIndex).Tag = filePath;
            }
        }

        /// <summary>
        /// Opens the conversion dialog on the open archive, its folders and files, the main tree's
        /// folder nodes (their check marks choose what is exported) and the reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConvertClick(object sender, EventArgs e)
        {
            // The dialog is modal over this form and is disposed when it closes; it works on the
            // same lists and reader objects, not on copies made here.
            using (SaveData saveData = new SaveData(archivePath, olmfolderInfo, olmfileInfo, folderList, olmReader, CurrentProduct, extractionPath))
            {
                saveData.ShowDialog(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMessageSelected(object sender, EventArgs e)
        {
            // The selection can be null, for example after the list is cleared, and the handler
            // then does nothing.
            var selectedRow = messageListView.SelectedObject;
            if (selectedRow == null) return;

            // Rows are clsMessageHeader objects, as LoadMessages adds them to the list.
            clsMessageHeader hm = (clsMessageHeader)selectedRow;

            DisplayMail(hm);
        }
    }
}
