using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using LitJson;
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

        /// <summary>Sets the service on the account database, as a PDA does after choosing its account.</summary>
        public static void UseAccount()
        {
            Assert.Equal("true", Post("Get_AcctCnnStr", "result", "{\"AccountDB\":\"AIS_PDA01\"}"));
        }

        /// <summary>A value as the service sends it.</summary>
        public static string Enc(string value)
        {
            return PDAWebService.Common.Encrypt(value, PDAWebService.Common.key);
        }

        /// <summary>A value as the service sends it, as a JSON string.</summary>
        public static string EncJson(string value)
        {
            return "\"" + Enc(value) + "\"";
        }

        /// <summary>The reply holds each part.</summary>
        public static void Has(string reply, params string[] parts)
        {
            foreach (string part in parts)
                Assert.Contains(part, reply);
        }

        /// <summary>The JSON reply of a web method called with the JSON condition (or none).</summary>
        public static JsonData Reply(string method, string json = null)
        {
            return JsonMapper.ToObject(json == null ? Post(method) : Post(method, "result", json));
        }

        /// <summary>The reply's DataJson.Data.</summary>
        public static JsonData Data(string method, string json = null)
        {
            return Reply(method, json)["DataJson"]["Data"];
        }

        /// <summary>A query on the account database.</summary>
        public static DataTable Query(string sql, params SqlParameter[] parameters)
        {
            var table = new DataTable();
            using (var adapter = new SqlDataAdapter(sql, AcctCnnStr))
            {
                adapter.SelectCommand.Parameters.AddRange(parameters);
                adapter.Fill(table);
            }
            return table;
        }

        /// <summary>Each row of a query as its values joined by separator, decimals without trailing zeros.</summary>
        public static string[] Rows(string sql, string separator)
        {
            return Query(sql).Rows.Cast<DataRow>().Select(r => string.Join(separator,
                r.ItemArray.Select(v => v is decimal ? ((decimal)v).ToString("0.####", CultureInfo.InvariantCulture) : v.ToString()))).ToArray();
        }

        /// <summary>The first value of a query's only row.</summary>
        public static object Scalar(string sql)
        {
            return Query(sql).Rows.Cast<DataRow>().Single()[0];
        }

        /// <summary>The first value of a query's only row, as a number.</summary>
        public static decimal Num(string sql)
        {
            return Convert.ToDecimal(Scalar(sql));
        }

        /// <summary>A save of data (' for ") that the method refuses, such as a line with a value that is no number: its failure reply, and no bill of the type written.</summary>
        public static void SaveRefused(string method, int tranType, string json)
        {
            string bills = "SELECT COUNT(*) FROM ICStockBill WHERE FTranType = " + tranType;
            decimal before = Num(bills);
            JsonData data = Data(method, json.Replace('\'', '"'));
            Assert.False((bool)data["IsSucess"]);
            Assert.Null(data["BillID"]);
            Assert.Equal(before, Num(bills));
        }

        /// <summary>The stock of an item in a stock and place, in base units.</summary>
        public static decimal Inventory(int item, int stock, int place)
        {
            return Num("SELECT ISNULL(SUM(FQty), 0) FROM ICInventory WHERE FItemID = " + item + " AND FStockID = " + stock + " AND FStockPlaceID = " + place);
        }
    }
}
