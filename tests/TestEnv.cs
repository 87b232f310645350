using System;
using System.Collections.Specialized;
using System.Net;
using System.Xml.Linq;
using Xunit;

// The tests share one database stand-in and one started service: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Where the tests find what scripts/start.sh started.</summary>
    public static class TestEnv
    {
        public static readonly string Server = "127.0.0.1," + (Environment.GetEnvironmentVariable("PDA_SQL_PORT") ?? "14330");
        public const string User = "sa";
        public const string Password = "PdaSa#2026";
        public static readonly string Url = Environment.GetEnvironmentVariable("PDA_URL") ?? "http://127.0.0.1:8088/PDAService.asmx";

        public static string CnnStr(string database)
        {
            return "data source=" + Server + ";initial catalog=" + database + ";uid=" + User + ";pwd=" + Password + ";Connect Timeout=5;MultipleActiveResultSets=true;";
        }

        public static string CtlCnnStr { get { return CnnStr("AcctCtl_KEE"); } }
        public static string AcctCnnStr { get { return CnnStr("AIS_PDA01"); } }

        /// <summary>Calls a web method by HTTP POST, as a PDA does, with name/value pairs; returns the reply's value.</summary>
        public static string Post(string method, params string[] nameValues)
        {
            var form = new NameValueCollection();
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                form.Add(nameValues[i], nameValues[i + 1]);
            using (var client = new WebClient())
            {
                client.Encoding = System.Text.Encoding.UTF8;
                byte[] reply = client.UploadValues(Url + "/" + method, form);
                return XDocument.Parse(System.Text.Encoding.UTF8.GetString(reply)).Root.Value;
            }
        }
    }
}
