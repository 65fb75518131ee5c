namespace BackendService
{
    /// <summary>
    /// A social sign-in (Facebook, Google) that hands the signed-in User to cb or the failure to
    /// errCb.
    /// </summary>
    public interface ILoginRelolver
    {
        void SignIn(System.Action<User> cb, System.Action<LoginManager.LoginError> errCb);

        void SilentSignIn(System.Action<User> cb, System.Action<LoginManager.LoginError> errCb);

        void SignOut();
    }
}
