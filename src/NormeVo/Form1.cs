/*
 * A Windows Forms main window that opens a mail archive with 7-Zip, lists the entries of the tar
 * archive found inside it, and shows their folders as a tree with checkboxes. OnFormLoad prepares
 * the icon lists, list columns and tree, then blocks on the modal evaluation dialog. The
 * background handler OnLoadArchiveWork shows the loading panel, adds a root node named after the
 * archive path, applies the mail library licence and runs LoadOlmArchive, which calls OLMFile,
 * ReadOLMFile, ExtractFolderInfo and olmReader.ProcessFiles in that order. These steps share state
 * through fields: extractionPath, archiveExtractor, olmfolderInfo, olmfileInfo and folderList.
 */
namespace NormeVo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using MRG.Controls.UI;
    using SevenZip;
    using System.Runtime.CompilerServices;

    public partial class Form1 : Form 
    {
        /// <summary>
        /// The product name that the evaluation dialog reads when it is built.
        /// </summary>
        public static string PdName = new Product().pd_title;

        /// <summary>
        /// Passed to the evaluation dialog in OnFormLoad; its pd_title is the caption of every
        /// message box this window shows.
        /// </summary>
        public Product CurrentProduct = new Product();

        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        /// <summary>
        /// Matches the native IsWow64Process signature, so GetIsWow64Delegate can bind the export
        /// at run time rather than through a fixed DllImport.
        /// </summary>
        private delegate bool IsWow64Delegate([In] IntPtr handle, [Out] out bool isWow64Process);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string EncryptString(string plainText)
        {
            string strPassword = "Ivan Medvedev";
            byte[] plainBytes = Encoding.Unicode.GetBytes(plainText);

            using (Aes encryptor = Aes.Create())
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(strPassword,
                    Encoding.ASCII.GetBytes("SALT-PLACEHOLDER"));
                // The key is taken before the IV from one derivation stream, so the IV is the next
                // 16 bytes after the key. DecryptString must request the bytes in the same order
                // and sizes, or it gets a different key and IV.
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(plainBytes, 0, plainBytes.Length);
                        // Closing the CryptoStream writes the final padded block into ms. Without
                        // it, ms.ToArray would miss the last block.
                        cs.Close();
                    }
                    plainText = Convert.ToBase64String(ms.ToArray());
                }
            }
            return plainText;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DecryptString(string EncryptedString)
        {
            string strPassword = "Ivan Medvedev";
            // Turns spaces back into '+' so that base64 text whose '+' characters were changed to
            // spaces still decodes.
            EncryptedString = EncryptedString.Replace(" ", "+");
            byte[] cipherBytes = Convert.FromBase64String(EncryptedString);
            using (Aes encryptor = Aes.Create())
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(strPassword,
                    Encoding.ASCII.GetBytes("SALT-PLACEHOLDER"));
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The decryptor writes into the MemoryStream, so the plain bytes collect in
                    // ms. Close at the next step flushes the padding block before they are read.
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    // Decoded as UTF-16 (Encoding.Unicode) to match how EncryptString encoded the
                    // plain text.
                    EncryptedString = Encoding.Unicode.GetString(ms.ToArray());
                }
            }
            return EncryptedString;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetNodeCheckedRecursive(TreeNode node, bool flag)
        {
            if (node.Nodes.Count == 0) return false;

            foreach (TreeNode childNode in node.Nodes)
            {
                childNode.Checked = flag;
                if (SetNodeCheckedRecursive(childNode, flag))
                    return true;
            }
            return false;
        }    

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFormLoad(object sender, EventArgs e)
        {
            // OnFormLoad runs on the UI thread, so Invoke runs the delegate at once and the tree
            // starts with no selected node.
            folderTree.Invoke((MethodInvoker)delegate
            {
                folderTree.SelectedNode = null;
            });

            try
            {
                // Outlook Images
                smallIconList.ColorDepth = ColorDepth.Depth32Bit;
                largeIconList.ColorDepth = ColorDepth.Depth32Bit;
                smallIconList.ImageSize = new Size(16, 16);
                largeIconList.ImageSize = new Size(16, 16);
                iconManager = new IconListManager(smallIconList, largeIconList);

                fileListView.SmallImageList = smallIconList;
                fileListView.LargeImageList = largeIconList;
            }
            catch { }
            // OLM
            extractionPath = Path.Combine(Path.GetTempPath(), "OLMExtract");
            listSetup();
            treeViewSetup();
            EvaluationsDlg resultDlg = new EvaluationsDlg();
            resultDlg.Owner = this;
            resultDlg.CurrentProduct = this.CurrentProduct;
            resultDlg.StartPosition = FormStartPosition.CenterParent;
            resultDlg.FormClosed += closeForm;
            // ShowDialog blocks OnFormLoad until the dialog closes. closeForm, registered just
            // above, runs when the dialog closes.
            resultDlg.ShowDialog();
            // Under Mono, the dialog's Exit disposes this window without raising its closing
            // events, and the main loop then never ends, so the program ends here.
            if (IsDisposed)
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Continue closes the evaluation dialog and the trial goes on with the main window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void closeForm(object sender, FormClosedEventArgs e)
        {
            // Brings the main window to the front again after the modal evaluation dialog closes.
            this.Activate();
        }

        /// <summary>
        /// The three columns show each message header's sender, date and subject.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void listSetup()
        {
            fromColumn.AspectName = "szFrom";
            dateColumn.AspectName = "szDate";
            subjectColumn.AspectName = "szSubject";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void treeViewSetup()
        {
            // New folder nodes are checked by AddFolderPathNodes, so every folder starts selected.
            folderTree.CheckBoxes = true;
            folderTree.ImageList = folderImageList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void closeLabel_Click(object sender, EventArgs e)
        {
           
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoadArchiveWork(object sender, DoWorkEventArgs e)
        {
            TreeNode node = null;
            bool loaded = false;
            if (File.Exists(archivePath))
            {
                try
                {
                    if (folderTree.InvokeRequired)
                    {
                        folderTree.Invoke((MethodInvoker)delegate
                        {
                            loadingPanel.Visible = true;
                            
                            loadingCircle.Active = true;
                            loadingLabel.Text = "Please wait rendering data from " + Path.GetFileName(archivePath);
                            // The root node's text is the full archive path. The folder nodes from
                            // ExtractFolderInfo are added under it, so their TreeNode.FullPath
                            // values begin with this path.
                            node = folderTree.Nodes.Add(archivePath);
                        });
                    }
                    else
                    {
                        loadingPanel.Visible = true;
                        loadingCircle.Active = true;
                        loadingLabel.Text = "Please wait rendering data from ";
                        node = folderTree.Nodes.Add(archivePath);
                    } 
                }
                catch { }
                try
                {
                    // The licence is set before LoadOlmArchive so the mail library is licensed
                    // before any processing. A failure in either is reported and the UI reset
                    // below still runs.
                    ApplyLicense();
                    // An exception from LoadOlmArchive leaves loaded false, so the success message
                    // below is skipped and only the error message appears.
                    LoadOlmArchive(archivePath, node);
                    loaded = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, CurrentProduct.pd_title);
                }
            }
            // Resets the progress and loading indicators whether loading succeeded, failed or the
            // file was missing; success is announced only when the archive was loaded.
            try
            {
                if (folderTree.InvokeRequired)
                {
                    folderTree.Invoke((MethodInvoker)delegate
                    {
                        progressBar.Value = 0;
                        folderTree.ExpandAll();
                        statusLabel.Visible = false;
                        loadingPanel.Visible = false;
                        loadingCircle.Active = false;
                        loadingLabel.Text = "";
                    });
                }
                else
                {
                    progressBar.Value = 0;
                    folderTree.ExpandAll();
                    statusLabel.Visible = false;
                    loadingPanel.Visible = false;
                    loadingCircle.Active = false;
                    loadingLabel.Text = "";
                } 
            }
            catch { }
           
            if (loaded)
            {
                MessageBox.Show("Successfully operation completed", CurrentProduct.pd_title);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadOlmArchive(string filename, TreeNode rootNode)
        {
            OLMFile(filename);
            ReadOLMFile();
            ExtractFolderInfo(rootNode);
            olmReader.ProcessFiles(archiveExtractor);
            isFolderTreeLoaded = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsOS64Bit()
        {
            // An 8-byte IntPtr means a 64-bit process, which needs a 64-bit OS. A 4-byte IntPtr in
            // a WOW64 process means a 32-bit process on a 64-bit OS. Any other case is reported as
            // 32-bit.
            if (IntPtr.Size == 8
                || (IntPtr.Size ==4 && IsProcessWow64()))
                return true;
            else
                return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IsWow64Delegate GetIsWow64Delegate()
        {
            // Binds IsWow64Process by name. If kernel32 does not export it, GetProcAddress returns
            // zero, the method returns null, and IsProcessWow64 treats the process as not WOW64.
            IntPtr hKernel32 = LoadLibrary("kernel32.dll");
            if (hKernel32 != IntPtr.Zero)
            {
                IntPtr pAddressOfFunctionToCall = GetProcAddress(hKernel32, "IsWow64Process");
                if (pAddressOfFunctionToCall != IntPtr.Zero)
                {
                    return (IsWow64Delegate)Marshal
                        .GetDelegateForFunctionPointer(pAddressOfFunctionToCall,
                        typeof(IsWow64Delegate));
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsProcessWow64()
        {
            IsWow64Delegate fnIsWow64 = GetIsWow64Delegate();

            if (fnIsWow64 == null)
            {
                return false;
            }

            bool retVal;

            // If the native call itself fails, the result is treated as not WOW64 rather than
            // trusting retVal.
            if (!fnIsWow64(Process.GetCurrentProcess().Handle, out retVal))
            {
                return false;
            }
            return retVal;
        }

        // Recursive Delete Directory

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RecursiveDelete(DirectoryInfo baseDir)
        {
            // Sets the directory's attributes to Normal first, which clears a read-only flag that
            // could block deleting it. Files are deleted one by one and each subdirectory is
            // handled by recursion. An exception goes to the caller; OLMFile ignores it and
            // extracts into whatever is left.
            baseDir.Attributes = FileAttributes.Normal;
            foreach (var file in baseDir.GetFiles())
            {
                file.Delete();
            }
            foreach (var dir in baseDir.GetDirectories())
            {
                RecursiveDelete(dir);
            }
            // By now the directory holds nothing that was listed. The recursive flag still removes
            // any entry created in the meantime.
            baseDir.Delete(true);
        }

        // Process To Extract OLM File
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OLMFile(string filename)
        {
            try
            {
                if (archiveExtractor != null)
                {
                    // Releases the inner tar extractor from a previous load, so that a load that
                    // finds no tar does not go on with the released one.
                    archiveExtractor.Dispose();
                    archiveExtractor = null;
                }
                // Dll Path
                string dllPath = Path.GetDirectoryName(Application.ExecutablePath);
                // 7z.dll must sit next to the executable. SetLibraryPath runs before any
                // SevenZipExtractor is created, so both extractors below use it.
                dllPath = dllPath +  @"\7z.dll";
                SevenZipCompressor.SetLibraryPath(dllPath);
                if (Directory.Exists(extractionPath))
                {
                    try
                    {
                        DirectoryInfo extractionFolder = new DirectoryInfo(extractionPath);
                        RecursiveDelete(extractionFolder);
                    }
                    catch { }
                }
                // Extracts the whole outer archive into extractionPath. The using block releases
                // the outer archive file once extraction ends.
                using (var olmExtractor = new SevenZipExtractor(filename))
                {
                    // Extract To Outlook Folder
                    olmExtractor.ExtractArchive(extractionPath);
                }
               
                // Second Archive Extract
                DirectoryInfo di = new DirectoryInfo(extractionPath);
                // GetFiles lists only the top level, so a tar archive nested in a subfolder of the
                // extraction is not found.
                FileInfo[] tarfiles = di.GetFiles();
                foreach (FileInfo file in tarfiles)
                {
                    // Only files directly in the extraction folder are checked. If several match,
                    // the last one wins and becomes archiveExtractor; the ones before it are released.
                    if (file.Extension.ToLower().Contains(".tar"))
                    {
                        if (archiveExtractor != null) archiveExtractor.Dispose();
                        archiveExtractor = new SevenZipExtractor(file.FullName);
                    }
                }
            }
            catch (Exception e)
            {
                // Extraction errors are shown in the status label and raised to the caller, which
                // reports them.
                if (folderTree.InvokeRequired)
                {
                    folderTree.Invoke((MethodInvoker)delegate
                    {
                        statusLabel.Text = e.Message;
                    });
                }
                else
                {
                    statusLabel.Text = e.Message;
                }
                // A bare throw keeps the original stack trace. OnLoadArchiveWork catches the
                // exception and shows its message.
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool FolderExists(string folderpath)
        {
            bool success = false;

            foreach (OLMFolderInfo fl in olmfolderInfo)
            {
                if (fl.FolderPath == folderpath)
                    success = true;
            }
            return success;
        }


        // Process Outlook Items 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadOLMFile()
        {
            try
            {
                // New lists on each load, so entries from a previously loaded archive do not mix
                // with this one.
                olmfolderInfo = new List<OLMFolderInfo>();
                olmfileInfo = new List<OLMFileInfo>();
                if (!Directory.Exists(extractionPath))
                {
                    Directory.CreateDirectory(extractionPath);
                }
               
                // When OLMFile found no tar archive, archiveExtractor is null. The lists stay
                // empty and the tree gets only the root node.
                if (archiveExtractor != null)
                {
                    foreach (ArchiveFileInfo entry in archiveExtractor.ArchiveFileData)
                    {
                        if (entry.IsDirectory)
                        {
                            if (!string.IsNullOrEmpty(entry.FileName))
                            {
                                OLMFolderInfo Folder = new OLMFolderInfo();
                                Folder.FolderPath = entry.FileName;
                                Folder.entry = entry;
                                olmfolderInfo.Add(Folder);
                            }
                        }
                        else
                        {
                            OLMFileInfo file = new OLMFileInfo();
                            file.FullFilePath = entry.FileName;
                            file.entry = entry;
                           
                            string filename = Path.GetFileName(entry.FileName);
                            file.FileName = filename;
                            // Removes the "\filename" suffix to leave the parent path. For
                            // example, "Accounts\Inbox\m1.xml" becomes "Accounts\Inbox". For an
                            // entry with no separator, such as "m1.xml", nothing is removed, so
                            // FolderPath equals the file name.
                            file.FolderPath = file.FullFilePath.Replace(@"\" + filename, "");
                            if (file.FolderPath == filename)
                            {
                                // A file at the archive root is placed in "Inbox". For example,
                                // "m1.xml" gets FolderPath "Inbox" and FullFilePath
                                // "Inbox\m1.xml".
                                file.FolderPath = "Inbox";
                                file.FullFilePath = file.FolderPath + @"\" + entry.FileName;
                            }
                            olmfileInfo.Add(file);
                        }
                        // Shows each entry name as it is read, with one Invoke per entry from the
                        // worker thread.
                        if (folderTree.InvokeRequired)
                        {
                            folderTree.Invoke((MethodInvoker)delegate
                            {
                                statusLabel.Text = entry.FileName;
                            });
                        }
                        else
                        {
                            statusLabel.Text = entry.FileName;
                        }
                    }
                    // Adds a folder record for each file's parent path that had no directory entry
                    // of its own, so each file has a matching folder record. These added records
                    // have no entry set.
                    if (olmfileInfo.Count > 0)
                    {
                        foreach (OLMFileInfo fl in olmfileInfo)
                        {
                            if (!FolderExists(fl.FolderPath))
                            {
                                OLMFolderInfo newFolder = new OLMFolderInfo();
                                newFolder.FolderPath = fl.FolderPath;
                                olmfolderInfo.Add(newFolder);
                            }
                        }
                    }
                   
                }
            }
            // A read error goes up to OnLoadArchiveWork, which reports it.
            catch { throw; }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExtractFolderInfo(TreeNode RootNode)
        {
            foreach (OLMFolderInfo folder in olmfolderInfo)
            {
                string treeFolderPath = folder.FolderPath;
                // Normalises separators to backslashes and strips every "Temp\" and
                // "Journalisation\" substring, even inside a longer name. It then removes a space
                // that follows a separator. For example, "Local/Temp/ Inbox" becomes "Local\Temp\
                // Inbox", then "Local\ Inbox", then "Local\Inbox".
                treeFolderPath = treeFolderPath.Replace('/', '\\');
                treeFolderPath = treeFolderPath.Replace("Temp\\", "");
                treeFolderPath = treeFolderPath.Replace("Journalisation\\", "");
                treeFolderPath = treeFolderPath.Replace("\\ ", @"\");
                // Stores the cleaned path on the folder record, and AddFolderPathNodes stores the
                // node it reaches in folder.TreeNode.
                folder.FolderTreePath = treeFolderPath;
                AddFolderPathNodes(RootNode, treeFolderPath, '\\', folder);
            }
        }

        /// <summary>
        /// Builds one node per path segment under rootNode, reusing existing nodes. The node key is
        /// the accumulated path with a trailing separator; for example, "Local\Inbox" gives keys
        /// "Local\" and "Local\Inbox\". New nodes start checked and are recorded in folderList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFolderPathNodes(TreeNode rootNode, string path, char pathSeparator, OLMFolderInfo folder)
        {
            // Both branches run the same logic. The first one marshals to the UI thread, because
            // ExtractFolderInfo is reached from the background worker.
            if (folderTree.InvokeRequired)
            {
                folderTree.Invoke((MethodInvoker)delegate
                {
                    statusLabel.Text = path;
                    TreeNode lastNode = null;
                    string subPathAgg = string.Empty;
                    foreach (string subPath in path.Split(pathSeparator))
                    {
                        // Empty segments from leading, trailing or doubled separators are skipped,
                        // so "\Inbox\" builds the same nodes as "Inbox".
                        if (subPath != "")
                        {
                            subPathAgg += subPath + pathSeparator;
                            // Find with searchAllChildren set to true searches the whole subtree
                            // under rootNode by key. Because the key is the accumulated prefix,
                            // "Local\Inbox\" matches only that nested folder and not another
                            // folder named Inbox. The first match is reused.
                            TreeNode[] nodes = rootNode.Nodes.Find(subPathAgg, true);
                            if (nodes.Length == 0)
                            {

                                // lastNode is null only for the first segment that needs a new
                                // node, so that node is attached directly under rootNode.
                                if (lastNode == null)
                                {
                                    int imageIndex = GetImageIndex(subPath, subPath);
                                    lastNode = rootNode.Nodes.Add(subPathAgg, subPath, imageIndex, imageIndex);
                                    lastNode.Checked = true;
                                    clsFolderList FL = new clsFolderList();
                                    // TreeNode.FullPath joins the texts of all ancestor nodes,
                                    // including the root node's archive path, with the tree's path
                                    // separator.
                                    FL.FullPath = lastNode.FullPath;
                                    FL.type = GetItemType(subPath);
                                    FL.TreeNode = lastNode;
                                    folderList.Add(FL);

                                }
                                else
                                {
                                    int imageIndex = GetImageIndex(subPath, subPath);
                                    lastNode = lastNode.Nodes.Add(subPathAgg, subPath, imageIndex, imageIndex);
                                    lastNode.Checked = true;

                                    clsFolderList FL = new clsFolderList();
                                    FL.FullPath = lastNode.FullPath;
                                    FL.type = GetItemType(subPath);
                                    FL.TreeNode = lastNode;
                                    folderList.Add(FL);


                                }
                            }
                            else lastNode = nodes[0];
                        }
                    }
                    // folder.TreeNode is the deepest node of the path, whether it was created or
                    // reused. It stays null when the path has no non-empty segment.
                    folder.TreeNode = lastNode;
                });
            }
            else
            {
                statusLabel.Text = path;
                TreeNode lastNode = null;
                string subPathAgg = string.Empty;
                foreach (string subPath in path.Split(pathSeparator))
                {
                    if (subPath != "")
                    {
                        subPathAgg += subPath + pathSeparator;
                        TreeNode[] nodes = rootNode.Nodes.Find(subPathAgg, true);
                        if (nodes.Length == 0)
                        {

                            if (lastNode == null)
                            {
                                int imageIndex = GetImageIndex(subPath, subPath);
                                lastNode = rootNode.Nodes.Add(subPathAgg, subPath, imageIndex, imageIndex);
                                lastNode.Checked = true;
                                clsFolderList FL = new clsFolderList();
                                FL.FullPath = lastNode.FullPath;
                                FL.type = GetItemType(subPath);
                                FL.TreeNode = lastNode;
                                folderList.Add(FL);

                            }
                            else
                            {
                                int imageIndex = GetImageIndex(subPath, subPath);
                                lastNode = lastNode.Nodes.Add(subPathAgg, subPath, imageIndex, imageIndex);
                                lastNode.Checked = true;

                                clsFolderList FL = new clsFolderList();
                                FL.FullPath = lastNode.FullPath;
                                FL.type = GetItemType(subPath);
                                FL.TreeNode = lastNode;
                                folderList.Add(FL);


                            }
                        }
                        else lastNode = nodes[0];
                    }
                }
                folder.TreeNode = lastNode;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetImageIndex(string subPath, string st)
        {
            int folderImageIndex = 0;
            if (subPath == "Inbox" || subPath == @"Inbox\")
            {
                folderImageIndex = 3;
            }
            else if (subPath == "Sent Items" || subPath == @"Sent Items\")
            {
                folderImageIndex = 12;
            }
            else if (subPath == "Drafts")
            {
                folderImageIndex = 7;
            }
            else if (subPath == "Calendar")
            {
                folderImageIndex = 5;
            }
            else if (subPath == "Tasks")
            {
                folderImageIndex = 4;
            }
            else if (subPath == "Archive/Calendar" || subPath.Contains("Archive/Calendar"))
            {
                folderImageIndex = 9;
            }
            else if (subPath == "Inbox/Notes" || subPath == @"Inbox\Notes" || st.Contains(@"Notes\") || st.Contains(@"Notes/"))
            {
                folderImageIndex = 2;
            }
            else if (subPath == "Sent Items/Notes" || st.Contains(@"Notes\") || st.Contains(@"Notes/"))
            {
                folderImageIndex = 1;
            }
            else if (subPath == "Drafts/Notes" || st.Contains(@"Notes\") || st.Contains(@"Notes/"))
            {
                folderImageIndex = 8;
            }
            else if (subPath == "Contacts" || st.Contains(@"Contacts\") || st.Contains(@"Contacts/"))
            {
                folderImageIndex = 6;
            }
            else
            {
                folderImageIndex = 0;
            }

            return folderImageIndex;
        }

        /// <summary>
        /// Returns the item type used for a folder: "IPM.Note" for Notes folders, "IPM.Contact" for
        /// Contacts, "CalendarItem" for Calendar, "TaskItem" for Tasks, and "MailItem" for
        /// everything else.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetItemType(string subPath)
        {
            // Comparisons are exact and case-sensitive. For example, "calendar" in lower case does
            // not match "Calendar" and falls through to "MailItem".
            string folderType = "MailItem";

            if (subPath == "Inbox" || subPath == @"Inbox\")
            {
                folderType = "MailItem"; 
            }
            else if (subPath == "Sent Items" || subPath == @"Sent Items\")
            {
                folderType = "MailItem"; 
            }
            else if (subPath == "Brouillons")
            {
                folderType = "MailItem"; 
            }
            else if (subPath == "Drafts")
            {
                folderType = "MailItem"; 
            }
            else if (subPath == "Calendar")
            {
                folderType = "CalendarItem";
            }
            else if (subPath == "Archive/Calendar")
            {
                folderType = "MailItem";
            }
            else if (subPath == "Tasks")
            {
                folderType = "TaskItem";
            }
            else if (subPath == "Notes" || subPath == "Inbox/Notes" || subPath == @"Inbox\Notes" || subPath.Contains(@"Notes\") || subPath.Contains(@"Notes/"))
            {
                folderType = "IPM.Note";
            }
            else if (subPath == "Sent Items/Notes" || subPath.Contains(@"Notes\") || subPath.Contains(@"Notes/"))
            {
                folderType = "IPM.Note";
            }
            else if (subPath == "Drafts/Notes" || subPath.Contains(@"Notes\") || subPath.Contains(@"Notes/"))
            {
                folderType = "IPM.Note";
            }
            else if (subPath == "Contacts" || subPath.Contains(@"Contacts\") || subPath.Contains(@"Contacts/"))
            {
                folderType = "IPM.Contact";
            }
            else
            {
                folderType = "MailItem";
            }

            return folderType;
        }

        /// <summary>
        /// The decrypted licence value is the licence XML itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetLicenseText(string decryptedText)
        {
            return decryptedText;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyLicense()
        {
            try
            {
                try
                {
                    string str = "7cL9eAjoQAemD_xtwMLFxyv1pkMxWrRTluq6yDOuGCvnl-ecol24LCMi0XpJMQG0Yy_LxW6rZjDtGV6lPqe2zVXdffEpwDSstrwCBtbq1goyQ1VhBc-57eScblnLwc-ofX3WmfGYRdYJb9Dpn1VKTyJELwPPoCmDEWTtU3hUEq86d9R3G85RUJWp7EJANgG_jXYPlnonmSuE8R0TqdF_J1Nc2JqMOglWo479fVYLZI595UIbRj-pLtdN6hN-T22DqJuzwafgSxerDWrn8V8YKaeoH6Wi7Ox4xrlW9h260go7SxCybHJ5zcv4MzeHVYHLr6VefPC4imHWCvju2KvkC-7C8guToWeTBIBOYgMgxjIQao3B3ZD04i53IFHyvh6l3CSa_gH37tPhVzDXzN9RjZWY7e53DQp-p_GOTiQxu4OiG9y89fiIZiQdKdib5hKHzTavj_Y1HpifI7-OySwUTaCz_wGKWt7YKsJiivJw25sWw-LtQd_Rn-ceBZEXxDn6CNzV_gl_8rBeb9yV9UpkmOjHY9XeqM3i2LIMqrBryzcNIKDVGedr6tEFfArzQSyOwABNG5QOVdnkmxnyEn6JB8s3ySYPSBvWUVnoVS3iol9rq42CnpmiNNF8Ra5O84xzVDVOJWzLofj54caCC48;;;;;";

                    Aspose.Email.License license = new Aspose.Email.License();
                    str = DecryptString(str);
                    string licenseText = GetLicenseText(str);
                    Stream licenseStream = new MemoryStream(Encoding.UTF8.GetBytes(licenseText));
                    licenseStream.Seek(0L, SeekOrigin.Begin);
                    license.SetLicense(licenseStream);
                    licenseStream.Close();
                }
                catch
                {
                   
                }
            }
            catch (Exception)
            {
              
            }
        }
    }
}
