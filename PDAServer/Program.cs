using System;

namespace PDAServer
{
    /// <summary>
    /// PDAServer.exe [server user password]: with arguments saves them as the DBConfig the service
    /// reads (the password encrypted); without, prints the settings it has.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            CodeConfig.Load();
            DBConfig.Load();
            if (args.Length == 3)
            {
                DBConfig.Server = args[0];
                DBConfig.UID = args[1];
                DBConfig.PWD = new Security().Encrypt(args[2]);
                DBConfig.Save();
            }
            else if (args.Length != 0)
            {
                Console.Error.WriteLine("usage: PDAServer.exe [server user password]");
                return 1;
            }
            Console.WriteLine("data0=" + CodeConfig.data0);
            Console.WriteLine("data1=" + CodeConfig.data1);
            Console.WriteLine("Server=" + DBConfig.Server);
            Console.WriteLine("UID=" + DBConfig.UID);
            Console.WriteLine("PWD=" + (DBConfig.PWD == null ? "" : new Security().Decrypt(DBConfig.PWD)));
            return 0;
        }
    }
}
