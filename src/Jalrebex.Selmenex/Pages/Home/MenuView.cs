/*
 * Empty content page with no content or behavior of its own.
 */
using Xamarin.Forms;

namespace Jalrebex.Selmenex.Pages.Home
{
    public class MenuView : ContentPage
    {
        public MenuView()
        {
        }
    }
}
