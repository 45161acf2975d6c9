/*
 * Singleton account helper that works with the shared ServerController and SDKController.
 * CheckWebParams reads a web callback URL and copies the user id, login time and signature into
 * SDKController. ReportData builds a signed device-data query and posts it to reportUrl, showing
 * the response text in a message box when the post fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace MuLauncher
{
    /// <summary>
    /// Holds its own references to the ServerController and SDKController singletons, taken once in
    /// the constructor.
    /// </summary>
    class NorveFenSDK
    {
        private string _token { get; set; }
        private string _userName { get; set; }
        public string _phoneSessionid { get; set; }//手机获取验证码succ后返回,做验证使用
        private SDKController _SDKController;
        private ServerController _serverInstance;


        /// <summary>
        /// Built during type initialisation, so both other singletons are fetched at that moment.
        /// </summary>
        private static NorveFenSDK instance = new NorveFenSDK();
        public static NorveFenSDK Instance {
            get
            {
                return instance;
            }
        }

        public NorveFenSDK()
        {
            _serverInstance = ServerController.Instance;
            _SDKController = SDKController.Instance;
        }

        private string secret_key = "YOUR_SECRET_KEY";
        private string real_key = "YOUR_REAL_KEY";

        public string game_id = "YOUR_GAME_ID";
        private string forgetUrl = "http://passport.example/getpass.php";
        public string registUrl = "https://passport.example/pureclient/register.php";
        private string phoneUrl = " https://passport.example/pureclient/send_captcha.php";
        private string loginUrl = " https://passport.example/pureclient/login.php";
        public string reportUrl = "http://stats.example/api/tj.php";//报表
        private string userInfoUrl = " https://passport.example/api/getUserInfo.php";//获取用户信息

        //检测参数字符串
        public bool CheckWebParams(string url)
        {
            // Accepts only a non-empty URL that contains "do=entergame" and parses to at least one
            // parameter. Each of username, logintime and sign is copied when present, and absent
            // keys leave the old SDKController values in place. The result is true even if none of
            // the three keys is present. Any exception shows its message and gives false.
            try
            {
                if (url == null || url.Length < 1)
                    return false;
                if (url.IndexOf("do=entergame") < 0)
                    return false;

                JObject para = Utils.ParseParam(url);
                if (para == null || para.Count < 1)
                    return false;

                if (para.ContainsKey("username"))
                {
                    _SDKController._uid = (string)para.GetValue("username");

                }
                if (para.ContainsKey("logintime")) 
                {
                    _SDKController._regTime = (string)para.GetValue("logintime");
                }
                if (para.ContainsKey("sign")) 
                {
                    _SDKController._token = (string)para.GetValue("sign");
                }
               
                 return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "提示");
                return false;
            }
        }

        //获取忘记密码链接
        public string GetForgetUrl()
        {
            return forgetUrl;
        }

        //请求快速注册
        public bool RequestRegist(JObject data)
        {
            return false;
        }

        //获取手机验证码
        public bool GetPhoneCode(string phone)
        {
            return false;
        }

        //请求登录
        public bool RequestLogin(JObject data)
        {
            return false;
        }

        //请求上报
        public void ReportData(string type)
        {  
            string timestamp = Utils.GetTimestamp();
            string uuid = Utils.GetUUID();
            string key = "YOUR_REPORT_SIGN_KEY";
            // place_id from ServerController is sent as the referer and also feeds the signature.
            string referer = _serverInstance.place_id;

            // The signature covers key, game_id, uuid, referer and timestamp, joined in that
            // order. Changing any of these values or their order changes the sign.
            string sign = Utils.Md5(key + game_id + uuid + referer + timestamp,false);

            

            // Dictionary.Add throws on a repeated key, so each parameter name must appear once.
            Dictionary<String, String> dic = new Dictionary<String, String>();
            dic.Add("do", "device_data");
            dic.Add("referer", referer);
            dic.Add("game", game_id);
            dic.Add("union", "1");
            dic.Add("platform", "1");
            dic.Add("time", timestamp);
            dic.Add("device_imei", uuid);
            dic.Add("sign", sign);
            Console.WriteLine("referer::::::"+referer);
            string str = Utils.BuildQuery(dic);




            // The query string is sent as a UTF-8 request body.
            byte[] bytes = Encoding.UTF8.GetBytes(str);


            try 
            {
                bool succ=false;
                string res = "";
                Command.HttpPost(reportUrl,bytes, out succ, out res);

                if (succ)
                {
                    // On success the reply is parsed as a JSON array and only written to the
                    // console.
                    JArray json = Utils.GetHttpJson(res);
                    Console.WriteLine(json.ToString());


                }
                else
                {
                    // On failure the raw response text is shown to the user.
                    MessageBox.Show(res, "提示");

                }

            }
            catch{
            }
        }

        //获取切换账户链接
        public string GetfcmUrl()
        {
            return "";
        }

      

        //获取用户信息
        public bool GetUserInfo()
        {
            return false;
        }

        //检查登录验证码
        public bool CheckPhoneCode(string phoneCode, string sessionid)
        {
            return false;
        }

        //获取qq登录链接
        public string GetQQLoginUrl()
        {
            return "";
        }

        //qq登录检测参数
        public bool CheckQQLoginParams(string url)
        {
            return false;
        }

        //获取微信登录链接
        public string GetWXLoginUrl()
        {
            return "";
        }

        //获取渠道账户
        public bool RequestPlaceAccount()
        {
            return false;
        }

        //快速注册
        public bool RequestQuickRegist(Window window, Delegate del)
        {
            return false;
        }
    }
}
