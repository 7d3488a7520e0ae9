/*
 * Builds and runs raw SQL against the Entities database, and every call opens and disposes its own
 * context. AddTable composes a CREATE TABLE statement from parallel lists. It first removes an
 * existing table through TablesExists and DropTable, then sends the statement to Execute. Each
 * runner catches exceptions, shows the message in a message box, and returns false, null or
 * default instead of throwing.
 */
using ElnoLix.DAL;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace ElnoLix.BLL
{
    public class MSQL
    {
        public MSQL()
        {
        }

        /// <summary>
        /// Columns, formats and isNullables are read by the same index, so the other two lists need
        /// at least columns.Count entries. constraintColumn must not be null, because Trim is
        /// called on it.
        /// </summary>
        public static bool AddTable(string tableName, List<string> columns, List<string> formats, List<bool> isNullables, string constraintColumn)
        {
            // Creation happens only when the table is absent or DropTable succeeded, so an
            // existing table and its rows are replaced. A failed drop returns false and creates
            // nothing.
            if (!TablesExists(tableName) || DropTable(tableName))
            {
                string query = "CREATE TABLE " + tableName + "(";
                for (int i = 0; i < columns.Count; i++)
                {
                    string stateNull;
                    if (isNullables[i])
                    {
                        stateNull = "NULL";
                    }
                    else
                    {
                        stateNull = "NOT NULL";
                    }
                    // For example, column Id with format int and a false nullable flag adds "Id
                    // int NOT NULL," and a newline.
                    query = query + columns[i] + " " + formats[i] + " " + stateNull + "," + Environment.NewLine;
                }
                string constraintSt = string.Empty;
                if (!string.IsNullOrEmpty(constraintColumn.Trim()))
                {
                    // For table Files and constraint column Id this gives " CONSTRAINT PK_Files
                    // PRIMARY KEY (Id)", which names the key after the trimmed table name.
                    constraintSt = " CONSTRAINT PK_" + tableName.Trim() + " PRIMARY KEY (" + constraintColumn.Trim() + ")";
                }


                query = query + " " + constraintSt + " ) ";
                return Execute(query);
            }
            else
            {
                return false;
            }
        }
        public static bool DropTable(string tableName)
        {
            // A table that is not there counts as already dropped, so true is returned without
            // running any SQL.
            if (TablesExists(tableName))
            {
                string query = "DROP TABLE " + tableName + ";" + Environment.NewLine;
                return Execute(query);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The name is passed as a parameter and looked up under the dbo schema. The batch gives
        /// text only for an existing table, and only non-empty text from GetText counts as true,
        /// so an error or a missing table gives false.
        /// </summary>
        public static bool TablesExists(string tableName)
        {
            string query = "If OBJECT_ID('[dbo].' + @tableName) IS NULL" + Environment.NewLine;
            query = query + "SELECT ''" + Environment.NewLine;
            query = query + "ELSE" + Environment.NewLine;
            query = query + "SELECT 'true'" + Environment.NewLine;

            List<SqlParameter> sqlParameters = new List<SqlParameter>();
            sqlParameters.Add(new SqlParameter("tableName", tableName));
            // When GetText fails it shows a box and returns null, and that null reads here as a
            // missing table.
            return !string.IsNullOrEmpty(MSQL.GetText(query, sqlParameters));
        }
        public static bool Execute(string query)
        {
            return Execute(query, new List<SqlParameter>());
        }
        public static bool Execute(string query, List<SqlParameter> sqlParameters)
        {
            try
            {
                // A null list is replaced by an empty one, so ToArray succeeds and the query runs
                // with no parameters.
                if (sqlParameters == null)
                {
                    sqlParameters = new List<SqlParameter>();
                }
                // Each call gets a new context that is disposed right afterwards, so statements
                // from separate calls share no context or connection object.
                using (Entities context = new Entities())
                {
                    context.Database.ExecuteSqlCommand(query, sqlParameters.ToArray());
                }
                return true;
            }
            catch (Exception ex)
            {
                // Every error becomes the same false result, so callers cannot tell which failure
                // happened.
                DialogResult result = MessageBox.Show(ex.Message);
                return false;
            }
        }
        public static string GetText(string query)
        {
            return GetText(query, new List<SqlParameter>());
        }
        public static string GetText(string query, List<SqlParameter> sqlParameters)
        {
            // res stays null when the query throws, so an error and a query returning no rows both
            // give null.
            string res = null;
            try
            {
                if (sqlParameters == null)
                {
                    sqlParameters = new List<SqlParameter>();
                }
                using (Entities context = new Entities())
                {
                    // Rows are read as string values and only the first is kept; FirstOrDefault
                    // gives null when there are no rows.
                    res = context.Database.SqlQuery<string>(query, sqlParameters.ToArray()).FirstOrDefault();
                }
                return res;
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show(ex.Message);
                return res;
            }
        }
        public static T GetFirstOrDefault<T>(string query)
        {
            return GetFirstOrDefault<T>(query, new List<SqlParameter>());
        }
        public static T GetFirstOrDefault<T>(string query, List<SqlParameter> sqlParameters)
        {
            // On an error or an empty result this returns default(T): null for reference types,
            // and zero or false for value types. A real zero therefore looks the same as a
            // failure.
            T res = default(T);
            try
            {
                if (sqlParameters == null)
                {
                    sqlParameters = new List<SqlParameter>();
                }
                using (Entities context = new Entities())
                {
                    // Entity Framework maps columns to the properties of T by name, and a
                    // primitive T takes a single-column result.
                    res = context.Database.SqlQuery<T>(query, sqlParameters.ToArray()).FirstOrDefault();
                }
                return res;
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show(ex.Message);
                return res;
            }
        }
        public static List<T> GetList<T>(string query)
        {
            return GetList<T>(query, new List<SqlParameter>());
        }
        public static List<T> GetList<T>(string query, List<SqlParameter> sqlParameters)
        {
            // list stays null when the query fails, while a successful query with no rows gives an
            // empty list.
            List<T> list = null;
            try
            {
                if (sqlParameters == null)
                {
                    sqlParameters = new List<SqlParameter>();
                }
                using (Entities context = new Entities())
                {
                    // ToList runs the whole query inside the using block, before the context is
                    // disposed.
                    list = context.Database.SqlQuery<T>(query, sqlParameters.ToArray()).ToList();
                }
                return list;
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show(ex.Message);
                return list;
            }
        }
    }
}
