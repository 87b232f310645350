/*
 * Tests that settings survive a save and a reload. The first Program.Main call gets server, user
 * and password arguments and stores them, together with the two CodeConfig values saved just
 * before it. The static fields are then cleared, and a second Main call with no arguments has to
 * read everything back and print the password line.
 */
using System;
using System.IO;
using PDAServer;
using Xunit;

namespace Tests
{
    public class PDAServerTests
    {
        [Fact]
        public void SavedSettingsLoadBackAsTheServiceReadsThem()
        {
            // The ini folder under AppPath must exist before anything is saved, because
            // DBConfig.txt is read from it below.
            Directory.CreateDirectory(CodeConfig.AppPath() + "ini");
            CodeConfig.data0 = "A";
            CodeConfig.data1 = "B=1";
            CodeConfig.Save();
            Assert.Equal(0, Program.Main(new[] { TestEnv.Server, TestEnv.User, TestEnv.Password }));
            string stored = File.ReadAllText(CodeConfig.AppPath() + @"ini\DBConfig.txt");
            // The stored file must not hold the password as plain text. The later check decrypts
            // DBConfig.PWD to get the password back.
            Assert.DoesNotContain(TestEnv.Password, stored);

            // Nulling the statics means the asserts below can pass only if the no-argument Main
            // loads the values again.
            CodeConfig.data0 = CodeConfig.data1 = DBConfig.Server = DBConfig.PWD = null;
            var output = new StringWriter();
            Console.SetOut(output);
            try { Assert.Equal(0, Program.Main(new string[0])); }
            finally { Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true }); }
            Assert.Equal("A", CodeConfig.data0);
            Assert.Equal("B=1", CodeConfig.data1);
            Assert.Equal(TestEnv.Server, DBConfig.Server);
            Assert.Equal(TestEnv.Password, new Security().Decrypt(DBConfig.PWD));
            Assert.Contains("PWD=" + TestEnv.Password, output.ToString());
        }
    }
}
