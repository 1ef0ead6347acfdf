/*
 * Holds an image's bytes and its HazardImage for drawing, with a pen colour that starts yellow.
 * Only PenColor notifies bindings when it changes.
 */
using Jalrebex.Selmenex.Domain.Sqlite;
using Xamarin.Forms;

namespace Jalrebex.Selmenex.ViewModel
{
    public class DrawingViewModel : BaseViewModel
    {
        private Color _penColor;

        public DrawingViewModel(byte[] image, HazardImage hazardImage)
        {
            Image = image;
            HazardImg = hazardImage;
            PenColor = Color.Yellow;
        }

        public byte[] Image { get; set; }

        public HazardImage HazardImg { get; set; }

        public Color PenColor
        {
            get => _penColor;
            set => SetProperty(ref _penColor, value);
        }
    }
}
