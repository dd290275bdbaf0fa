/*
 * Drives a macOS window that collects mbox files into a checkbox tree, previews the messages of a
 * clicked file, and copies selected files into new mbox files under a timestamped destination
 * folder. Copying can apply optional sender, recipient, subject, date and attachment filters, and
 * it starts a new numbered part when a size limit is reached. Folder scanning, preview loading and
 * splitting each run on a BackgroundWorker and hand UI work back through BeginInvokeOnMainThread.
 * The threads coordinate through plain fields: stopFlag and iTableTreadFlag for the preview,
 * bStopSaving for the split. A "From SaveDlg" notification starts a run: FromSaveDlg collects the
 * checked nodes, bkThreadSavingMbox writes the output, and OnExportComplete reports.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

using System.IO; 
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;
using Aspose.Email.Storage.Mbox;
using Aspose.Email;
using Aspose.Email.Mapi;



namespace MsgViewer
{
    /// <summary>
    /// The Register name is what the storyboard uses to bind its scene to this managed class, so it
    /// must match the custom class set there.
    /// </summary>
    [Register("ViewController")]
    public class ViewController : NSViewController
    {
        #region Variable Declartion
        /// <summary>
        /// Root of the left-hand tree, built in ViewDidLoad. AddFiles and FillDataForTree hang new
        /// nodes from its NodeList, and the selection, delete and reset walks all start here.
        /// </summary>
        protected Node nodeTree;
        /// <summary>
        /// Data source handed to TreeOutlineView in AwakeFromNib; it is built around nodeTree as
        /// that field stands at that moment.
        /// </summary>
        private TreeDataSource treeDataSourceObj;
        /// <summary>
        /// Backs the message preview table. DisplayMsgInTable appends to its TableList from a
        /// worker thread while the main thread reads it through RPaneTable.
        /// </summary>
        private TableDataSource tableDataSourceObj;
        /// <summary>
        /// Set to 1 when AddFolder starts, and put back to 0 on its error and cancel paths and when
        /// FillDataForTree fails.
        /// </summary>
        int AddFolderFlag;
        /// <summary>
        /// Set by ViewWillDisappear. The next ViewWillAppear clears it and returns right after
        /// loading the license, skipping the rest of its setup.
        /// </summary>
        bool downFlag;
        NSStoryboard storyboard;
        NSViewController controller;
        NSWindow window;
        NSUrl[] folderUrls;
        /// <summary>
        /// Counts checked nodes met by DeleteNodes during RemoveItem; zero after all passes means
        /// nothing was checked, and the user is told so.
        /// </summary>
        int removeFlag;
        /// <summary>
        /// Rows added to the preview table by the current DisplayMsgInTable run, shown against
        /// mboxTotCount in the footer.
        /// </summary>
        int curMsgCount;
        /// <summary>
        /// Holds 1 while DisplayMsgInTable is loading a preview. TreeOutlineViewClick reads it to
        /// decide whether a load must be cancelled before a new one starts.
        /// </summary>
        private int iTableTreadFlag;
        /// <summary>
        /// Set to 1 by the Stop button or a confirmed tree click, which makes the preview loop
        /// break before the next message. DisplayMsgInTable resets it when it finishes normally.
        /// </summary>
        private int stopFlag;
        /// <summary>
        /// Raised by DeleteNodes after a removal so that RemoveItem runs another pass over the
        /// tree.
        /// </summary>
        private int deleteFlag;
        /// <summary>
        /// Name of the last clicked tree node. DeleteNodes compares it with a removed node's name
        /// to clear the preview when that file goes away.
        /// </summary>
        string curSelectedRowName;
        /// <summary>
        /// Total message count of the previewed file, filled in later by the counting thread
        /// started in DisplayMsgInTable; it reads 0 until that thread finishes for the same file.
        /// </summary>
        int mboxTotCount;

        /// <summary>
        /// Index of the file being split. It indexes inputListFin and inputListFinRoot as well as
        /// the per-file count and status lists, and the worker increments it once per file on every
        /// path, skipped files included.
        /// </summary>
        int iFileCount;
        /// <summary>
        /// How many rows UpdateExportStatus builds. It grows when a file's entries are inserted,
        /// and also when a file is skipped early.
        /// </summary>
        int iFileCountForDispaly;
        /// <summary>
        /// Message total of the current file as reported by GetTotalMailsCount(); it is 0 when
        /// counting fails.
        /// </summary>
        int iTotalMailCount;
        /// <summary>
        /// Messages written so far for the current file, summed over all its parts; it also drives
        /// the trial cap of 25.
        /// </summary>
        int iExportedMailCount;
        /// <summary>
        /// Reset to 0 at the start of each run. IntermediateProgressValue is derived from it as
        /// ProgressValue divided by the current file's message total, or 0 when that total is 0.
        /// </summary>
        double ProgressValue;
        double IntermediateProgressValue;
        /// <summary>
        /// Home-folder based paths set in ViewWillAppear. CONFIGFILEPATH must be set before
        /// ReadEntryFromConfigFile is called, because that method builds its file path from it.
        /// </summary>
        string strConfigBasePath;
        string CONFIGFILEPATH;
        string CONFIGFILENAMEWITHPATH;
        /// <summary>
        /// Value of the config entry "PType:". "2" selects the standard title and any other value
        /// the demo title. "1" is also what a missing or unreadable config file yields; it stops
        /// each file after 25 written messages and adds the trial notice at the end of a run.
        /// </summary>
        string strProductType;
        /// <summary>
        /// Backs the progress table of a split run. It is recreated on each full ViewWillAppear and
        /// refilled by UpdateExportStatus.
        /// </summary>
        Tab22TableDataSource Tab22DataSourceObj;
        /// <summary>
        /// Set by Tab22StopClick on the main thread and polled by bkThreadSavingMbox before each
        /// file and after each message; it also selects the aborted wording in OnExportComplete.
        /// </summary>
        bool bStopSaving;
        /// <summary>
        /// Running byte total of the current output part as seen by CheckSize. It starts at 102400,
        /// not 0, so with a 1 MB limit (1048576 bytes) a part accepts messages only while their
        /// summed EML size stays below 946176 bytes.
        /// </summary>
        long lFileSize;
        /// <summary>
        /// Full path of the clicked tree node; the counting thread publishes its result only if
        /// this still names the same file.
        /// </summary>
        string selectedTreeRowStr;
        /// <summary>
        /// Suffix of the next extra output part. After a file it equals the number of parts
        /// written: it starts at 1 and rises each time a further part is opened.
        /// </summary>
        int iSplitFileCount;
        /// <summary>
        /// Set by CheckSize when a message does not fit the current part; the worker then closes
        /// that part and opens a new one for the message.
        /// </summary>
        bool bNewFile;

        /// <summary>
        /// Paths added through AddFiles, used to refuse a file chosen twice;
        /// RemoveItemFromInputList drops entries when nodes are removed. AddFiles is the only place
        /// that adds to it.
        /// </summary>
        public List<string> inputList = new List<string>();
        /// <summary>
        /// Full paths of the checked file nodes in tree order, rebuilt by FromSaveDlg through
        /// GetSelectedItems; the worker and the progress table index it with iFileCount.
        /// </summary>
        public List<string> inputListFin = new List<string>();
        /// <summary>
        /// Parallel to inputListFin: entry i is the relative folder for file i under the
        /// destination, and it is empty for files added singly. GetSelectedItems always adds to
        /// both lists together, which keeps their indexes matched.
        /// </summary>
        public List<string> inputListFinRoot = new List<string>();
        public List<string> inputListFinRoot1 = new List<string>();
        public List<string> inputListFinRoot2 = new List<string>();
        public List<string> inputListFinRoot3 = new List<string>();
        public List<string> inputListFinRoot4 = new List<string>();
        /// <summary>
        /// Per-file status text ("Skipped", "InProgress", "Complete", "Aborted"), indexed like
        /// inputListFin and shown by UpdateExportStatus.
        /// </summary>
        public List<string> ExportedStatusList = new List<string>();
        public List<string> ExportedItemName = new List<string>();
        /// <summary>
        /// Per-file message totals and written counts, indexed like inputListFin. The worker
        /// inserts a slot for a file before it updates that slot by index.
        /// </summary>
        public List<int> TotMailCountList = new List<int>();
        public List<int> TotExportedCountList = new List<int>();
        public List<int> removeList = new List<int>();
        #endregion

        /// <summary>
        /// Constructor used when the storyboard creates the controller around its native object;
        /// all setup is done in AwakeFromNib, ViewDidLoad and ViewWillAppear.
        /// </summary>
        public ViewController(IntPtr handle) : base(handle)
        {
        }

        #region Override Methods
        /// <summary>
        /// Wires the outline view to a TreeDataSource and TreeDelegate over nodeTree and creates an
        /// empty preview data source; RefreshTable attaches that source to RPaneTable later.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            downFlag = false;
            try
            {
                treeDataSourceObj = new TreeDataSource(nodeTree);
                TreeOutlineView.DataSource = treeDataSourceObj;
                TreeOutlineView.Delegate = new TreeDelegate(treeDataSourceObj);
                tableDataSourceObj = new TableDataSource();
                AddFolderFlag = 0;
            }
            catch (Exception ex)
            {
                // Every handler here formats the exception and writes it with a short code naming
                // the spot, such as VC.AFN01, so that a log entry can be traced back to one block.
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.AFN01");
            }
        }
        
        // MARK: - UI events
        public override void ViewDidLoad()
        {
            try
            {
                // Root of the tree, with the full name "DesktopRoot". DeleteNodes checks that full
                // name so the root itself is not removed. For the fourth constructor argument,
                // call sites pass 2 for files, 1 for folders and 0 here.
                nodeTree = new Node("Desktop", "DesktopRoot", "", 0, 1);
                nodeTree.Parent = null;
                // State 1 is the unchecked value: GetSelectedItems and DeleteNodes act only on
                // nodes with State 2, and ResetNodes puts every node back to 1.
                nodeTree.State = 1;

                iTableTreadFlag = 0;
                stopFlag = 0;
                deleteFlag = 0;
                curSelectedRowName = "";
                // The preview Stop button stays disabled until DisplayMsgInTable enables it for a
                // load.
                StopButton.Enabled = false;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.VDL01");
            }

            try
            {
                // Posting a notification named "From SaveDlg" is what starts a split run, because
                // FromSaveDlg is called with it.
                NSNotificationCenter.DefaultCenter.AddObserver(
                 (NSString)"From SaveDlg",
                 FromSaveDlg
                );
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.VDL02");
            }
            try
            {
                // Shows the preview tab; FromSaveDlg switches to the tab at index 1 when a split
                // run starts.
                NSTabViewItem primaryTab = TabView.Item(0);
                TabView.Select(primaryTab);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.VDL03");
            }
            try
            {
                // The split-run Stop button is enabled by the worker when a run starts and
                // disabled again in OnExportComplete.
                Tab22StopButton.Enabled = false;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.VDL04");
            }

            base.ViewDidLoad();
        }

        /// <summary>
        /// Counts the messages of inputListFin[iFileCount] with its own reader on a separate
        /// stream, so the worker's reader keeps its position. The result goes to iTotalMailCount
        /// and to TotMailCountList at that index, which the worker inserts just before calling
        /// this. If the file cannot be opened, iTotalMailCount becomes 0 and the list slot keeps
        /// its placeholder.
        /// </summary>
        public void GetTotalMailsCount()
        {
            int localFileCount = iFileCount;
            MboxrdStorageReader reader = null;
            FileStream oFileStream = null;
            int localTotCount;
            try
            {
                oFileStream = new FileStream(inputListFin[localFileCount], FileMode.Open, FileAccess.Read);
                reader = new MboxrdStorageReader(oFileStream, false);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.GTMC01");
                iTotalMailCount = 0;
                return;
            }

            localTotCount = 0;
            try
            {
                localTotCount = reader.GetTotalItemsCount();
                // Overwrites the placeholder slot the worker inserted, so the progress table shows
                // the real total.
                TotMailCountList[localFileCount] = localTotCount;
                iTotalMailCount = localTotCount;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.GTMC02");
                // A failed count leaves 0. The worker then skips the progress division and logs
                // the written count without a total.
                iTotalMailCount = localTotCount;
            }

            reader.Dispose();
            oFileStream.Close();
        }

        /// <summary>
        /// Starts a split run on the thread that posts the notification. It rebuilds the selection
        /// from the tree and warns and stops when nothing is checked. Otherwise it switches to the
        /// progress tab, creates a timestamped destination folder, hides the close button and
        /// starts bkThreadSavingMbox on a BackgroundWorker.
        /// </summary>
        public void FromSaveDlg(NSNotification nSNotification)
        {
            try
            {
                // Cleared first so a second run does not append to the previous selection, because
                // GetSelectedItems only ever adds.
                inputListFin.Clear();
                inputListFinRoot.Clear();
                inputListFinRoot1.Clear();
                inputListFinRoot2.Clear();
                inputListFinRoot3.Clear();
                ExportedItemName.Clear();
                     
                GetSelectedItems(nodeTree);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.FSD01");
            }

            try
            {
                // Nothing is checked in the tree: the alert is the whole result and no worker
                // starts.
                if (inputListFin.Count <= 0)
                {
                    NSAlert savingOverAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "You have not selected any file/folders. Please select pst file/folder(s) from left side tree explorer.",
                        MessageText = "Details Missing"
                    };
                    savingOverAlert.RunModal();
                    return;
                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.FSD02");
                return;
            }

            try
            {
                NSTabViewItem primaryTab = TabView.Item(1);
                TabView.Select(primaryTab);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.FSD02");
            }

            try
            {
                System.DateTime loc = System.DateTime.Now;
                // Takes the sixteenth of the standard format strings for the current time in the
                // current culture as the folder name, so its exact form depends on the machine's
                // culture.
                string time = loc.GetDateTimeFormats()[15];
                // Rewrites the shared Constants.savingDestPath itself rather than a local. The
                // worker, CheckAtt and both completion alerts therefore all see the timestamped
                // folder.
                Constants.savingDestPath = Constants.savingDestPath + "/" + time;

                Directory.CreateDirectory(Constants.savingDestPath);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.FSD.03");
            }

            try
            {
                // Hides the window's close button for the length of the run; OnExportComplete
                // shows it again.
                HideXButton();
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.FSD04");
            }
            // No completion handler is attached: the worker posts OnExportComplete to the main
            // thread itself as its last step.
            BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bkThreadSavingMbox);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Worker body of a split run. For each selected file it records per-file status and counts
        /// the messages, then reads them one by one and applies the filters. Passing messages go to
        /// the current output part, and a numbered new part is opened when CheckSize reports the
        /// limit reached. Each file ends as Skipped, Complete or Aborted, with a summary in the
        /// log.
        /// </summary>
        private void bkThreadSavingMbox(object sender, DoWorkEventArgs eArgs)
        {
            try
            {
                // Marks a split as running. It is cleared after the main try block, so it is reset
                // even when that block fails.
                Constants.bScanThread = true;
                Log.WriteLog("\n\n");
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("Start Date & Time : " + System.DateTime.Now.ToString());
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("\n");
                Log.WriteLog("Conversion type: MBOX splitter");
                Log.WriteLog("\n");
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.Thread01");
            }

            try
            {
                iFileCount = 0;
                iFileCountForDispaly = 0;
                TotMailCountList.Clear();
                TotExportedCountList.Clear();
                ExportedStatusList.Clear();
                iTotalMailCount = 0;
                iExportedMailCount = 0;
                ProgressValue = 0;
                IntermediateProgressValue = 0;
                bStopSaving = false;
                bNewFile = false;
                // Every part's running size starts from 102400 bytes rather than 0; the same value
                // is restored for each file and for each new part.
                lFileSize = 102400;
                iExportedMailCount = 1;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.Thread02");
            }    

            try
            {
                Tab22StopButton.Enabled = true;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.Thread03");
            }
            try
            {
                // Every path out of an iteration, including the early continues, increments
                // iFileCount once. It therefore stays equal to the position of strFile in
                // inputListFin and can index inputListFinRoot.
                foreach (string strFile in inputListFin)
                {
                    // A stop request ends the run before the next file is opened.
                    if (bStopSaving == true) { break; }

                    FileInfo fileObj;
                    string localFileName = "";
                    try
                    {
                        fileObj = new FileInfo(strFile);
                        localFileName = fileObj.Name;
                        string ext = fileObj.Extension;
                                             
                        // Empty files get zero counts and a "Skipped" status and produce no
                        // output.
                        if (fileObj.Length <= 0)
                        {
                            TotMailCountList.Insert(iFileCount, 0);
                            TotExportedCountList.Insert(iFileCount, 0);
                            ExportedStatusList.Insert(iFileCount, "Skipped");
                            ++iFileCount;
                            ++iFileCountForDispaly;
                            continue;
                        }

                        localFileName.Remove(localFileName.Length - ext.Length, ext.Length);

                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in VC.Thread04");
                        ++iFileCount;
                        ++iFileCountForDispaly;
                        continue;
                    }

                    string rootFolder = "";
                    string location = "";
                    string destFile = string.Empty;
                    try
                    {
                        // Relative folder for this file, taken from the list that GetSelectedItems
                        // filled in step with inputListFin.
                        rootFolder = inputListFinRoot[iFileCount];
                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in VC.Thread05");
                        ++iFileCount;
                        ++iFileCountForDispaly;
                        continue;
                    }
                    
                    try
                    {
                        // Files added singly go straight into the destination folder; files from
                        // an added folder keep their relative path. For example, root "Mail/Work"
                        // and file "inbox.mbox" give destination/Mail/Work/inbox.mbox.
                        if (rootFolder.Length == 0)
                        {
                            location = Constants.savingDestPath;
                            destFile = Constants.savingDestPath + "/" + fileObj.Name;
                        }
                        else
                        {
                            location = Constants.savingDestPath + "/" + rootFolder;
                            destFile = Constants.savingDestPath + "/" + rootFolder + "/" + fileObj.Name;
                        }
                        // Creates the relative folder chain as needed; an existing folder is left
                        // as it is.
                        Directory.CreateDirectory(location);
                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in VC.Thread06");
                        ++iFileCount;
                        ++iFileCountForDispaly;
                        continue;
                    }

                    MboxStorageWriter writer = null;
                    FileStream oFileStreamDestW = null;
                    try
                    {
                        // FileMode.Create truncates an existing file of the same name. The first
                        // part keeps the source file name, and later parts get a numbered suffix.
                        oFileStreamDestW = new FileStream(destFile, FileMode.Create, FileAccess.Write);
                        writer = new MboxrdStorageWriter(oFileStreamDestW, false);
                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in VC.Thread07");
                        if (writer != null)
                            writer.Dispose();
                        ++iFileCount;
                        ++iFileCountForDispaly;
                        continue;
                    }
                    

                    MboxrdStorageReader reader = null;
                    FileStream oFileStreamSrcF = null;
                    MailMessage msg = null;
                    try
                    {
                        oFileStreamSrcF = new FileStream(strFile, FileMode.Open, FileAccess.Read);
                        reader = new MboxrdStorageReader(oFileStreamSrcF, false);
                        // Per-file counters start afresh: no messages written, the first extra
                        // part numbered 1, and the running part size back to its 102400 base.
                        iExportedMailCount = 0;
                        iTotalMailCount = 0;
                        bNewFile = false;
                        lFileSize = 102400;
                        iSplitFileCount = 1;
                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in VC.Thread08");
                        // The destination part opened above is closed here because the source
                        // could not be read; the empty file stays on disk.
                        oFileStreamDestW.Close();
                        writer.Dispose();
                        ++iFileCount;
                        ++iFileCountForDispaly;
                        continue;
                    }
                    
                    try
                    {
                        // Placeholder entries for this file are inserted at iFileCount before the
                        // count runs, so GetTotalMailsCount() and later updates can assign by
                        // index.
                        ++iFileCountForDispaly;
                        TotMailCountList.Insert(iFileCount, iTotalMailCount);
                        ExportedStatusList.Insert(iFileCount, "InProgress");
                        TotExportedCountList.Insert(iFileCount, 0);
                        GetTotalMailsCount();

                        // Guards the division against files whose count is 0 or failed.
                        if (iTotalMailCount <= 0)
                            IntermediateProgressValue = 0;
                        else
                            IntermediateProgressValue = ProgressValue / iTotalMailCount;
                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in VC.Thread09");
                        ++iFileCount;
                        continue;
                    }

                    try
                    {
                        // Reads the first message; every later read goes through the retry loop at
                        // the end of the message loop.
                        msg = reader.ReadNextMessage();
                        // UTF-8 is set on each message right after it is read, here and after
                        // every later read.
                        msg.BodyEncoding = System.Text.Encoding.UTF8;
                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in VC.Thread10");
                        reader.Dispose();
                        oFileStreamSrcF.Close();
                        oFileStreamDestW.Close();
                        writer.Dispose();
                        ++iFileCount;
                        continue;
                    }
                    
                    int i = 0;

                    // One pass per message. The loop ends when the reader returns null, or on a
                    // break for a stop request or the trial cap.
                    while (msg != null)
                    {
                        try
                        {
                            // Trial product type "1": a file stops once 25 messages have been
                            // written, counted over all its parts.
                            if (strProductType == "1")
                            {
                                if (iExportedMailCount >= 25)
                                    break;
                            }

                            i++;

                            MapiMessage mapiMsg = null;
                            try
                            {
                                // The MAPI form is needed only by the attachment filter; a message
                                // that cannot be converted is skipped without being written.
                                mapiMsg = MapiMessage.FromMailMessage(msg, MapiConversionOptions.UnicodeFormat);
                            }
                            catch (Exception ex)
                            {
                                string errString = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + errString + " in VC.Thread11");
                                msg = reader.ReadNextMessage();
                                msg.BodyEncoding = System.Text.Encoding.UTF8;
                                continue;
                            }
                                                       
                            // contTemp records whether the message passes the content filters, and
                            // sizeTemp whether it fits the current part. When
                            // Constants.filterCheck is off both stay true, so every message goes
                            // into the first part and no split happens.
                            bool contTemp = true;
                            bool sizeTemp = true;
                            try
                            {
                                if (Constants.filterCheck == true)
                                {
                                    // Sender filter: a case-sensitive substring test on the From
                                    // address. With Check1Text "news", an address containing
                                    // "news" passes and one containing only "NEWS" fails.
                                    if (Constants.Check1 == 1 && Constants.Check1Text.Length > 0)
                                    {
                                        if (msg.From.Address.IndexOf(Constants.Check1Text) < 0)
                                            contTemp = false;
                                        else
                                            contTemp = true;
                                    }

                                    // Recipient filter: it is enabled by Check2 with a non-empty
                                    // Check2Text, but it tests the addresses in Constants.ToList.
                                    // The message passes if any of them equals an address in To;
                                    // with no match, or an empty list, it fails.
                                    if (Constants.Check2 == 1 && Constants.Check2Text.Length > 0)
                                    {
                                        int iFlag = 0;
                                        foreach (string strTemp2 in Constants.ToList)
                                        {
                                            MailAddress ad = new MailAddress(strTemp2 );
                                            if (msg.To.Contains(ad))
                                            {
                                                // ANDing with true leaves contTemp unchanged, so a
                                                // sender mismatch already found is kept. Each filter
                                                // after the first can only keep or clear contTemp,
                                                // so the enabled filters combine as AND.
                                                contTemp = contTemp && true;
                                                iFlag = 1;
                                            }
                                        }
                                        if (iFlag == 0)
                                            contTemp = false;
                                    }

                                    // Subject filter: a case-sensitive substring test on the
                                    // subject.
                                    if (Constants.Check3 == 1 && Constants.Check3Text.Length > 0)
                                    {
                                        if (msg.Subject.IndexOf(Constants.Check3Text) < 0)
                                            contTemp = false;
                                        else
                                            contTemp = contTemp && true;
                                    }

                                    // Size check: CheckSize adds this message's size to the
                                    // running part total. A miss clears sizeTemp, not contTemp, so
                                    // the message is moved to a new part instead of being dropped.
                                    if (Constants.Check4 == 1)
                                    {
                                        if (CheckSize(msg))
                                            contTemp = contTemp && true;
                                        else
                                            sizeTemp = false;
                                    }

                                    // Date filter: CheckDate compares calendar days only, with the
                                    // start day included and the finish day excluded.
                                    if (Constants.Check5 == 1)
                                    {
                                        if (CheckDate(msg.Date))
                                            contTemp = contTemp && true;
                                        else
                                            contTemp = false;
                                    }

                                    // Attachment filter: CheckAtt decides from the MAPI form built
                                    // above.
                                    if (Constants.Check6 == 1)
                                    {
                                        if (CheckAtt(msg, mapiMsg))
                                            contTemp = contTemp && true;
                                        else
                                            contTemp = false;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                string errString = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + errString + " in VC.Thread12");
                            }

                            // The message passes all filters and fits, so it is written to the
                            // current part.
                            if (contTemp == true && sizeTemp == true)
                            {
                                try
                                {
                                    writer.WriteMessage(msg);
                                }
                                catch (Exception ex)
                                {
                                    string errString = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + errString + " in VC.Thread13");
                                    msg = reader.ReadNextMessage();
                                    msg.BodyEncoding = System.Text.Encoding.UTF8;
                                    continue;
                                }
                                // The written count and its slot in TotExportedCountList grow
                                // together, so the progress table and the trial cap see the same
                                // number.
                                ++iExportedMailCount;
                                TotExportedCountList[iFileCount] = iExportedMailCount;
                            }
                            else
                            {
                                try
                                {
                                    // Only a message that passes the content filters but failed
                                    // the size check opens a new part; messages rejected by the
                                    // filters are simply not written.
                                    if (bNewFile == true && contTemp == true)
                                    {
                                        bNewFile = false;
                                        contTemp = true;
                                        // Restarts the running total at its 102400 base for the
                                        // new part.
                                        lFileSize = 102400;
                                        if (oFileStreamDestW != null)
                                        {
                                            // The current part's stream and writer are closed
                                            // before the next part is created, so only one output
                                            // part is open at a time.
                                            oFileStreamDestW.Close();
                                            oFileStreamDestW = null;
                                        }
                                        if (writer != null)
                                        {
                                            writer.Dispose();
                                            writer = null;
                                        }
                                        // The new part's name is destFile minus its last five
                                        // characters, plus "_N.mbox". With destFile
                                        // "out/inbox.mbox" and iSplitFileCount 1 this gives
                                        // "out/inbox_1.mbox", and the counter becomes 2. The last
                                        // five characters are cut whatever they are.
                                        oFileStreamDestW = new FileStream(destFile.Remove(destFile.Length - 5, 5) + "_" + iSplitFileCount.ToString() + ".mbox", FileMode.Create, FileAccess.Write);
                                        writer = new MboxrdStorageWriter(oFileStreamDestW, false);
                                        iSplitFileCount++;
                                        try
                                        {
                                            writer.WriteMessage(msg);
                                        }
                                        catch (Exception ex)
                                        {
                                            string errString = string.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + errString + " in VC.Thread1301");
                                            msg = reader.ReadNextMessage();
                                            msg.BodyEncoding = System.Text.Encoding.UTF8;
                                            continue;
                                        }
                                        ++iExportedMailCount;
                                        TotExportedCountList[iFileCount] = iExportedMailCount;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string errString = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + errString + " in VC.Thread1302");
                                    msg = reader.ReadNextMessage();
                                    msg.BodyEncoding = System.Text.Encoding.UTF8;
                                    continue;
                                }
                            }

                            // Stop requests are honoured after each message; the file is then
                            // closed and marked Aborted.
                            if (bStopSaving == true) { break; }
                        }
                        catch (Exception ex)
                        {
                            string errString = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + errString + " in VC.Thread14");
                        }

                        // Reads the next message. A failed read is tried again while
                        // iTotalMailCount exceeds iExportedMailCount, for up to twelve attempts in
                        // a row. If the counts say nothing is left, a failed read sets msg to null
                        // and ends the file.
                        bool conti = true;
                        int count = 0;
                        while (conti == true)
                        {
                            try
                            {
                                msg = reader.ReadNextMessage();
                                if (msg != null)
                                    msg.BodyEncoding = System.Text.Encoding.UTF8;
                                conti = false;
                            }
                            catch (Exception ex)
                            {
                                string errString = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + errString + " in VC.Thread15");
                                if ((iTotalMailCount - iExportedMailCount) > 0)
                                {
                                    if (count > 10)
                                    {
                                        conti = false;
                                        break;
                                    }
                                    conti = true;
                                    count++;
                                    continue;
                                }
                                msg = null;
                                conti = false;
                                break;
                            }
                        }
                        // Recomputed after each message and skipped when the file's total is 0.
                        if (iTotalMailCount != 0)
                        {
                            IntermediateProgressValue = ProgressValue / iTotalMailCount;
                        }

                        // Posts a rebuild of the progress table to the main thread after every
                        // message, because AppKit views are updated on the main thread.
                        this.BeginInvokeOnMainThread(delegate
                        {
                            UpdateExportStatus();  
                        });
                      
                    }
                    
                    // Closes the source and whichever output part is open; the writer and stream
                    // may already be null if a part switch failed midway.
                    reader.Dispose();
                    oFileStreamSrcF.Close();
                    
                    if (oFileStreamDestW != null)
                    {
                        oFileStreamDestW.Close();
                        oFileStreamDestW = null;
                    }
                    if (writer != null)
                    {
                        writer.Dispose();
                        writer = null;
                    }
                    
                    // The final status depends only on the stop flag, so a file that ended at the
                    // trial cap or after read failures is marked Complete.
                    if (bStopSaving == true)
                    {
                        ExportedStatusList[iFileCount] = "Aborted";
                    }
                    else
                    {
                        ExportedStatusList[iFileCount] = "Complete";
                    }
                    this.BeginInvokeOnMainThread(delegate
                    {
                        UpdateExportStatus();
                    });
                    
                    ++iFileCount;

                    Log.WriteLog("Path : " + strFile);
                    // When the count failed or was 0, the log shows only the written number;
                    // otherwise it shows written/total, for example "40/100".
                    if (iTotalMailCount == 0)
                        Log.WriteLog("Total Emails Converted : " + iExportedMailCount.ToString());
                    else
                        Log.WriteLog("Total Emails Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                    // iSplitFileCount equals the number of parts written. One part gives 1, and
                    // three parts (inbox.mbox, inbox_1.mbox, inbox_2.mbox) give 3.
                    Log.WriteLog("Total Split Files Count : " + iSplitFileCount.ToString());
                    Log.WriteLog("\n");
                }
                Log.WriteLog("\n");
                if (bStopSaving == true)
                    Log.WriteLog("Conversion aborted.");
                else
                    Log.WriteLog("Conversion completed successfully");
                Log.WriteLog("----------------------------------------------");
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.Thread16");
            }
            // Cleared outside the try block so a failed run still reports as finished.
            Constants.bScanThread = false;
            // OnExportComplete runs on the main thread at the end of every run, whether it
            // completed, was stopped or failed.
            this.BeginInvokeOnMainThread(delegate
            {
                OnExportComplete();
            });
        }

        /// <summary>
        /// Decides whether a message still fits the current output part. It measures the message by
        /// saving it as EML into memory, adds that to lFileSize, and compares the sum with the
        /// limit. The limit is Check4SizeDouble in bytes, or in KB when Check4SizeType is 1, or in
        /// MB when it is 2. Below the limit it returns true; otherwise it sets bNewFile and returns
        /// false. On an exception it returns false without setting bNewFile.
        /// </summary>
        public bool CheckSize(MailMessage obj)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                obj.Save(ms, SaveOptions.DefaultEml);
                long msgSize = ms.Length;
                // The size is added before the comparison, so a message that does not fit is still
                // counted in the old part's total; the worker resets that total when it opens the
                // new part.
                lFileSize += msgSize;
                double tempLongSizeD = Constants.Check4SizeDouble;
                if (Constants.Check4SizeType == 1)
                    tempLongSizeD = tempLongSizeD * 1024;
                if (Constants.Check4SizeType == 2)
                    tempLongSizeD = tempLongSizeD * 1024 * 1024;

                // Convert.ToInt64 rounds to the nearest whole byte, so a fractional limit such as
                // 0.3 KB (307.2 bytes) becomes 307.
                long tempLongSize = Convert.ToInt64(tempLongSizeD);
                if (lFileSize < tempLongSize)
                    return true;
                else
                {
                    bNewFile = true;
                    return false;
                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in CS001");
                return false;
            }
        }

        /// <summary>
        /// Tests whether a message falls in the filter's day range, using Constants.Check3SD and
        /// Check3ED. Times are dropped from all three values; the start day counts as inside and
        /// the finish day as outside. With start day 10 and finish day 12, messages from days 10
        /// and 11 pass and any time on day 12 fails. Any exception gives false.
        /// </summary>
        public bool CheckDate(DateTime mailDate)
        {
            try
            {
                DateTime startDate = Constants.Check3SD;
                DateTime finishDate = Constants.Check3ED;
                DateTime targetDate = mailDate;

                DateTime sDate = new DateTime(startDate.Year, startDate.Month, startDate.Day);
                DateTime tDate = new DateTime(targetDate.Year, targetDate.Month, targetDate.Day);
                if (DateTime.Compare(tDate, sDate) >= 0)
                {
                    DateTime fDate = new DateTime(finishDate.Year, finishDate.Month, finishDate.Day);
                    if (DateTime.Compare(tDate, fDate) < 0)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in CD001");
                return false;
            }
        }

        /// <summary>
        /// Attachment filter with three modes, checked in order. Check61 passes only messages
        /// without attachments. Check62 passes a message if one of its attachment names has a
        /// chosen type, and with no type chosen it passes everything. Otherwise, or if no name
        /// matched, Check63 passes a message with an attachment whose saved size lies strictly
        /// between two limits. Anything else, and any exception, returns false.
        /// </summary>
        public bool CheckAtt(MailMessage obj, MapiMessage mapiObj)
        {
            try
            {
                if (Constants.Check61 == 1)
                {
                    // This mode returns here either way, so the type and size modes are not
                    // consulted.
                    if (mapiObj.Attachments.Count > 0)
                        return false;
                    else
                        return true;
                }
                else if (Constants.Check62 == 1)
                {
                    if (Constants.Check621 == 1 || Constants.Check622 == 1 || Constants.Check623 == 1 || Constants.Check624 == 1)
                    {
                        if (mapiObj.Attachments.Count > 0)
                        {
                            foreach (MapiAttachment rAttachment in mapiObj.Attachments)
                            {
                                String attName = string.Empty;
                                // The attachment's name comes from the first of LongFileName,
                                // DisplayName and FileName that is not null. If none is set, it
                                // stays empty and the attachment is ignored for type matching.
                                if (rAttachment.LongFileName != null)
                                {
                                    attName = rAttachment.LongFileName;
                                }
                                else if (rAttachment.DisplayName != null)
                                {
                                    attName = rAttachment.DisplayName;
                                }
                                else if (rAttachment.FileName != null)
                                {
                                    attName = rAttachment.FileName;
                                }

                                if (attName.Length > 0)
                                {
                                    if (Constants.Check621 == 1)
                                    {
                                        // The name is lower-cased and searched only within its
                                        // last six characters. Both "report.doc" and "report.docx"
                                        // therefore match, while "a.doc.zip" does not. The same
                                        // rule applies to the .xls and .pdf checks.
                                        if (attName.ToLower().IndexOf(".doc", Math.Max(0, attName.Length - 6)) >= 0)
                                        {
                                            return true;
                                        }
                                    }
                                    if (Constants.Check622 == 1)
                                    {
                                        if (attName.ToLower().IndexOf(".xls", Math.Max(0, attName.Length - 6)) >= 0)
                                        {
                                            return true;
                                        }
                                    }
                                    if (Constants.Check623 == 1)
                                    {
                                        if (attName.ToLower().IndexOf(".pdf", Math.Max(0, attName.Length - 6)) >= 0)
                                        {
                                            return true;
                                        }
                                    }
                                    if (Constants.Check624 == 1)
                                    {
                                        // Other types: the text from the last dot on, such as
                                        // ".txt", is looked up in Constants.extStr, and any hit
                                        // passes. Unlike the checks above, this keeps the name's
                                        // case.
                                        int extIndex = attName.LastIndexOf(".");
                                        if (extIndex >= 0)
                                        {
                                            string ExtStr = attName.Substring(extIndex);
                                            extIndex = Constants.extStr.IndexOf(ExtStr);
                                            if (extIndex >= 0)
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                        return true;
                }

                // Size mode. It is reached when Check61 is off and the type mode did not already
                // return.
                if (Constants.Check63 == 1)
                {
                    if (mapiObj.Attachments.Count > 0)
                    {
                        // Makes sure an Att folder exists under the run's destination folder
                        // before attachments are measured.
                        String strAttFilePath = Constants.savingDestPath + "/Att";
                        if (!Directory.Exists(strAttFilePath))
                            Directory.CreateDirectory(strAttFilePath);
                        foreach (MapiAttachment mapiAttach in mapiObj.Attachments)
                        {
                            // Each attachment is saved into memory to measure its size in bytes.
                            MemoryStream attStream = new MemoryStream();
                            mapiAttach.Save(attStream);
                            long attLength = attStream.Length;

                            // The lower and upper limits use the same units as CheckSize: plain
                            // bytes, ×1024 for type 1, and ×1024×1024 for type 2.
                            double tempLongSizeD1 = Constants.Check63SizeDoubleAtt1;
                            if (Constants.Check63SizeTypeAtt1 == 1)
                                tempLongSizeD1 = tempLongSizeD1 * 1024;
                            if (Constants.Check63SizeTypeAtt1 == 2)
                                tempLongSizeD1 = tempLongSizeD1 * 1024 * 1024;

                            long tempLongSize1 = Convert.ToInt64(tempLongSizeD1);

                            double tempLongSizeD2 = Constants.Check63SizeDoubleAtt2;
                            if (Constants.Check63SizeTypeAtt2 == 1)
                                tempLongSizeD2 = tempLongSizeD2 * 1024;
                            if (Constants.Check63SizeTypeAtt2 == 2)
                                tempLongSizeD2 = tempLongSizeD2 * 1024 * 1024;

                            long tempLongSize2 = Convert.ToInt64(tempLongSizeD2);

                            // Both ends are excluded. With limits of 100 KB and 1 MB, an
                            // attachment of exactly 102400 bytes fails and one of 102401 bytes
                            // passes, and one such attachment is enough.
                            if (tempLongSize1 < attLength && attLength < tempLongSize2)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in CA01");
                return false;
            }
        }

        /// <summary>
        /// If the close button reports the On state when the view is going away, the process is
        /// ended at once. Otherwise downFlag is set so that the next ViewWillAppear skips its
        /// setup.
        /// </summary>
        public override void ViewWillDisappear()
        {
            if(View.Window.StandardWindowButton(NSWindowButton.CloseButton).State == NSCellStateValue.On)
            {
                Process.GetCurrentProcess().Kill();
            }
            downFlag = true;
        }

        /// <summary>
        /// Decodes the embedded Base64 text as UTF-8, turns it back into bytes in a memory stream,
        /// and hands that stream to Aspose.Email's License.SetLicense. Any failure is swallowed, so
        /// the app carries on without a license applied.
        /// </summary>
        public void ReadEncodedLic()
        {
            try
            {
                String LicenseString = "<ASPOSE_LICENSE_BASE64>";
                byte[] ValueBytes = Convert.FromBase64String(LicenseString);
                string DecodedValue = System.Text.Encoding.UTF8.GetString(ValueBytes);
                MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(DecodedValue));
                Aspose.Email.License licenseObj = new Aspose.Email.License();
                licenseObj.SetLicense(ms);
            }
            catch
            {
                //dont worry about exception simply do not call api
            }
        }
        /// <summary>
        /// Applies the license every time. Unless downFlag says the view is coming back after
        /// ViewWillDisappear, it then resets the split counters and builds the config paths. It
        /// also reads the product type to set the window title, shows the preview tab, makes sure
        /// the log folder on the Desktop exists, and creates a fresh progress data source.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            try
            {
                // Called before the downFlag check, so the license is set even on the short path.
                ReadEncodedLic();
                if (downFlag == true)
                {
                    downFlag = false;
                    return;
                }
                
                // The same starting values the worker restores for each file.
                bNewFile = false;
                lFileSize = 102400;
                iSplitFileCount = 1;

                strConfigBasePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                CONFIGFILEPATH = strConfigBasePath + "/" + Constants.PRODUCTNAMEDIR;
                // These paths must be set before ReadEntryFromConfigFile runs, and PostActivation
                // depends on them having been set here.
                CONFIGFILENAMEWITHPATH = CONFIGFILEPATH + "/" + Constants.CONFIGFILE;
                // A missing or unreadable config file yields "1", so the demo title and the
                // 25-message cap apply.
                strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");
                if (strProductType == "2")
                {
                    SetWindowTitle(Constants.STANDARD_PRODUCTNAME);
                }
                else
                {
                    SetWindowTitle(Constants.PRODUCTNAMEDEMO);
                }

            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.VWA01");
            }

            try
            {
                NSTabViewItem primaryTab = TabView.Item(0);
                TabView.Select(primaryTab);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.VWA02");
            }

            try
            {
                string desktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // Folder on the Desktop whose SavingLog.txt is opened by OnExportComplete and
                // Tab22ShowClick.
                desktopDirectory += "/TalsaTix/MBOXSplitter";
                if (!Directory.Exists(desktopDirectory))
                {
                    Directory.CreateDirectory(desktopDirectory);
                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.IF01");
            }
            // A new progress data source each time, so rows from an earlier run are not shown.
            Tab22DataSourceObj = new Tab22TableDataSource();
        }

        /// <summary>
        /// Hides the window's standard close button. View.Window must be set, so the view has to be
        /// in a window when this runs.
        /// </summary>
        public void HideXButton()
        {
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true;
        }
        /// <summary>
        /// Counterpart of HideXButton, called when a run ends.
        /// </summary>
        public void ShowXButton()
        {
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = false;
        }
        /// <summary>
        /// Main-thread end of a split run. It restores the close button, disables the run's Stop
        /// button, and shows an aborted or completed alert with Ok and Cancel. It adds a trial
        /// notice for product type "1" and opens SavingLog.txt when Ok was chosen. It then opens
        /// the destination folder whichever answer was given.
        /// </summary>
        public void OnExportComplete()
        {
            try
            {
                ShowXButton();
                NSAlert saveCompletedAlert;
                nint result;
                try
                {
                    Tab22StopButton.Enabled = false;
                }
                catch (Exception ex)
                {
                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.OEC0101");
                }
                // bStopSaving is still set from the run, so it selects the alert wording.
                if (bStopSaving == true)
                {
                    saveCompletedAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "MBOX file conversion is aborted. Please check destination folder " + Constants.savingDestPath,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "Conversion Aborted"
                    };
                }
                else
                {
                    saveCompletedAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "MBOX file conversion is completed successfully. Please check destination folder " + Constants.savingDestPath,
                        Icon = NSImage.ImageNamed(NSImageName.Information),
                        MessageText = "Conversion Complete"
                    };
                }

                //Add Buttons. Displayed from right to left.
                saveCompletedAlert.AddButton("Ok");
                saveCompletedAlert.AddButton("Cancel");
                // AppKit numbers alert buttons from 1000 in the order they are added, so "Ok"
                // returns 1000 and "Cancel" 1001.
                result = saveCompletedAlert.RunModal();

                if (strProductType == "1")
                {
                    NSAlert saveOverAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.",
                        Icon = NSImage.ImageNamed(NSImageName.Information),
                        MessageText = "Trial version"
                    };
                    saveOverAlert.RunModal();

                }
                if (result == 1000)
                {
                    string logFileLoc = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    logFileLoc += "/TalsaTix/MBOXSplitter/SavingLog.txt";
                    try
                    {
                        Process.Start(new ProcessStartInfo(logFileLoc) { UseShellExecute = true });
                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in OEC01");
                    }

                }
                // Opens the destination through the shell for both answers;
                // Constants.savingDestPath holds the timestamped folder set by FromSaveDlg.
                Process.Start(new ProcessStartInfo(Constants.savingDestPath) { UseShellExecute = true });

            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in OEC02");
            }
        }

        /// <summary>
        /// Same closing sequence as OnExportComplete, but with a single error alert and without
        /// touching the Stop button.
        /// </summary>
        public void OnExportCompleteInCaseOfError()
        {
            try
            {
                ShowXButton();
                NSAlert saveCompletedAlert;
                nint result;
                saveCompletedAlert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "MBOX file conversion is not complete due to some error. Please check destination folder " + Constants.savingDestPath,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Aborted"
                };

                //Add Buttons. Displayed from right to left.
                saveCompletedAlert.AddButton("Ok");
                saveCompletedAlert.AddButton("Cancel");
                result = saveCompletedAlert.RunModal();

                if (strProductType == "1")
                {
                    NSAlert saveOverAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.",
                        Icon = NSImage.ImageNamed(NSImageName.Information),
                        MessageText = "Trial version"
                    };
                    saveOverAlert.RunModal();

                }
                // 1000 is the first added button, "Ok".
                if (result == 1000)
                {
                    string logFileLoc = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    logFileLoc += "/TalsaTix/MBOXSplitter/SavingLog.txt";
                    try
                    {
                        Process.Start(new ProcessStartInfo(logFileLoc) { UseShellExecute = true });
                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in OECICOE01");
                    }

                }
                Process.Start(new ProcessStartInfo(Constants.savingDestPath) { UseShellExecute = true });

            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in OECICOE02");
            }
        }

        /// <summary>
        /// Re-reads the product type from the config file and retitles the window, so a new
        /// "PType:" value also changes the trial cap for later runs. It relies on CONFIGFILEPATH
        /// already being set by ViewWillAppear.
        /// </summary>
        public void PostActivation()
        {
            strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");
            if (strProductType == "2")
            {
                try
                {
                    SetWindowTitle(Constants.STANDARD_PRODUCTNAME);
                }
                catch (Exception ex)
                {

                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.PA01");
                }
            }
            else
            {
                try
                {
                    SetWindowTitle(Constants.PRODUCTNAMEDEMO);
                }
                catch (Exception ex)
                {
                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.PA02");
                }
            }

        }
        /// <summary>
        /// Sets the window title; an exception, for example from a view that has no window, is only
        /// logged.
        /// </summary>
        public void SetWindowTitle(string strTitle)
        {
            try
            {
                View.Window.Title = strTitle;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.SetWindowTitle func");
            }
        }


        /// <summary>
        /// Decrypts each line of the config file with Security.Decrypt and Constants.ENC_DEC_KEY.
        /// It returns the text after strDataToRead on the first line that contains it, for example
        /// "PType:2" gives "2". A missing file gives "1" with no alert, a read or decrypt failure
        /// shows an alert and gives "1", and no matching line gives an empty string.
        /// </summary>
        public string ReadEntryFromConfigFile(string strFileName, string strDataToRead)
        {
            string strRetVal = "";
            FileStream fstream;
            StreamReader iReader;
            string tmp;
            string fullFileName;

            try
            {
                // Built from CONFIGFILEPATH, so this must not run before ViewWillAppear sets it.
                fullFileName = CONFIGFILEPATH + "/" + strFileName;
                if (File.Exists(fullFileName) == false)
                {
                    return ("1");
                }
                fstream = new FileStream(fullFileName, FileMode.Open, FileAccess.Read);
                iReader = new StreamReader(fstream);
                while ((tmp = iReader.ReadLine()) != null)
                {
                    string sTemp = Security.Decrypt(tmp, Constants.ENC_DEC_KEY);
                    
                    if (sTemp.Contains(strDataToRead))
                    {
                        // Cuts the key's length from the front, which yields the value only when
                        // the line starts with the key.
                        strRetVal = sTemp.Substring(strDataToRead.Length);
                        break;
                    }

                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in RConfig");
                NSAlert alert3 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "ErrorCode008: Error in reading product config file. ",
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                alert3.RunModal();
                strRetVal = "1";
            }
            return strRetVal;
        }

        /// <summary>
        /// Passes straight through to the base class with no added behavior.
        /// </summary>
        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject=value;
            }
        }

        public void StartSaving()
        {
        
        }
        #endregion

        #region tree fuctions    
        /// <summary>
        /// Reloads the outline view and expands the root and each of its direct children;
        /// ExpandItem with false does not open deeper levels.
        /// </summary>
        public void RefreshTree()
        {
            try
            {
                TreeOutlineView.ReloadData();
                TreeOutlineView.ExpandItem(nodeTree, false);
                if (nodeTree.HasChildren == true)
                {
                    foreach (Node node in nodeTree.leaf)
                    {
                        TreeOutlineView.ExpandItem(node, false);
                    }
                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.RT01");
            }
        }

        /// <summary>
        /// Lets the user pick one or more files. Each name containing "mbox" in any case becomes a
        /// file node directly under the root, with an empty relative folder so its output goes
        /// straight into the destination. Other files are ignored without a message, and paths
        /// already in inputList are skipped.
        /// </summary>
        public void AddFiles(NSObject sender)
        {
            try
            {
                NSOpenPanel dlg = NSOpenPanel.OpenPanel;
                nint result = 0;
                try
                {
                    dlg.CanChooseFiles = true;
                    dlg.AllowsMultipleSelection = true;
                    dlg.CanChooseDirectories = false;
                    
                    // RunModal returns 1 for OK and 0 for Cancel; other values are treated as an
                    // error below.
                    result = dlg.RunModal();
                }
                catch (Exception ex)
                {
                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.AF01");

                    NSAlert addFileAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding file(s). Please try again.",
                        MessageText = "Error"
                    };
                    addFileAlert.RunModal();
                    return;
                }
    
                  
                if (result == 1)
                {
                    NSUrl[] urls = dlg.Urls;
                    if (urls.Length == 0)
                    {
                        Log.WriteErrorLog("dlg.Urls size is 0 in VC.AF02");
                        NSAlert addFileAlert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "Error in adding file(s). Please try again.",
                            MessageText = "Error"
                        };
                        addFileAlert.RunModal();
                        return;
                    }
                   
                    FooterLabelText.StringValue = "Loading...";

                    foreach(NSUrl url in urls)
                    {
                        string filePath = url.Path;
                        string fileName = new FileInfo(filePath).Name;
                        // This is a substring test on the name, so both "Inbox.MBOX" and
                        // "mbox-notes.txt" are accepted.
                        if (fileName.IndexOf("mbox", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            if (FindFileInInputList(filePath) == true)
                            {
                                // The duplicate alert appears only when a single file was chosen;
                                // in a multiple selection, duplicates are skipped silently.
                                if (urls.Length == 1)
                                    new NSAlert()
                                    {
                                        AlertStyle = NSAlertStyle.Warning,
                                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                                        InformativeText = "Selected file(s) already exists. Please select some other file(s).",
                                        MessageText = "Already Exists"
                                    }.RunModal();
                                FooterLabelText.StringValue = " ";
                                continue;
                            }

                            // Name and full name are both the full path, and the relative root is
                            // empty.
                            Node node = new Node(filePath, filePath, "", 2, 1);
                            if (node == null)
                            {
                                Log.WriteErrorLog("obj is Null in VC.AF03");
                            }
                            else
                            {
                                node.State = 1;
                                node.Parent = nodeTree;
                                nodeTree.NodeList.Add(node);
                                inputList.Add(filePath);
                                FooterLabelText.StringValue = " ";
                                // The tree is refreshed after each added file.
                                RefreshTree();
                            }
                        }
                    }
                }
                else if (result != 0)
                {
                    // Any result other than OK or Cancel is reported as an error.
                    Log.WriteErrorLog("result = 0 in VC.AF04");
                    NSAlert addFileAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding file(s). Please try again.",
                        MessageText = "Error"
                    };
                    addFileAlert.RunModal();
                    FooterLabelText.StringValue = " ";
                    return;
                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.AF05");
                FooterLabelText.StringValue = " ";
            }
        }

        /// <summary>
        /// Compares the full path exactly and case-sensitively against every entry in inputList.
        /// </summary>
        public bool FindFileInInputList(string fileName)
        {
            bool ret;
            ret = false;

            try
            {
                if (inputList.Count == 0)
                    ret = false;

                inputList.ForEach(item =>
                {
                    if (fileName == item)
                    {
                        ret = true;
                    }
                });
                return ret;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.FFIIL01");
                return false;
            }
        }

        /// <summary>
        /// Removes the first entry equal to fileName from inputList and returns whether one was
        /// found. A path added through a folder is not in the list, so it returns false for such a
        /// path.
        /// </summary>
        public bool RemoveItemFromInputList(string fileName)
        {
            bool findFlag;
            try
            {
                bool ret = false;
                findFlag = false;
                if (inputList.Count == 0)
                    ret = false;

                inputList.ForEach(item =>
                {
                    if (fileName == item)
                    {
                        findFlag = true;
                    }
                });
                if (findFlag)
                {
                    inputList.Remove(fileName);
                    ret = true;
                }
                else
                    ret = false;

                return ret;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.FFIIL01");
                return false;
            }
        }

        /// <summary>
        /// Lets the user pick one or more folders. On OK it starts the spinner and a
        /// BackgroundWorker running FillDataForTree, which builds the nodes. The chosen URLs reach
        /// that worker through the folderUrls field, not through a worker argument.
        /// </summary>
        public void AddFolder(NSObject sender)
        {
            int count = AddFolderFlag;
            AddFolderFlag = 1;
            try
            {
                NSOpenPanel dlg = NSOpenPanel.OpenPanel;
                nint result = 0;
                try
                {
                    dlg.CanChooseFiles = false;
                    dlg.AllowsMultipleSelection = true;
                    dlg.CanChooseDirectories = true;

                    result = dlg.RunModal();

                }
                catch (Exception ex)
                {
                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.AFOL01");

                    NSAlert addFileAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding folder(s). Please try again.",
                        MessageText = "Error"
                    };
                    addFileAlert.RunModal();
                    AddFolderFlag = 0;
                    return;
                }

                // 1 is OK; 0 is Cancel and falls through to reset AddFolderFlag.
                if (result == 1)
                {
                    ShowProgressBar();
                    FooterLabelText.StringValue = "Loading...";

                    folderUrls = dlg.Urls;
                    if (folderUrls.Length == 0)
                    {
                        Log.WriteErrorLog("dlg.Urls size is 0 in VC.AFOL02");
                        NSAlert addFileAlert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "Error in adding folder(s). Please try again.",
                            MessageText = "Error"
                        };
                        addFileAlert.RunModal();
                        AddFolderFlag = 0;
                        HideProgressBar();
                        FooterLabelText.StringValue = " ";
                        return;       
                    }

                    BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
                    bw.DoWork += new DoWorkEventHandler(FillDataForTree);
                    bw.RunWorkerAsync();
                    return;
                }
                else if (result != 0)
                {
                    Log.WriteErrorLog("result = 0 in VC.AFOL04");
                    NSAlert addFileAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Error in adding file(s). Please try again.",
                        MessageText = "Error"
                    };
                    addFileAlert.RunModal();
                    AddFolderFlag = 0;
                    return;
                }
                AddFolderFlag = 0;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.AFOL05");
                AddFolderFlag = 0;
            }
        }

        /// <summary>
        /// Shows the warning that the chosen folders were already added; a failure is only logged.
        /// </summary>
        public void AddFolderAlert()
        {
            try
            {
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "Selected folder(s) already exists. Please select some other folder(s).",
                    MessageText = "Already Exists"
                }.RunModal();
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.AFOLA01");
            }
        }

        /// <summary>
        /// Depth-first search, below and including node, for the first node whose Name equals
        /// folder. On a match it sets found to 1 and returns the node, so the caller must reset
        /// found to 0 before each search. The name can match at any depth, not only among direct
        /// children.
        /// </summary>
        public Node searchFolder(Node node, string folder, ref int found)
        {
            try
            {
                if (node == null)
                {
                    return null;
                }

                if (node.Name == folder)
                {
                    found = 1;
                    return node;
                }

                if (node.HasChildren == true)
                {
                    foreach (Node child in node.leaf)
                    {
                        Node foundNode = searchFolder(child, folder, ref found);
                        if (found == 1)
                        {
                            return foundNode;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.searchFolder func");
                return null;
            }
        }

        /// <summary>
        /// Walks the folder part of a file's path, relative to root, through the tree from node.
        /// For root "/A" and file "/A/x/y/f.mbox" it searches "x" from node, then "y" from the x
        /// node; the file name is not searched. foundLevel counts the leading folders found, node
        /// is left at the deepest one, and the result is 1 if any were found. When the result is 0,
        /// node may be left null.
        /// </summary>
        public int FindNode(ref Node node, string root, string folder, ref int foundLevel)
        {
            try
            {
                int count = root.Length;
                // Removes the root and the slash after it, then splits on "/"; the last piece is
                // the file name.
                string[] dirObj = folder.Remove(0, count + 1).Split('/');
                int subDirCount = dirObj.Length;
                int found = 0;
                int i = 0;
                foundLevel = 0;
                Node tempNode = null;
                // Stops at the first folder not found, so foundLevel counts only a leading run of
                // matches.
                for (i = 0; i < subDirCount - 1; i++)
                {
                    found = 0;
                    node = searchFolder(node, dirObj[i], ref found);
                    if (node == null)
                    {
                        found = 0;
                        break;
                    }
                    tempNode = node;
                    foundLevel += 1;
                }
                if (foundLevel > 0)
                {
                    node = tempNode;
                    return 1;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.FindNode func");
                return 0;
            }
        }

        /// <summary>
        /// Same relative split as FindNode: for root "/A" and "/A/x/f.mbox" it returns ["x",
        /// "f.mbox"]. A path shorter than root makes the removal fail, and null is returned.
        /// </summary>
        public string[] getSubDirInfo(string root, string file)
        {
            try
            {
                int count = root.Length;
                string[] dirObj = file.Remove(0, count + 1).Split('/');
                return dirObj;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.getSubDirInfo func");
                return null;
            }
        }

        /// <summary>
        /// Worker body of AddFolder. For each chosen folder it adds a node named by the folder's
        /// full path under the root, then walks every file below it. Each non-empty file whose name
        /// ends in "mbox" gets a chain of folder nodes, reusing those FindNode finds, and a file
        /// node. That node's relative root is the file's folder path measured from the chosen
        /// folder's parent. The tree is refreshed on the main thread after each file, and the
        /// spinner and footer are cleared at the end.
        /// </summary>
        public void FillDataForTree(object sender, DoWorkEventArgs e)
        {
            try
            {
                foreach (NSUrl folderUrl in folderUrls)
                {
                    string folderName = "";
                    string folderPath = folderUrl.Path;
                    int slashIndex = folderPath.LastIndexOf("/", StringComparison.CurrentCulture);

                    int length = folderPath.Length;
                    // A trailing slash is removed first, so "/Users/a/Mail/" gives the folder name
                    // "Mail" and the parent path "/Users/a".
                    if (slashIndex == length - 1)
                    {
                        folderPath = folderPath.Remove(slashIndex, 1);
                        slashIndex = folderPath.LastIndexOf("/", StringComparison.CurrentCulture);
                    }

                    string parentPath = "";
                    if (slashIndex != -1)
                    {
                        folderName = folderPath.Substring(slashIndex + 1);
                        parentPath = folderPath.Substring(0, slashIndex);
                    }

                    // Lists all files in every subfolder without filtering; the mbox name test is
                    // applied per file below.
                    var files = Directory.EnumerateFiles(folderPath, "*.*", SearchOption.AllDirectories);

                    // The top node uses the full folder path as its name, while the subfolder
                    // nodes below it use single folder names, which FindNode matches.
                    Node parentNode = new Node(folderPath, folderPath, "", 1, 1);
                    if (parentNode == null)
                    {
                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Critical,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = "Memory allocation error during dir1 Tree creation."
                        }.RunModal();
                        Log.WriteErrorLog("FileInfo: " + folderPath + " Memory allocation error in VC.FDFT01");
                        AddFolderFlag = 0;
                        this.BeginInvokeOnMainThread(delegate
                        {
                            HideProgressBar();
                        });
                        this.BeginInvokeOnMainThread(delegate
                        {
                            ClearFooterStatusText();
                        });
                        return;
                    }

                    parentNode.Parent = nodeTree;
                    parentNode.State = 1;
                    nodeTree.NodeList.Add(parentNode);

                    // folderNode keeps the top node. parentNode is reused as a cursor that ends at
                    // the folder node the next file node goes under.
                    Node folderNode = parentNode;
                    string dirPath, rootName;
                    
                    foreach (string item in files)
                    {
                        try
                        {
                            // Case-insensitive suffix test: "a.MBOX" and "Sentmbox" pass,
                            // "a.mbox.bak" does not. Empty files are left out of the tree.
                            if (!item.EndsWith("mbox", StringComparison.CurrentCultureIgnoreCase))      continue;
                            FileInfo fileObj = new FileInfo(item);
                            if (fileObj.Length <= 0)    continue;

                            Node foundNode = folderNode;
                            int foundLevel = 0;
                            int foundValue = FindNode(ref foundNode, folderPath, item, ref foundLevel);

                            Node dirNode = parentNode;
                            string[] dirObj = getSubDirInfo(folderPath, item);
                            if (dirObj == null)
                                continue;

                            int subDirCount = dirObj.Length;

                            // Some leading folders already exist, so nodes are created only for
                            // the rest. For an existing x and file x/y/z/f.mbox, foundLevel is 1,
                            // so nodes y and z are added under x.
                            if (foundValue == 1)  //means found
                            {
                                parentNode = foundNode;
                                for (int loopCount = foundLevel; loopCount < subDirCount - 1; loopCount++)
                                {
                                    dirNode = new Node(dirObj[loopCount], dirObj[loopCount], "", 1, 1);
                                    if (dirNode == null)
                                    {
                                        new NSAlert() { AlertStyle = NSAlertStyle.Critical, Icon = NSImage.ImageNamed(NSImageName.Caution), MessageText = "Memory allocation error during dir2 Tree creation." }.RunModal();
                                        Log.WriteErrorLog("FileInfo1: " + folderPath + "FileInfo2: " + item + " Memory allocation error in VC.FDFT02");
                                        AddFolderFlag = 0;
                                        this.BeginInvokeOnMainThread(delegate
                                        {
                                            HideProgressBar();
                                        });
                                        this.BeginInvokeOnMainThread(delegate
                                        {
                                            ClearFooterStatusText();
                                        });
                                        return;
                                    }
                                    dirNode.State = 1;     
                                    dirNode.Parent = parentNode;     
                                    parentNode.NodeList.Add(dirNode);
                                    parentNode = dirNode;
                                }
                            }
                            else
                            {
                                // No folder was found, so the chain is built from the top node,
                                // stopping at the file name. For a file directly in the chosen
                                // folder, dirObj holds just its name, no folder node is created,
                                // and the file goes under the top node.
                                parentNode = folderNode;
                                foreach (string dirName in dirObj)
                                {
                                    if (dirName == fileObj.Name)
                                        break;
                                    dirNode = new Node(dirName, dirName, " ", 1, 1);
                                    if (dirNode == null)
                                    {
                                        new NSAlert() { AlertStyle = NSAlertStyle.Critical, Icon = NSImage.ImageNamed(NSImageName.Caution), MessageText = "Memory allocation error during dir3 Tree creation." }.RunModal();
                                        Log.WriteErrorLog("FileInfo1: " + folderPath + "FileInfo2: " + item + " Memory allocation error in VC.FDFT03");
                                        AddFolderFlag = 0;
                                        this.BeginInvokeOnMainThread(delegate
                                        {
                                            HideProgressBar();
                                        });
                                        this.BeginInvokeOnMainThread(delegate
                                        {
                                            ClearFooterStatusText();
                                        });
                                        return;
                                    }
                                    dirNode.State = 1;     
                                    dirNode.Parent = parentNode;     
                                    parentNode.NodeList.Add(dirNode);
                                    parentNode = dirNode;
                                }
                            }
                            dirNode = parentNode;


                            FileInfo fileInfo = new FileInfo(item);
                            dirPath = fileInfo.DirectoryName;
                            slashIndex = dirPath.LastIndexOf("/", StringComparison.CurrentCulture);

                            length = dirPath.Length;
                            if (slashIndex == length - 1)
                                dirPath = dirPath.Remove(slashIndex, 1);

                            // The relative root includes the chosen folder's own name. Parent path
                            // "/Users/a" and file folder "/Users/a/Mail/x" give "Mail/x", which
                            // the worker recreates under the destination.
                            rootName = dirPath.Substring(parentPath.Length + 1);


                            // File nodes carry the full path as their full name, which the preview
                            // and the split both open, and the relative root computed above.
                            Node fileNode = new Node(fileInfo.Name, item, rootName, 2, 1);
                            if (fileNode == null)
                            {
                                new NSAlert() { AlertStyle = NSAlertStyle.Critical, Icon = NSImage.ImageNamed(NSImageName.Caution), MessageText = "Memory allocation error during dir4 Tree creation." }.RunModal();
                                Log.WriteErrorLog( " Memory allocation error in VC.FDFT04");
                                AddFolderFlag = 0;
                                this.BeginInvokeOnMainThread(delegate
                                {
                                    HideProgressBar();
                                });
                                this.BeginInvokeOnMainThread(delegate
                                {
                                    ClearFooterStatusText();
                                });
                                return;
                            }
                            else
                            {
                                fileNode.State = 1;     
                                fileNode.Parent = dirNode;   
                                dirNode.NodeList.Add(fileNode);
                                // Each added file posts a tree refresh to the main thread.
                                this.BeginInvokeOnMainThread(delegate
                                {
                                    RefreshTree();
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one file is logged, and the walk continues with the
                            // next file.
                            string errString = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + errString + " in VC.FDFT08");
                        }
                    }
                }

                this.BeginInvokeOnMainThread(delegate
                {
                    HideProgressBar();
                });
                this.BeginInvokeOnMainThread(delegate
                {
                    ClearFooterStatusText();
                });
                return;
            }
            catch (Exception ex)
            {
                // A failure outside the per-file handler ends the whole scan, including any later
                // chosen folders.
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.FDFT09");
                AddFolderFlag = 0;
                this.BeginInvokeOnMainThread(delegate
                {
                    HideProgressBar();
                });
                this.BeginInvokeOnMainThread(delegate
                {
                    ClearFooterStatusText();
                });
                return;
            }
        }

        public void ClearFooterStatusText()
        {
            FooterLabelText.StringValue = " ";
        }

        /// <summary>
        /// Blanks every preview field and the body by setting each to a single space.
        /// </summary>
        public void ResetMailDetails()
        {
            try
            {
                Tab1From.StringValue = " ";
                Tab1From.ToolTip = " ";
                Tab1To.StringValue = " ";
                Tab1To.ToolTip = " ";
                Tab1Sub.StringValue = " ";
                Tab1Sub.ToolTip = " ";
                Tab1Date.StringValue = " ";
                Tab1Date.ToolTip = " ";
                Tab1Cc.StringValue = " ";
                Tab1Bcc.StringValue = " ";
                Tab1Att.StringValue = " ";
                MailBodyTextView.TextStorage.MutableString.SetString((NSString)" ");
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.RMD01");
            }
        }
        #endregion

        #region Table
        /// <summary>
        /// Shows progress such as "Loading ( 12 / 0)"; the total stays 0 until the counting thread
        /// finishes for the same file.
        /// </summary>
        public void UpdateLodingCountFooterLabel()
        {
            FooterLabelText.StringValue = "Loading ( " + curMsgCount.ToString() + " / " + mboxTotCount.ToString() + ")";
        }

        /// <summary>
        /// After a load this reads, for example, "Items: 40 / 40".
        /// </summary>
        public void UpdateTotCountFooterLabel()
        {
            try
            {
                FooterLabelText.StringValue = "Items: " + curMsgCount.ToString() + " / " + mboxTotCount.ToString();
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.SFS01");
            }
        }

        public void UpdateZeroCountFooterLabel()
        {
            try
            {
                FooterLabelText.StringValue = "Items: 0";
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.SFS01");
            }
        }

        public void EnableStopButton()
        {
            StopButton.Enabled = true;
        }

        public void DisableStopButton()
        {
            StopButton.Enabled = false;
        }

        /// <summary>
        /// Worker body of a preview load; the argument is the file path. It enables the Stop button
        /// and spinner, opens a reader, reads the first message, and starts a second thread that
        /// counts the file's messages. It then adds one table row per message until the end of the
        /// file or until stopFlag is set. Each row posts a footer update and a full table reload to
        /// the main thread; at the end the flags are cleared and the footer shows the final count.
        /// </summary>
        public void DisplayMsgInTable(object sender, DoWorkEventArgs arg)
        {
            MboxrdStorageReader mboxReader = null;
            FileStream mboxFileStream = null;
            MailMessage nextMessage = null;
            try
            {
                string mboxFile = (string)arg.Argument;
                try
                {
                    this.BeginInvokeOnMainThread(delegate
                    {
                        EnableStopButton();
                    });
                    this.BeginInvokeOnMainThread(delegate
                    {
                        ShowProgressBar();
                    });
                }
                catch (Exception ex)
                {
                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.DMIT01");
                }
                curMsgCount = 0;
                mboxTotCount = 0;
                try
                {
                    mboxFileStream = new FileStream(mboxFile, FileMode.Open, FileAccess.Read);
                    mboxReader = new MboxrdStorageReader(mboxFileStream, false);
                    nextMessage = mboxReader.ReadNextMessage();
                    nextMessage.BodyEncoding = System.Text.Encoding.UTF8;
                    // The count runs on its own thread with its own reader, so rows can appear
                    // before the total is known.
                    System.Threading.Thread thr = new System.Threading.Thread(new ParameterizedThreadStart(this.GetTotalMailsCount));
                    thr.Start(mboxFile);
                }
                catch (Exception ex)
                {
                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.DMIT02");
                }

                while (nextMessage != null)
                {
                    // Set by StopButtonClick or a confirmed TreeOutlineViewClick; the loop leaves
                    // before the next message.
                    if (stopFlag == 1)
                    {
                        break; // condition for   Stop button to work.
                    }

                    MapiMessage mapiMessage = null;
                    try
                    {
                        // A message that cannot be converted to MAPI is skipped and not shown.
                        mapiMessage = MapiMessage.FromMailMessage(nextMessage, MapiConversionOptions.UnicodeFormat);
                    }
                    catch (Exception ex)
                    {
                        string errString = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + errString + " in VC.DMIT03");
                        nextMessage = mboxReader.ReadNextMessage();
                        if (nextMessage != null) { nextMessage.BodyEncoding = System.Text.Encoding.UTF8; }
                        continue;
                    }

                    var mailSize = mapiMessage.Properties[MapiPropertyTag.PR_MESSAGE_SIZE];
                    string attact = "false";
                    if (mapiMessage.Attachments.Count > 0)
                        attact = "true";

                    // Takes the list's lock, as DeleteNodes does when clearing it, because this
                    // worker adds rows while the main thread reads them. The MapiMessage is kept
                    // in the row so TableViewClick can show Cc, Bcc, attachments and body without
                    // rereading the file.
                    lock (tableDataSourceObj.TableList) tableDataSourceObj.TableList.Add(new Table(attact, nextMessage.From.ToString(), nextMessage.To.ToString(), nextMessage.Subject, nextMessage.Date.ToString(), mapiMessage.DeliveryTime.ToString(), mapiMessage));
                    ++curMsgCount;

                    this.BeginInvokeOnMainThread(delegate
                    {
                        UpdateLodingCountFooterLabel();
                    });

                    this.BeginInvokeOnMainThread(delegate
                    {
                        RefreshTable();
                    });

                    nextMessage = mboxReader.ReadNextMessage();
                    if (nextMessage != null) { nextMessage.BodyEncoding = System.Text.Encoding.UTF8; }
                }

                if (mboxReader != null)
                    mboxReader.Dispose();
                if (mboxFileStream != null)
                    mboxFileStream.Close();
                // Clearing this lets a waiting TreeOutlineViewClick start the next load.
                iTableTreadFlag = 0;
                stopFlag = 0;
                this.BeginInvokeOnMainThread(delegate
                {
                    UpdateTotCountFooterLabel();
                });
                this.BeginInvokeOnMainThread(delegate
                {
                    HideProgressBar();
                });
                this.BeginInvokeOnMainThread(delegate
                {
                    DisableStopButton();
                });
                return;
            }
            catch (Exception ex)
            {
                // On the failure path the reader and stream are closed and the busy flag cleared,
                // as on the normal path, and the footer is blanked instead of showing a count.
                if (mboxReader != null)
                    mboxReader.Dispose();
                if (mboxFileStream != null)
                    mboxFileStream.Close();
                iTableTreadFlag = 0;
                this.BeginInvokeOnMainThread(delegate
                {
                    HideProgressBar();
                });
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.DMIT05");
                this.BeginInvokeOnMainThread(delegate
                {
                    DisableStopButton();
                });
                this.BeginInvokeOnMainThread(delegate
                {
                    ResetFooterStatus();
                });

                return;
            }
        }

        /// <summary>
        /// Counting thread for the preview. It opens its own reader on the file and publishes the
        /// total to mboxTotCount only if selectedTreeRowStr still names that file. A count that
        /// finishes after the user has clicked another file is therefore dropped.
        /// </summary>
        public void GetTotalMailsCount(object param)
        {
            string localMboxFile = (string)param;
            
            MboxrdStorageReader reader = null;
            FileStream oFileStream = null;

            try
            {
                oFileStream = new FileStream(localMboxFile, FileMode.Open, FileAccess.Read);
                reader = new MboxrdStorageReader(oFileStream, false);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.GTMC01");
                mboxTotCount = 0;
                return;
            }

            try
            {
                int localTotCount = reader.GetTotalItemsCount();
                if (selectedTreeRowStr == localMboxFile)
                    mboxTotCount = localTotCount;
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.GTMC02");
            }

            reader.Dispose();
            oFileStream.Close();
        }

        /// <summary>
        /// Rebinds the preview table to tableDataSourceObj with a new delegate and reloads it; a
        /// load calls it once per added row.
        /// </summary>
        public void RefreshTable()
        {
            try
            {
                RPaneTable.DataSource = tableDataSourceObj;

                RPaneTable.Delegate = new TableDelegate(tableDataSourceObj);

                RPaneTable.ReloadData();
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.RT01");
            }
        }

        /// <summary>
        /// Scrolls to the last row and shows the row count; with an empty list the row index is -1.
        /// </summary>
        public void ShowLastLineInTable()
        {
            try
            {
                RPaneTable.ScrollRowToVisible(tableDataSourceObj.TableList.Count - 1);
                FooterLabelText.StringValue = "Items: " + tableDataSourceObj.TableList.Count.ToString();
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.SLLIT01");
            }
        }
        #endregion
        /// <summary>
        /// Recursively collects checked file nodes into inputListFin and their relative roots into
        /// inputListFinRoot, always in pairs. A node with children and State 1 stops the descent. A
        /// file is therefore collected only when every ancestor with children, root included, has
        /// State 2, and the file itself has State 2 and itemFlag 2. A node named "Root" returns
        /// when unchecked, or when checked with no children.
        /// </summary>
        public void GetSelectedItems(Node node)
        {
            
            try
            {
                if (node.Name == "Root")
                {
                    if (node.State == 1)
                        return;
                    else if (node.State == 2 && (!(node.HasChildren)))
                        return;
                }
                else if (node.HasChildren)
                {
                    // An unchecked folder prunes its whole subtree here.
                    if (node.State == 1)
                        return;
                    else if (node.State == 2 && node.itemFlag == 2)
                    {
                        inputListFin.Add(node.FullName);
                        inputListFinRoot.Add(node.root);
                    }
                }
                else
                {
                    if (node.State == 2 && node.itemFlag == 2)
                    {
                        inputListFin.Add(node.FullName);
                        inputListFinRoot.Add(node.root);
                    }
                    return;
                }

                foreach (Node child in node.leaf)
                {
                    GetSelectedItems(child);
                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.GetSelectedItems func");
            }
        }

        /// <summary>
        /// Creates the storyboard controller with identifier "ExitSBI", wraps it in a window and a
        /// window controller, and brings it to the front; the window and controller are kept in
        /// fields.
        /// </summary>
        public void ShowExitDlg()
        {
            try
            {
                storyboard = NSStoryboard.MainStoryboard;
                controller = storyboard.InstantiateControllerWithIdentifier("ExitSBI") as ExitDlg;
                window = NSWindow.GetWindowWithContentViewController(controller);
                window.MakeKeyAndOrderFront(this);

                NSWindowController windowController = new NSWindowController(window);
                windowController.ShowWindow(this);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.SED01");
            }
        }


        /// <summary>
        /// Removes every checked node. DeleteNodes may stop a pass after a removal, so passes
        /// repeat until one removes nothing, which shows as deleteFlag staying 0. Then all nodes
        /// are unchecked and the tree is refreshed. If no checked node was seen at all, the user is
        /// asked to select something.
        /// </summary>
        public void RemoveItem(NSObject sender)
        {
            try
            {
                removeFlag = 0;
                deleteFlag = 1;
                while(deleteFlag == 1)
                {
                    deleteFlag = 0;
                    DeleteNodes(nodeTree);
                }

                if (removeFlag == 0)
                {
                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Please select onr or more items to remove.",
                        MessageText = "No Selection"
                    }.RunModal();
                }

                ResetNodes(nodeTree);
                RefreshTree();
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.TOVC01");
            }
        }   
        //some global funcs

        public void ResetFooterStatus()
        {
            try
            {
                FooterLabelText.StringValue = " ";
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.RFS01");
            }
        }

        /// <summary>
        /// For a checked node other than the root, finds the checked sibling with the same Name,
        /// which can be the node itself, and removes it from the parent's NodeList and from
        /// inputList. If it is the file being previewed, the preview table, details and footer are
        /// cleared first. The walk then recurses into the node's children.
        /// </summary>
        public void DeleteNodes(Node node)
        {
            int count;
            try
            {
                if (node.State == 2)
                {
                    removeFlag++;
                    if (node.State == 2 && node.FullName != "DesktopRoot")
                    {
                        count = 0;
                        if (removeList.Count > 0) { removeList.Clear(); }
                        foreach (Node sibling in node.Parent.leaf)
                        {
                            if (sibling.State == 2)
                            { 
                                removeFlag++;
                                if (sibling.State == 2 && node.Name == sibling.Name)
                                {

                                    // Removing the previewed file also clears the preview, so no
                                    // rows remain for a file that is no longer in the tree.
                                    if (node.Name == curSelectedRowName)
                                    {
                                        lock (tableDataSourceObj.TableList) tableDataSourceObj.TableList.Clear();
                                        ResetMailDetails();
                                        RPaneTable.ReloadData();
                                        ResetFooterStatus();
                                    }
                                    RemoveItemFromInputList(node.FullName);
                                    node.Parent.NodeList.RemoveAt(count);
                                    deleteFlag = 1;
                                    RefreshTree();
                                    break;
                                }
                            }
                            count++;
                        }
                    }
                }

                if (node.HasChildren)
                {
                    foreach (Node child in node.leaf)
                    {
                        DeleteNodes(child);
                    }
                }

            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.DN01");
            }
        }

        /// <summary>
        /// Sets State 1 on node and every descendant, unchecking the whole subtree.
        /// </summary>
        public void ResetNodes(Node node)
        {
            try
            {
                node.State = 1;
                if (node.HasChildren)
                {
                    foreach (Node child in node.leaf)
                    {
                        ResetNodes(child);
                    }
                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.RN01");
            }
        }

        /// <summary>
        /// Writes text into the status field; HideStatus ignores its argument and clears the field.
        /// </summary>
        public void ShowStatus(String text)
        {
            StatusText.StringValue = text;
        }


        public void HideStatus(String text)
        {
            StatusText.StringValue = "";
        }

        /// <summary>
        /// Starts the WaitCursor animation; HideProgressBar stops it.
        /// </summary>
        public void ShowProgressBar()
        {
            try
            {
                WaitCursor.StartAnimation(this);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.SPB01");
            }
        }


        public void HideProgressBar()
        {
            try
            {
                WaitCursor.StopAnimation(this);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.HPB01");
            }
        }

        /// <summary>
        /// Rebuilds the progress table from the per-file lists. It adds one row for each index
        /// below iFileCountForDispaly at which all four lists have an entry, showing path, total,
        /// written count and status. It then rebinds the table, reloads it and scrolls to the
        /// newest row.
        /// </summary>
        public void UpdateExportStatus()
        {
            try
            {
                Tab22DataSourceObj.Tab22TableList.Clear();
                for (int i = 0; i < iFileCountForDispaly; i++)
                {
                    if ((inputListFin.Count >= i + 1 && TotMailCountList.Count >= i + 1 && TotExportedCountList.Count >= i + 1 && ExportedStatusList.Count >= i + 1) == true)
                    {
                        Tab22DataSourceObj.Tab22TableList.Add(new Tab22Table(inputListFin[i], TotMailCountList[i].ToString(), TotExportedCountList[i].ToString(), ExportedStatusList[i]));
                    }
                }
                this.Tab22Table.DataSource = Tab22DataSourceObj;
                this.Tab22Table.Delegate = new Tab22TableDelegate(Tab22DataSourceObj);
                this.Tab22Table.ReloadData();
                this.Tab22Table.ScrollRowToVisible(iFileCountForDispaly - 1);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in UpdateExportStatus func");
            }
        }

        #region Actions
        /// <summary>
        /// Asks for confirmation. "Yes" (1000, the first button) sets stopFlag, which
        /// DisplayMsgInTable checks before each message.
        /// </summary>
        [Action("StopButtonClick:")]
        void StopButtonClick(NSObject sender)
        {
            try
            {
                NSAlert stopAlert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "Are you sure, you want to stop the operation?",
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Stop"
                };
                stopAlert.AddButton("Yes");
                stopAlert.AddButton("No");
                if (stopAlert.RunModal() == 1000)
                {
                    stopFlag = 1;
                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.SBC01");
            }
        }

        /// <summary>
        /// Opens SavingLog.txt from the Desktop log folder with the default application.
        /// </summary>
        [Action("Tab22ShowClick:")]
        void Tab22ShowClick(NSObject sender)
        {
            try
            {
                Process.Start(new ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/MBOXSplitter/SavingLog.txt") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.T22SHC01");
            }
        }

        /// <summary>
        /// Asks for confirmation. "Ok" sets bStopSaving, and the worker stops after the current
        /// message and marks that file Aborted.
        /// </summary>
        [Action("Tab22StopClick:")]
        void Tab22StopClick(NSObject sender)
        {
            try
            {
                NSAlert abortAlert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = "Are you sure, you want to stop ?",
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Abort"
                };
                abortAlert.AddButton("Ok");
                abortAlert.AddButton("Cancel");
                if (abortAlert.RunModal() == 1000)
                {
                    bStopSaving = true;
                }
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.T22SC01");
            }
        }

        /// <summary>
        /// Fills the detail fields from the clicked preview row. From, To, subject and date come
        /// from stored columns, and Cc, Bcc, attachments and body from the row's MapiMessage. A
        /// negative ClickedRow, such as a click on empty space, does nothing.
        /// </summary>
        [Action("TableViewClick:")]
        void TableViewClick(NSObject sender)
        {
            try
            {
                int row = (int)RPaneTable.ClickedRow;
                if (row < 0)
                {
                    return;
                }
                string fromStr = tableDataSourceObj.TableList[row].SecondColumn;
                string toStr = tableDataSourceObj.TableList[row].ThirdColumn;
                string subjectStr = tableDataSourceObj.TableList[row].ForthColumn;
                string dateStr = tableDataSourceObj.TableList[row].SixthColumn;
                Tab1From.StringValue = fromStr;
                Tab1From.ToolTip = fromStr;
                Tab1To.StringValue = toStr;
                Tab1To.ToolTip = toStr;
                Tab1Sub.StringValue = subjectStr;
                Tab1Sub.ToolTip = subjectStr;
                Tab1Date.StringValue = dateStr;
                Tab1Date.ToolTip = dateStr;
                Tab1Cc.StringValue = " ";
                Tab1Bcc.StringValue = " ";
                try
                {
                    // Cc and Bcc stay blank when the MAPI values are null.
                    if (tableDataSourceObj.TableList[row].EightColumn.DisplayCc != null)
                    {
                        Tab1Cc.StringValue = tableDataSourceObj.TableList[row].EightColumn.DisplayCc;
                        Tab1Cc.ToolTip = tableDataSourceObj.TableList[row].EightColumn.DisplayCc;
                    }
                    if (tableDataSourceObj.TableList[row].EightColumn.DisplayBcc != null)
                    {
                        Tab1Bcc.StringValue = tableDataSourceObj.TableList[row].EightColumn.DisplayBcc;
                        Tab1Bcc.ToolTip = tableDataSourceObj.TableList[row].EightColumn.DisplayBcc;
                    }
                }
                catch (Exception ex)
                {
                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.TVC01");
                }

                Tab1Att.StringValue = " ";
                string attNames = string.Empty;
                try
                {
                    // Attachment names are joined with "; " after each one, for example "a.pdf;
                    // b.doc; ". Each name comes from the first of LongFileName, DisplayName and
                    // FileName that is not null, and unnamed attachments are left out.
                    foreach (MapiAttachment attachment in tableDataSourceObj.TableList[row].EightColumn.Attachments)
                    {
                        string attName = string.Empty;
                        if (attachment.LongFileName != null)
                        {
                            attName = attachment.LongFileName;
                        }
                        else if (attachment.DisplayName != null)
                        {
                            attName = attachment.DisplayName;
                        }
                        else if (attachment.FileName != null)
                        {
                            attName = attachment.FileName;
                        }

                        if (attName.Length > 0)
                        {
                            attNames += attName;
                            attNames += "; ";
                        }
                    }
                    Tab1Att.StringValue = attNames;
                    Tab1Att.ToolTip = attNames;
                }
                catch (Exception ex)
                {
                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.TVC02");
                }
                MailBodyTextView.TextStorage.MutableString.SetString((NSString)tableDataSourceObj.TableList[row].EightColumn.Body);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.TVC03");
            }
        }

        /// <summary>
        /// Starts a preview for the clicked tree node. If a load is already running, it asks
        /// whether to cancel it. On Yes it sets stopFlag and waits on the main thread, at most nine
        /// 50 ms sleeps (450 ms), for the old load to clear iTableTreadFlag; if that does not
        /// happen, it drops the click. A click on the root row or outside any row clears the
        /// preview instead.
        /// </summary>
        [Action("TreeOutlineViewClick:")]
        void TreeOutlineViewClick(NSObject sender)
        {
            try
            {
                if (iTableTreadFlag == 1)
                {
                    NSAlert progressAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "Messages are still being loaded for previously selected folder. Do you want to cancel it?",
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "In Progress"
                    };
                    progressAlert.AddButton("Yes");
                    progressAlert.AddButton("No");
                    if (progressAlert.RunModal() == 1000)
                    {
                        stopFlag = 1;
                        int waitCount = 0;
                        while (iTableTreadFlag == 1)
                        {
                            waitCount++;
                            Thread.Sleep(50);
                            if (waitCount > 8)
                                break;
                        }
                        if (iTableTreadFlag == 1)
                            return;
                    }
                    else
                    {
                        return;
                    }
                }

                nint clickedRow = TreeOutlineView.ClickedRow;
                // Row 0 is the root node and -1 means no row; both just clear the preview.
                if (clickedRow <= 0)
                {
                    FooterLabelText.StringValue = " ";
                    tableDataSourceObj.TableList.Clear();
                    ResetMailDetails();
                    RPaneTable.ReloadData();
                    return;
                }

                try
                {
                    NSTabViewItem primaryTab = TabView.Item(0);
                    TabView.Select(primaryTab);
                }
                catch (Exception ex)
                {
                    string errString = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + errString + " in VC.TOVC01");
                }

                Node selectedNode = (Node)TreeOutlineView.ItemAtRow(clickedRow);
                // Both names are recorded before the load starts, so DeleteNodes and the counting
                // thread compare against this node.
                curSelectedRowName = selectedNode.Name;
                selectedTreeRowStr = selectedNode.FullName;
                tableDataSourceObj.TableList.Clear();
                ResetMailDetails();
                RPaneTable.ReloadData();
                FooterLabelText.StringValue = "Loading...";
                // The busy flag is set here on the main thread before the worker starts, so a
                // quick second click already sees the load as running.
                iTableTreadFlag = 1;
                stopFlag = 0;
                BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(DisplayMsgInTable);
                // The full name is passed as the worker argument; for file nodes that is the mbox
                // path.
                bw.RunWorkerAsync(selectedNode.FullName);
            }
            catch (Exception ex)
            {
                string errString = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + errString + " in VC.TOVC02");
            }
        }
        #endregion

        #region Outlets
        /// <summary>
        /// Outlet properties are connected from the storyboard by name, and ReleaseDesignerOutlets
        /// disposes each of them.
        /// </summary>
        [Outlet]
        NSTextField CalEndTime1 { get; set; }

        [Outlet]
        NSTextField CalEndTime2 { get; set; }

        [Outlet]
        NSTextField CalLoc1 { get; set; }

        [Outlet]
        NSTextField CalLoc2 { get; set; }

        [Outlet]
        NSTextField CalStartTime { get; set; }

        [Outlet]
        NSTextField CalStartTime2 { get; set; }

        [Outlet]
        NSTableColumn Col1 { get; set; }

        [Outlet]
        NSTableColumn Col2 { get; set; }

        [Outlet]
        NSTableColumn Col3 { get; set; }

        [Outlet]
        NSTableColumn Col4 { get; set; }

        [Outlet]
        NSTableColumn Col5 { get; set; }

        [Outlet]
        NSTableColumn Col6 { get; set; }

        [Outlet]
        NSTextField ConBAdd1 { get; set; }

        [Outlet]
        NSTextField ConBAdd2 { get; set; }

        [Outlet]
        NSTextField ConBFax1 { get; set; }

        [Outlet]
        NSTextField ConBFax2 { get; set; }

        [Outlet]
        NSTextField ConBPh1 { get; set; }

        [Outlet]
        NSTextField ConBPh2 { get; set; }

        [Outlet]
        NSTextField ConCom1 { get; set; }

        [Outlet]
        NSTextField ConCom2 { get; set; }

        [Outlet]
        NSTextField ConEmail1 { get; set; }

        [Outlet]
        NSTextField ConEmail2 { get; set; }

        [Outlet]
        NSTextField ConHAdd1 { get; set; }

        [Outlet]
        NSTextField ConHAdd2 { get; set; }

        [Outlet]
        NSTextField ConHPh1 { get; set; }

        [Outlet]
        NSTextField ConHPh2 { get; set; }

        [Outlet]
        NSTextField ConJobT1 { get; set; }

        [Outlet]
        NSTextField ConJobT2 { get; set; }

        [Outlet]
        NSTextField ConMPh1 { get; set; }

        [Outlet]
        NSTextField ConMPh2 { get; set; }

        [Outlet]
        NSTextField ConName1 { get; set; }

        [Outlet]
        NSTextField ConName2 { get; set; }

        [Outlet]
        NSTextField ConWAdd1 { get; set; }

        [Outlet]
        NSTextField ConWAdd2 { get; set; }

        [Outlet]
        NSTabView DownPaneTab { get; set; }

        /// <summary>
        /// Footer status text used by file adding, folder scanning and preview loading.
        /// </summary>
        [Outlet]
        NSTextField FooterLabelText { get; set; }

        [Outlet]
        NSView LeftPane { get; set; }

        [Outlet]
        NSScrollView LeftPaneTree { get; set; }

        [Outlet]
        NSScrollView MailBodyLabel { get; set; }

        [Outlet]
        NSTextView MailBodyTextView { get; set; }

        [Outlet]
        NSBox MainBox { get; set; }

        [Outlet]
        NSView RightPane { get; set; }

        /// <summary>
        /// Preview table of messages; RefreshTable binds it to tableDataSourceObj.
        /// </summary>
        [Outlet]
        NSTableView RPaneTable { get; set; }

        [Outlet]
        NSSplitView SplitView { get; set; }

        [Outlet]
        NSTextField StatusText { get; set; }

        /// <summary>
        /// Stop button for preview loading, enabled while DisplayMsgInTable runs.
        /// </summary>
        [Outlet]
        NSButton StopButton { get; set; }

        [Outlet]
        NSTabViewItem Tab1 { get; set; }

        [Outlet]
        NSTabViewItem Tab11 { get; set; }

        [Outlet]
        NSTextField Tab1Att { get; set; }

        [Outlet]
        NSTextField Tab1Bcc { get; set; }

        [Outlet]
        NSBox Tab1Body { get; set; }

        [Outlet]
        NSTextField Tab1BodyLabel { get; set; }

        [Outlet]
        NSTextField Tab1Cc { get; set; }

        [Outlet]
        NSTextField Tab1Date { get; set; }

        [Outlet]
        NSTextField Tab1From { get; set; }

        [Outlet]
        NSTextField Tab1Sub { get; set; }

        [Outlet]
        NSTextField Tab1To { get; set; }

        [Outlet]
        NSTabViewItem Tab2 { get; set; }

        [Outlet]
        NSTabViewItem Tab22 { get; set; }

        /// <summary>
        /// Stop button for a split run, enabled from the worker at the start of a run and disabled
        /// in OnExportComplete.
        /// </summary>
        [Outlet]
        NSButton Tab22StopButton { get; set; }

        /// <summary>
        /// Progress table of a split run, filled by UpdateExportStatus.
        /// </summary>
        [Outlet]
        NSTableView Tab22Table { get; set; }

        [Outlet]
        NSTableColumn Tab22TableColumn1 { get; set; }

        [Outlet]
        NSTableColumn Tab22TableColumn2 { get; set; }

        [Outlet]
        NSTableColumn Tab22TableColumn3 { get; set; }

        [Outlet]
        NSTableColumn Tab22TableColumn4 { get; set; }

        [Outlet]
        NSTabViewItem Tab3 { get; set; }

        [Outlet]
        NSTabViewItem Tab4 { get; set; }

        /// <summary>
        /// Tab view switched to index 0 for previews and to index 1 when a split run starts.
        /// </summary>
        [Outlet]
        NSTabView TabView { get; set; }

        [Outlet]
        NSTableColumn TreeColumn1 { get; set; }

        /// <summary>
        /// Left-hand tree of added files and folders, driven by TreeDataSource and TreeDelegate.
        /// </summary>
        [Outlet]
        NSOutlineView TreeOutlineView { get; set; }

        /// <summary>
        /// Spinner started and stopped by ShowProgressBar and HideProgressBar.
        /// </summary>
        [Outlet]
        NSProgressIndicator WaitCursor { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null, so later code sees null rather than
        /// a released native object; outlets that are already null are skipped.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (CalEndTime1 != null)
            {
                CalEndTime1.Dispose();
                CalEndTime1 = null;
            }
            if (CalEndTime2 != null)
            {
                CalEndTime2.Dispose();
                CalEndTime2 = null;
            }
            if (CalLoc1 != null)
            {
                CalLoc1.Dispose();
                CalLoc1 = null;
            }
            if (CalLoc2 != null)
            {
                CalLoc2.Dispose();
                CalLoc2 = null;
            }
            if (CalStartTime != null)
            {
                CalStartTime.Dispose();
                CalStartTime = null;
            }
            if (CalStartTime2 != null)
            {
                CalStartTime2.Dispose();
                CalStartTime2 = null;
            }
            if (Col1 != null)
            {
                Col1.Dispose();
                Col1 = null;
            }
            if (Col2 != null)
            {
                Col2.Dispose();
                Col2 = null;
            }
            if (Col3 != null)
            {
                Col3.Dispose();
                Col3 = null;
            }
            if (Col4 != null)
            {
                Col4.Dispose();
                Col4 = null;
            }
            if (Col5 != null)
            {
                Col5.Dispose();
                Col5 = null;
            }
            if (Col6 != null)
            {
                Col6.Dispose();
                Col6 = null;
            }
            if (ConBAdd1 != null)
            {
                ConBAdd1.Dispose();
                ConBAdd1 = null;
            }
            if (ConBAdd2 != null)
            {
                ConBAdd2.Dispose();
                ConBAdd2 = null;
            }
            if (ConBFax1 != null)
            {
                ConBFax1.Dispose();
                ConBFax1 = null;
            }
            if (ConBFax2 != null)
            {
                ConBFax2.Dispose();
                ConBFax2 = null;
            }
            if (ConBPh1 != null)
            {
                ConBPh1.Dispose();
                ConBPh1 = null;
            }
            if (ConBPh2 != null)
            {
                ConBPh2.Dispose();
                ConBPh2 = null;
            }
            if (ConCom1 != null)
            {
                ConCom1.Dispose();
                ConCom1 = null;
            }
            if (ConCom2 != null)
            {
                ConCom2.Dispose();
                ConCom2 = null;
            }
            if (ConEmail1 != null)
            {
                ConEmail1.Dispose();
                ConEmail1 = null;
            }
            if (ConEmail2 != null)
            {
                ConEmail2.Dispose();
                ConEmail2 = null;
            }
            if (ConHAdd1 != null)
            {
                ConHAdd1.Dispose();
                ConHAdd1 = null;
            }
            if (ConHAdd2 != null)
            {
                ConHAdd2.Dispose();
                ConHAdd2 = null;
            }
            if (ConHPh1 != null)
            {
                ConHPh1.Dispose();
                ConHPh1 = null;
            }
            if (ConHPh2 != null)
            {
                ConHPh2.Dispose();
                ConHPh2 = null;
            }
            if (ConJobT1 != null)
            {
                ConJobT1.Dispose();
                ConJobT1 = null;
            }
            if (ConJobT2 != null)
            {
                ConJobT2.Dispose();
                ConJobT2 = null;
            }
            if (ConMPh1 != null)
            {
                ConMPh1.Dispose();
                ConMPh1 = null;
            }
            if (ConMPh2 != null)
            {
                ConMPh2.Dispose();
                ConMPh2 = null;
            }
            if (ConName1 != null)
            {
                ConName1.Dispose();
                ConName1 = null;
            }
            if (ConName2 != null)
            {
                ConName2.Dispose();
                ConName2 = null;
            }
            if (ConWAdd1 != null)
            {
                ConWAdd1.Dispose();
                ConWAdd1 = null;
            }
            if (ConWAdd2 != null)
            {
                ConWAdd2.Dispose();
                ConWAdd2 = null;
            }
            if (DownPaneTab != null)
            {
                DownPaneTab.Dispose();
                DownPaneTab = null;
            }
            if (FooterLabelText != null)
            {
                FooterLabelText.Dispose();
                FooterLabelText = null;
            }
            if (LeftPane != null)
            {
                LeftPane.Dispose();
                LeftPane = null;
            }
            if (LeftPaneTree != null)
            {
                LeftPaneTree.Dispose();
                LeftPaneTree = null;
            }
            if (MailBodyLabel != null)
            {
                MailBodyLabel.Dispose();
                MailBodyLabel = null;
            }
            if (MailBodyTextView != null)
            {
                MailBodyTextView.Dispose();
                MailBodyTextView = null;
            }
            if (MainBox != null)
            {
                MainBox.Dispose();
                MainBox = null;
            }
            if (RightPane != null)
            {
                RightPane.Dispose();
                RightPane = null;
            }
            if (RPaneTable != null)
            {
                RPaneTable.Dispose();
                RPaneTable = null;
            }
            if (SplitView != null)
            {
                SplitView.Dispose();
                SplitView = null;
            }
            if (StatusText != null)
            {
                StatusText.Dispose();
                StatusText = null;
            }
            if (StopButton != null)
            {
                StopButton.Dispose();
                StopButton = null;
            }
            if (Tab1 != null)
            {
                Tab1.Dispose();
                Tab1 = null;
            }
            if (Tab11 != null)
            {
                Tab11.Dispose();
                Tab11 = null;
            }
            if (Tab1Att != null)
            {
                Tab1Att.Dispose();
                Tab1Att = null;
            }
            if (Tab1Bcc != null)
            {
                Tab1Bcc.Dispose();
                Tab1Bcc = null;
            }
            if (Tab1Body != null)
            {
                Tab1Body.Dispose();
                Tab1Body = null;
            }
            if (Tab1BodyLabel != null)
            {
                Tab1BodyLabel.Dispose();
                Tab1BodyLabel = null;
            }
            if (Tab1Cc != null)
            {
                Tab1Cc.Dispose();
                Tab1Cc = null;
            }
            if (Tab1Date != null)
            {
                Tab1Date.Dispose();
                Tab1Date = null;
            }
            if (Tab1From != null)
            {
                Tab1From.Dispose();
                Tab1From = null;
            }
            if (Tab1Sub != null)
            {
                Tab1Sub.Dispose();
                Tab1Sub = null;
            }
            if (Tab1To != null)
            {
                Tab1To.Dispose();
                Tab1To = null;
            }
            if (Tab2 != null)
            {
                Tab2.Dispose();
                Tab2 = null;
            }
            if (Tab22 != null)
            {
                Tab22.Dispose();
                Tab22 = null;
            }
            if (this.Tab22Table != null)
            {
                this.Tab22Table.Dispose();
                this.Tab22Table = null;
            }
            if (Tab22TableColumn1 != null)
            {
                Tab22TableColumn1.Dispose();
                Tab22TableColumn1 = null;
            }
            if (Tab22TableColumn2 != null)
            {
                Tab22TableColumn2.Dispose();
                Tab22TableColumn2 = null;
            }
            if (Tab22TableColumn3 != null)
            {
                Tab22TableColumn3.Dispose();
                Tab22TableColumn3 = null;
            }
            if (Tab22TableColumn4 != null)
            {
                Tab22TableColumn4.Dispose();
                Tab22TableColumn4 = null;
            }
            if (Tab3 != null)
            {
                Tab3.Dispose();
                Tab3 = null;
            }
            if (Tab4 != null)
            {
                Tab4.Dispose();
                Tab4 = null;
            }
            if (TabView != null)
            {
                TabView.Dispose();
                TabView = null;
            }
            if (TreeColumn1 != null)
            {
                TreeColumn1.Dispose();
                TreeColumn1 = null;
            }
            if (TreeOutlineView != null)
            {
                TreeOutlineView.Dispose();
                TreeOutlineView = null;
            }
            if (WaitCursor != null)
            {
                WaitCursor.Dispose();
                WaitCursor = null;
            }
            if (Tab22StopButton != null)
            {
                Tab22StopButton.Dispose();
                Tab22StopButton = null;
            }
        }
        #endregion
    }
}
