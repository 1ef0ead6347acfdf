// Stand-in for Xamarin.Forms.PancakeView: a plain ContentView (the app only styles it as a card).
namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
    }
}
