/*
 * Persian message texts, grouped by reader service, ActiveX registration, file handling and
 * database work. Some are questions for a Yes/No box, some are solution hints that follow a
 * problem message, and two are fragments meant to be joined around a file name.
 */
namespace ElnoLix.Common
{
    public static class Message
    {
        #region Service
        /// <summary>
        /// This is phrased as a question, so it suits MessageBoxRTL.Show with ask set to true,
        /// where only Yes gives true.
        /// </summary>
        public const string ASK_USER_INSTALL_READER_SERVICE = "آیا می خواهید سرویس قفل سیستم تاینی نصب شود؟";
        /// <summary>
        /// Despite its name, the text states that the installation was cancelled; it does not ask
        /// anything.
        /// </summary>
        public const string ASK_USER_CANCEL_READER_SERVICE_INSTALLATION = "نصب سرویس قفل سیستم تاینی لغو شد.";
        public const string SERVICE_INTALLATION_SUCCEDED = "سرویس قفل سیستم تاینی با موفقیت نصب شد.";
        public const string SERVICE_INTALLATION_FAILED = "نصب سرویس قفل سیستم تاینی با خطا روبرو شد.";
        #endregion

        #region ActiveX
        public const string ACTIVEX_INTALLATION_SUCCEDED = "نسخه ی اکتیو ایکس تاینی با موفقیت نصب شد.";
        public const string ACTIVEX_INTALLATION_FAILED = "نصب نسخه ی اکتیو ایکس تاینی با خطا روبرو شد.";
        public const string ACTIVEX_FILE_NOT_EXIST = "فایل اکتیو ایکس تاینی یافت نشد.";
        public const string ACTIVEX_FILE_NOT_EXIST_SYSTEM_FOLDER = "فایل اکتیو ایکس در پوشه ی سیستمی یافت نشد.";
        public const string ACTIVEX_COPY_SYSTEM_FILE_ERROR = "کپی فایل اکتیو ایکس در پوشه ی سیستمی با خطا روبرو شد.";
        public const string ACTIVEX_REGISTER_SYSTEM_FILE_ERROR = "ثبت فایل اکتیو ایکس در سیستم با خطا روبرو شد.";
        public const string REGISTER_ACTIVEX_SYSTEM_FILE_ERROR = "پوشه ی سیستمی ویندوز پیدا نشد و اکتیو ایکس ثبت نشد.";
        /// <summary>
        /// Asks the user to place the file in the install-files folder beside the program, which is
        /// INSTALL_FILE_CONTAINER under the startup path.
        /// </summary>
        public const string ADD_SHADOW_SERVER_INFO = "فایل را در پوشه ی فایل های نصبی کنار برنامه قرار دهید و دوباره تلاش کنید.";
        #endregion

        #region File
        public const string FILE_NOT_EXIST = "فایل مورد نظر یافت نشد.";
        public const string FILENAME_EMPTY = "نام فایل مشخص نشده است.";
        public const string FILE_CANNOT_DELETE = "فایل قابل حذف نیست.";
        public const string FILE_CANNOT_DELETE_SOLUTION = "برنامه هایی را که از این فایل استفاده می کنند ببندید و دوباره تلاش کنید.";
        public const string FILE_IS_ALLOCATED = "فایل در حال استفاده است.";
        public const string SYSTEM_FILE_ERROR_SOLUTION = "برنامه را با دسترسی مدیر سیستم اجرا کنید.";
        #endregion

        #region Database
        /// <summary>
        /// This ends in a space and the next two begin with one: FILE_CANNOT_INJECT_TO_DB_TBL1 +
        /// name + REGISTER_LOG_FAILURE reads "File &lt;name&gt; was not registered in the database
        /// files table."
        /// </summary>
        public const string FILE_CANNOT_INJECT_TO_DB_TBL1 = "فایل ";
        public const string REGISTER_LOG_FAILURE = " در جدول فایل های مبنای اطلاعاتی ثبت نشد.";
        public const string REGISTER_CURRENT_VERSION_FAILURE = " در جدول نسخه ی جاری ثبت نشد.";
        public const string INSERT_INTO_DB_SUCCEDED = "عملیات مبنای اطلاعاتی با موفقیت انجام شد.";
        public const string INSERT_INTO_DB_FAILED = "عملیات مبنای اطلاعاتی با خطا روبرو شد.";
        #endregion
    }
}
