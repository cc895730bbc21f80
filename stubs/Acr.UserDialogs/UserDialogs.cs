// Stand-in for Acr.UserDialogs, which NuGet does not serve: the loading indicator only.
// LoadingChanged tells the phone stand-in the text to show, or null once it is hidden.
using System;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public event Action<string> LoadingChanged;

        public void ShowLoading(string title = null)
        {
            LoadingChanged?.Invoke(title ?? "");
        }

        public void HideLoading()
        {
            LoadingChanged?.Invoke(null);
        }
    }
}
