/*
 * Holds the database server and login that UEHelper builds its connection strings from, and
 * persists them as key=value lines in ini\DBConfig.txt under the parent of the application's base
 * directory, as CodeConfig does. PWD is kept as Security.Encrypt gives it.
 */
using System;
using System.IO;

namespace PDAServer
{
    public class DBConfig
    {
        private static string file = CodeConfig.AppPath() + @"ini\DBConfig.txt";

        public static string Server { get; set; }
        public static string UID { get; set; }
        public static string PWD { get; set; }

        public static bool Load()
        {
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int i = line.IndexOf('=');
                    if (i < 0)
                        continue;
                    string value = line.Substring(i + 1);
                    switch (line.Substring(0, i))
                    {
                        case "Server":
                            Server = value;
                            break;
                        case "UID":
                            UID = value;
                            break;
                        case "PWD":
                            PWD = value;
                            break;
                    }
                }
                return true;
            }
            return false;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "Server=" + Server + Environment.NewLine + "UID=" + UID + Environment.NewLine + "PWD=" + PWD);
        }
    }
}
