using Xamarin.Forms;

namespace Jalrebex.Selmenex.Helpers
{
    // Pen overlay for the drawing pages; the strokes are drawn by a platform renderer.
    public class DrawableImage : Xamarin.Forms.View
    {
        public static readonly BindableProperty CurrentLineColorProperty =
            BindableProperty.Create(nameof(CurrentLineColor), typeof(Color), typeof(DrawableImage), Color.Default);

        public Color CurrentLineColor
        {
            get => (Color)GetValue(CurrentLineColorProperty);
            set => SetValue(CurrentLineColorProperty, value);
        }
    }
}
