/*
 * Holds static helpers shared by the launcher: query-string parsing and building, account logging,
 * timestamps, an MD5-based machine identifier, JSON normalising, and paths to a game's files. All
 * game paths start at the launcher's base directory and add the folder name that
 * ServerController.Instance.GetXmlName returns for a game id.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace MuLauncher
{
    static class Utils
    {
        //链接参数转为JObject
        public static JObject ParseParam(string url)
        {
            JObject param = new JObject();
            int queryIndex = url.IndexOf('?');
            // Without a '?' the whole string is treated as the query, so an empty string yields
            // one empty piece, which is skipped, and an empty object.
            string query = queryIndex >= 0 ? url.Substring(queryIndex + 1) : url;
            foreach (string piece in query.Split('&'))
            {
                int eqIndex = piece.IndexOf('=');
                if (eqIndex < 0)
                    continue;
                // Only the first '=' splits a piece, so "a=b=c" gives key a and value "b=c". A
                // repeated key keeps its last value. UrlDecode turns %2B into '+' and %20 into a
                // space.
                param[WebUtility.UrlDecode(piece.Substring(0, eqIndex))] = WebUtility.UrlDecode(piece.Substring(eqIndex + 1));
            }
            return param;
        }

        //在启动器目录下记录注册的账号
        public static void SaveAccount(string fileName, string username, string password)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            // The text is appended rather than overwritten, so every registration stays in the
            // file in call order.
            File.AppendAllText(path, "账号：" + username + Environment.NewLine + "密码：" + password + Environment.NewLine, Encoding.UTF8);
        }

        public static string GetTimestamp()
        {
            // Returns whole seconds since the Unix epoch as a decimal string, for example
            // "1700000000".
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }

        //本机标识: 第一块有MAC地址的网卡, 没有则用计算机名
        public static string GetUUID()
        {
            // Takes the first interface whose address string is non-empty. Interfaces without a
            // physical address give an empty string and are passed over.
            string mac = NetworkInterface.GetAllNetworkInterfaces()
                .Select(card => card.GetPhysicalAddress().ToString())
                .FirstOrDefault(address => address.Length > 0);
            return Md5(mac ?? Environment.MachineName, false);
        }

        public static string Md5(string text, bool upper)
        {
            using (MD5 md5 = MD5.Create())
            {
                // BitConverter writes the bytes as uppercase pairs joined by dashes, so removing
                // the dashes leaves 32 uppercase hex characters.
                string hex = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
                return upper ? hex : hex.ToLower();
            }
        }

        //null值写为空
        public static string BuildQuery(Dictionary<string, string> dic)
        {
            // Only the values are URL-encoded. Keys go in raw, and the pairs follow the
            // dictionary's enumeration order.
            return string.Join("&", dic.Select(pair => pair.Key + "=" + WebUtility.UrlEncode(pair.Value ?? "")));
        }

        //单个对象包成一项的数组
        public static JArray GetHttpJson(string text)
        {
            JToken json = JToken.Parse(text);
            // A top-level object or single value becomes a one-item array, so callers can always
            // iterate the result.
            return json as JArray ?? new JArray(json);
        }

        //游戏安装目录, 即启动器目录
        public static string getGamePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string GetGameDirectoryName(string gameId)
        {
            return ServerController.Instance.GetXmlName(gameId);
        }

        public static string getGameStartPath(string gameId, string gameName)
        {
            return Path.Combine(getGamePath(), GetGameDirectoryName(gameId), gameName + ".exe");
        }

        public static string getGameVersionPath(string gameId)
        {
            // Plain concatenation puts the version file beside the game folder, not inside it. A
            // folder named Mu2 gives the base directory plus "Mu2_version.txt".
            return getGamePath() + GetGameDirectoryName(gameId) + "_version.txt";
        }
    }
}
