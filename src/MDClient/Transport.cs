using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace MDClient
{
    /// <summary>
    /// Client of the update server: one request a connection, sent as one UTF-8 line. The server
    /// answers "FileInfo name" with "yyyy-MM-dd HH:mm:ss♂length", "Down name" with the length on
    /// a line and then the bytes, and a failure with "Error:why".
    /// </summary>
    internal class Transport
    {
        private string host;
        private int port;

        internal Transport(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        /// <summary>
        /// The server's answer line, or "Error:" and the reason.
        /// </summary>
        internal string FileInfo(string name)
        {
            try
            {
                using (TcpClient client = new TcpClient(host, port))
                {
                    return Request(client.GetStream(), "FileInfo " + name);
                }
            }
            catch (Exception ex)
            {
                return "Error:" + ex.Message;
            }
        }

        /// <summary>
        /// Downloads remoteName to localPath: "" when done, else the error text.
        /// </summary>
        internal string TCPDownFile(string remoteName, string localPath)
        {
            try
            {
                using (TcpClient client = new TcpClient(host, port))
                {
                    NetworkStream stream = client.GetStream();
                    string answer = Request(stream, "Down " + remoteName);
                    if (answer.StartsWith("Error:"))
                    {
                        return answer;
                    }
                    long length = Convert.ToInt64(answer);
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(localPath)));
                    using (FileStream file = File.Create(localPath))
                    {
                        byte[] buffer = new byte[65536];
                        while (length > 0)
                        {
                            int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                            if (read == 0)
                            {
                                throw new IOException("The server closed the connection before the end of the file.");
                            }
                            file.Write(buffer, 0, read);
                            length -= read;
                        }
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                return "Error:" + ex.Message;
            }
        }

        /// <summary>
        /// Sends one line and reads the answer line byte by byte, so that the bytes after it stay
        /// in the stream.
        /// </summary>
        private static string Request(NetworkStream stream, string line)
        {
            byte[] request = Encoding.UTF8.GetBytes(line + "\n");
            stream.Write(request, 0, request.Length);
            MemoryStream answer = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                answer.WriteByte((byte)b);
            }
            return Encoding.UTF8.GetString(answer.ToArray()).TrimEnd('\r');
        }
    }
}
