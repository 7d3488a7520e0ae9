/*
 * Drives the program's database jobs end to end. A static constructor starts one in-memory SQL
 * Server stub for the whole run, and each test instance empties the three file tables, writes a
 * 25000-byte file where the insert job reads the current file, and opens the main form. Tests
 * press buttons through Ui.Click and read the texts it returns, taking the last one as the job's
 * outcome. Sometimes Ctrl is held so that the job asks for a yes answer and a file path. Table
 * contents are then checked with plain queries through MSQL.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElnoLix.BLL;
using ElnoLix.Common;
using ElnoLix.DAL;
using Xunit;
using Message = ElnoLix.Common.Message;

namespace ElnoLix.Tests
{
    /// <summary>
    /// The database jobs, run from the window against the SQL Server stand-in of stubs/SqlServer,
    /// and checked through MSQL's read calls.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        static DatabaseTests()
        {
            // The stand-in listens where the program's "Entities" connection string points.
            string dataSource = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["Entities"].ConnectionString).DataSource;
            SqlServerStub.Program.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "Schema.sql"), int.Parse(dataSource.Split(',')[1]));
        }

        /// <summary>
        /// The path is joined by plain concatenation, so any separators must come from the Folder
        /// constants themselves.
        /// </summary>
        readonly string activeXFolder = Application.StartupPath + Folder.INSTALL_FILE_CONTAINER + Folder.ACTIVEX_FILE_SHADOW_FOLDER;
        readonly string pickFolder = Path.Combine(Path.GetTempPath(), "ElnoLix.Tests");
        /// <summary>
        /// Multiplying by 7 and cutting to a byte gives varied content. At 25000 bytes, the first
        /// test expects segments of 10000, 10000 and 5000 bytes.
        /// </summary>
        readonly byte[] activeX = Enumerable.Range(0, 25000).Select(i => (byte)(i * 7)).ToArray();
        readonly MainForm form;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with no file rows at all.
        /// The three DELETEs go as one batch.
        /// </summary>
        public DatabaseTests()
        {
            Assert.True(MSQL.Execute("DELETE FROM hAuDbFileSegments DELETE FROM hAuDbFiles_CurrentVersion DELETE FROM hAuDbFiles"));
            Directory.CreateDirectory(activeXFolder);
            Directory.CreateDirectory(pickFolder);
            File.WriteAllBytes(activeXFolder + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_ACTIVEX, activeX);
            form = Ui.Open();
        }

        /// <summary>
        /// Ctrl is released first, so a test that failed while holding it does not leave it held
        /// for the next form.
        /// </summary>
        public void Dispose()
        {
            Ui.HoldControl(false);
            form.Dispose();
            Directory.Delete(Application.StartupPath + Folder.INSTALL_FILE_CONTAINER, true);
            Directory.Delete(pickFolder, true);
        }

        static List<SqlParameter> Parameter(string name, object value)
        {
            return new List<SqlParameter> { new SqlParameter(name, value) };
        }

        static List<hAuDbFiles> Files(string fileName)
        {
            // Ordering by ID lists the versions of a name oldest first, as the remove test's
            // counts rely on.
            return MSQL.GetList<hAuDbFiles>("SELECT * FROM hAuDbFiles WHERE FileName = @name ORDER BY ID", Parameter("@name", fileName));
        }

        static List<byte[]> Segments(int fileId)
        {
            // Ordering by part, then segment, lets the segments be joined back into the file
            // bytes, as the first test does.
            return MSQL.GetList<byte[]>("SELECT FileData FROM hAuDbFileSegments WHERE FileId = @id ORDER BY FilePartIndex, FileSegmentIndex", Parameter("@id", fileId));
        }

        /// <summary>
        /// Holding Ctrl makes the insert ask for a file. Yes and the path of the 3-byte file just
        /// written are passed as the answers. The finally block releases Ctrl even when Click
        /// throws.
        /// </summary>
        List<string> InsertPicked(string fileName)
        {
            File.WriteAllBytes(Path.Combine(pickFolder, fileName), new byte[] { 1, 2, 3 });
            Ui.HoldControl(true);
            try
            {
                return Ui.Click(form, "insertTinyToDbButton", DialogResult.Yes, Path.Combine(pickFolder, fileName));
            }
            finally
            {
                Ui.HoldControl(false);
            }
        }

        [Fact]
        public void InsertStoresTheCurrentFileInSegmentsOf10000Bytes()
        {
            Assert.Equal(Message.INSERT_INTO_DB_SUCCEDED, Ui.Click(form, "insertTinyToDbButton").Last());
            var file = Files(FileName.TINY_READER_SERVICE_ACTIVEX).Single();
            // These are the same type and schema values the picked-file test expects for
            // TinyActiveX.diagcab.
            Assert.Equal(335, file.SchemaId);
            Assert.Equal(2, file.TypeId);
            Assert.Equal(new[] { file.ID }, MSQL.GetList<int>("SELECT FileId FROM hAuDbFiles_CurrentVersion"));
            Assert.Equal(new[] { 0, 1, 2 }, MSQL.GetList<int>("SELECT FileSegmentIndex FROM hAuDbFileSegments WHERE FileId = @id ORDER BY FileSegmentIndex", Parameter("@id", file.ID)));
            var segments = Segments(file.ID);
            // 25000 bytes split into 10000-byte segments gives 10000 + 10000 + 5000.
            Assert.Equal(new[] { 10000, 10000, 5000 }, segments.Select(s => s.Length));
            Assert.Equal(activeX, segments.SelectMany(s => s));
        }

        [Fact]
        public void InsertWithoutTheFileWritesNothing()
        {
            File.Delete(activeXFolder + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_ACTIVEX);
            var texts = Ui.Click(form, "insertTinyToDbButton");
            Assert.StartsWith(Message.FILE_NOT_EXIST, texts[1]);
            Assert.Equal(Message.INSERT_INTO_DB_FAILED, texts.Last());
            // GetText gives null when the query returns no row, so here no file row was written.
            Assert.Null(MSQL.GetText("SELECT FileName FROM hAuDbFiles"));
        }

        [Fact]
        public void InsertOfAPickedFileTakesTypeAndSchemaFromItsName()
        {
            // Each value is {TypeId, SchemaId}. Notes.meta matches none of the other names and is
            // expected to give type 2 and schema 0.
            var expected = new Dictionary<string, int[]>
            {
                { "AuSetup.msi", new[] { 20, 144 } },
                { "TinyActiveX.diagcab", new[] { 2, 335 } },
                { "Setup_ReaderService.msi", new[] { 1, 145 } },
                { "Notes.meta", new[] { 2, 0 } },
            };
            foreach (var name in expected.Keys)
            {
                Assert.Equal(Message.INSERT_INTO_DB_SUCCEDED, InsertPicked(name).Last());
                var file = Files(name).Single();
                Assert.Equal(expected[name], new[] { file.TypeId, file.SchemaId });
                Assert.Equal(new byte[] { 1, 2, 3 }, Segments(file.ID).Single());
            }
        }

        [Fact]
        public void RemoveDeletesEveryVersionOfTheNamedFileOnly()
        {
            // Two plain inserts make two versions of the same name, and the picked insert adds one
            // AuSetup.msi file that must survive the removal.
            Ui.Click(form, "insertTinyToDbButton");
            Ui.Click(form, "insertTinyToDbButton");
            InsertPicked("AuSetup.msi");
            int kept = Files("AuSetup.msi").Single().ID;
            Assert.Equal(2, Files(FileName.TINY_READER_SERVICE_ACTIVEX).Count);

            // The remove job reports its success with the same message the insert job uses.
            Assert.Equal(Message.INSERT_INTO_DB_SUCCEDED, Ui.Click(form, "removeTinyFromDbButton").Last());
            Assert.Empty(Files(FileName.TINY_READER_SERVICE_ACTIVEX));
            // Only the kept file's current-version row and its single 3-byte segment are left.
            Assert.Equal(new[] { kept }, MSQL.GetList<int>("SELECT FileId FROM hAuDbFiles_CurrentVersion"));
            Assert.Equal(new[] { kept }, MSQL.GetList<int>("SELECT FileId FROM hAuDbFileSegments"));

            // With Ctrl the name is picked.
            Ui.HoldControl(true);
            // Ctrl stays held here; Dispose releases it.
            Ui.Click(form, "removeTinyFromDbButton", DialogResult.Yes, Path.Combine(pickFolder, "AuSetup.msi"));
            Assert.Empty(MSQL.GetList<int>("SELECT ID FROM hAuDbFiles"));
            Assert.Empty(MSQL.GetList<int>("SELECT FileId FROM hAuDbFileSegments"));
        }

        [Fact]
        public void AFailedCurrentVersionInsertRemovesTheFileRowAgain()
        {
            Ui.Click(form, "insertTinyToDbButton");
            // This is the ID the next insert is expected to get, one past the first file's ID.
            int nextId = Files(FileName.TINY_READER_SERVICE_ACTIVEX).Single().ID + 1;
            // The next file's current-version row would break the primary key.
            Assert.True(MSQL.Execute("INSERT INTO hAuDbFiles_CurrentVersion (FileId) VALUES (@id)", Parameter("@id", nextId)));

            var texts = Ui.Click(form, "insertTinyToDbButton");
            Assert.Contains(Message.FILE_CANNOT_INJECT_TO_DB_TBL1 + FileName.TINY_READER_SERVICE_ACTIVEX + Message.REGISTER_CURRENT_VERSION_FAILURE, texts);
            Assert.Equal(Message.INSERT_INTO_DB_FAILED, texts.Last());
            // The first file is still the only one, so the second file's row was deleted again
            // after its current-version insert failed, and it left no segments.
            Assert.Equal(nextId - 1, Files(FileName.TINY_READER_SERVICE_ACTIVEX).Single().ID);
            Assert.Empty(Segments(nextId));
        }

        [Fact]
        public void AnInsertThatFailsPartwayLeavesNoFileBehind()
        {
            // With {0} empty, the key is (FileId, FilePartIndex). ", FileSegmentIndex" restores
            // the three-column key.
            string segments = "DROP TABLE hAuDbFileSegments CREATE TABLE hAuDbFileSegments (FileId int NOT NULL, FilePartIndex int NOT NULL, FileSegmentIndex int NOT NULL, FileData varbinary(max) NOT NULL, CONSTRAINT PK_hAuDbFileSegments PRIMARY KEY (FileId, FilePartIndex{0}))";
            // With a key on the part alone, the second segment breaks it.
            Assert.True(MSQL.Execute(string.Format(segments, "")));
            try
            {
                var texts = Ui.Click(form, "insertTinyToDbButton");
                Assert.Contains("PRIMARY KEY", texts[1]);
                Assert.Equal(Message.INSERT_INTO_DB_FAILED, texts.Last());
            }
            finally
            {
                // The normal key is put back even when an assertion above fails, so later tests
                // see the usual table.
                Assert.True(MSQL.Execute(string.Format(segments, ", FileSegmentIndex")));
            }
            // Nothing from the failed insert remains in any of the three tables, although its
            // first segment had been accepted.
            Assert.Empty(MSQL.GetList<int>("SELECT ID FROM hAuDbFiles"));
            Assert.Empty(MSQL.GetList<int>("SELECT FileId FROM hAuDbFiles_CurrentVersion"));
            Assert.Empty(MSQL.GetList<int>("SELECT FileId FROM hAuDbFileSegments"));
        }

        [Fact]
        public void MsqlCallsCreateWriteAndReadATable()
        {
            // Ui.Answer gathers the error texts shown by the failing calls inside it. Their order
            // follows the calls: the duplicate Id first, then the missing Id.
            var errors = Ui.Answer(() =>
            {
                // The arguments are column names, types and nullability flags, then the key
                // column. The later call passes "" for no key.
                Assert.True(MSQL.AddTable("MsqlProbe", new List<string> { "Id", "Name" }, new List<string> { "int", "nvarchar(50)" }, new List<bool> { false, true }, "Id"));
                // A non-Latin text sent as a parameter checks that NVARCHAR values round-trip
                // unchanged.
                Assert.True(MSQL.Execute("INSERT INTO MsqlProbe (Id, Name) VALUES (1, @name)", Parameter("@name", "یک")));
                Assert.True(MSQL.Execute("INSERT INTO MsqlProbe (Id) VALUES (2)"));
                Assert.False(MSQL.Execute("INSERT INTO MsqlProbe (Id, Name) VALUES (1, N'x')"));
                Assert.False(MSQL.Execute("INSERT INTO MsqlProbe (Name) VALUES (N'x')"));

                Assert.Equal("یک", MSQL.GetText("SELECT Name FROM MsqlProbe WHERE Id = @id", Parameter("@id", 1)));
                Assert.Equal(2, MSQL.GetFirstOrDefault<int>("SELECT TOP 1 Id FROM MsqlProbe ORDER BY Id DESC"));
                // Row 2 was inserted without a Name, so its value reads back as null.
                Assert.Equal(new[] { "یک", null }, MSQL.GetList<string>("SELECT Name FROM MsqlProbe ORDER BY Id"));
                // A missing table and a broken statement give null, while an empty table gives an
                // empty list, as checked below.
                Assert.Null(MSQL.GetList<int>("SELECT Id FROM MissingTable"));
                Assert.Null(MSQL.GetText("SELECT Name FROM MsqlProbe WHERE"));

                // A table that exists is dropped and made anew.
                Assert.True(MSQL.AddTable("MsqlProbe", new List<string> { "Id" }, new List<string> { "int" }, new List<bool> { false }, ""));
                Assert.Empty(MSQL.GetList<int>("SELECT Id FROM MsqlProbe"));
                Assert.True(MSQL.DropTable("MsqlProbe"));
                Assert.False(MSQL.TablesExists("MsqlProbe"));
            });
            // The four failing calls, each shown.
            Assert.Equal(4, errors.Count);
            Assert.Contains("PRIMARY KEY", errors[0]);
            Assert.Contains("NULL", errors[1]);
        }

        [Fact]
        public void CleanUpDropsTheTroublesomeTablesThatExist()
        {
            // All three tables are created in one batch. KeptTable is not among those the cleanup
            // drops, so DropTable must still find it, which also removes it for later tests.
            Assert.True(MSQL.Execute("CREATE TABLE CINVOICES (Id int NULL) CREATE TABLE FWF_LF (Id int NULL) CREATE TABLE KeptTable (Id int NULL)"));
            // The cleanup is expected to return exactly one text.
            Assert.Equal(new[] { "!!! .حذف جداول مشکل ساز" }, Ui.Click(form, "auCleanUpButton"));
            Assert.False(MSQL.TablesExists("CINVOICES"));
            Assert.False(MSQL.TablesExists("FWF_LF"));
            Assert.True(MSQL.DropTable("KeptTable"));
        }
    }
}
