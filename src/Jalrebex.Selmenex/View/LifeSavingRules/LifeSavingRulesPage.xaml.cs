/*
 * Code-behind for a page whose only setup is loading its compiled XAML; no binding context or
 * handlers are set here.
 */
using Jalrebex.Selmenex.ViewModel.LifeSavingRules;
using Jalrebex.Portable.Shared;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex.View.LifeSavingRules
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LifeSavingRulesPage : ContentPage
    {
        public LifeSavingRulesPage()
        {
            InitializeComponent();
        }
    }
}
