// Stand-in for the message service client: each message becomes one file in a local outbox folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Kingdee.DRAVEZA.MobAppSer.XTService
{
    public class XTMsgHelper
    {
        /// <summary>
        /// The outbox: the PDA_OUTBOX environment variable, else "outbox" beside the application's
        /// folder (the run root, as the site and bin folders sit in it).
        /// </summary>
        private static string OutboxFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PDA_OUTBOX");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).FullName, "outbox");
                return folder;
            }
        }

        /// <summary>
        /// Delivers body to the open IDs of app: writes outbox/yyyyMMddHHmmssfff-guid.txt with the app,
        /// the recipients and the body. No recipients: false and a message in errMsg.
        /// </summary>
        public static bool SendXTMsg(XTMsgBody body, List<string> openIds, string app, out string errMsg)
        {
            errMsg = string.Empty;
            if (openIds == null || openIds.Count == 0)
            {
                errMsg = "no recipients";
                return false;
            }
            try
            {
                Directory.CreateDirectory(OutboxFolder);
                string file = Path.Combine(OutboxFolder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".txt");
                File.WriteAllText(file, "app=" + app + "\n"
                    + "to=" + string.Join(",", openIds.ToArray()) + "\n"
                    + "date=" + body.date + "\n"
                    + "title=" + body.title + "\n"
                    + "text=" + body.text + "\n"
                    + "url=" + body.url + "\n", Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }
    }
}
