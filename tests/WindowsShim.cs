// Test-only shim for the two WPF names that the non-window sources use. It lets them compile on
// Linux and records the last text that MessageBox.Show received.
namespace System.Windows
{
    public class Window
    {
    }

    public static class MessageBox
    {
        public static string LastText { get; set; }

        public static void Show(string text, string caption)
        {
            LastText = text;
        }
    }
}
