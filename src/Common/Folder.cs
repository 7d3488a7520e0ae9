namespace ElnoLix.Common
{
    public static class Folder
    {
        // Appended to Application.StartupPath, which has no trailing separator, so each folder
        // brings its own leading one.
        public const string INSTALL_FILE_CONTAINER = @"\InstallFiles";
        public const string ACTIVEX_FILE_SHADOW_FOLDER = @"\ActiveX";
        // Joins a folder (the system folder among them) and a file name.
        public const string SYSTEM32 = @"\";
        public const string PARANTS_WAY = @"\..";
    }
}
