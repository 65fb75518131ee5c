using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Binds the formatting services; BaseInstaller installs it into its own container.
    /// </summary>
    public class FormattingInstaller : Installer<FormattingInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<CurrencyFormattingService>().AsSingle();
            Container.Bind<TimeFormattingService>().AsSingle();
            Container.Bind<EnumFormattingService>().AsSingle();
        }
    }
}
