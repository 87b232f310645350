/*
 * Checks the running service end to end by posting form fields to its web methods and comparing
 * the text value inside each XML reply. Account-scoped calls send a JSON condition that names the
 * account database, and the assertions depend on the seeded accounts, users and password. PostFrom
 * writes a raw HTTP request from a chosen loopback address, so the service sees a second client.
 * The account test relies on call order: the second client's choice comes between the default
 * client's choice and its later stock call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The first jobs of PDAService (005), called through the started service.</summary>
    public class ServiceTests
    {
        /// <summary>
        /// JSON condition that selects the first account database, sent by the account-scoped calls
        /// below.
        /// </summary>
        const string Acct = "{\"AccountDB\":\"AIS_PDA01\"}";

        [Fact]
        public void ConnectTestAnswersOneForOneAndMinusOneOtherwise()
        {
            Assert.Equal("1", TestEnv.Post("ConnectTest", "result", "1"));
            // Any value other than "1", here "0", must yield "-1".
            Assert.Equal("-1", TestEnv.Post("ConnectTest", "result", "0"));
        }

        [Fact]
        public void FileVersionIsThatOfPDAServerExe()
        {
            var info = FileVersionInfo.GetVersionInfo(typeof(PDAServer.Program).Assembly.Location);
            // The version is compared as major.minor.build, for example "1.2.3", with no revision
            // part.
            Assert.Equal(info.FileMajorPart + "." + info.FileMinorPart + "." + info.FileBuildPart, TestEnv.Post("GetFileVersion"));
        }

        [Fact]
        public void AccountsComeWithTheirNamesEncoded()
        {
            string reply = TestEnv.Post("GetAccts");
            Assert.Contains("\"FAcctNumber\":\"01\"", reply);
            Assert.Contains("\"FDBName\":\"AIS_PDA02\"", reply);
            // Account names arrive encrypted, so the regex takes the FAcctName that directly
            // follows the AIS_PDA01 entry. It is compared with TestEnv.Enc of the plain name. If
            // nothing matches, the captured value is empty and the equality fails.
            string name = Regex.Match(reply, "\"FDBName\":\"AIS_PDA01\",\"FAcctName\":\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal(TestEnv.Enc("PDA演示账套"), name);
        }

        [Fact]
        public void UsersListLeavesOutTheGroups()
        {
            string reply = TestEnv.Post("GetUsers", "result", Acct);
            Assert.Contains("\"FName\":\"PDA\"", reply);
            Assert.Contains("\"FName\":\"Administrator\"", reply);
            Assert.DoesNotContain("\"Guest\"", reply);
        }

        [Fact]
        public void ValidateUserTakesTheRightPasswordOnly()
        {
            string ok = TestEnv.Post("ValidateUser", "result", "{\"AccountDB\":\"AIS_PDA01\",\"UserID\":\"PDA\",\"PassWord\":\"pda2026\"}");
            Assert.Contains("\"FSucess\":true", ok);
            Assert.Contains("\"FUserID\":\"16395\"", ok);
            string wrong = TestEnv.Post("ValidateUser", "result", "{\"AccountDB\":\"AIS_PDA01\",\"UserID\":\"PDA\",\"PassWord\":\"admin\"}");
            Assert.Contains("\"FSucess\":false", wrong);
            // A failed login still returns FUserID, as an empty string.
            Assert.Contains("\"FUserID\":\"\"", wrong);
        }

        [Fact]
        public void AcctCnnStrIsSetForAnAccountAndFailsOnABadRequest()
        {
            Assert.Equal("true", TestEnv.Post("Get_AcctCnnStr", "result", Acct));
            // A bare database name that is not JSON is refused with "false".
            Assert.Equal("false", TestEnv.Post("Get_AcctCnnStr", "result", "AIS_PDA01"));
            // another PDA choosing another account set leaves this one on its own
            Assert.Equal("true", PostFrom("127.0.0.2", "Get_AcctCnnStr", "{\"AccountDB\":\"AIS_PDA02\"}"));
            // This call comes after the second client's choice, so its stock reply shows that the
            // default address kept its own account setting.
            Assert.Contains("\"FIsStockMgr\"", TestEnv.Post("Get_StockInfo"));
        }

        /// <summary>TestEnv.Post from another address, as a second PDA.</summary>
        static string PostFrom(string address, string method, string result)
        {
            var url = new Uri(TestEnv.Url + "/" + method);
            string body = "result=" + Uri.EscapeDataString(result);
            // Binding the local endpoint to the given address with port 0 lets the system pick the
            // port, and the service sees that address as the client.
            using (var client = new TcpClient(new IPEndPoint(IPAddress.Parse(address), 0)))
            {
                client.Connect(url.Host, url.Port);
                // HTTP/1.0 makes the server close the connection after replying, which lets
                // ReadToEnd below finish. Content-Length counts UTF-8 bytes, matching the bytes
                // written.
                byte[] request = Encoding.UTF8.GetBytes("POST " + url.AbsolutePath + " HTTP/1.0\r\nHost: " + url.Authority
                    + "\r\nContent-Type: application/x-www-form-urlencoded\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n\r\n" + body);
                client.GetStream().Write(request, 0, request.Length);
                string reply = new StreamReader(client.GetStream(), Encoding.UTF8).ReadToEnd();
                // Headers end at the first blank line. The XML body after it holds the method's
                // value as the root's text.
                return XDocument.Parse(reply.Substring(reply.IndexOf("\r\n\r\n") + 4)).Root.Value;
            }
        }
    }
}
