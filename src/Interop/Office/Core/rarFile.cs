using System;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Text;

namespace Interop.Office.Core
{

    ///<summary>
    ///This actually is not an Interop. This is just a cs file i created with my own methods like open .rar file and RAR/compress dir to .rar
    ///</summary>
    class rarFile
    {

        /// <summary>
        /// Wraps a single command line argument in quotes so that spaces and special characters stay part of it.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Follows the Windows command-line quoting rules, where backslashes count only before
            // a quote or at the end. For example, a\"b becomes "a\\\"b", and C:\dir\ becomes
            // "C:\dir\\" so the closing quote is not escaped.
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            // A null value is treated as empty and yields "".
            foreach (char c in value ?? string.Empty)
            {
                // Backslashes are only counted here, because how many to write depends on the
                // character that follows them.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                    sb.Append('\\', backslashes * 2 + 1);
                else
                    sb.Append('\\', backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so they do not escape the closing quote added next.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
       /// Simple RAR extractor method.
       /// </summary>
        private void DecompressRAR(string rarFileToDecompress, string directoryToSave, bool deleteRarFile)
        {

            RegistryKey Key;
            object value;
            string winrarPatch;

            // When the key is missing, Key is null and only the bundled copy is looked for.
            Key = Registry.ClassesRoot.OpenSubKey("WinRAR.exe\\shell\\open\\command");
            winrarPatch = "";
            if (Key != null)
            {
                value = Key.GetValue("");
                winrarPatch = value.ToString();
                Key.Close();
                // This strips the first character and the last six. For example, "C:\Program
                // Files\WinRAR\WinRAR.exe" "%1" gives C:\Program Files\WinRAR\WinRAR.exe. A value
                // shorter than seven characters throws here.
                winrarPatch = winrarPatch.Substring(1, winrarPatch.Length - 7);
            }

            // The bundled copy under the startup folder is used when no archiver is registered or
            // the registered path does not exist on disk.
            if (!File.Exists(winrarPatch))
            {
                winrarPatch = AllData.StartUpPath + "\\Extra\\WinRAR.exe";
            }
            if (!File.Exists(winrarPatch))
                throw new Exception("There which no Applications to save/unRAR");

            // The target folder is created before the archiver starts, so extraction has somewhere
            // to write.
            if (!System.IO.Directory.Exists(directoryToSave))
                System.IO.Directory.CreateDirectory(directoryToSave);

            try
            {


                if (winrarPatch.IndexOf("\"") != -1)
                {
                    winrarPatch = "\"" + winrarPatch + "\"";
                }

                String args;

                Process unRarProc = new Process();
                unRarProc.StartInfo.FileName = winrarPatch;

                    // x extracts with folder paths kept, and -o+ overwrites existing files without
                    // asking.
                    args = " x -o+ -p1";

                    //filename wird übergeben
                    args = args + " -- " + QuoteArgument(rarFileToDecompress) + " " + QuoteArgument(directoryToSave);
                    
              
                unRarProc.StartInfo.Arguments = args;
                unRarProc.Start();
                do
                {
                } while (!unRarProc.HasExited); //die Anwendung wird beendent
                unRarProc.WaitForExit();
                if (unRarProc.ExitCode != 0) deleteRarFile = false;
            }
            catch (Exception err)
            {
                // Only the message is kept; the original exception type and stack trace are not
                // carried over.
                throw new Exception(err.Message);

                
            }
            // The archive is deleted only after the archiver has exited with success. Trimming
            // quotes lets a path that was passed in already quoted still be found.
            if (deleteRarFile) //Hier wird die .rar wieder gelöscht
                File.Delete(rarFileToDecompress.Trim('\"'));
        }



        /// <summary>
        /// Strictly unRAR. This method only unzip the files
        /// </summary>
        /// <param name="rarPath">Patch to a .rar</param>
        /// <param name="rarName">The NAME of the .rar (.rar file)</param>
        /// <param name="unRarPath">Patch where the .rar unzipped</param>
        public string unRAR(string rarPath, string rarName, string unRarPath)
        {
            // Any failure in finding, starting or waiting on the archiver reaches the caller.
            try
            {
                RegistryKey Key;
                object value;
                string winrarPatch;
                Key = Registry.ClassesRoot.OpenSubKey("WinRAR.exe\\shell\\open\\command");
                value = Key.GetValue("");
                winrarPatch = value.ToString();
                Key.Close();
                winrarPatch = winrarPatch.Substring(1, winrarPatch.Length - 7);

                ProcessStartInfo processStartInfo;

                String rarSave;
                
                //First it checked if the directorry exists if not the method will create it
                if (!System.IO.Directory.Exists(unRarPath + "\\" + rarName.Substring(0, rarName.LastIndexOf("."))))
                    System.IO.Directory.CreateDirectory(unRarPath + "\\" + rarName.Substring(0, rarName.LastIndexOf(".")));


                //Setting up the .rar extractor
                rarSave = string.Format("x {0} {1}", QuoteArgument(rarName), QuoteArgument(unRarPath + "\\" + rarName.Substring(0, rarName.LastIndexOf("."))));

                processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = winrarPatch;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;   //Setting up the .rar exctractor without the cmd pop up
                // A relative rarName is resolved against this folder.
                processStartInfo.WorkingDirectory = rarPath; //also set the rar working directory but i didn't really need it


                processStartInfo.Arguments = rarSave;

                Process process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                // The method returns only after the archiver process has ended.
                process.WaitForExit();
                process.Close();
                
                
            }
            catch (Exception ex)
            {
              throw ex;
              
            }
            // The result is always an empty string.
            return "";


        }
        //Same as unRAR methode but with more 
        public string unRAR(string rarPath, string rarName, string unRarPath, string unRarPathName)
        {
            try
            {
                RegistryKey Key;
                object value;
                string winrarPatch;
                Key = Registry.ClassesRoot.OpenSubKey("WinRAR.exe\\shell\\open\\command");
                value = Key.GetValue("");
                winrarPatch = value.ToString();
                Key.Close();
                winrarPatch = winrarPatch.Substring(1, winrarPatch.Length - 7);

                ProcessStartInfo processStartInfo;

                String rarSave;

               //It also checked here if the Directory exists. Like in the first method )
                if (!System.IO.Directory.Exists(unRarPath))
                    System.IO.Directory.CreateDirectory(unRarPath);


                //Setting up the .rar extractor
                rarSave = string.Format("x -s- {0} {1}", QuoteArgument(rarName), QuoteArgument(unRarPath));

                    processStartInfo = new ProcessStartInfo();
                    processStartInfo.FileName = winrarPatch;
                    processStartInfo.Arguments = rarSave;
                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;   //Set the process window to hidden so it doen't show the cmd prompt
                    // A relative rarName is resolved against rarPath.
                    processStartInfo.WorkingDirectory = rarPath;
                
                Process process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                process.WaitForExit();
                process.Close();
            }
            catch (Exception ex)
            {
                throw ex;
                
            }
        
            return "";
        }


        
        /// <summary>
        /// RAR save method that will just save the file into .rar.
        /// </summary>
        /// <param name="rarPatch">The working directory(Only if you export a file that you created befor and not from an url. If you export from url leave it blank</param>
        /// <param name="rarFiles">the .rar name</param>
        /// <param name="patch"> the directory where the rar should saved</param>
        /// <param name="rarName">The files in the working directory(only if you export some file/files that you created)If you export from URL you need the filename or the files in the rar</param>
        public void RARsave(string rarPatch, string  rarFiles, string patch, string rarName)
        {
            try
            {


                RegistryKey Key;
                object value;
                string winrarPatch;

                Key = Registry.ClassesRoot.OpenSubKey("WinRAR.exe\\shell\\open\\command");
                value = Key.GetValue("");
                winrarPatch = value.ToString();
                Key.Close();
                winrarPatch = winrarPatch.Substring(1, winrarPatch.Length - 7);

                ProcessStartInfo processStartInfo;

                String rarSave;
                
                //Setting up if the directory actually exists and if not it will create it
                if (!Directory.Exists(patch))
                {
                    Directory.CreateDirectory(patch);
                }

                
                //Compression of the files with the setted patch and rarName are done here
                rarSave = String.Format("a -m4 -r -- {0} {1}", QuoteArgument(patch + "\\" + rarFiles), QuoteArgument(rarName));


                processStartInfo = new ProcessStartInfo();
                // The working directory decides where relative names in the arguments are looked
                // up.
                processStartInfo.WorkingDirectory = rarPatch; //Setting up the working directory of the .rar 
                processStartInfo.FileName = winrarPatch;
                processStartInfo.Arguments = rarSave;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;   //That you don't get the ugly cmd prombt

                Process process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                // The method waits so the archive is complete before it returns.
                process.WaitForExit();
                process.Close();



            }
            catch (Exception err)
            {
                throw err;
                
            }

        }

        /// <summary>
        /// This packs fullPath into rarFullPath with the first archiver found. It can delete the
        /// source afterwards.
        /// </summary>
        internal void RARsave1(string fullPath, string rarFullPath, bool deleteRarFile)
        {
            try
            {
                RegistryKey Key;
                object value;
                string winrarPatch;

                Key = Registry.ClassesRoot.OpenSubKey("WinRAR.exe\\shell\\open\\command");
                winrarPatch = "";
                if (Key != null)
                {
                    value = Key.GetValue("");
                    winrarPatch = value.ToString();
                    Key.Close();
                    winrarPatch = winrarPatch.Substring(1, winrarPatch.Length - 7);
                }

                // The bundled copy is used as a fallback, the same way as in DecompressRAR.
                if (!File.Exists(winrarPatch))
                {
                    winrarPatch = AllData.StartUpPath + "\\Extra\\WinRAR.exe";
                }
                if (!File.Exists(winrarPatch))
                    throw new Exception("There is no Compotible Archiv for RARing the Files. Please Install WinRar/WinZip!");

                if (winrarPatch.IndexOf("\"") != -1)
                    winrarPatch = "\"" + winrarPatch + "\"";

                Process saveRarProc = new Process();
                saveRarProc.StartInfo.FileName = winrarPatch;
                // The add command comes first, then the archive path, then the source path.
                saveRarProc.StartInfo.Arguments = "a " + QuoteArgument(rarFullPath) + " " + QuoteArgument(fullPath);
                saveRarProc.Start();
                saveRarProc.WaitForExit();
                if (saveRarProc.ExitCode != 0) deleteRarFile = false;
                saveRarProc.Close();
                // The source is removed only when the archiver succeeded and the archive file
                // exists. Despite the parameter name, fullPath is the file that gets deleted.
                if (deleteRarFile)
                    if(File.Exists(rarFullPath)) File.Delete(fullPath);
            }
            catch (Exception ex)
            {
                throw ex;
                
            }
        }
    }
}
