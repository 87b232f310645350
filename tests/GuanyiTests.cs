using System.Net;
using Xunit;

namespace Tests
{
    public class GuanyiTests
    {
        [Fact]
        public void WarehousesAfterLoginAndNoneForAWrongPassword()
        {
            string reply = TestEnv.Post("guanyierptest", "result", "email=pda%40example.com&password=pda123");
            Assert.Contains("\"success\":true", reply);
            Assert.Contains("\"code\":\"WH01\"", reply);
            Assert.Contains("\"code\":\"WH03\"", reply);
            // a login reply without appKey: the web method fails, as its code does
            Assert.Throws<WebException>(() => TestEnv.Post("guanyierptest", "result", "email=pda%40example.com&password=wrong"));
        }
    }
}
