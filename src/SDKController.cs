namespace MuLauncher
{
    /// <summary>
    /// Process-wide singleton. It holds the account, login time and sign that the login page
    /// hands over. The constructor must not touch NorveFenSDK, whose constructor takes this one.
    /// </summary>
    class SDKController
    {
        public string _uid { get; set; }

        public string _regTime { get; set; }

        public string _token { get; set; }

        private static SDKController instance = new SDKController();
        public static SDKController Instance
        {
            get { return instance; }
        }

        //检测参数字符串
        public bool CheckWebParams(string url)
        {
            return NorveFenSDK.Instance.CheckWebParams(url);
        }
    }
}
