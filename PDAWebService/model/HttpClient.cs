/*
 * Static helpers that send HTTP requests through WebRequest and return the response body as a
 * string, plus an MD5 signing routine. postData and Get catch failures and return error text in
 * place of a body, so callers see success and failure in the same string. RequestPost, by
 * contrast, lets exceptions reach its caller. Sign builds its input from the secret and the JSON,
 * hashes it with encryptMD5 and formats the digest with byte2hex. No state is kept between calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.IO;

namespace PDAWebService.model
{
    public class HttpClient
    {
        #region post

        /// <summary>
        /// 实现post的http请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string postData(string url, string data)
        {
            // result is set on every path: the response text, a WebException message, or the full
            // text of any other exception.
            string result;
            try
            {
                WebRequest request = WebRequest.Create(url);
                HttpWebRequest httpRequest = request as HttpWebRequest;
                httpRequest.KeepAlive = true;
                // Timeout is in milliseconds, so 300000 allows five minutes.
                httpRequest.Timeout = 300000;
                httpRequest.Method = "POST";

                // ContentLength must be the UTF-8 byte count, not the character count: the two
                // characters 中文 encode to 6 bytes, so data.Length (2) would not match.
                byte[] postData = System.Text.Encoding.UTF8.GetBytes(data);
                httpRequest.ContentType = "application/x-www-form-urlencoded";
                httpRequest.ContentLength = postData.Length;
                Stream requestStream = httpRequest.GetRequestStream();
                requestStream.Write(postData, 0, postData.Length);

                requestStream.Close();

                WebResponse webResponse = httpRequest.GetResponse();

                HttpWebResponse httpResponse = webResponse as HttpWebResponse;

                Stream responseStream = httpResponse.GetResponseStream();
                StreamReader sr = new StreamReader(responseStream, System.Text.Encoding.UTF8);
                result = sr.ReadToEnd();
                sr.Close();

                responseStream.Close();
                webResponse.Close();
                request.Abort();
            }
            catch (WebException e)
            {
                // Only the exact English text of a 500 reply is swapped for a Chinese server-error
                // message; other WebException messages, such as timeouts, are returned unchanged.
                result = e.Message.Replace("The remote server returned an error: (500) Internal Server Error.", "服务器错误，无法连接服务器");
            }
            catch (Exception e)
            {
                // This also covers the case where the as-cast above gives null for a non-HTTP URL
                // and the next member access throws.
                result = e.ToString();
            }
            return result;
        }

        /// <summary>
        /// 创建POST方式的HTTP请求
        /// </summary>
        /// <param name="url">请求的URL</param>
        /// <param name="json">随同请求POST的JSON内容</param>
        /// <returns></returns>
        public static string RequestPost(string url, string json)
        {

            // There is no try/catch here: a bad URL, a network failure or a non-success status
            // throws to the caller, unlike in postData.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "POST";

            // StreamWriter encodes as UTF-8 by default, and the using block closes it before
            // GetResponse so the full body is sent first.
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                streamWriter.Write(json);
                streamWriter.Flush();
                streamWriter.Close();
            }

            var httpResponse = (HttpWebResponse)request.GetResponse();
            using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
            {
                var result = streamReader.ReadToEnd();
                return result;
            } 
        }

        #endregion

        #region get

        /// <summary>
        /// GET方式获取信息
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="oauthHeader">授权信息</param>
        /// <returns>响应结果</returns>
        public static string Get(string url, string oauthHeader = "")
        {
            var result = string.Empty;
            // The request is created outside the try, so a malformed URL throws to the caller
            // instead of coming back as text.
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;

            // With the default empty oauthHeader no Authorization header is sent; a non-empty
            // value is placed in that header verbatim.
            if (!string.IsNullOrEmpty(oauthHeader))
            {
                req.Headers.Set(HttpRequestHeader.Authorization, oauthHeader);
            }
            // A WebProxy with no address makes the request go straight to the host, bypassing the
            // system default proxy.
            WebProxy defaultProxy = new WebProxy();
            req.Proxy = defaultProxy;
            req.Method = "GET";
            req.ContentType = "application/x-www-form-urlencoded";

            HttpWebResponse response = null;
            Stream myResponseStream = null;
            StreamReader myStreamReader = null;
            try
            {
                response = req.GetResponse() as HttpWebResponse;
                myResponseStream = response.GetResponseStream();
                myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
                result = myStreamReader.ReadToEnd();
            }
            catch (Exception ex)
            {
                // The exception message replaces the body, and the finally block still runs before
                // the method returns.
                return ex.Message;
            }
            finally
            {
                // Each resource is closed only if it was created, in the order reader, stream,
                // response, so a failure partway through still releases whatever exists.
                if (myStreamReader != null)
                {
                    myStreamReader.Close();
                }
                if (myResponseStream != null)
                {
                    myResponseStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return result;
        }

        #endregion

        #region 签名方式

        /// <summary>
        /// 生成签名
        /// </summary>
        /// <param name="secret">API授权码</param>
        /// <param name="json">数据内容</param>
        /// <returns></returns>
        public static string Sign(string secret, string json)
        {
            // The MD5 input is secret + json + secret: secret k and json {} give k{}k, encoded as
            // UTF-8.
            StringBuilder sb = new StringBuilder();
            sb.Append(secret);
            sb.Append(json.ToString());
            sb.Append(secret);
            byte[] bytes = encryptMD5(sb.ToString());
            return byte2hex(bytes);
        }

        /// <summary>
        /// 对指定字符串计算MD5哈希
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static byte[] encryptMD5(string data)
        {
            // Returns null when hashing throws, since the empty catch leaves b_source at its
            // initial null.
            byte[] b_source = null;
            try
            {
                // 实例化MD5CryptoServiceProvider对象
                MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
                b_source = md5CSP.ComputeHash(Encoding.UTF8.GetBytes(data));
            }
            catch { }
            return b_source;
        }

        /// <summary>
        /// 将byte数组转换成16进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static string byte2hex(byte[] bytes)
        {
            // Each byte gives two characters, high nibble first: 0xAF gives 10 and 15, that is A
            // then F, so a 16-byte MD5 digest becomes 32 uppercase characters.
            string digital = "0123456789ABCDEF";
            String hexStr = string.Empty;
            for (int i = 0; i < bytes.Length; i++)
            {
                hexStr = hexStr + digital.Substring(0x0F & (bytes[i] >> 4), 1) + digital[bytes[i] & 0x0F];
            }

            return hexStr;
        }

        #endregion

    }
}
