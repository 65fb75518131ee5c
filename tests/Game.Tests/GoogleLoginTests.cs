/*
 * Calls LoginManager.GoogleSignIn, whose success and error callbacks each store their result and
 * set one event; the test waits up to five seconds, then checks the user's gender and locale and
 * their place in CreateDataJson.
 */
using System.Threading;
using BackendService;
using Xunit;

namespace Game.Tests
{
    public class GoogleLoginTests
    {
        [Fact]
        public void GoogleSignInPutsGenderAndLocaleInTheirOwnFieldsOfTheUserData()
        {
            User user = null;
            LoginManager.LoginError error = null;
            var done = new ManualResetEventSlim();

            new LoginManager().GoogleSignIn(u => { user = u; done.Set(); }, e => { error = e; done.Set(); });

            Assert.True(done.Wait(5000));
            Assert.Null(error);
            // GoogleLogin knows no gender (empty) and sends "?" as the locale.
            Assert.Equal(string.Empty, user.gender);
            Assert.Equal("?", user.locale);
            Assert.Contains("\"gender\":\"\",\"locale\":\"?\",", user.CreateDataJson());
        }
    }
}
