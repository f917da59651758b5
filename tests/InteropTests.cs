using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using Interop.Office.Core;
using Microsoft.Win32;
using Xunit;

namespace Update.Tests
{
    public class ProcessStringTests
    {
        ProcessString ps = new ProcessString();

        [Fact]
        public void WideCharactersCountTwoColumns()
        {
            Assert.Equal(3, ps.GetStringLength("a中"));
        }

        [Fact]
        public void DecimalsArePadded()
        {
            Assert.Equal("1.500", ps.BackStringByDouble(1.5, 3));
            Assert.Equal("2.00", ps.BackStringByDouble(2.0, 2));
        }

        [Fact]
        public void RoundingToOneOrTwoDecimalsOnly()
        {
            Assert.Equal("2.46", ps.BackStringByDouble("2.456", 2));
            Assert.Equal("2.5", ps.BackStringByDouble("2.46", 1));
            Assert.Equal("2.456", ps.BackStringByDouble("2.456", 3));
            Assert.Equal("abc", ps.BackStringByDouble("abc", 2));
        }

        [Fact]
        public void TextIsCutIntoLinesByWidth()
        {
            Assert.Equal(new[] { "abc", "def", "" }, ps.CutUnicodeString("abcdef", 3));
            Assert.Equal(new[] { "a中", "b" }, ps.CutUnicodeString("a中b", 2));
        }
    }

    public class PublicMethodTests
    {
        PublicMethod pm = new PublicMethod();
        string folder = Path.Combine(Path.GetTempPath(), "pm-" + Guid.NewGuid().ToString("N"));

        public PublicMethodTests()
        {
            Directory.CreateDirectory(folder);
        }

        [Fact]
        public void TextIsCreatedAppendedAndRead()
        {
            string path = Path.Combine(folder, "a.txt");
            Assert.True(pm.WriteTextFileCreate(path, "one"));
            Assert.True(pm.WriteTextFileAppend(path, "two"));
            Assert.Equal("one" + Environment.NewLine + "two" + Environment.NewLine, pm.ReadTextFile(path));
            Assert.Equal("", pm.ReadTextFile(Path.Combine(folder, "none.txt")));
        }

        [Fact]
        public void ObjectsAndDataSetsGoToBytesAndFilesAndBack()
        {
            List<string> list = new List<string> { "a", "b" };
            Assert.Equal(list, (List<string>)pm.deSerialize(pm.Serialize((object)list)));

            DataSet ds = new DataSet("d");
            ds.Tables.Add("t").Columns.Add("c");
            ds.Tables[0].Rows.Add("v");
            Assert.Equal("v", pm.deSerializeDataSet(pm.Serialize(ds)).Tables["t"].Rows[0]["c"]);

            string path = Path.Combine(folder, "o.bin");
            Assert.Equal("", pm.Serialize(list, path));
            Assert.Equal(list, (List<string>)pm.deSerialize(path));
            Assert.Null(pm.deSerialize(Path.Combine(folder, "none.bin")));
        }

        [Fact]
        public void BytesGoToAFileAndBack()
        {
            string path = Path.Combine(folder, "b.bin");
            Assert.True(pm.WriteFileByByte(path, new byte[] { 1, 2, 3 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, pm.GetByteByFilePath(path));
            Assert.True(pm.WriteFileByByte(path, new byte[] { 4, 5, 6 }, 2));
            Assert.Equal(new byte[] { 4, 5 }, pm.GetByteByFilePath(path));
            Assert.Null(pm.GetByteByFilePath(Path.Combine(folder, "none.bin")));
        }

        [Fact]
        public void EncodingIsConverted()
        {
            Assert.Equal("héllo 中", pm.ConvertCode("héllo 中", Encoding.UTF8, Encoding.Unicode));
        }

        [Fact]
        public void RegistryValueIsWrittenThenRead()
        {
            // Windows has HKLM\Software from the start; Mono's registry only once it is created.
            Registry.LocalMachine.CreateSubKey("Software").Close();
            string own = "Software\\" + typeof(PublicMethod).GetField("KeyName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pm);
            if (Registry.LocalMachine.OpenSubKey(own) != null) Registry.LocalMachine.DeleteSubKeyTree(own);
            Assert.Equal("", pm.ReadRegedit("InstallPath"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(own));

            string value = Guid.NewGuid().ToString();
            Assert.Equal("4904", pm.WriteRegedit("InstallPath", value));
            Assert.Equal(value, pm.ReadRegedit("InstallPath"));
            Assert.Equal("", pm.ReadRegedit("NoSuchValue"));
        }
    }

    public class RarFileTests
    {
        rarFile rar = new rarFile();
        string folder = Path.Combine(Path.GetTempPath(), "rar-" + Guid.NewGuid().ToString("N"));
        string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WinRAR.log");

        public RarFileTests()
        {
            Directory.CreateDirectory(folder);
            File.Delete(log);
            string stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WinRAR.exe");
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("WinRAR.exe\\shell\\open\\command"))
            {
                key.SetValue("", "\"" + stub + "\" \"%1\"");
            }
        }

        string Log()
        {
            return File.ReadAllText(log).Trim();
        }

        [Fact]
        public void ArchiverRunsInTheRightFolderWithEachCommand()
        {
            string outDir = Path.Combine(folder, "out");
            Assert.Equal("", rar.unRAR(folder, "pack.rar", outDir));
            Assert.True(Directory.Exists(Path.Combine(outDir, "pack")));
            Assert.Equal(folder + " x pack.rar " + outDir + "\\pack", Log());

            File.Delete(log);
            string outDir2 = Path.Combine(folder, "out2");
            Assert.Equal("", rar.unRAR(folder, "pack.rar", outDir2, "name"));
            Assert.True(Directory.Exists(outDir2));
            Assert.Equal(folder + " x -s- pack.rar " + outDir2, Log());

            File.Delete(log);
            string saveDir = Path.Combine(folder, "save");
            rar.RARsave(folder, "pack.rar", saveDir, "a.txt");
            Assert.True(Directory.Exists(saveDir));
            Assert.Equal(folder + " a -m4 -r -- " + saveDir + "\\pack.rar a.txt", Log());

            File.Delete(log);
            string archive = Path.Combine(folder, "x.rar"), target = Path.Combine(folder, "x");
            typeof(rarFile).GetMethod("DecompressRAR", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(rar, new object[] { archive, target, false });
            Assert.True(Directory.Exists(target));
            Assert.EndsWith(" x -o+ -p1 -- " + archive + " " + target, Log());
        }

        [Fact]
        public void RARsave1DeletesTheSourceOnlyWhenTheArchiveExists()
        {
            string source = Path.Combine(folder, "src.txt"), archive = Path.Combine(folder, "src.rar");
            File.WriteAllText(source, "s");
            rar.RARsave1(source, archive, true);
            Assert.EndsWith(" a " + archive + " " + source, Log());
            Assert.True(File.Exists(source));

            File.WriteAllText(archive, "r");
            rar.RARsave1(source, archive, true);
            Assert.False(File.Exists(source));
        }

        [Fact]
        public void AFailingArchiverDeletesNothing()
        {
            string failing = Path.Combine(folder, "failing.sh");
            File.WriteAllText(failing, "#!/bin/sh\nexit 2\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + failing + "\"").WaitForExit();
            Registry.ClassesRoot.CreateSubKey("WinRAR.exe\\shell\\open\\command").SetValue("", "\"" + failing + "\" \"%1\"");
            string source = Path.Combine(folder, "src.txt"), archive = Path.Combine(folder, "src.rar");
            File.WriteAllText(source, "s");
            File.WriteAllText(archive, "r");

            rar.RARsave1(source, archive, true);
            Assert.True(File.Exists(source));
            typeof(rarFile).GetMethod("DecompressRAR", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(rar, new object[] { archive, Path.Combine(folder, "x"), true });
            Assert.True(File.Exists(archive));
        }

        [Fact]
        public void TheBundledArchiverIsUsedWhenNoneIsRegistered()
        {
            Registry.ClassesRoot.DeleteSubKeyTree("WinRAR.exe");
            string extra = Path.Combine(AllData.StartUpPath, "Extra");
            Directory.CreateDirectory(extra);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WinRAR.exe"), Path.Combine(extra, "WinRAR.exe"), true);
            try
            {
                string source = Path.Combine(folder, "src.txt"), archive = Path.Combine(folder, "src.rar");
                rar.RARsave1(source, archive, false);
                Assert.EndsWith(" a " + archive + " " + source, File.ReadAllText(Path.Combine(extra, "WinRAR.log")).Trim());
            }
            finally
            {
                Directory.Delete(extra, true);
            }
        }
    }
}
