// Stand-in for Acr.UserDialogs: alerts and confirms go through Xamarin.Forms' own page alert (so the screen
// shows them and takes the answer); loading and toasts write a line to the console.
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Dialogs open on the top modal page, else the main page, so Application.Current.MainPage must
    /// be set first.
    /// </summary>
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null);
        IDisposable Alert(string message, string title, string okText);
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);
        Task<bool> ConfirmAsync(ConfirmConfig config);
        void ShowLoading(string message = null);
        void HideLoading();
        void ToastMessage(string message, int durationMs);
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogsImplementation();

        /// <summary>
        /// The activity is ignored and Instance works without this call, whereas on Android the
        /// real library needs Init before it can show dialogs.
        /// </summary>
        public static void Init(Android.App.Activity activity)
        {
        }
    }

    class UserDialogsImplementation : IUserDialogs
    {
        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            return Show(message, title, okText ?? "Ok", null);
        }

        // A Task is IDisposable, which is all the callers ask of the result.
        public IDisposable Alert(string message, string title, string okText)
        {
            return AlertAsync(message, title, okText);
        }

        public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
        {
            return Show(message, title, okText ?? "Ok", cancelText ?? "Cancel");
        }

        public Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            return ConfirmAsync(config.Message, config.Title, config.OkText, config.CancelText);
        }

        public void ShowLoading(string message = null)
        {
            Console.WriteLine("[loading] " + message);
            // The "Loading" MessagingCenter message (true here, false in HideLoading) is this
            // stub's own; Acr.UserDialogs sends none.
            MessagingCenter.Send<object, bool>(this, "Loading", true);
        }

        public void HideLoading()
        {
            Console.WriteLine("[loading done]");
            MessagingCenter.Send<object, bool>(this, "Loading", false);
        }

        public void ToastMessage(string message, int durationMs)
        {
            Console.WriteLine("[toast] " + message);
        }

        static Task<bool> Show(string message, string title, string okText, string cancelText)
        {
            var answer = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var main = Xamarin.Forms.Application.Current.MainPage;
                    var page = main.Navigation.ModalStack.LastOrDefault() ?? main;
                    if (cancelText == null)
                    {
                        await page.DisplayAlert(title, message, okText);
                        answer.SetResult(true);
                    }
                    else
                    {
                        answer.SetResult(await page.DisplayAlert(title, message, okText, cancelText));
                    }
                }
                catch (Exception e)
                {
                    answer.SetException(e);
                }
            });
            return answer.Task;
        }
    }
}
