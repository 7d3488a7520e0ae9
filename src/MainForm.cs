/*
 * Runs a borderless Windows Forms tool with five action buttons and a close button. The actions
 * install a reader service, copy and register COM files in a system folder, store a file in SQL
 * Server in 10000-byte segments, delete stored files by name, and drop a fixed list of tables.
 * Every action handler checks IsInProgress and then sets it, which disables the form's controls
 * and shows the loading picture until the flag is cleared on the way out. Install source paths all
 * start from _fileAddess, which CustomInitialize sets once from the startup folder. File storage
 * goes through InjectFileIntoDb, reached either through InjectTinyFileInToSqlDB or directly with a
 * file the user picks. Most methods catch their own exceptions and report them in message boxes,
 * so callers see only a bool or nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ElnoLix.BLL;
using ElnoLix.DAL;
using ElnoLix.Common;
using System.Data.SqlClient;
using System.Data.Entity;
using ElnoLix;
using Message = ElnoLix.Common.Message;


namespace ElnoLix
{
    public class MainForm : Form
    {
        /// <summary>
        /// InitializeComponent here does not assign this container, so Dispose skips it while it is
        /// null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button serviceInstallButton;
        private System.Windows.Forms.Button activeXInstallButton;
        private System.Windows.Forms.Label mainLabel;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button insertTinyToDbButton;
        private System.Windows.Forms.Button removeTinyFromDbButton;
        private System.Windows.Forms.PictureBox loadingPictureBox;
        private System.Windows.Forms.Button auCleanUpButton;

        /// <summary>
        /// Created as a field initializer, so it already exists when CustomInitialize passes it the
        /// form and mainLabel.
        /// </summary>
        ElnoLix.Common.FenrezaHelper fenrezaHelper = new Common.FenrezaHelper();

        #region VARIABLE
        /// <summary>
        /// Base folder for the install source paths: the startup path plus
        /// Folder.INSTALL_FILE_CONTAINER, filled in by CustomInitialize. It is empty until then, so
        /// path building depends on the constructor having run.
        /// </summary>
        private string _fileAddess = string.Empty;
        #endregion

        #region CONTRUCTOR

        /// <summary>
        /// InitializeComponent must run first because CustomInitialize hands mainLabel to
        /// fenrezaHelper; in the other order the label would still be null.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            CustomInitialize();
        }

        #region Property

        /// <summary>
        /// Backing flag for IsInProgress. Each action handler reads it to refuse a second click
        /// while an action is running.
        /// </summary>
        bool isInProgress;

        /// <summary>
        /// Setting true disables every direct child of the form and shows loadingPictureBox;
        /// setting false re-enables them and hides it. Only controls directly in this.Controls are
        /// touched, not controls nested inside them.
        /// </summary>
        public bool IsInProgress
        {
            get
            {
                return isInProgress;
            }
            set
            {
                isInProgress = value;
                //-------------------------------------------------------
                try
                {
                    // loadingPictureBox is itself in Controls, so this loop disables it along with
                    // the buttons.
                    foreach (var item in this.Controls)
                    {
                        ((Control)item).Enabled = !value;
                    }
                    //-------------------------------------------------------
                    loadingPictureBox.Visible = value;
                    // Undoes the loop's effect on the picture box so it stays enabled whether the
                    // flag is on or off. Any exception in the setter is swallowed, and the flag
                    // has already been stored by then.
                    if (!loadingPictureBox.Enabled)
                        loadingPictureBox.Enabled = true;
                    //-------------------------------------------------------
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion


        /// <summary>
        /// A failure here is only shown in a message box; the form still opens.
        /// </summary>
        private void CustomInitialize()
        {
            try
            {
                _fileAddess = Application.StartupPath + Folder.INSTALL_FILE_CONTAINER;
                //--------------------------------------------
                fenrezaHelper.LinkMouseMove(this, this);
                fenrezaHelper.LinkMouseMove(this, mainLabel);
                //--------------------------------------------
            }
            catch (Exception ex)
            {
                var result = MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region METHOD

        /// <summary>
        /// Asks the user through MessageBoxRTL.Show with a second argument of true, whose bool
        /// result decides whether to go on; on refusal a cancel notice is shown and nothing else
        /// runs. Otherwise it kills processes named like SD.PROCESS_NAME_TINYREADERSERVICE, runs
        /// FileName.TINY_READER_SERVICE_INSTALLER from _fileAddess, and reports the outcome.
        /// </summary>
        private void installLockService()
        {
            #region Installation Service
            try
            {
                if (!MessageBoxRTL.Show(Message.ASK_USER_INSTALL_READER_SERVICE, true))
                {
                    var result = MessageBoxRTL.Show(Message.ASK_USER_CANCEL_READER_SERVICE_INSTALLATION);
                    return;
                }
                //-------------------------------------
                Utility.KillProcessLikeName(SD.PROCESS_NAME_TINYREADERSERVICE);
                //-------------------------------------
                var serviceInstallLog =  Utility.ExecuteFile(_fileAddess , FileName.TINY_READER_SERVICE_INSTALLER , null , false, true,true);
                // Only the bool returned by Utility.ExecuteFile picks the message; nothing else
                // about the run is inspected here.
                if(serviceInstallLog == false)
                {
                    var result = MessageBoxRTL.Show(Message.SERVICE_INTALLATION_FAILED);
                }else{
                    var result = MessageBoxRTL.Show(Message.SERVICE_INTALLATION_SUCCEDED);
                }
                //-------------------------------------
            }
            catch (Exception ex)
            {
                var result = MessageBox.Show(ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Wraps ocxRegister with one final success or failure box. Each path where ocxRegister
        /// returns false has already shown its own detailed message, so a failed run shows two
        /// boxes.
        /// </summary>
        private void installActiveX()
        {
            #region Installation ActiveX
            try
            {
                if (ocxRegister())
                {
                    var result = MessageBox.Show(Message.ACTIVEX_INTALLATION_SUCCEDED);
                }
                else
                {
                    var result = MessageBox.Show(Message.ACTIVEX_INTALLATION_FAILED);
                    return;
                }
            }
            catch (Exception ex)
            {
                var result = MessageBox.Show(ex.Message);
                return;
            }
            finally
            {
                IsInProgress = false;
            }
            #endregion
        }

        /// <summary>
        /// Replaces the COM file in the system folder in four stages: checks the source in the
        /// shadow folder, removes existing copies, copies the ActiveX, service and hook files, then
        /// registers them. Only the ActiveX file is essential. A missing source, a failed copy or a
        /// failed registration of it returns false, while copy and registration errors for the
        /// other two files are swallowed.
        /// </summary>
        private bool ocxRegister()
        {

            string systemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
            // SpecialFolder.System is the native system folder and SystemX86 the 32-bit one. On
            // 64-bit Windows they differ; on 32-bit Windows both give the same folder, so the
            // later System check also covers that case.
            string systemDir64 = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86);
            string activeXName = FileName.TINY_READER_SERVICE_ACTIVEX;
            // Source folder for all three copies. It ends in a backslash so file names can be
            // appended directly.
            string Address = _fileAddess + Folder.ACTIVEX_FILE_SHADOW_FOLDER + @"\";
            // Checked before anything in the system folder is touched, so a missing source leaves
            // the installed copies in place.
            if (!File.Exists(Address + activeXName))
            {
                var result = MessageBox.Show(Message.ACTIVEX_FILE_NOT_EXIST + Environment.NewLine + systemDir + Environment.NewLine + Message.ADD_SHADOW_SERVER_INFO + Environment.NewLine
                    + Message.ACTIVEX_FILE_NOT_EXIST);
                return false;
            }
            //------------------------------------------------
            if (String.IsNullOrEmpty(systemDir))
            {
                // Without the system folder path no target can be built, so the method stops
                // before deleting anything.
                var result = MessageBox.Show(Message.REGISTER_ACTIVEX_SYSTEM_FILE_ERROR);
                return false;
            }
            //------------------------------------------------
            if (File.Exists(systemDir64 + Folder.SYSTEM32 + activeXName))
                if (Environment.Is64BitOperatingSystem)
                    UnRegisterAndDeleteActiveX(systemDir64, activeXName);
            //------------------------------------------------
            if (File.Exists(systemDir + Folder.SYSTEM32 + activeXName))
                UnRegisterAndDeleteActiveX(systemDir, activeXName);
            //------------------------------------------------
            if (Environment.Is64BitOperatingSystem)
                systemDir = systemDir64;

            // By now, existing copies in both folders have been passed to
            // UnRegisterAndDeleteActiveX, whose bool is not checked. On a 64-bit OS, systemDir has
            // been switched to the SystemX86 folder, so this copy and all registration below
            // target it. Overwrite is true, so a copy left behind by a failed delete is replaced.
            try
            {
                File.Copy(Address + activeXName, systemDir + Folder.SYSTEM32 + activeXName, true);
            }
            catch (Exception exCopyFile)
            {
                var result = MessageBoxRTL.Show(Message.ACTIVEX_COPY_SYSTEM_FILE_ERROR + Environment.NewLine + systemDir + Environment.NewLine + Message.SYSTEM_FILE_ERROR_SOLUTION + Environment.NewLine + exCopyFile.Message);
                return false;
            }

            // The service file copy is best-effort: any exception is ignored, and if the file did
            // not arrive its registration below is skipped.
            try
            {
                File.Copy(Address + FileName.TINY_READER_SERVICE, systemDir + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE, true);
                //------------------------------------------------
            }
            catch (Exception)
            {

            }

            // Same best-effort rule for the hook file.
            try
            {
                File.Copy(Address + FileName.TINY_READER_SERVICE_HOOK, systemDir + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_HOOK, true);
                //------------------------------------------------
            }
            catch (Exception)
            {

            }



            // Only this registration can fail the install. Both ComRegistar.RegisterCom and
            // Utility.RegisterActiveX run, but only the second one's bool decides the outcome; a
            // throw from either also returns false through the catch.
            try
            {
                // Call register for file activex.  
                if (File.Exists(systemDir + Folder.SYSTEM32 + activeXName))
                {
                    ComRegistar.RegisterCom(systemDir + Folder.SYSTEM32 + activeXName);
                    if (!Utility.RegisterActiveX(systemDir + Folder.SYSTEM32 + activeXName))
                    {
                        var result = MessageBoxRTL.Show(Message.ACTIVEX_REGISTER_SYSTEM_FILE_ERROR + Environment.NewLine + systemDir + Environment.NewLine + Message.SYSTEM_FILE_ERROR_SOLUTION);
                        return false;
                    }
                }
                else
                {
                    // Reached when the copy raised no exception but the target file is still
                    // absent.
                    var result = MessageBoxRTL.Show(Message.FILE_NOT_EXIST + Environment.NewLine + systemDir + Folder.SYSTEM32 + activeXName);
                    return false;
                }
            }
            catch (Exception exSystemFile)
            {
                var result = MessageBoxRTL.Show(Message.ACTIVEX_REGISTER_SYSTEM_FILE_ERROR + Environment.NewLine + systemDir + Environment.NewLine + Message.SYSTEM_FILE_ERROR_SOLUTION + Environment.NewLine + exSystemFile.Message);
                return false;
            }


            // Registration of the service file here, and of the hook file in the next block, runs
            // only when the file exists and ignores both results and exceptions.
            try
            {
                if (File.Exists(systemDir + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE))
                {
                    ComRegistar.RegisterCom(systemDir + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE);
                    Utility.RegisterActiveX(systemDir + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE);
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (File.Exists(systemDir + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_HOOK))
                {
                    ComRegistar.RegisterCom(systemDir + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_HOOK);
                    Utility.RegisterActiveX(systemDir + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_HOOK);
                }
            }
            catch (Exception)
            {
            }

            // A true result means the ActiveX file was copied and registered; the service and hook
            // files may still have failed without notice.
            return true;
        }

        /// <summary>
        /// Removes the file at systemDir + Folder.SYSTEM32 + activeXFileName. A missing file shows
        /// a message and returns false. Unregister errors are ignored so the delete is still tried,
        /// and a failed delete returns false with one of two messages.
        /// </summary>
        private bool UnRegisterAndDeleteActiveX(string systemDir, string activeXFileName)
        {
            string FilePath = systemDir + Folder.SYSTEM32 + activeXFileName;
            if (!File.Exists(FilePath))
            {
                var result = MessageBoxRTL.Show(Message.ACTIVEX_FILE_NOT_EXIST_SYSTEM_FOLDER + Environment.NewLine + systemDir);
                return false;
            }
            try
            {
                // Both unregister calls share one try, so if Utility.UnRegisterAndDeleteActiveX
                // throws, ComRegistar.UnregisterCom is skipped.
                Utility.UnRegisterAndDeleteActiveX(FilePath, true);
                ComRegistar.UnregisterCom(FilePath);
            }
            catch (Exception)
            {
            }

            try
            {
                // Rechecked after the unregister step, so File.Delete runs only on a file that is
                // still present.
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
            }
            catch (Exception ex)
            {
                // The branch is chosen by matching the exception's message text, not its type. Any
                // other text takes the second branch, which also appends ex.Message.
                if (ex.Message.Contains("Access to the path is denied"))
                {
                    var result = MessageBoxRTL.Show(Message.FILE_CANNOT_DELETE + Environment.NewLine + FilePath + Environment.NewLine + Message.FILE_CANNOT_DELETE_SOLUTION + Environment.NewLine + Message.FILE_IS_ALLOCATED);
                }
                else
                {
                    var result = MessageBoxRTL.Show(Message.FILE_CANNOT_DELETE + Environment.NewLine + FilePath + Environment.NewLine + Message.FILE_IS_ALLOCATED + Environment.NewLine + ex.Message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores one file as a new database record. It checks that the file exists, inserts a file
        /// row and a current-version row, then writes the bytes as 10000-byte segments under the
        /// new id. Returns true only after every segment is written. Any earlier failure shows a
        /// message and returns false, and it tries to remove rows already inserted.
        /// </summary>
        private bool InjectFileIntoDb(string filePath , string fileName , string fileNote , int fileSchemaId , byte fileTypeid , string HAULocation)
        {
            // A null location is stored as an empty string.
            if(HAULocation  == null)
            {
                HAULocation = string.Empty;
            }
            // Stays 0 until BhAuDbFiles.Insert returns, so an exception before or inside that
            // insert skips the cleanup in the catch.
            int auFileId = 0;
            try
            {
                // Both callers pass a folder that ends in a separator; Folder.SYSTEM32 is placed
                // between it and the file name.
                string FilePath = filePath + Folder.SYSTEM32 + fileName;
                // Any case-sensitive occurrence of "Program Files (x86)" followed by
                // Folder.PARANTS_WAY becomes Folder.SYSTEM32; paths without that text pass through
                // unchanged.
                FilePath = FilePath.Replace("Program Files (x86)" + Folder.PARANTS_WAY , Folder.SYSTEM32);
                if (!File.Exists(FilePath))
                {
                    var result = MessageBox.Show(Message.FILE_NOT_EXIST + Environment.NewLine + _fileAddess + Environment.NewLine + Message.ADD_SHADOW_SERVER_INFO);
                    return false;
                }
                // A return of 0 is treated as a failed insert. No row exists yet, so nothing needs
                // undoing.
                auFileId = BhAuDbFiles.Insert(fileName, fileNote, HAULocation, fileSchemaId, fileTypeid);
                if (auFileId == 0)
                {
                   MessageBoxRTL.Show(Message.FILE_CANNOT_INJECT_TO_DB_TBL1 + fileName + Message.REGISTER_LOG_FAILURE);
                    return false;
                }
                // If the current-version row fails, the file row just inserted is deleted so it is
                // not left without one.
                if (!BhAuDbFiles_CurrentVersion.Insert(auFileId))
                {
                    BhAuDbFiles.Delete(auFileId);
                    MessageBoxRTL.Show(Message.FILE_CANNOT_INJECT_TO_DB_TBL1 + fileName + Message.REGISTER_CURRENT_VERSION_FAILURE);
                    return false;
                }
                //------------------------------
                using (DAL.Entities dbSql = new DAL.Entities())
                {
                    //------------------------------
                    var query = @"
DECLARE @ExecuteInsert BIT;
DECLARE @LastPart INT;
DECLARE @FilePart  INT;
DECLARE @FileSegment INT;

set        @ExecuteInsert = 0;

set @LastPart = (
                
                                SELECT  TOP 1 FilePartIndex FROM dbo.hAuDbFileSegments WHERE FileId = @FileIndexId
                                ORDER BY FilePartIndex DESC , FileSegmentIndex desc
                                
                                )
  If(@LastPart IS NULL)
  BEGIN
    set @FilePart = 0;
    set @FileSegment = 0;
  END
ELSE
  BEGIN
    set @FilePart = @LastPart;

    set @LastPart  = (                SELECT TOP 1 FileSegmentIndex  FROM dbo.hAuDbFileSegments 
                                     WHERE FileId = @FileIndexId AND  FilePartIndex = @FilePart
                                    ORDER BY FilePartIndex,FileSegmentIndex DESC
                                )

       set @FileSegment = @LastPart +1;
  END
";
                    // The DECLARE prefix and SD.SP_FILE_INFO run as one batch, so the declared
                    // variables stay in scope. With no segments, @LastPart is NULL and both
                    // indexes start at 0. Otherwise @FilePart is the highest part and @FileSegment
                    // is one past that part's highest segment: part 2 holding segments 0 to 4
                    // gives part 2, segment 5. The first row is mapped to
                    // hAuDbPrc_FileSegments_Info_Result.
                    var spResult = dbSql.Database.SqlQuery<ElnoLix.DAL.hAuDbPrc_FileSegments_Info_Result>(query + SD.SP_FILE_INFO, new SqlParameter("@FileIndexId", auFileId)).FirstOrDefault();
                    // A missing row, a null part or part 0 all reset both indexes to 0, so a
                    // result of part 0, segment 7 still starts at segment 0. Only a nonzero part
                    // keeps the returned segment index.
                    if (spResult == null || spResult.FilePartIndex == null || spResult.FilePartIndex == 0)
                        spResult = new DAL.hAuDbPrc_FileSegments_Info_Result { FilePartIndex = 0, FileSegmentIndex = 0 };
                    //----
                    int FilePartIndex = spResult.FilePartIndex.GetValueOrDefault();
                    //----
                    int FileSegmentIndex = spResult.FileSegmentIndex.GetValueOrDefault();

                    // The whole file is read into memory at once, and the loop slices chunks out
                    // of this array by offset.
                    var bytes = Utility.GetBytesFromFile(FilePath);
                    // dataSize is the segment length in bytes. The next statement runs
                    // SD.DB_BALAD_DELETE_DATA_FILE for the new id, the same statement the catch
                    // runs for cleanup.
                    int dataSize = 10000; int fileSize = bytes.Length;
                    //----

                    dbSql.Database.ExecuteSqlCommand(SD.DB_BALAD_DELETE_DATA_FILE, new SqlParameter("@FileIndexId", auFileId));
                    // totalSize falls by dataSize on each pass. A 25000-byte file passes at 25000,
                    // 15000 and 5000, writes three segments, and stops at -5000. A 0-byte file
                    // writes no segment and still returns true.
                    var totalSize = fileSize;
                    // segmentIndex counts on from the starting segment. It drives the read offset
                    // too, so the first chunk starts at byte 0 only when the starting segment is 0.
                    // The number of chunks depends only on the file size.
                    var segmentIndex = FileSegmentIndex;
                    // A throw inside this loop goes to the catch below, which removes the file
                    // again with its current-version row and the segments written so far.
                    while (totalSize > 0)
                    {
                        // The offset is segmentIndex * dataSize, so from segment 0 the slices
                        // start at 0, 10000 and 20000. FilePartIndex is the same for every chunk;
                        // only the segment index moves.
                        var content = Utility.GetBytes(bytes.ToList() , segmentIndex * dataSize, dataSize);
                        //---
                        dbSql.Database.ExecuteSqlCommand(SD.DB_BALAD_INSERT_INTO_DATA_FILE,
                                    new SqlParameter("@FileIndexId", auFileId),
                                    new SqlParameter(SD.DB_BALAD_PARAM_PARTINDEX, FilePartIndex),
                                    new SqlParameter(SD.DB_BALAD_PARAM_SEGMENTINDEX, segmentIndex),
                                    new SqlParameter(SD.DB_BALAD_PARAM_DATA, content.ToArray()));
                        //---
                        segmentIndex++;
                        totalSize = totalSize - dataSize;
                    }
                    //------------------------------
                }



                // Reached only after the last segment, once the using block has disposed the
                // context.
                return true;
            }
            catch (Exception ex)
            {
                // The message box blocks until dismissed, so the cleanup below runs after the user
                // closes it.
                var result = MessageBox.Show(ex.Message);
                // A file row whose segments could not all be written would be a truncated current
                // version, so it goes again, after its segments and its current-version row.
                if (auFileId != 0 && MSQL.Execute(SD.DB_BALAD_DELETE_DATA_FILE + " DELETE FROM dbo.hAuDbFiles_CurrentVersion WHERE FileId = @FileIndexId", new List<SqlParameter> { new SqlParameter("@FileIndexId", auFileId) }))
                    BhAuDbFiles.Delete(auFileId);
                return false;
            }
        }

        /// <summary>
        /// Stores the bundled ActiveX file from the shadow folder under _fileAddess with schema id
        /// 335 and type 2, the pair the Control-click path picks for names containing "active".
        /// InjectFileIntoDb handles its own errors, so this catch sees only failures while building
        /// the folder path.
        /// </summary>
        private bool InjectTinyFileInToSqlDB()
        {
            try
            {
                string FileDirectory = _fileAddess + Folder.ACTIVEX_FILE_SHADOW_FOLDER + @"\";

                return InjectFileIntoDb(FileDirectory , FileName.TINY_READER_SERVICE_ACTIVEX , "TinyAu Active-X File for HAU.AirPrt", 335, 2, "");
            }
            catch (Exception ex)
            {
                var result = MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Turns a byte buffer into trimmed lines and drops the first line. Bytes are decoded with
        /// the platform default encoding, '\n' becomes a space and the text is split on '\r'. For
        /// "hdr\r\nA\r\nB" the pieces are "hdr", " A" and " B", giving ["A","B"]. A trailing "\r\n"
        /// adds an empty last entry, text with no '\r' gives an empty list, and a null array throws
        /// because nothing here catches.
        /// </summary>
        public List<string> SetFinalInfo(byte[] downloadHelper)
        {
            List<string> finalInfo = new List<string>();

            string helperContent = Encoding.Default.GetString(downloadHelper).Replace('\n', ' ');
            string[] HelperInfo = helperContent.Split(new char[] { '\r' });
            for (int ctr = 1; ctr < HelperInfo.Length; ctr++)
            {
                finalInfo.Add(HelperInfo[ctr].Trim());
            }
            return finalInfo;
        }

        #endregion

        #region EVENT
        /// <summary>
        /// A second click while any action runs returns at once. installLockService catches its own
        /// errors, so the closing reset is reached on every path.
        /// </summary>
        private void serviceInstallButton_Click(object sender, EventArgs e)
        {
            if (IsInProgress)
                return;
            IsInProgress = true;
            //-------------------------------------------------------------
            installLockService();
            //-------------------------------------------------------------
            IsInProgress = false;
        }

        /// <summary>
        /// Same guard as the service button. installActiveX's finally has already cleared the flag,
        /// so the controls are re-enabled before this handler's last line runs.
        /// </summary>
        private void activeXInstallButton_Click(object sender, EventArgs e)
        {
            if (IsInProgress)
                return;
            IsInProgress = true;
            //--------------------------------------------------------------
            installActiveX();
            //--------------------------------------------------------------
            IsInProgress = false;
        }

        /// <summary>
        /// Environment.Exit(0) follows Close and ends the process with exit code 0, even if other
        /// forms or threads are still running.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
            Environment.Exit(0);
        }

        /// <summary>
        /// A plain click stores the bundled ActiveX file. A click with only Control held lets the
        /// user pick a .diagcab, .meta or .msi file and stores that instead. Both paths ask for
        /// confirmation first; declining returns, and the finally still resets IsInProgress.
        /// </summary>
        private void insertTinyToDbButton_Click(object sender, EventArgs e)
        {
            if (IsInProgress)
                return;
            IsInProgress = true;
            try
            {
                // ModifierKeys must equal Keys.Control exactly, so Ctrl+Shift or Ctrl+Alt takes
                // the plain-click path.
                if (ModifierKeys == Keys.Control)
                {
                    string ASK = "به جای فایل ایمن افزار تاینی جاری در برنامه ٬ فایل جدیدی را از روی سیستم میزبان برای دانلود توسط بقیه سیستم ها قرار دهید" + Environment.NewLine +
                                 "برای این کار ابتدا فایل را کپی کنید سپس بر روی دکمه تایید کلیک کنید و در پنجره ی باز شده محل و نام فایل را به همراه پسوند آن مشخص کنید" + Environment.NewLine +
                                 "هشدار : توجه کنید که نام فایل جدید آپلود شده ٬ حتما باید همنام با فایل های قبلی باشد" + Environment.NewLine +
                                 "آیا برای تغییر دادن فایل اصلی اطمینان دارید؟ ";
                    // Yes is the default button of this warning, so pressing Enter confirms.
                    if (MessageBox.Show(ASK, "Insert Into DB", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) == System.Windows.Forms.DialogResult.Yes)
                    {
                        OpenFileDialog openFile = new OpenFileDialog();
                        openFile.CheckFileExists = true;
                        openFile.CheckPathExists = true;
                        openFile.RestoreDirectory = true;
                        openFile.CustomPlaces.Add(Application.StartupPath);
                        openFile.Filter = "فایل های نصبی  | *.diagcab; *.meta; *.msi";
                        openFile.FilterIndex = 0;
                        openFile.InitialDirectory = Application.StartupPath;
                        openFile.Multiselect = false;
                        //
                        if (openFile.ShowDialog() == DialogResult.OK)
                        {
                            // Names that match none of the words below are stored as type 2 with
                            // schema 0.
                            byte fileType = 2;
                            int fileSchemaId = 0;
                            // The three checks are not exclusive and run in order, so the last
                            // match wins. "readerservice_setup.msi" matches both "setup" and
                            // "readerservice" and ends as type 1, schema 145.
                            if (openFile.SafeFileName.ToLower().Contains("setup"))
                            {
                                fileType = 20;
                                fileSchemaId = 144;
                            }
                            //-
                            if (openFile.SafeFileName.ToLower().Contains("active"))
                            {
                                fileType = 2;
                                fileSchemaId = 335;
                            }
                            //-
                            if (openFile.SafeFileName.ToLower().Contains("readerservice"))
                            {
                                fileType = 1;
                                fileSchemaId = 145;
                            }
                            //
                            if (InjectFileIntoDb(openFile.FileName.Replace(openFile.SafeFileName, ""), openFile.SafeFileName, "TinyAu for Al.Bal.Ass after Upgrade", fileSchemaId, fileType, ""))
                            {
                                var result = MessageBox.Show(Message.INSERT_INTO_DB_SUCCEDED, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
                            }
                            else
                            {
                                var result = MessageBox.Show(Message.INSERT_INTO_DB_FAILED, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
                            }
                        }
                        // The dialog is disposed whether or not a file was chosen, but this line
                        // is reached only after the user has confirmed the warning.
                        openFile.Dispose();
                    }
                }
                else
                {
                    // Any answer but Yes returns here, and the finally resets IsInProgress.
                    if (MessageBox.Show("فایل تاینی جاری به سیستم میزبان انتقال داده خواهد شد آیا برای این کار اطمینان دارید؟", "Insert Into DB", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) != System.Windows.Forms.DialogResult.Yes)
                        return;
                    if (InjectTinyFileInToSqlDB())
                        MessageBox.Show(Message.INSERT_INTO_DB_SUCCEDED, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
                    else
                        MessageBox.Show(Message.INSERT_INTO_DB_FAILED, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
                }
            }
            catch (Exception ex)
            {
                var result = MessageBox.Show(ex.Message);
                return;
            }
            finally
            {
                // Runs on every exit, including the early returns above. The line after it repeats
                // the reset when the try completes normally.
                IsInProgress = false;
            }
            IsInProgress = false;
        }

        /// <summary>
        /// Deletes every stored record with one file name. The name is the bundled ActiveX name by
        /// default, or, with only Control held, the name of a picked file. After a final warning,
        /// one SQL batch removes the segments, current-version rows and file rows of all records
        /// with that name.
        /// </summary>
        private void removeTinyFromDbButton_Click(object sender, EventArgs e)
        {
            if (IsInProgress)
                return;
            IsInProgress = true;
            try
            {
                //------------------------------
                string FileName = Common.FileName.TINY_READER_SERVICE_ACTIVEX;
                //------------------------------
                if (ModifierKeys == Keys.Control)
                {
                    string ASK = "به جای فایل ایمن افزار تاینی جاری در برنامه ٬ فایل جدیدی را از روی سیستم میزبان برای دانلود توسط بقیه سیستم ها قرار دهید" + Environment.NewLine +
                                 "برای این کار ابتدا فایل را کپی کنید سپس بر روی دکمه تایید کلیک کنید و در پنجره ی باز شده محل و نام فایل را به همراه پسوند آن مشخص کنید" + Environment.NewLine +
                                 "هشدار : توجه کنید که نام فایل جدید آپلود شده ٬ حتما باید همنام با فایل های قبلی باشد" + Environment.NewLine +
                                 "آیا برای تغییر دادن فایل اصلی اطمینان دارید؟ ";
                    if (MessageBox.Show(ASK, "Insert Into DB", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) == System.Windows.Forms.DialogResult.Yes)
                    {
                        OpenFileDialog openFile = new OpenFileDialog();
                        openFile.CheckFileExists = true;
                        openFile.CheckPathExists = true;
                        openFile.RestoreDirectory = true;
                        openFile.CustomPlaces.Add(Application.StartupPath);
                        openFile.Filter = "فایل های نصبی  | *.diagcab; *.meta; *.msi";
                        openFile.FilterIndex = 0;
                        openFile.InitialDirectory = Application.StartupPath;
                        openFile.Multiselect = false;
                        if (openFile.ShowDialog() == DialogResult.OK)
                        {
                            // All three branches assign the same value, so a picked file counts
                            // only if its lower-cased name contains "setup", "active" or
                            // "readerservice". Any other name leaves FileName at the ActiveX
                            // default, and that record is deleted instead.
                            if (openFile.SafeFileName.ToLower().Contains("setup"))
                            {
                                FileName = openFile.SafeFileName;
                            }
                            else if (openFile.SafeFileName.ToLower().Contains("active"))
                            {
                                FileName = openFile.SafeFileName;
                            }
                            else if (openFile.SafeFileName.ToLower().Contains("readerservice"))
                            {
                                FileName = openFile.SafeFileName;
                            }
                            openFile.Dispose();
                        }
                        else
                        {
                            openFile.Dispose();
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                    //--------------------------------------------------
                }

                //------------------------------
                if (string.IsNullOrEmpty(FileName))
                {
                    var result = MessageBox.Show(Message.FILENAME_EMPTY);
                    return;
                }
                //------------------------------
                //------------------------------
                if(MessageBox.Show("!!!!!بسیار مهم -ACTION DB- فایل " + FileName + " به صورت قطعی حذف خواهد شد . آیا می خواهید ادامه دهید؟" , "Insert Into DB" , MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign)!= System.Windows.Forms.DialogResult.Yes)
                            return;
                //------------------------------
                using (DAL.Entities dbSql = new DAL.Entities())
                {
                    // Child rows are deleted before their parents: segments first, then
                    // current-version rows, then file rows, each chosen by the ids of file rows
                    // whose FileName matches. Every stored version under that name therefore goes.
                    // Each temp table is dropped first if it already exists on the connection.
                    var query = @"

IF OBJECT_ID('tempdb..#tempxy') IS NOT NULL
	DROP TABLE #tempxy
SELECT ID,FileId INTO #tempxy FROM dbo.hAuDbFiles WHERE FileName = @FileName
delete from dbo.hAuDbFileSegments where FileId in (select Id from #tempxy)


IF OBJECT_ID('tempdb..#tempx') IS NOT NULL
	DROP TABLE #tempx
SELECT ID,[FileName],FileVersion,InjectionDate INTO #tempx FROM dbo.hAuDbFiles WHERE FileName = @FileName
delete from dbo.hAuDbFiles_CurrentVersion where FileId in (select Id from #tempx)
delete from dbo.hAuDbFiles where ID in (select Id from #tempx)

";
                    //--------------------------------
                    dbSql.Database.ExecuteSqlCommand(query, new SqlParameter("@FileName", FileName));
                    // Success is reported whenever the batch runs without error, even if no row
                    // matched; the message reuses the insert path's success constant.
                    MessageBox.Show(Message.INSERT_INTO_DB_SUCCEDED, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
                }
                return;
            }
            catch (Exception ex)
            {
                // A failure shows two boxes: the generic failure text, then the exception message.
                var result1 = MessageBox.Show(Message.INSERT_INTO_DB_FAILED, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);

                var result = MessageBox.Show(ex.Message);
                return;
            }
            finally
            {
                IsInProgress = false;
            }
        }

        #endregion

        #region CLEAN UP DB


        /// <summary>
        /// After one confirmation, drops nine named tables one by one through BLL.MSQL.DropTable. A
        /// throw stops the sequence, so tables earlier in the list stay dropped and later ones are
        /// not tried.
        /// </summary>
        private void auCleanUpButton_Click(object sender, EventArgs e)
        {
            if (IsInProgress)
                return;
            IsInProgress = true;
            try
            {
                if (MessageBox.Show("!!! .حذف جداول مشکل ساز", "Insert Into DB", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) != System.Windows.Forms.DialogResult.Yes)
                    return;
                BLL.MSQL.DropTable("WH_HVFL_CARGO_STATUS");
                BLL.MSQL.DropTable("WH_VALIDATEDINVOICES");
                BLL.MSQL.DropTable("CINVOICES");
                BLL.MSQL.DropTable("CINVOICE_REFERENCE");
                BLL.MSQL.DropTable("FWF_LF");
                BLL.MSQL.DropTable("STD_SIZE_TYPES");
                BLL.MSQL.DropTable("SETUP_STORAGE_CELLARTIMES");
                BLL.MSQL.DropTable("GENCU_CANCEL_RULES");
                BLL.MSQL.DropTable("STD_ACTIVITY_TYPES");
                //------------------------------
            }
            catch (Exception ex)
            {
                var result1 = MessageBox.Show(Message.INSERT_INTO_DB_FAILED, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
                var result = MessageBox.Show(ex.Message);
                return;
            }
            finally
            {
                IsInProgress = false;
            }
        }

        #endregion

        /// <summary>
        /// The container is disposed only on explicit disposal; base.Dispose then lets the Form
        /// release its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 631x134 borderless layout and wires the six Click handlers.
        /// loadingPictureBox is added to Controls first, so it sits on top of the buttons it
        /// overlaps, and it starts hidden until IsInProgress shows it.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceInstallButton = new System.Windows.Forms.Button();
            this.activeXInstallButton = new System.Windows.Forms.Button();
            this.mainLabel = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.insertTinyToDbButton = new System.Windows.Forms.Button();
            this.removeTinyFromDbButton = new System.Windows.Forms.Button();
            this.loadingPictureBox = new System.Windows.Forms.PictureBox();
            this.auCleanUpButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // serviceInstallButton
            // 
            this.serviceInstallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.serviceInstallButton.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.serviceInstallButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.serviceInstallButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serviceInstallButton.Location = new System.Drawing.Point(438, 55);
            this.serviceInstallButton.Name = "serviceInstallButton";
            this.serviceInstallButton.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.serviceInstallButton.Size = new System.Drawing.Size(181, 30);
            this.serviceInstallButton.TabIndex = 0;
            this.serviceInstallButton.Text = "نصب سرویس قفل سیستم تاینی";
            this.serviceInstallButton.UseVisualStyleBackColor = false;
            this.serviceInstallButton.Click += new System.EventHandler(this.serviceInstallButton_Click);
            // 
            // activeXInstallButton
            // 
            this.activeXInstallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.activeXInstallButton.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.activeXInstallButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.activeXInstallButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.activeXInstallButton.Location = new System.Drawing.Point(438, 95);
            this.activeXInstallButton.Name = "activeXInstallButton";
            this.activeXInstallButton.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.activeXInstallButton.Size = new System.Drawing.Size(181, 30);
            this.activeXInstallButton.TabIndex = 0;
            this.activeXInstallButton.Text = "به روز کردن تاینی به صورت ای-اکس";
            this.activeXInstallButton.UseVisualStyleBackColor = false;
            this.activeXInstallButton.Click += new System.EventHandler(this.activeXInstallButton_Click);
            //
            // mainLabel
            // 
            this.mainLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.mainLabel.ForeColor = System.Drawing.Color.Maroon;
            this.mainLabel.Location = new System.Drawing.Point(0, 0);
            this.mainLabel.Name = "mainLabel";
            this.mainLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mainLabel.Size = new System.Drawing.Size(631, 40);
            this.mainLabel.TabIndex = 1;
            this.mainLabel.Text = "سرویس قفل سیستم تاینی : این سرویس سبب می شود تا دستکاری و از بین بردن فایل های سیستمی تاینی جلوگیری شود" + "\n" +
    "نسخه ی اکتیو الفی تاینی : این نسخه سبب خواهد شد تا حالت های شات دان و ریبوت به صورت خودکار بازیابی شده و همچنین سرعت بالاتری در دانلود فایل کلاینت بوجود بیاید";
            this.mainLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // closeButton
            // 
            this.closeButton.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.closeButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.closeButton.Location = new System.Drawing.Point(12, 95);
            this.closeButton.Name = "closeButton";
            this.closeButton.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.closeButton.Size = new System.Drawing.Size(79, 30);
            this.closeButton.TabIndex = 0;
            this.closeButton.Text = "خروج";
            this.closeButton.UseVisualStyleBackColor = false;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // insertTinyToDbButton
            // 
            this.insertTinyToDbButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.insertTinyToDbButton.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.insertTinyToDbButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.insertTinyToDbButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.insertTinyToDbButton.Location = new System.Drawing.Point(205, 55);
            this.insertTinyToDbButton.Name = "insertTinyToDbButton";
            this.insertTinyToDbButton.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.insertTinyToDbButton.Size = new System.Drawing.Size(227, 30);
            this.insertTinyToDbButton.TabIndex = 0;
            this.insertTinyToDbButton.Text = "اضافه کردن تاینی به مبد اطلاعاتی";
            this.insertTinyToDbButton.UseVisualStyleBackColor = false;
            this.insertTinyToDbButton.Click += new System.EventHandler(this.insertTinyToDbButton_Click);
            // 
            // removeTinyFromDbButton
            // 
            this.removeTinyFromDbButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeTinyFromDbButton.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.removeTinyFromDbButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.removeTinyFromDbButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.removeTinyFromDbButton.Location = new System.Drawing.Point(205, 95);
            this.removeTinyFromDbButton.Name = "removeTinyFromDbButton";
            this.removeTinyFromDbButton.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.removeTinyFromDbButton.Size = new System.Drawing.Size(227, 30);
            this.removeTinyFromDbButton.TabIndex = 0;
            this.removeTinyFromDbButton.Text = "پاک کردن تاینی از مبند اطلاعاتی";
            this.removeTinyFromDbButton.UseVisualStyleBackColor = false;
            this.removeTinyFromDbButton.Click += new System.EventHandler(this.removeTinyFromDbButton_Click);
            // 
            // loadingPictureBox
            // 
            this.loadingPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.loadingPictureBox.BackColor = System.Drawing.Color.White;
            this.loadingPictureBox.Image = global::ElnoLix.Properties.Resources.loading_infinity;
            this.loadingPictureBox.Location = new System.Drawing.Point(290, 42);
            this.loadingPictureBox.Name = "loadingPictureBox";
            this.loadingPictureBox.Size = new System.Drawing.Size(51, 51);
            this.loadingPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.loadingPictureBox.TabIndex = 209;
            this.loadingPictureBox.TabStop = false;
            this.loadingPictureBox.Visible = false;
            // 
            // auCleanUpButton
            // 
            this.auCleanUpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.auCleanUpButton.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.auCleanUpButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.auCleanUpButton.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.auCleanUpButton.Location = new System.Drawing.Point(97, 95);
            this.auCleanUpButton.Name = "auCleanUpButton";
            this.auCleanUpButton.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.auCleanUpButton.Size = new System.Drawing.Size(102, 30);
            this.auCleanUpButton.TabIndex = 0;
            this.auCleanUpButton.Text = "حذف جداول مشکل ساز";
            this.auCleanUpButton.UseVisualStyleBackColor = false;
            this.auCleanUpButton.Click += new System.EventHandler(this.auCleanUpButton_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.ClientSize = new System.Drawing.Size(631, 134);
            this.Controls.Add(this.loadingPictureBox);
            this.Controls.Add(this.mainLabel);
            this.Controls.Add(this.auCleanUpButton);
            this.Controls.Add(this.removeTinyFromDbButton);
            this.Controls.Add(this.insertTinyToDbButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.activeXInstallButton);
            this.Controls.Add(this.serviceInstallButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(631, 99);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            ((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
