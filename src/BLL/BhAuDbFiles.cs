using ElnoLix.DAL;
using System;
using System.Data.Entity;
using System.Windows.Forms;

namespace ElnoLix.BLL
{
    public static class BhAuDbFiles
    {
        /// <summary>
        /// Saves a new file row in its own short-lived context and returns its ID, or 0 after
        /// showing the error.
        /// </summary>
        public static int Insert(string fileName, string fileNote, string location, int schemaId, byte typeId)
        {
            try
            {
                var hAuDbFiles = new hAuDbFiles()
                {
                    FileName = fileName,
                    FileNote = fileNote,
                    Location = location,
                    SchemaId = schemaId,
                    TypeId = typeId
                };
                using (Entities context = new Entities())
                {
                    context.hAuDbFiles.Add(hAuDbFiles);
                    context.SaveChanges();
                }
                return hAuDbFiles.ID;
            }
            catch (Exception ex)
            {
                DialogResult dlgResult = MessageBox.Show(ex.Message.ToWindowsLanguage());
                return 0;
            }
        }
        /// <summary>
        /// Deletes the file row with that ID. True only when it was deleted, or false after
        /// showing the error.
        /// </summary>
        public static bool Delete(int id)
        {
            try
            {
                using (Entities context = new Entities())
                {
                    context.Entry(new hAuDbFiles() { ID = id }).State = EntityState.Deleted;
                    context.SaveChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                DialogResult dlgResult = MessageBox.Show(ex.Message.ToWindowsLanguage());
                return false;
            }
        }
    }
}
