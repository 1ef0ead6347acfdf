/*
 * Image file names for the cancel, send and delete buttons, as compile-time constants.
 */
namespace Jalrebex.Selmenex.Helpers
{
    public static class Images
    {
        public const string CancelButton = "icon_cancel.png";
        public const string SendMomentButton = "icon_send.png";
        public const string DeleteButton = "icon_delete.png";
    }
}
