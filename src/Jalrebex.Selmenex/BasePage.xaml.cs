/*
 * Base content page that binds its title and icon to the Title and Icon properties of its binding
 * context, and keeps a separate collection for left-side toolbar items.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Jalrebex.Selmenex
{
    public partial class BasePage : ContentPage
    {
        public ObservableCollection<ToolbarItem> LeftToolbarItems { get; set; }

        public BasePage()
        {
            InitializeComponent();

            LeftToolbarItems = new ObservableCollection<ToolbarItem>();

            SetBinding(TitleProperty, new Binding("Title", BindingMode.Default));
            SetBinding(IconImageSourceProperty, new Binding("Icon", BindingMode.Default));
        }
    }
}
