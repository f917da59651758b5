// Stand-in for the update server, which is not part of this source: it serves the files under a
// folder by the protocol of MDClient.Transport, reading the real files on each request.
// Usage: UpdateServer.exe <folder> <port>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace UpdateServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            string folder = args[0];
            TcpListener listener = new TcpListener(IPAddress.Any, Convert.ToInt32(args[1]));
            listener.Start();
            Console.WriteLine("Serving " + Path.GetFullPath(folder) + " on port " + args[1]);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Answer(folder, client.GetStream());
                    }
                    catch (IOException)
                    {
                        // the client went away
                    }
                }
            }
        }

        /// <summary>
        /// Reads one request line, "FileInfo name" or "Down name", and answers it.
        /// </summary>
        static void Answer(string folder, NetworkStream stream)
        {
            string request = new StreamReader(stream, Encoding.UTF8).ReadLine() ?? "";
            int space = request.IndexOf(' ');
            string command = space < 0 ? request : request.Substring(0, space);
            string name = space < 0 ? "" : request.Substring(space + 1);
            string path = Path.Combine(folder, name.Replace('\\', '/'));
            try
            {
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("no file " + name);
                }
                if (command == "FileInfo")
                {
                    FileInfo info = new FileInfo(path);
                    WriteLine(stream, info.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss") + "♂" + info.Length);
                }
                else if (command == "Down")
                {
                    byte[] bytes = File.ReadAllBytes(path);
                    WriteLine(stream, bytes.Length.ToString());
                    stream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    throw new InvalidOperationException("unknown request " + command);
                }
            }
            catch (Exception ex)
            {
                WriteLine(stream, "Error:" + ex.Message);
            }
        }

        static void WriteLine(NetworkStream stream, string line)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
