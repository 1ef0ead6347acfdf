/*
 * Holds a close-call id for a camera page, with no change notification.
 */
namespace Jalrebex.Selmenex.ViewModel
{
    public class CameraViewModel : BaseViewModel
    {
        public int CloseCallId { get; set; }
    }
}
