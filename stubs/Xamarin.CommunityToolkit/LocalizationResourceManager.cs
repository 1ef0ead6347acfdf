// Stand-in for Xamarin.CommunityToolkit: the localization manager the app keeps its culture in,
// and the namespaces the app imports.
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Xamarin.CommunityToolkit.Helpers
{
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        CultureInfo currentCulture = CultureInfo.CurrentUICulture;
        ResourceManager resourceManager;

        public static LocalizationResourceManager Current { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler PropertyChanged;

        public CultureInfo CurrentCulture
        {
            get => currentCulture;
            set
            {
                currentCulture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }

        public void Init(ResourceManager resource)
        {
            // The manager is only stored here; this stub has no indexer or GetValue to read
            // strings from it, unlike the toolkit's class.
            resourceManager = resource;
        }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    class ExtensionsNamespace
    {
    }
}

namespace Xamarin.CommunityToolkit.ObjectModel
{
    class ObjectModelNamespace
    {
    }
}

namespace Xamarin.CommunityToolkit.Behaviors
{
    class BehaviorsNamespace
    {
    }
}
