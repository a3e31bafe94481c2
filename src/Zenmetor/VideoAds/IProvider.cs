namespace Zenmetor.VideoAds
{
    /// <summary>
    /// The settings of one ads SDK; Init sets the SDK up and gives its provider.
    /// </summary>
    public interface IProvider
    {
        Providers.IProviderImpl Init();
    }
}
