using System;
using System.Windows;

namespace MuLauncher
{
    public partial class MainWindow : Window
    {
        ThirdLoginWindow _loginWindow;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            NorveFenSDK.Instance.ReportData("device_data");
            _loginWindow = new ThirdLoginWindow(new Action(OnLogin));
            _loginWindow.Owner = this;
            _loginWindow.WebViewLogin.Navigate(NorveFenSDK.Instance.registUrl);
            _loginWindow.Show();
        }

        //登录成功, 显示账号
        void OnLogin()
        {
            _loginWindow.Close();
            AccountText.Text = SDKController.Instance._uid;
        }
    }
}
