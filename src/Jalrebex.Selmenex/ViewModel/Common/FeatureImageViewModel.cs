/*
 * Holds the image bytes and FeatureImage record for an image feature view. The pen colour starts
 * at yellow and the selected index starts at 2, and both raise change notifications on every set.
 */
using Xamarin.Forms;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.ViewModel.Common;

public class FeatureImageViewModel : BaseViewModel
{

    #region Constructor

    private Color penColor;
    private int selectedIndex;

    public FeatureImageViewModel(byte[] image, FeatureImage featureImage)
    {
        Image = image;
        FeatureImage = featureImage;
        PenColor = Color.Yellow;
        SelectedIndex = 2;
    }

    #endregion


    #region Databinding Properties

    public FeatureImage FeatureImage { get; set; }

    public byte[] Image { get; set; }

    public Color PenColor
    {
        get => penColor;
        set
        {
            penColor = value;
            OnPropertyChanged();
        }
    }

    public int SelectedIndex
    {
        get => selectedIndex;
        set
        {
            selectedIndex = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Derived from the index: the default index 2 gives 5.
    /// </summary>
    public int DisplayTime => SelectedIndex + 3;

    #endregion

}
