// Stand-in for Rg.Plugins.Popup: a popup is a ContentPage shown as a modal page of the running app;
// the animation settings are kept but not played.
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    /// <summary>
    /// Popups share the app's modal stack: PopAsync and PopAllAsync pop only while a PopupPage is
    /// on top, and with none open they do nothing rather than throwing as Rg.Plugins.Popup does.
    /// </summary>
    public static class Popup
    {
        public static void Init(Android.Content.Context context)
        {
        }
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public interface IPopupAnimation
    {
    }

    public class ScaleAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    using Rg.Plugins.Popup.Animations;

    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        /// <summary>
        /// Nothing calls this here; Rg.Plugins.Popup calls it on a tap outside the popup's content.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    class ExtensionsNamespace
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImplementation();
    }

    class PopupNavigationImplementation : IPopupNavigation
    {
        static INavigation Navigation => Xamarin.Forms.Application.Current.MainPage.Navigation;

        static bool PopupOnTop => Navigation.ModalStack.LastOrDefault() is PopupPage;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Navigation.PushModalAsync(page, animate);
        }

        public async Task PopAsync(bool animate = true)
        {
            if (PopupOnTop)
            {
                await Navigation.PopModalAsync(animate);
            }
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (PopupOnTop)
            {
                await Navigation.PopModalAsync(animate);
            }
        }
    }
}
