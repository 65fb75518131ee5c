/*
 * Receives the messaging service and the shared SocialUser through Zenject's Construct call,
 * before Initialize runs.
 */
using Zenject;
using CalraNex;

namespace ElleLin
{
    public class SocialUserOnRestartCleaner : IInitializable
    {
        private MessagingService _messager;
        private SocialUser _socialUser;

        [Inject]
        private void Construct(MessagingService messager, SocialUser socialUser)
        {
            _messager = messager;
            _socialUser = socialUser;
        }
        
        public void Initialize()
        {
        }

        private void onAppRestart()
        {
            
        }
    }
}
