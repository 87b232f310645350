/*
 * Holds two static string settings and persists them as key=value lines in ini\CodeConfig.txt
 * under the parent of the application's base directory; Load fills the properties from that file,
 * and Save overwrites it with their current values.
 */
using System;
using System.IO;

namespace PDAServer
{
    public class CodeConfig
    {
        /// <summary>
        /// Computed once when the class is first used; if AppPath returns empty, the path becomes
        /// relative to the current directory.
        /// </summary>
        private static string file = AppPath() + @"ini\CodeConfig.txt";

        public static string AppPath()
        {
            try
            {
                // For a base directory C:\App\bin\, this yields C:\App\; at a drive root Parent is
                // null, the access throws, and the catch returns empty.
                return new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName + "\\";
            }
            catch (Exception)
            {
                return "";
            }

        }


        public static string data0 { get; set; }
        public static string data1 { get; set; }


        public static bool Load()
        {
            // A missing file returns false and leaves both properties unchanged.
            if (File.Exists(file))
            {
                FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader reader = new StreamReader(stream);

                while (reader.Peek() != -1)
                {
                    string line = reader.ReadLine();

                    // Splitting at the first '=' only, "data0=a=b" stores "a=b"; lines without '='
                    // are skipped, and a repeated key keeps its last value.
                    string[] parts = line.Split(new char[] { '=' }, 2);
                    if (parts.Length > 1)
                    {
                        switch (parts[0])
                        {
                            case "data0":
                                data0 = parts[1];
                                break;
                            case "data1":
                                data1 = parts[1];
                                break;
                            default:
                                break;
                        }
                    }
                }
                reader.Close();
                stream.Close();
                return true;
            }
            return false;

        }

        public static void Save()
        {
            string path = AppPath() + @"ini\CodeConfig.txt";
            // A null property is written as nothing after '=', so a later Load reads it back as an
            // empty string.
            string content = "data0=" + data0 + Environment.NewLine + "data1=" + data1;
            // FileMode.Create truncates an existing file, but the ini folder must already exist.
            FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(content);
            writer.Close();
            stream.Close();
        }
    }
}
