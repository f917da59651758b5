using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Interop.Office.Core;
using MD3Dtool;
using MDClient;
using Xunit;

namespace Update.Tests
{
    public class UpdateTests
    {
        static readonly string Built = AppDomain.CurrentDomain.BaseDirectory;

        static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "upd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        static int FreePort()
        {
            Random random = new Random();
            while (true)
            {
                int port = random.Next(20000, 32000);
                try
                {
                    TcpListener probe = new TcpListener(IPAddress.Loopback, port);
                    probe.Start();
                    probe.Stop();
                    return port;
                }
                catch (SocketException) { }
            }
        }

        static Process Mono(string exe, string arguments, string folder)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments);
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        static Process StartServer(string folder, int port)
        {
            Process server = Mono(Path.Combine(Built, "UpdateServer.exe"), "\"" + folder + "\" " + port, folder);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            return server;
        }

        /// <summary>An application folder holding Update.exe and a Config.ini that points at the port.</summary>
        static string NewApp(int port)
        {
            string app = NewFolder();
            foreach (string file in Directory.GetFiles(Built))
            {
                string name = Path.GetFileName(file);
                if (name.StartsWith("Update.exe") || name.StartsWith("System."))
                {
                    File.Copy(file, Path.Combine(app, name));
                }
            }
            File.WriteAllText(Path.Combine(app, "Config.ini"), "WEB_SERVERIP=127.0.0.1\nWEB_SERVERPORT=" + port + "\n");
            return app;
        }

        static void RunUpdate(string app)
        {
            using (Process update = Mono(Path.Combine(app, "Update.exe"), "", app))
            {
                Assert.True(update.WaitForExit(60000), "Update.exe did not end");
            }
        }

        [Fact]
        public void UpdateCarriesOutTheListOnceAndRecordsIt()
        {
            int port = FreePort();
            string served = NewFolder(), app = NewApp(port);
            File.WriteAllText(Path.Combine(served, "<file-info-key>"), "");
            File.SetLastWriteTime(Path.Combine(served, "<file-info-key>"), new DateTime(2020, 1, 1));
            Directory.CreateDirectory(Path.Combine(served, "bin"));
            File.WriteAllText(Path.Combine(served, "bin", "a.txt"), "hello");
            File.WriteAllText(Path.Combine(served, "<remote-file>"), string.Join("\n",
                "File♂♂bin\\a.txt♂2020-05-06 07:08:09♂5♂a file",
                "Dir♂♂newdir♂2020-05-06 07:08:09♂0♂a folder",
                "DelFile♂♂old.txt♂2020-05-06 07:08:09♂0♂old file",
                "DelDir♂♂olddir♂2020-05-06 07:08:09♂0♂old folder",
                "Run♂♂run.sh♂2020-05-06 07:08:09♂0♂a program",
                "Odd♂♂odd.txt♂2020-05-06 07:08:09♂0♂unknown",
                "Dir♂♂fivefields♂2020-05-06 07:08:09♂0"));
            File.WriteAllText(Path.Combine(app, "old.txt"), "x");
            Directory.CreateDirectory(Path.Combine(app, "olddir"));
            string ran = Path.Combine(app, "ran.txt");
            File.WriteAllText(Path.Combine(app, "run.sh"), "#!/bin/sh\necho ran > \"$(dirname \"$0\")/ran.txt\"\n");
            Process.Start("chmod", "+x \"" + Path.Combine(app, "run.sh") + "\"").WaitForExit();

            Process server = StartServer(served, port);
            try
            {
                RunUpdate(app);
                for (int i = 0; i < 50 && !File.Exists(ran); i++) Thread.Sleep(100);

                Assert.Equal("hello", File.ReadAllText(Path.Combine(app, "bin", "a.txt")));
                Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), File.GetLastWriteTime(Path.Combine(app, "bin", "a.txt")));
                Assert.True(Directory.Exists(Path.Combine(app, "newdir")));
                Assert.True(Directory.Exists(Path.Combine(app, "fivefields")));
                Assert.False(File.Exists(Path.Combine(app, "old.txt")));
                Assert.False(Directory.Exists(Path.Combine(app, "olddir")));
                Assert.True(File.Exists(ran));
                string settings = File.ReadAllText(Path.Combine(app, "Config.ini"));
                Assert.Contains("WEB_LastUpdateOKTime=", settings);

                File.Delete(ran);
                RunUpdate(app);
                Thread.Sleep(1000);
                Assert.False(File.Exists(ran));
                Assert.Equal(settings, File.ReadAllText(Path.Combine(app, "Config.ini")));
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void UnreachableServerIsLogged()
        {
            string app = NewApp(FreePort());
            RunUpdate(app);
            Assert.Contains("Error:", File.ReadAllText(Path.Combine(app, "Log", "NetUpDate.txt")));
            Assert.DoesNotContain("WEB_LastUpdateOKTime", File.ReadAllText(Path.Combine(app, "Config.ini")));
        }

        [Fact]
        public void TransportAnswersErrorsForAMissingFile()
        {
            int port = FreePort();
            string served = NewFolder();
            Process server = StartServer(served, port);
            try
            {
                Transport transport = new Transport("127.0.0.1", port);
                string local = Path.Combine(served, "down", "missing.txt");
                Assert.StartsWith("Error:", transport.FileInfo("missing.txt"));
                Assert.StartsWith("Error:", transport.TCPDownFile("missing.txt", local));
                Assert.False(File.Exists(local));
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void SettingsFallBackToDefaultsAndTakeOnlyFourPartAddresses()
        {
            string config = Path.Combine(AllData.StartUpPath, "Config.ini");
            File.Delete(config);
            try
            {
                Assert.Equal("update.example", UpdateForm.fntWeb_ServerIP);
                Assert.Equal(3548, UpdateForm.fntWeb_ServerPort);
                Assert.Equal(new DateTime(2010, 1, 1), UpdateForm.fntWeb_LastUpdateOKTime);

                UpdateForm.fntWeb_ServerIP = "127.0.0";
                Assert.Equal("update.example", UpdateForm.fntWeb_ServerIP);
                UpdateForm.fntWeb_ServerIP = "127.0.0.2";
                UpdateForm.fntWeb_ServerIP = "127.0.0.1";
                Assert.Equal("127.0.0.1", UpdateForm.fntWeb_ServerIP);
                Assert.Single(File.ReadAllLines(config));
            }
            finally
            {
                File.Delete(config);
            }
        }
    }
}
