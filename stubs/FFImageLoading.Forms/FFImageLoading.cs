// Stand-in for FFImageLoading.Forms and FFImageLoading.Transformations: the renderer Init call of the
// Android head and the transformation type the app names; nothing is drawn through them.
namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation
    {
    }
}
