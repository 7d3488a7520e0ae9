/*
 * Inserts a row into the hAuDbFiles_CurrentVersion set using a short-lived Entities context, and
 * reports the outcome as a bool. The int overload builds an entity with only Fileid set and passes
 * it to the extension overload. Both overloads show any exception message in a message box and
 * return false instead of throwing.
 */
using ElnoLix.DAL;
using System;
using System.Windows.Forms;

namespace ElnoLix.BLL
{
    public static class BhAuDbFiles_CurrentVersion
    {
        public static bool Insert(this hAuDbFiles_CurrentVersion hAuDbFiles_CurrentVersion)
        {
            try
            {
                using (Entities context = new Entities())
                {
                    context.hAuDbFiles_CurrentVersion.Add(hAuDbFiles_CurrentVersion);
                    // SaveChanges writes the row, and any error it raises is caught below, so
                    // callers only ever see false.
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
        public static bool Insert(int fileId)
        {
            try
            {
                // The inner Insert catches its own errors, so this catch is reached only by
                // failures outside that call.
                return new hAuDbFiles_CurrentVersion()
                {
                    Fileid = fileId
                }.Insert();
            }
            catch (Exception ex)
            {
                DialogResult dlgResult = MessageBox.Show(ex.Message.ToWindowsLanguage());
                return false;
            }
        }
    }
}
