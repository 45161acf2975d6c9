/*
 * Checks that SDKController.CheckWebParams copies login values from an entergame URL and that
 * Utils.SaveAccount keeps each registration. Parallel runs are turned off for the whole assembly
 * because tests share singletons and global state such as SDKController.Instance and
 * MessageBox.LastText.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MuLauncher.Tests
{
    public class LoginTests
    {
        [Fact]
        public void EnterGameUrlCopiesLoginValues()
        {
            SDKController sdk = SDKController.Instance;

            // Decoding applies here: %20 gives "mu fan" and %2B gives "ab+cd".
            Assert.True(sdk.CheckWebParams("https://passport.example/login.php?do=entergame&username=mu%20fan&logintime=1700000000&sign=ab%2Bcd"));
            Assert.Equal("mu fan", sdk._uid);
            Assert.Equal("1700000000", sdk._regTime);
            Assert.Equal("ab+cd", sdk._token);

            // A URL without logintime or sign still succeeds and leaves the earlier time and token
            // in place.
            Assert.True(sdk.CheckWebParams("https://passport.example/login.php?do=entergame&username=other"));
            Assert.Equal("other", sdk._uid);
            Assert.Equal("1700000000", sdk._regTime);
            Assert.Equal("ab+cd", sdk._token);

            // Without do=entergame, or with an empty string, the call fails and no field changes.
            Assert.False(sdk.CheckWebParams("https://passport.example/login.php?username=third&sign=x"));
            Assert.False(sdk.CheckWebParams(""));
            Assert.Equal("other", sdk._uid);
            Assert.Equal("ab+cd", sdk._token);
        }

        [Fact]
        public void SaveAccountKeepsEveryRegistration()
        {
            string fileName = "天使之战账号.txt";
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            // Deleting the file first makes sure it holds only this test's two entries.
            File.Delete(path);
            try
            {
                Utils.SaveAccount(fileName, "first", "pass1");
                Utils.SaveAccount(fileName, "second", "pass2");

                Assert.Matches("first[\\s\\S]*pass1[\\s\\S]*second[\\s\\S]*pass2", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
