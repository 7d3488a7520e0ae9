/*
 * Tests the window's service and ActiveX install buttons against a scratch install folder under
 * the startup path. The constructor builds that folder, starts a copy of /bin/sleep under a name
 * holding the lock service's process name, and copies the installer assembly beside it. Dispose
 * kills the sleeper if it is still running and deletes the folder. Each test opens the window
 * through Ui and clicks a button while Ui answers the message boxes. It then checks the message
 * texts in order and whether the sleeper ended or the installer left its trace file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ElnoLix.Common;
using Xunit;
using Message = ElnoLix.Common.Message;

namespace ElnoLix.Tests
{
    public class InstallTests : IDisposable
    {
        readonly string installFolder = Application.StartupPath + Folder.INSTALL_FILE_CONTAINER;
        readonly Process service;

        public InstallTests()
        {
            // A running process whose name holds the lock service's.
            Directory.CreateDirectory(installFolder);
            string servicePath = installFolder + Folder.SYSTEM32 + SD.PROCESS_NAME_TINYREADERSERVICE + "Host";
            // With argument 60 the copied sleep runs a minute, long enough for a test to see
            // whether the install ended it.
            File.Copy("/bin/sleep", servicePath);
            service = Process.Start(servicePath, "60");
            // The install button runs this copied installer, and
            // ServiceInstallWithoutTheInstallerFails deletes it to force the failure path.
            File.Copy(typeof(TinyReaderServiceInstaller.Program).Assembly.Location, installFolder + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_INSTALLER);
        }

        public void Dispose()
        {
            // The success test leaves the sleeper already ended, so it is only killed while still
            // running.
            if (!service.HasExited)
                service.Kill();
            Directory.Delete(installFolder, true);
        }

        string InstallerTrace
        {
            // The installer writes this file when it runs, so its presence shows it was started.
            get { return installFolder + Folder.SYSTEM32 + "TinyReaderServiceInstaller.log"; }
        }

        [Fact]
        public void ServiceInstallEndsTheRunningServiceAndRunsTheInstaller()
        {
            using (var form = Ui.Open())
                Assert.Equal(new[] { Message.ASK_USER_INSTALL_READER_SERVICE, Message.SERVICE_INTALLATION_SUCCEDED }, Ui.Click(form, "serviceInstallButton"));
            // Waits up to five seconds, because the install need not have ended the sleeper by the
            // time the click returns.
            Assert.True(service.WaitForExit(5000));
            Assert.True(File.Exists(InstallerTrace));
        }

        [Fact]
        public void ServiceInstallDeclinedRunsNothing()
        {
            using (var form = Ui.Open())
                Assert.Equal(new[] { Message.ASK_USER_INSTALL_READER_SERVICE, Message.ASK_USER_CANCEL_READER_SERVICE_INSTALLATION }, Ui.Click(form, "serviceInstallButton", DialogResult.No));
            Assert.False(service.HasExited);
            Assert.False(File.Exists(InstallerTrace));
        }

        [Fact]
        public void ServiceInstallWithoutTheInstallerFails()
        {
            // With the installer gone, the user still agrees, and the failure message follows the
            // question.
            File.Delete(installFolder + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_INSTALLER);
            using (var form = Ui.Open())
                Assert.Equal(new[] { Message.ASK_USER_INSTALL_READER_SERVICE, Message.SERVICE_INTALLATION_FAILED }, Ui.Click(form, "serviceInstallButton"));
        }

        [Fact]
        public void ActiveXInstallStopsAtItsChecksAndFreesTheWindow()
        {
            string activeXFolder = installFolder + Folder.ACTIVEX_FILE_SHADOW_FOLDER;
            using (var form = Ui.Open())
            {
                var texts = Ui.Click(form, "activeXInstallButton");
                // Only the start is compared, so text after the message, such as a path, is
                // allowed.
                Assert.StartsWith(Message.ACTIVEX_FILE_NOT_EXIST, texts[0]);
                Assert.Equal(Message.ACTIVEX_INTALLATION_FAILED, texts[1]);
                // After a failure the window leaves its in-progress state and re-enables the
                // button, which lets the same window click it again below.
                Assert.False(form.IsInProgress);
                Assert.True(form.Controls["activeXInstallButton"].Enabled);
                // With the source there, Mono's empty system folder stops it at its own check.
                Directory.CreateDirectory(activeXFolder);
                File.WriteAllText(activeXFolder + Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_ACTIVEX, "ocx");
                Assert.Equal(new[] { Message.REGISTER_ACTIVEX_SYSTEM_FILE_ERROR, Message.ACTIVEX_INTALLATION_FAILED }, Ui.Click(form, "activeXInstallButton"));
            }
            // Neither attempt may leave the ocx in the system folder.
            Assert.False(File.Exists(Folder.SYSTEM32 + FileName.TINY_READER_SERVICE_ACTIVEX));
        }
    }
}
