/*
 * Gathers helpers for a registry value under HKEY_LOCAL_MACHINE\Software, for binary serialization
 * of objects and DataSets with BinaryFormatter, and for reading and writing byte and text files.
 * The instance methods do the work and pass many single calls through the static wrappers at the
 * end, which take object arguments and cast them back to registry, stream, formatter, reader or
 * writer types. The only shared state is KeyName, the application's product name, which both
 * registry methods use as the subkey under Software. Several file and deserialization methods
 * catch exceptions and report failure as false, null or a message string, while the registry,
 * DataSet, encoding and text-reading methods let exceptions reach the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;  //内存流处理//
using Microsoft.Win32;     //注册表//
using System.Data;

namespace Interop.Office.Core
{
    class PublicMethod
    {
        //私有字段//
        private string KeyName = System.Windows.Forms.Application.ProductName;
        
        //方法//
        /// <summary>
        /// 功能：写注册表（在local_machine\software写一个子项，然后写键值）
        /// 作用：写软件安装路径
        /// </summary>
        /// <param name="key">子项名称</param>
        /// <param name="value">键值</param>
        /// <returns>状态信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string WriteRegedit(string key, string value)
        {
            // Only a null result is turned into a message string; any exception from opening the
            // key propagates, so callers must both compare the returned text and be ready to
            // catch.
            RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey("Software", true);
            if (softwareKey == null)
            {
                return "无法访问权限";
            }
            // Reuses the product subkey if it exists and creates it otherwise, so repeated calls
            // write into the same subkey instead of failing on an existing one.
            RegistryKey subKey = (RegistryKey)OpenSubKey(softwareKey, KeyName, true);
            if (subKey == null)
            {
                subKey = softwareKey.CreateSubKey(KeyName);
            }
            // A string is stored as a registry string value; writing the same key name again
            // replaces the old value.
            subKey.SetValue(key, value);
            // The success text comes from string table entry 4904, so callers that want to tell
            // success from the failure text above must compare against that same entry.
            return Localization.StringTable.eh1msj65w(4904);
        }
        /// <summary>
        /// 功能：读取注册表（在local_machine\software读一个子项及其键值）
        /// 作用：读取软件安装路径
        /// </summary>
        /// <param name="key">键值</param>
        /// <returns>状态信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ReadRegedit(string key)
        {
            // Both keys are opened read-only, so reading needs no write access to the machine
            // hive, unlike WriteRegedit.
            RegistryKey softwareKey = (RegistryKey)OpenSubKey(Registry.LocalMachine, "Software", false);
            if (softwareKey == null)
            {
                return "软件没有安装";
            }
            // A missing product subkey or a missing value gives an empty string, while a missing
            // Software key gives a message, so an empty result means nothing has been written yet.
            RegistryKey subKey = softwareKey.OpenSubKey(KeyName, false);
            if (subKey == null)
            {
                return "";
            }
            // The value is looked up once to test for null and again for ToString, which would
            // throw on null; a DWORD of 5, for example, comes back as "5".
            if (GetRegistryValue(subKey, key) == null)
            {
                return "";
            }
            return subKey.GetValue(key).ToString();
        }
        /// <summary>
        /// 功能：将对象转换为二进制数组
        /// </summary>
        /// <returns>二进制数组</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] Serialize(Object ds)
        {
            // The graph is written to memory and copied out with ToArray; a type the formatter
            // cannot serialize throws, and nothing here catches it.
            MemoryStream stream = new MemoryStream();
            IFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, ds);
            byte[] buffer = stream.ToArray();
            CloseStream(stream);
            stream.Dispose();
            return buffer;
        }
        /// <summary>
        /// 功能：将对象转换成二进制流并保存到一个文件
        /// 作用：（以对象为例，还可以以对象集合，数组等转换）
        /// </summary>
        /// <returns>状态信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string Serialize(object o, string SavePath)
        {// (新)：将对象(DataSet)转换为字节数组保存到文件,好处把对象当成字节
            // Declared outside the try so the catch can close a file that was opened before
            // serialization failed.
            Stream stream = null;
            try
            {
                IFormatter formatter = new BinaryFormatter();
                // FileMode.Create truncates an existing file, and FileShare.None keeps other
                // handles off the file while it is being written.
                stream = new FileStream(SavePath, FileMode.Create, FileAccess.Write, FileShare.None);
                SerializeWith(formatter, stream, o);
                CloseStream(stream);
                DisposeStream(stream);
            }
            catch (Exception ex)
            {
                if (stream != null) CloseStream(stream);
                // Failure is reported as a prefixed message with the exception text, and success
                // as an empty string, so callers test the result for emptiness.
                return "保存对象到文件时失败:" + (string)GetExceptionMessage(ex);
            }
            return "";
        }
        /// <summary>
        /// 功能：尝试根据二进制数组流还原原始的对象
        /// </summary>
        /// <returns>还原的对象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object deSerialize(byte[] binaryData)
        {
            object result;
            try
            {
                // Any failure, such as a null array, damaged or cut-off data, or a type that
                // cannot be loaded, is caught and returned as null.
                MemoryStream stream = new MemoryStream(binaryData);
                IFormatter formatter = new BinaryFormatter();
                result = DeserializeWith(formatter, stream);
            }
            catch
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// 功能：尝试根保存的文件
        /// </summary>
        /// <returns>还原的对象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object deSerialize(string SavePath)
        {
            object result;
            Stream stream = null;
            try
            {
                // A missing file returns null without throwing, the same result as a read failure.
                if (FileExists(SavePath))
                {
                    IFormatter formatter = new BinaryFormatter();
                    // This two-argument constructor asks for read and write access, so a read-only
                    // file fails to open and the method returns null.
                    stream = new FileStream(SavePath, FileMode.Open);
                    result = formatter.Deserialize(stream);
                    CloseStream(stream);
                    DisposeStream(stream);
                }
                else
                {
                    result = null;
                }
            }
            catch
            {
                if (stream != null) CloseStream(stream);
                result = null;
            }
            return result;
        }
        /// <summary>
        /// 功能：（以二进制数组写文件）重载1
        /// </summary>
        /// <returns>是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool WriteFileByByte(string WritePath, byte[] byt)
        {
            bool result;
            System.IO.Stream stream = null;
            try
            {
                // File.Open runs before byt.Length is read, so a null array still leaves an empty
                // file behind and the method returns false.
                stream = System.IO.File.Open(WritePath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
                WriteBytes(stream, byt, 0, byt.Length);
                stream.Flush();
                stream.Dispose();
                result = true;
            }
            catch
            {
                if (stream != null) DisposeStream(stream);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 功能：（以二进制数组写文件）重载2
        /// </summary>
        /// <returns>是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool WriteFileByByte(string WritePath, byte[] byt, int WriteLength)
        {
            bool result;
            System.IO.Stream stream = null;
            try
            {
                stream = System.IO.File.Open(WritePath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
                // Only the first WriteLength bytes are written; with a 100-byte array and
                // WriteLength 40 the file ends up 40 bytes long, while a negative or too-large
                // length throws after the file was already truncated and gives false.
                stream.Write(byt, 0, WriteLength);
                FlushStream(stream);
                DisposeStream(stream);
                result = true;
            }
            catch
            {
                if (stream != null) DisposeStream(stream);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 功能：（以二进制数组返回）
        /// </summary>
        /// <returns>二进制数组</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] GetByteByFilePath(string fileFullName)
        {
            byte[] result;
            try
            {
                System.IO.FileInfo fileInfo = new FileInfo(fileFullName);
                if (FileInfoExists(fileInfo))
                {
                    // Convert.ToInt32 throws OverflowException for files longer than int.MaxValue
                    // bytes, and the catch turns that into null.
                    int length = System.Convert.ToInt32(GetFileLength(fileInfo));
                    // FileShare.ReadWrite lets the file be read while another process still has it
                    // open for writing.
                    System.IO.FileStream stream = new System.IO.FileStream(fileFullName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                    byte[] buffer = new byte[length];
                    stream.Read(buffer, 0, buffer.Length);
                    stream.Dispose();
                    result = buffer;
                }
                else
                {
                    result = null;
                }
            }
            catch
            {
                // A missing file and any read error both give null, so callers cannot tell them
                // apart.
                result = null;
            }
            return result;
        }
        /// <summary>
        /// 功能：页面代码转换GB2312（UTF-8，KOI8）
        /// </summary>
        /// <returns>转换后的字符串</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ConvertCode(string str, System.Text.Encoding SourceEncoding, System.Text.Encoding DestEncoding)
        {
            // The string is encoded with the source encoding, those bytes are converted into the
            // destination encoding, and the result is decoded by it; characters the destination
            // lacks are replaced per that encoding's fallback, and a null str throws.
            byte[] sourceBytes = SourceEncoding.GetBytes((char[])GetCharArray(str));
            byte[] destBytes = System.Text.Encoding.Convert(SourceEncoding, DestEncoding, sourceBytes);
            return (string)GetStringFromBytes(DestEncoding, destBytes);
        }
        /// <summary>
        /// 功能：转换DataSet为二进制数组
        /// </summary>
        /// <returns>二进制数组</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] Serialize(System.Data.DataSet ds)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Setting RemotingFormat on the caller's DataSet changes that object itself and makes
            // it write its tables in binary instead of as XML inside the stream.
            ds.RemotingFormat = System.Data.SerializationFormat.Binary;
            formatter.Serialize(stream, ds);
            byte[] buffer = stream.ToArray();
            stream.Close();
            DisposeStream(stream);
            return buffer;
        }
        /// <summary>
        /// 功能：转换二进制数组为DataSet
        /// </summary>
        /// <returns>DataSet</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal System.Data.DataSet deSerializeDataSet(byte[] binaryData)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream(binaryData);
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Formatter errors are not caught and reach the caller; only a result that is null or
            // not a DataSet is turned into null.
            object obj = formatter.Deserialize(stream);
            if (!(obj is System.Data.DataSet))
            {
                return null;
            }
            return (System.Data.DataSet)obj;
        }
        /// <summary>
        /// 功能：读取文本文件
        /// </summary>
        /// <returns>文件内容</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ReadTextFile(string FullPath)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(FullPath);
            if (!fileInfo.Exists)
            {
                // A missing file gives an empty string, the same as an existing empty file; open
                // and read errors are not caught.
                return "";
            }
            System.IO.FileStream stream = System.IO.File.Open(FullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            // Encoding.Default is the platform default (the ANSI code page on .NET Framework,
            // UTF-8 on .NET Core and later), though StreamReader still switches to the encoding
            // named by a byte order mark at the start of the file.
            System.IO.TextReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.Default);
            string text = (string)ReadToEndOf(reader);
            reader.Close();
            DisposeReader(reader);
            stream.Close();
            stream.Dispose();
            return text;
        }
        /// <summary>
        /// 功能：读取文本文件
        /// </summary>
        /// <returns>文件内容</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ReadTextFile(string FullPath, System.Text.Encoding encod)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(FullPath);
            if (!fileInfo.Exists)
            {
                return "";
            }
            System.IO.FileStream stream = (System.IO.FileStream)OpenFile(FullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            // The given encoding is used unless the file starts with a byte order mark, which
            // StreamReader detects and prefers by default.
            System.IO.TextReader reader = new System.IO.StreamReader(stream, encod);
            string text = reader.ReadToEnd();
            reader.Close();
            DisposeReader(reader);
            stream.Close();
            stream.Dispose();
            return text;
        }
        /// <summary>
        /// 功能：写入文本文件（创建文件）
        /// </summary>
        /// <returns>是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool WriteTextFileCreate(string FullPath, string str)
        {
            bool result;
            try
            {
                // FileMode.Create truncates any existing file; a StreamWriter without an encoding
                // writes UTF-8 with no byte order mark, and WriteLine adds a newline after str.
                System.IO.FileStream stream = System.IO.File.Open(FullPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
                System.IO.TextWriter writer = new System.IO.StreamWriter(stream);
                writer.WriteLine(str);
                // Closing the writer flushes the buffered text and closes the stream it wraps, so
                // the disposals after it have nothing left to release.
                CloseWriter(writer);
                DisposeWriter(writer);
                stream.Dispose();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 功能：写入文本文件（在文件后面追加）
        /// </summary>
        /// <returns>是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool WriteTextFileAppend(string FullPath, string str)
        {
            bool result;
            try
            {
                // FileMode.Append creates a missing file and positions at the end of an existing
                // one, and it only accepts write access.
                System.IO.FileStream stream = System.IO.File.Open(FullPath, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
                System.IO.TextWriter writer = new System.IO.StreamWriter(stream);
                writer.WriteLine(str);
                // Closing the writer also flushes it and closes the file stream it wraps.
                CloseWriter(writer);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        #region 内置方法
        /// <summary>
        /// OpenSubKey returns null when the subkey does not exist, which both registry methods test
        /// for.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenSubKey(object key, object name, bool writable)
        {
            return ((Microsoft.Win32.RegistryKey)key).OpenSubKey((string)name, writable);
        }

        /// <summary>
        /// GetValue returns null for a missing value name, and ReadRegedit uses that as its
        /// not-found test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRegistryValue(object key, object name)
        {
            return ((Microsoft.Win32.RegistryKey)key).GetValue((string)name);
        }

        /// <summary>
        /// Used on both the success and the failure paths of the serialization methods, after any
        /// writing on the stream is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object stream)
        {
            ((System.IO.Stream)stream).Close();
        }

        /// <summary>
        /// A wrong argument type fails with InvalidCastException before anything is written to the
        /// stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SerializeWith(object formatter, object stream, object graph)
        {
            ((System.Runtime.Serialization.IFormatter)formatter).Serialize((System.IO.Stream)stream, graph);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeStream(object stream)
        {
            ((System.IO.Stream)stream).Dispose();
        }

        /// <summary>
        /// Only Message is returned, so inner exceptions and the stack trace do not appear in
        /// Serialize's failure text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object exception)
        {
            return ((Exception)exception).Message;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DeserializeWith(object formatter, object stream)
        {
            return ((System.Runtime.Serialization.IFormatter)formatter).Deserialize((System.IO.Stream)stream);
        }

        /// <summary>
        /// File.Exists returns false instead of throwing for null, empty or invalid paths and for
        /// paths the caller cannot read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path)
        {
            return System.IO.File.Exists((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteBytes(object stream, object buffer, int offset, int count)
        {
            ((System.IO.Stream)stream).Write((byte[])buffer, offset, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FlushStream(object stream)
        {
            ((System.IO.Stream)stream).Flush();
        }

        /// <summary>
        /// Exists reflects state cached by the FileInfo rather than a fresh check on every access,
        /// and it is false for a directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileInfoExists(object fileInfo)
        {
            return ((System.IO.FileSystemInfo)fileInfo).Exists;
        }

        /// <summary>
        /// Length throws for a missing file, which is why GetByteByFilePath checks existence first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetFileLength(object fileInfo)
        {
            return ((System.IO.FileInfo)fileInfo).Length;
        }

        /// <summary>
        /// A null string throws NullReferenceException here, before any encoding work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCharArray(object str)
        {
            return ((string)str).ToCharArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStringFromBytes(object encoding, object bytes)
        {
            return ((System.Text.Encoding)encoding).GetString((byte[])bytes);
        }

        /// <summary>
        /// Reads from the reader's current position to the end of the stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadToEndOf(object reader)
        {
            return ((System.IO.TextReader)reader).ReadToEnd();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeReader(object reader)
        {
            ((System.IO.TextReader)reader).Dispose();
        }

        /// <summary>
        /// Returns the opened FileStream as object; ReadTextFile casts it back before wrapping it
        /// in a reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenFile(object path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share)
        {
            return System.IO.File.Open((string)path, mode, access, share);
        }

        /// <summary>
        /// Closing a StreamWriter flushes it and closes its underlying stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseWriter(object writer)
        {
            ((System.IO.TextWriter)writer).Close();
        }

        /// <summary>
        /// Called after CloseWriter, where Dispose releases nothing more.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeWriter(object writer)
        {
            ((System.IO.TextWriter)writer).Dispose();
        }
        #endregion
    }
}
