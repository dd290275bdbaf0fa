/*
 * Runs the license activation dialog. It checks that an entered license key equals an uppercase
 * MD5 hex digest built from the entered email, then records the license type as an encrypted line
 * in a config file under the user's home folder. ViewWillAppear must run first, because it sets
 * the folder and file path fields that ActivateLic and the file helpers read. Every line this code
 * writes is one Security.Encrypt output, and ReadEntryFromConfigFile decrypts the file line by
 * line to find a tagged entry such as "PType:". The helpers report failure by returning 1, or ""
 * for hashes, and log the exception.
 */
using System;
using Foundation;
using AppKit;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Text;

namespace MsgViewer
{
    /// <summary>
    /// Exposes the controller to the Objective-C runtime as ActivateLicDlg, the name by which the
    /// interface file loads it and binds the Outlet and Action members below.
    /// </summary>
    [Register ("ActivateLicDlg")]
    public class ActivateLicDlg : NSViewController
    {
        
        /// <summary>
        /// This is the native-handle constructor used when the runtime creates the controller. It
        /// sets nothing, so the path fields stay null until ViewWillAppear runs.
        /// </summary>
        public ActivateLicDlg (IntPtr handle) : base (handle)
        {
            // Note: this .ctor should not contain any initialization logic.
        }
        /// <summary>
        /// Backing field for Presentor.
        /// </summary>
        private NSViewController _presentor;
        /// <summary>
        /// Home folder path, set in ViewWillAppear.
        /// </summary>
        private string strConfigBasePath;
        /// <summary>
        /// Folder holding the config files: the home path plus "/" plus Constants.PRODUCTNAMEDIR.
        /// CreateConfigFile creates it if it is missing, and the write helpers join bare file names
        /// onto it.
        /// </summary>
        private string CONFIGFILEPATH;
        /// <summary>
        /// Full path of the main config file. ActivateLic checks whether it exists to choose
        /// between first-time creation and replacing an existing file.
        /// </summary>
        private string CONFIGFILENAMEWITHPATH;

        public NSViewController Presentor
        {
            get { return this._presentor; }
            set { this._presentor = value; }
        }

        /// <summary>
        /// Sets the label, hides the zoom button and computes the path fields before the view is
        /// shown.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            try
            {
       
                ProdNameLabelText.StringValue = Constants.PRODUCTNAMEFORIMAGE1;
                ((NSButton)View.Window.StandardWindowButton(NSWindowButton.ZoomButton)).Hidden = true;
                strConfigBasePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                CONFIGFILEPATH = strConfigBasePath + "/" + Constants.PRODUCTNAMEDIR;
                CONFIGFILENAMEWITHPATH = CONFIGFILEPATH + "/" + Constants.CONFIGFILE;
                // Apply is disabled only when a config file exists and its PType entry is not "1".
                // For example, a stored "PType:2" reads back as "2" and disables the button. A
                // file with no PType line reads back as "" and also disables it. A read failure
                // returns "1", which leaves the button enabled.
                if ((File.Exists(CONFIGFILENAMEWITHPATH))&&(ReadEntryFromConfigFile(CONFIGFILENAMEWITHPATH, "PType:") != "1"))
                {
                    ApplyButton.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Every catch in this class follows this pattern: it logs the exception with a
                // short location code and swallows it, so the view still appears.
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.VWA01");
            }
        }
        
        /// <summary>
        /// Raised through RaiseHideActButton after a successful activation, with this controller as
        /// the sender and EventArgs.Empty.
        /// </summary>
        public EventHandler HideActButton;

        /// <summary>
        /// The null check lets activation finish when nothing has subscribed.
        /// </summary>
        internal void RaiseHideActButton()
        {
            if (HideActButton != null)
            {
                HideActButton(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Returns the 16-byte MD5 digest as 32 uppercase hex characters, or "" if hashing throws.
        /// </summary>
        public string GetMD5Hash(byte[] byteInput)
        {
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] byteHash = md5.ComputeHash(byteInput);

                var sb = new StringBuilder();
                // "X2" writes two uppercase hex digits per byte, so 0x0A becomes "0A". This keeps
                // the digest comparable with the upper-cased license key in ApplyButtonClick.
                for (int i = 0; i < byteHash.Length; ++i)
                    sb.Append(byteHash[i].ToString("X2"));

                return sb.ToString();
            }
            catch (Exception ex)
            {
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.GM5H01");
                return "";
            }
        }

        /// <summary>
        /// Same digest as the byte overload, but the input is ASCII-encoded first, so any non-ASCII
        /// character hashes as '?'.
        /// </summary>
        public string GetMD5Hash(string strInput)
        {
            try
            {
                byte[] byteInput = System.Text.Encoding.ASCII.GetBytes(strInput);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] byteHash = md5.ComputeHash(byteInput);

                var sb = new StringBuilder();
                for (int i = 0; i < byteHash.Length; ++i)
                    sb.Append(byteHash[i].ToString("X2"));

                return sb.ToString();
            }
            catch (Exception ex)
            {
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.MD5H008");
                return "";
            }
        }

        /// <summary>
        /// Builds the expected license key for an email. Each UTF-16 character is XORed with the
        /// low 16 bits of iHashCode, the result is UTF-8 encoded, and then it is MD5-hashed. For
        /// example, 'a' (0x61) XORed with a key of 0x20 gives 0x41, which is 'A'. An exception or
        /// an empty digest yields "".
        /// </summary>
        public string GetEncryptedEmail(string strEmailAdd, int iHashCode)
        {
            try
            {
                char cHashKey = (char)iHashCode;
                int i = 0, iLength = 0;
                iLength = strEmailAdd.Length;
                char[] cEncrypted = new char[iLength];

                for (i = 0; i < iLength; i++)
                {
                    cEncrypted[i] = (char)(strEmailAdd[i] ^ cHashKey);
                }

                // Characters above 0x7F after the XOR become several UTF-8 bytes, so the digest
                // depends on this encoding as well as on the key.
                byte[] byteInput = System.Text.Encoding.UTF8.GetBytes(cEncrypted);
                string strEncryptedHashEmail = GetMD5Hash(byteInput);
                // An empty digest means GetMD5Hash caught an exception. The "" returned here
                // cannot equal the key, because ApplyButtonClick rejects empty keys first.
                if (strEncryptedHashEmail.Length > 0)
                {
                    return strEncryptedHashEmail;
                }
                else
                {                    
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "ErrorCode003: Error in product activation."
                    };
                    alert.RunModal();
                    return "";
                }
            }
            catch (Exception ex)
            {
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.GEE01");
                return "";
            }
        }

        /// <summary>
        /// Writes the license type into the main config file. If that file does not exist, it is
        /// created directly. If it does exist, a new file is written under a free ConfigN.plist
        /// name and swapped in: the old main file is moved to ".bkp" and the new file is renamed to
        /// the main name. On success it shows an alert, raises HideActButton and dismisses the
        /// dialog.
        /// </summary>
        public void ActivateLic(int iLicType)
        {
            if (!File.Exists(CONFIGFILENAMEWITHPATH))
            {
                try
                {
                    // A result of 1 means the helper failed, so the success alert is skipped.
                    if(CreateNewConfigFileWithLicKey(Constants.CONFIGFILE, iLicType)== 1)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in AC.01");
                    NSAlert alert1 = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = "ErrorCode017: Error in product activation.",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    alert1.RunModal();
                    return;
                }

            }
            else
            {
                // Finds the first unused name. The main file exists on this path, so the loop runs
                // at least once and always sets strFileName. For example, if Config1.plist exists
                // and Config2.plist does not, the loop picks Config2.plist and ends with
                // iFileCount at 3.
                int iFileCount = 1;
                string strFileNamePath = CONFIGFILENAMEWITHPATH;
                string strFileName = "";
                while (File.Exists(strFileNamePath))
                {
                    strFileName = "Config" + iFileCount.ToString() + ".plist";
                    strFileNamePath = CONFIGFILEPATH + "/" + strFileName;
                    iFileCount++;
                }

                try
                {
                    if (CreateNewConfigFileWithLicKey(strFileName, iLicType) == 0)
                    {
                        try
                        {
                            // File.Move throws when the destination already exists, so any earlier
                            // backup is deleted before the main file is moved onto the ".bkp"
                            // name.
                            if (File.Exists(CONFIGFILENAMEWITHPATH + ".bkp"))
                            {
                                File.Delete(CONFIGFILENAMEWITHPATH + ".bkp");
                            }

                        }

                        catch (Exception ex)
                        {
                            string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strErrorInExceptionBlock + "in AC.02");
                            // If the backup cannot be deleted, activation ends without an alert.
                            // The new ConfigN file is left as written and the main file is
                            // unchanged.
                            return;
                        }
                        // Once the move succeeds, the main name is free and the new file is
                        // renamed into its place.
                        File.Move(CONFIGFILENAMEWITHPATH, CONFIGFILENAMEWITHPATH + ".bkp");
                        if (!File.Exists(CONFIGFILENAMEWITHPATH))
                        {
                            File.Move(CONFIGFILEPATH + "/" + strFileName, CONFIGFILENAMEWITHPATH);
                        }
                        else
                        {
                            // If the main file is still present, it is deleted and rebuilt in
                            // place by CreateNewConfigFileWithLicKey instead of being replaced by
                            // a rename.
                            try
                            {
                                File.Delete(CONFIGFILENAMEWITHPATH);
                            }

                            catch (Exception ex)
                            {
                                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                                NSAlert alert1 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    MessageText = "ErrorCode011: Error in product activation.",
                                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                                };
                                alert1.RunModal();
                                return;
                            }
                            // A nonzero result shows ErrorCode007 and returns before the success
                            // alert.
                            if (CreateNewConfigFileWithLicKey(Constants.CONFIGFILE, iLicType) != 0)
                            {
                                NSAlert alert1 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    MessageText = "ErrorCode007: Error in product activation.",
                                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                                };
                                alert1.RunModal();
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.AC.03");
                        NSAlert alert1 = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            MessageText = "ErrorCode018: Error in product activation.",
                            Icon = NSImage.ImageNamed(NSImageName.Caution)
                        };
                        alert1.RunModal();
                    return;
                }
            }

            // The success steps run in this order: the alert, then the event, then dismissing the
            // dialog.
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Informational,
                InformativeText = "Your product activation is successful.",
                MessageText = "Success",
                Icon = NSImage.ImageNamed(NSImageName.StatusAvailable)
            };
            alert.RunModal();

            RaiseHideActButton();
            DismissViewController(this);
        }

        /// <summary>
        /// Writes a complete config file: first the header line from CreateConfigFile, then the
        /// encrypted PType entry. Returns 0 on success and 1 on failure, showing ErrorCode005 or
        /// ErrorCode006 where one applies.
        /// </summary>
        public int CreateNewConfigFileWithLicKey(string strFile, int iLicType)
        {
            try
            {
                if (CreateConfigFile(strFile) == 1)
                {
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = "ErrorCode005: Error in product activation.",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    alert.RunModal();
                    return 1;
                }
                // Types 1, 2 and 3 map to "PType:1", "PType:2" and "PType:3". Any other value
                // leaves strData as "". Security.Encrypt throws on an empty string,
                // AddEntryInToConfigFile then returns 1, and the user sees ErrorCode006.
                string strData = "";
                if (iLicType == 1)
                {
                    strData = "PType:1";
                }
                if(iLicType == 2)
                {
                    strData = "PType:2";
                }
                else if (iLicType == 3)
                {
                    strData = "PType:3";
                }
                if (AddEntryInToConfigFile(strFile, strData) == 1)
                {
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = "ErrorCode006: Error in product activation.",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    alert.RunModal();
                    return 1;
                }
                return 0;
            }

            catch(Exception ex)
            {
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock +" in ALD.CNCFWLK01");
                return 1;
            }
        }

        /// <summary>
        /// Creates the config folder if needed and opens the named file in it with FileMode.Create,
        /// which truncates an existing file of that name. It then writes one encrypted header line.
        /// Returns 0 on success and 1 on any exception.
        /// </summary>
        public int CreateConfigFile(string strFileName)
        {
            try
            {
                if (!Directory.Exists(CONFIGFILEPATH))
                {
                    Directory.CreateDirectory(CONFIGFILEPATH);
                }

                FileStream fsConfig = new FileStream(CONFIGFILEPATH + "/" + strFileName, FileMode.Create, FileAccess.ReadWrite);
                StreamWriter sw = new StreamWriter(fsConfig);

                // Aes.Create generates a fresh random IV on each call, so the same text gives a
                // different "cipherBase64;ivBase64" line every time it is written.
                string strEncDataToStore = Security.Encrypt(Constants.PRODUCTNAMEDIR + " config File", Constants.ENC_DEC_KEY);
                sw.WriteLine(strEncDataToStore);
                sw.Close();
                fsConfig.Close();
            }

            catch (Exception ex)
            {
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.CCF01");
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Appends one encrypted line to the named file in the config folder. FileMode.Append
        /// creates the file if it is missing. Returns 0 on success and 1 on any exception.
        /// </summary>
        public int AddEntryInToConfigFile(string strFileName, string strData)
        {
            try
            {
                FileStream fsConfig = new FileStream(CONFIGFILEPATH + "/" + strFileName, FileMode.Append, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fsConfig);
                string strEncDataToStore = Security.Encrypt(strData, Constants.ENC_DEC_KEY);
                sw.WriteLine(strEncDataToStore);
                sw.Close();
                fsConfig.Close();
            }
            catch (Exception ex)
            {
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.AEITCF01");
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Unlike the write helpers, this method takes a full path. It decrypts each line and stops
        /// at the first one whose plaintext contains strDataToRead. It then returns that plaintext
        /// minus its first strDataToRead.Length characters, so "PType:2" gives "2". It returns ""
        /// when no line matches.
        /// </summary>
        public string ReadEntryFromConfigFile(string strFileName, string strDataToRead)
        {
            string strReadData = "";
            try
            {
                FileStream fsConfig = new FileStream(strFileName, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fsConfig);
                string strLine;
                while ((strLine = sr.ReadLine()) != null)
                {
                    // A line without ';', with bad Base64, or encrypted under another key throws
                    // here and falls into the catch below.
                    string strEncrypteddDataRead = Security.Decrypt(strLine, Constants.ENC_DEC_KEY);
                    if(strEncrypteddDataRead.Contains(strDataToRead))
                    {
                        strReadData = strEncrypteddDataRead.Substring(strDataToRead.Length);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.REFCF01");
                NSAlert alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = "Product config file is missing. " + strErrorInExceptionBlock + ""
                };
                alert.RunModal();
                // The failure value "1" is the value ViewWillAppear treats as still allowing
                // activation.
                strReadData = "1";
            }
            return strReadData;
        }

        /// <summary>
        /// The four outlets are set when the view loads from the interface file and are released by
        /// ReleaseDesignerOutlets.
        /// </summary>
        [Outlet]
        NSButton ApplyButton { get; set; }

        [Outlet]
        NSTextField EmailText { get; set; }

        [Outlet]
        NSTextField LicText { get; set; }

        [Outlet]
        NSTextField ProdNameLabelText { get; set; }

        /// <summary>
        /// Checks that both fields are filled, then compares the upper-cased key with the digest
        /// derived from the email using Constants.HASHCODE1. A match activates license type 2. The
        /// key check ignores case, but the email is hashed exactly as typed, including its case and
        /// any spaces.
        /// </summary>
        [Action ("ApplyButtonClick:")]
        void ApplyButtonClick(NSObject sender)
        {
            try
            {
                string strEmailId = EmailText.StringValue;
                if (strEmailId.Length <= 0)
                {
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "Activation",
                        InformativeText = "Email id is missing. Please enter Email id."
                    };
                    alert.RunModal();
                    return;
                }
                string strLicKey= LicText.StringValue;
                if(strLicKey.Length <= 0)
                {
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "License key is missing. Please enter License key.",
                        MessageText = "Activation"
                    };
                    alert.RunModal();
                    return;
                }
                // The digest is uppercase hex, so a key typed as "ab12…" is compared as "AB12…".
                string strHashCapsLicKey = strLicKey.ToUpper();
                if ((GetEncryptedEmail(strEmailId, Constants.HASHCODE1)) == strHashCapsLicKey)
                {
                    ActivateLic(2);
                }
                else
                {
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Wrong Email id or License key. Please enter the correct details.",
                        MessageText = "Activation"
                    };
                    alert.RunModal();
                }
            }            
            catch(Exception ex)
            {
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.ABC01");
            }
        }

        /// <summary>
        /// Closes the window when the dialog was opened as a standalone window, and otherwise
        /// dismisses the presentation.
        /// </summary>
        [Action ("OKButtonClick:")]
        void OKButtonClick(NSObject sender)
        {
            try
            {
                if (PresentingViewController == null)
                    View.Window.Close();
                else
                    DismissViewController(this);
            }
            catch (Exception ex)
            {
                string strErrorInExceptionBlock = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strErrorInExceptionBlock + " in ALD.OBC01");
            }
        }

        /// <summary>
        /// Disposes each outlet and clears its reference, so a later call skips the ones already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (EmailText != null) {
                EmailText.Dispose ();
                EmailText = null;
            }

            if (LicText != null) {
                LicText.Dispose ();
                LicText = null;
            }

            if (ApplyButton != null) {
                ApplyButton.Dispose ();
                ApplyButton = null;
            }

            if (ProdNameLabelText != null) {
                ProdNameLabelText.Dispose ();
                ProdNameLabelText = null;
            }
        }
    }
}
