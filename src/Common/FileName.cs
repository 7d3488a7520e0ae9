/*
 * Fixed file names for the TinyReader service installer, its ActiveX control and two service DLLs.
 */
namespace ElnoLix.Common
{
    public static class FileName
    {
        public const string TINY_READER_SERVICE_INSTALLER = "TinyReaderServiceInstaller.exe";
        public const string TINY_READER_SERVICE_ACTIVEX = "TinyReaderActiveX.ocx";
        public const string TINY_READER_SERVICE = "TinyReaderService.dll";
        public const string TINY_READER_SERVICE_HOOK = "TinyReaderServiceHook.dll";
    }
}
