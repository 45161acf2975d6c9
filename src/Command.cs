/*
 * Provides two launcher helpers. HttpPost sends a form POST and reports success and the response
 * text through out parameters instead of throwing. CheckUpdate compares dotted versions to decide
 * whether an update is due. HttpPost reads the body through ReadBody for both normal and error
 * responses.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace MuLauncher
{
    static class Command
    {
        //提交表单, 不抛异常
        public static void HttpPost(string url, byte[] data, out bool succ, out string res)
        {
            // succ stays false on every path except a 2xx response, so callers can rely on it
            // after any exception.
            succ = false;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Integer division buckets the status code: 204 / 100 = 2 counts as success,
                    // while 302 / 100 = 3 does not.
                    succ = (int)response.StatusCode / 100 == 2;
                    res = ReadBody(response);
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                // A non-2xx status arrives here with a response attached. res then carries the
                // server's body, so a 500 answer of "server busy" becomes res, and succ stays
                // false.
                res = ReadBody(e.Response);
            }
            catch (Exception e)
            {
                // Any other failure, such as a refused connection or a null data array, returns
                // only the exception message.
                res = e.Message;
            }
        }

        static string ReadBody(WebResponse response)
        {
            // The body is always decoded as UTF-8, and disposing the reader also closes the
            // response stream.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        //远程版本较新时返回true, 缺少的部分按0计
        public static bool CheckUpdate(string localVersion, string remoteVersion)
        {
            string[] local = localVersion.Split('.');
            string[] remote = remoteVersion.Split('.');
            for (int i = 0; i < Math.Max(local.Length, remote.Length); i++)
            {
                int localPart = i < local.Length ? int.Parse(local[i]) : 0;
                int remotePart = i < remote.Length ? int.Parse(remote[i]) : 0;
                if (localPart != remotePart)
                    return remotePart > localPart;
            }
            return false;
        }
    }
}
