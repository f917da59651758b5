/*
 * Launches the LAN updater: it asks a server for a file's timestamp and compares it with the time
 * of the last successful update. Only if the server's time is newer, or an argument forces it,
 * does it download the update list and open UpdateForm with the same Transport. Every failure
 * along the way is appended to Log\NetUpDate.txt instead of being shown, including a server reply
 * starting with "Error:" or an unparsable date.
 */
using System;
using System.Windows.Forms;
using System.IO;
using MD3Dtool;

using MDClient;

using Interop.Office.Core;

namespace Update
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool CheckUpdate = true;
            string Result = "";


            // Either "SHA1" or "CheckUpdate" as the first argument clears CheckUpdate, which
            // forces the download and the form below whatever the timestamps say; any other
            // argument leaves it true.
            if (args != null && args.Length > 0)
            {
                if (args[0] == "SHA1")
                {
                    CheckUpdate = false;
                }
                else if (args[0] == "CheckUpdate")
                {
                    CheckUpdate = false;
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Transport ClientTransport;
            try
            {
                ClientTransport = new Transport(UpdateForm.fntWeb_ServerIP, UpdateForm.fntWeb_ServerPort);

                Result = ClientTransport.FileInfo("<file-info-key>");
                if (Result.StartsWith("Error:"))
                {
                    throw new Exception(Result);
                }

                // The first '♂'-separated field must parse as a date; otherwise Convert.ToDateTime
                // throws and control lands in the catch block.
                string[] FileInfo = Result.Split('♂');
                DateTime fntWeb_LastUpdateTime = Convert.ToDateTime(FileInfo[0]);
                DateTime fntWeb_LastUpdateOKTime = UpdateForm.fntWeb_LastUpdateOKTime;

                //检测到新版本
                if (fntWeb_LastUpdateTime > fntWeb_LastUpdateOKTime || !CheckUpdate)
                {
                    string DownResult = ClientTransport.TCPDownFile("<remote-file>", AllData.StartUpPath + @"/Update/UpdateList.tmp");
                    // A non-empty return from TCPDownFile is treated as an error message, so the
                    // form never opens after a failed list download.
                    if (DownResult != "")
                    {
                        throw new Exception(DownResult);
                    }

                    UpdateForm f = new UpdateForm(ClientTransport, CheckUpdate);
                    Application.Run(f);
                }
            }
            catch (Exception ex)
            {
                string EStr = DateTime.Now.ToString() + Environment.NewLine;
                EStr += "LAN升级程序出错：" + ex.Message;
                EStr += Environment.NewLine;
                EStr += Environment.NewLine;

                PublicMethod myPublicMethod = new PublicMethod();

                if (!Directory.Exists(AllData.StartUpPath + "\\Log"))
                {
                    Directory.CreateDirectory(AllData.StartUpPath + "\\Log");
                }
                string LogPath = AllData.StartUpPath + "\\Log\\NetUpDate.txt";
                // An existing log is appended to rather than overwritten, so earlier entries are
                // kept.
                if (File.Exists(LogPath))
                {
                    myPublicMethod.WriteTextFileAppend(LogPath, EStr);
                }
                else
                {
                    myPublicMethod.WriteTextFileCreate(LogPath, EStr);
                }

            }


        }
    }
}
