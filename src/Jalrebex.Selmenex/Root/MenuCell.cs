/*
 * Image cell for menu rows; its constructor sets a default text color.
 */
using Xamarin.Forms;

namespace Jalrebex.Selmenex.Root
{
    public class MenuCell : ImageCell
    {
        public MenuCell()
        {
            this.TextColor = Color.FromHex("AAAAAA");
        }
    }
}
