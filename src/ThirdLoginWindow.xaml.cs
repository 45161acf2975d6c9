using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace MuLauncher
{
    public partial class ThirdLoginWindow : Window
    {
        SDKController SDK;

        ServerController _serverInstance;
        Delegate _loginDel;
        public ThirdLoginWindow(Delegate del)
        {
            InitializeComponent();
            _loginDel = del;
            InitUI();
        }

        void InitUI()
        {
            this.ShowInTaskbar = false;
            SDK = SDKController.Instance;
            _serverInstance = ServerController.Instance;
        }

        private void WebViewLogin_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            string navUrl = e.Uri.ToString();
            //根据这个函数设置Silent属性为True，就会隐藏错误信息。  
            SetWebBrowserSilent(sender as WebBrowser, true);
            string logUrl = navUrl;
            int queryIndex = navUrl.IndexOf('?');
            if (queryIndex >= 0)
                logUrl = navUrl.Substring(0, queryIndex);
            Console.WriteLine("url = " + logUrl);
            if(navUrl.IndexOf("is_reg=1" )  >= 0)
            {
                JObject param = Utils.ParseParam(navUrl);
                if (param == null || param.Count < 1)
                    return;
                string username = "";
                string password = "";
                if (param.ContainsKey("username"))
                    username = (string)param.GetValue("username");
                if (param.ContainsKey("password"))
                    password = (string)param.GetValue("password");
                if (!_serverInstance._isNetbar)
                    Utils.SaveAccount("天使之战账号.txt", username, password);
            }
            if (SDK.CheckWebParams(navUrl))
            {
                this.Dispatcher.Invoke(_loginDel);
            }  
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch
            {

            }
        }

        private void DomainWeb_LoadCompleted(object sender, NavigationEventArgs e)
        {
            SetWebBrowserSilent(sender as WebBrowser, true); 
        }

        /// <summary> 
        /// 设置此浏览器是否应显示脚本错误 
        /// </summary> 
        /// <param name="webBrowser">WebBrowser控件</param> 
        /// <param name="silent">是否应显示脚本错误</param> 
        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;
            object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
            if (objComWebBrowser == null) return;
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { silent });
        }
    }
}
