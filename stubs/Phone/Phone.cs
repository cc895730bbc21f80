// Stand-in for the phone that runs the app: its screen, shown as text, and its user's taps, typing,
// picks, dates, back and menu. It gives Xamarin.Forms its platform (Platform.cs), creates the real App
// as a platform head's LoadApplication(new App()) does, shows each alert and answers it with its button.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Acr.UserDialogs;
using DevExpress.Mobile.DataGrid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Phone : IDisposable
    {
        public const string Help = "Commands: tap <button text> | type <entry name> <text> | pick <picker name> <item> | "
            + "date <date picker name> <dd-MMM-yyyy> | back | menu | show | help | quit";

        static readonly MainThread main = new MainThread();
        readonly System.IO.TextWriter output;

        public Application App { get; private set; }
        public List<string> Alerts { get; } = new List<string>();
        public Exception Crash { get; private set; }

        static Phone()
        {
            // These are set here, where a platform head's Forms.Init would set them before the app
            // is created.
            Device.PlatformServices = new PlatformServices(main);
            Device.Info = new Screen();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        public Phone(System.IO.TextWriter output)
        {
            this.output = output;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
            UserDialogs.Instance.LoadingChanged += OnLoading;
            OnMainThread(() => App = new MasterDetails.App());
            if (Crash != null) throw Crash;
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            UserDialogs.Instance.LoadingChanged -= OnLoading;
        }

        /// <summary>
        /// Each alert is answered at once, by its accept button if it has one and else by its
        /// cancel button, so DisplayAlert returns true or false without a tap; a device waits for
        /// the user.
        /// </summary>
        void OnAlert(Page page, AlertArguments alert)
        {
            Alerts.Add(alert.Title + ": " + alert.Message);
            output.WriteLine("! " + alert.Title + ": " + alert.Message + "  [" + (alert.Accept ?? alert.Cancel) + "]");
            alert.SetResult(alert.Accept != null);
        }

        /// <summary>
        /// Only the start of loading is written; the spinner that UserDialogs keeps over a device's
        /// page until HideLoading leaves no trace on the screen text.
        /// </summary>
        void OnLoading(string text)
        {
            if (text != null)
                output.WriteLine("~ " + text);
        }

        // Runs a user's action on the phone's main thread, with all that it posts there; the pages shown
        // then are on the platform, so that their pending alerts come.
        void OnMainThread(Action action)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(main);
            main.Thread = Thread.CurrentThread;
            try
            {
                main.Post(state => action(), null);
                main.RunPending(ex => Crash = Crash ?? ex);
                // On a device the renderers mark each page they show as platform-enabled; with
                // none here, the shown pages and the menu's master are marked by hand after the
                // action's queued work has run.
                if (App != null)
                    foreach (Page page in Shown(out MasterDetailPage menu).Append(menu?.Master).Where(page => page != null))
                        page.IsPlatformEnabled = true;
                main.RunPending(ex => Crash = Crash ?? ex);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // The pages shown, from the application's MainPage to the page on top; menu is the innermost MainPage.
        List<Page> Shown(out MasterDetailPage menu)
        {
            var pages = new List<Page>();
            menu = null;
            for (Page page = App.MainPage; page != null;)
            {
                pages.Add(page);
                if (page is MasterDetailPage masterDetail)
                {
                    menu = masterDetail;
                    page = masterDetail.Detail;
                }
                else
                    page = (page as NavigationPage)?.CurrentPage;
            }
            return pages;
        }

        public string Screen()
        {
            Page page = Shown(out MasterDetailPage menu).Last();
            var text = new StringBuilder();
            text.AppendLine("==== " + page.Title + " ====");
            if (menu != null)
                text.AppendLine((menu.IsPresented ? "Menu (open): " : "Menu: ") + string.Join(" ", Lines(menu.Master, Names(menu))));
            foreach (string line in Lines(page, Names(page)))
                text.AppendLine(line);
            return text.ToString();
        }

        // x:Name of each named element of a page: the fields that its XAML made.
        static Dictionary<Element, string> Names(Page page) =>
            page.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Select(field => (element: field.GetValue(page) as Element, name: field.Name))
                .Where(named => named.element != null)
                .ToDictionary(named => named.element, named => named.name);

        static IEnumerable<string> Lines(Element element, Dictionary<Element, string> names)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            if (element is Grid grid)
            {
                foreach (var row in grid.Children.Where(cell => cell.IsVisible).GroupBy(Grid.GetRow).OrderBy(row => row.Key))
                    yield return string.Join(grid.Parent is GridControl ? " | " : "  ",
                        row.OrderBy(Grid.GetColumn).Select(cell => string.Join(" ", Lines(cell, names))));
                yield break;
            }
            string name = names.TryGetValue(element, out string found) ? found + ": " : "";
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        yield return label.Text;
                    break;
                case Entry entry:
                    string typed = entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text;
                    yield return name + "[" + typed + "]" + (string.IsNullOrEmpty(entry.Text) && !string.IsNullOrEmpty(entry.Placeholder) ? " (" + entry.Placeholder + ")" : "");
                    break;
                case Button button:
                    yield return "(" + button.Text + ")" + (button.IsEnabled ? "" : " disabled");
                    break;
                case Picker picker:
                    yield return name + "<" + (picker.SelectedItem ?? picker.Title) + "> of " + string.Join("/", picker.Items);
                    break;
                case DatePicker datePicker:
                    yield return name + "<" + datePicker.Date.ToString(datePicker.Format) + ">";
                    break;
                case Image image:
                    yield return "[image " + (image.Source as FileImageSource)?.File + "]";
                    break;
                case WebView web:
                    yield return "[web " + (web.Source as UrlWebViewSource)?.Url + "]";
                    break;
                default:
                    foreach (Element child in ((IElementController)element).LogicalChildren)
                        foreach (string line in Lines(child, names))
                            yield return line;
                    break;
            }
        }

        static IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));

        // Carries out one command of a user; says what went wrong with it, if anything.
        public void Do(string command)
        {
            string[] words = command.Trim().Split(new[] { ' ' }, 2);
            string verb = words[0].ToLowerInvariant(), rest = words.Length > 1 ? words[1].Trim() : "";
            string[] named = rest.Split(new[] { ' ' }, 2);
            string value = named.Length > 1 ? named[1] : "";
            List<Page> pages = Shown(out MasterDetailPage menu);
            Page page = pages.Last();
            T Named<T>() where T : class =>
                Names(page).Where(n => n.Value == named[0]).Select(n => n.Key as T).FirstOrDefault()
                ?? throw new ArgumentException("no " + typeof(T).Name + " named " + named[0] + " on this screen");
            try
            {
                switch (verb)
                {
                    case "tap":
                        // A button of a closed menu can still be tapped: the menu opens for it, a
                        // step that a device's user would take first. While the menu is open, only
                        // its buttons count.
                        Button button = menu?.IsPresented == true ? null : Descendants(page).OfType<Button>().FirstOrDefault(b => b.IsVisible && Same(b.Text, rest));
                        if (button == null && menu != null)
                        {
                            button = Descendants(menu.Master).OfType<Button>().FirstOrDefault(b => Same(b.Text, rest));
                            if (button != null)
                                menu.IsPresented = true;
                        }
                        if (button == null)
                            throw new ArgumentException("no button " + rest + " on this screen");
                        if (!button.IsEnabled)
                            throw new ArgumentException("the button " + rest + " is disabled");
                        OnMainThread(button.SendClicked);
                        break;
                    case "type":
                        Entry entry = Named<Entry>();
                        OnMainThread(() => entry.Text = value);
                        break;
                    case "pick":
                        Picker picker = Named<Picker>();
                        int index = picker.Items.ToList().FindIndex(item => Same(item, value));
                        if (index < 0)
                            throw new ArgumentException("no item " + value + " in " + named[0]);
                        OnMainThread(() => picker.SelectedIndex = index);
                        break;
                    case "date":
                        DatePicker datePicker = Named<DatePicker>();
                        DateTime date = DateTime.Parse(value, CultureInfo.InvariantCulture);
                        OnMainThread(() => datePicker.Date = date);
                        break;
                    case "back":
                        // Back closes an open menu, or else pops the innermost navigation that
                        // holds more than one page; with neither, nothing happens, where Android's
                        // back button would leave the app.
                        NavigationPage navigation = pages.OfType<NavigationPage>().LastOrDefault(n => n.StackDepth > 1);
                        if (menu != null && menu.IsPresented)
                            menu.IsPresented = false;
                        else if (navigation != null)
                            OnMainThread(() => navigation.PopAsync());
                        break;
                    case "menu":
                        if (menu != null)
                            menu.IsPresented = true;
                        break;
                    case "show":
                        break;
                    default:
                        throw new ArgumentException(Help);
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException)
            {
                output.WriteLine("? " + ex.Message);
            }
        }

        static bool Same(string a, string b) => string.Equals(a?.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
