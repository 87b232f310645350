// Stand-in for the message service client: the message a SendXTMsg call sends.
namespace Kingdee.DRAVEZA.MobAppSer.XTService
{
    public class XTMsgBody
    {
        public string date { get; set; }
        public string title { get; set; }
        public string text { get; set; }
        public string url { get; set; }
    }
}
