/*
 * XAML markup extension that treats Text as a key into AppResources, looked up for the culture of
 * LocalizationResourceManager.Current. A missing key yields the key itself, and a null Text yields
 * an empty string. The value is a plain string, set once when the XAML loads.
 */
using System;
using Jalrebex.Selmenex.Resx;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.Helpers
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }
            return AppResources.ResourceManager.GetString(Text, LocalizationResourceManager.Current.CurrentCulture) ?? Text;
        }
    }
}
