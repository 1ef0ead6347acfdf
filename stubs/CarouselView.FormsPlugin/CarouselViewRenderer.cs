// Stand-in for CarouselView.FormsPlugin (Android renderer): only the Init call the Android head makes.
namespace CarouselView.FormsPlugin.Droid
{
    public class CarouselViewRenderer
    {
        public static void Init()
        {
        }
    }
}
