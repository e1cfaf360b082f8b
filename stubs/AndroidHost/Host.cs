// Stand-in for the Android host and the Xamarin.Forms Android renderer: it does what
// MainActivity.OnCreate does (Forms' platform, the head's services, new App()), shows the
// current page as text, and turns typed commands into the taps, typing and back presses a
// renderer would pass on. Tests drive the same class.
using System.Globalization;
using DordeZo.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace AndroidHost
{
    public class Host : IDisposable
    {
        readonly TextWriter output;
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        List<Page> shown = new List<Page>();
        List<Element> listed = new List<Element>();
        Application app;

        public Host(TextWriter output)
        {
            this.output = output;
        }

        public MainThread MainThread { get; private set; }

        public bool Closed { get; private set; }

        public void Print(string line)
        {
            lock (output)
                output.WriteLine(line);
        }

        public void Close()
        {
            Print("[app closed]");
            Closed = true;
        }

        /// <summary>Installs the platform and the head's services, then starts the app.</summary>
        public void Start()
        {
            MainThread = new MainThread();
            SynchronizationContext.SetSynchronizationContext(MainThread);
            Device.PlatformServices = new PlatformServices(this);
            var phone = new PhoneInfo();
            Device.Info = phone;
            // The idiom is always Phone here; Forms.Init on Android sets Tablet when the screen's
            // smallest width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            var services = new Services(this);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeviceInfo>(phone);
            DependencyService.RegisterSingleton<IToastMessage>(services);
            DependencyService.RegisterSingleton<IFAService>(services);
            DependencyService.RegisterSingleton<IAndroidMethods>(services);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                alerts.Add(alert);
                Print("[alert] " + Describe(alert));
            });
            Settle(() => app = new DordeZo.App());
        }

        public void Dispose() => MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);

        /// <summary>Runs one typed command, lets the app settle, then shows the page.</summary>
        public void Execute(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            var rest = words.Length > 1 ? words[1] : "";
            string first = rest.Split(' ', 2)[0], second = rest.Contains(' ') ? rest.Substring(first.Length + 1) : "";
            // A scan command reaches the scanner view whether or not it is analyzing, with no raw
            // bytes or result points; the ZXing Android renderer passes on results only while
            // analysis is on.
            Settle(words[0] switch
            {
                "type" => () => Find<Entry>(first).Text = second,
                "tap" => () => Tap(Find<View>(rest)),
                "date" => () => Find<DatePicker>(first).Date = DateTime.ParseExact(second, "yyyy-MM-dd", CultureInfo.InvariantCulture),
                "menu" => () => ((IMenuItemController)ToolbarItems().First(t => t.Text == rest)).Activate(),
                "tab" => () => { var tabs = shown.OfType<TabbedPage>().Last(); tabs.CurrentPage = tabs.Children[int.Parse(rest)]; },
                "row" => () => { var list = Find<ListView>(first); list.NotifyRowTapped(int.Parse(second), list.TemplatedItems[int.Parse(second)]); },
                "scan" => () => Find<ZXingScannerView>("").RaiseScanResult(new Result(rest, null, null, BarcodeFormat.QR_CODE)),
                "back" => Back,
                "answer" => () => Answer(rest),
                "show" => () => { },
                _ => () => throw new ArgumentException("commands: type, tap, date, menu, tab, row, scan, back, answer, show, quit"),
            });
        }

        void Back()
        {
            if (!app.MainPage.SendBackButtonPressed())
                Close();
        }

        void Answer(string button)
        {
            var alert = alerts.LastOrDefault() ?? throw new InvalidOperationException("no alert is open");
            var accept = string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase);
            if (!accept && !string.Equals(button, alert.Cancel, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("the alert's buttons: " + Describe(alert));
            alerts.Remove(alert);
            alert.SetResult(accept);
        }

        /// <summary>A tap reaches the nearest view, the element or one that holds it, with a tap gesture.</summary>
        static View Tappable(Element element)
        {
            for (; element != null && !(element is Page); element = element.Parent)
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    return view;
            return null;
        }

        static void Tap(View view)
        {
            if (view is Button button)
            {
                // Only Clicked is raised; the Android button renderer also raises Pressed and
                // Released around a touch, so handlers for those never run here.
                button.SendClicked();
                return;
            }
            var target = Tappable(view);
            // Each tap recognizer fires once whatever its NumberOfTapsRequired, whereas on Android
            // one that needs two taps fires only on a double tap.
            foreach (var tap in target?.GestureRecognizers.OfType<TapGestureRecognizer>() ?? Enumerable.Empty<TapGestureRecognizer>())
                tap.SendTapped(target);
        }

        /// <summary>
        /// Runs the action on the main thread, then pumps until every started handler has
        /// finished or waits on an alert, marking pages shown and left as a renderer would.
        /// </summary>
        void Settle(Action action)
        {
            SynchronizationContext.SetSynchronizationContext(MainThread);
            try
            {
                action();
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is System.FormatException)
            {
                Print("?? " + e.Message);
            }
            var quiet = DateTime.Now;
            while (!Closed)
            {
                var busy = MainThread.Running > alerts.Count;
                if (RunOne(busy))
                    quiet = DateTime.Now;
                else if (ShowChanges())
                    quiet = DateTime.Now;
                else if (!busy || DateTime.Now - quiet > TimeSpan.FromSeconds(30))
                    break;
            }
            if (!Closed)
                Render();
        }

        bool RunOne(bool busy)
        {
            try
            {
                return MainThread.RunOne(TimeSpan.FromMilliseconds(busy ? 100 : 50));
            }
            catch (Exception e)
            {
                Print("[unhandled exception] " + e);
                return true;
            }
        }

        static List<Page> Chain(Page page)
        {
            var chain = new List<Page>();
            for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                chain.Add(page);
            return chain;
        }

        bool ShowChanges()
        {
            var now = Chain(app.MainPage);
            var same = 0;
            while (same < now.Count && same < shown.Count && now[same] == shown[same])
                same++;
            if (same == now.Count && same == shown.Count)
                return false;
            var left = same < shown.Count ? shown[same] : null;
            shown = now;
            foreach (var page in now.Concat(now.OfType<TabbedPage>().SelectMany(t => t.Children)))
                page.IsPlatformEnabled = true;
            left?.SendDisappearing();
            if (same < now.Count)
                now[same].SendAppearing();
            return true;
        }

        IEnumerable<ToolbarItem> ToolbarItems() => shown.SelectMany(p => p.ToolbarItems);

        T Find<T>(string key) where T : Element =>
            (key.StartsWith('#') ? listed.ElementAtOrDefault(int.Parse(key.Substring(1))) as T
                : listed.OfType<T>().FirstOrDefault(e => key == "" || Names(e).Contains(key)))
            ?? throw new ArgumentException("nothing on the page matches " + key);

        /// <summary>An element's x:Name, the field that holds it, its text or its image.</summary>
        static IEnumerable<string> Names(Element element)
        {
            yield return element.StyleId;
            for (var owner = element.Parent; owner != null; owner = owner.Parent)
                foreach (var field in owner.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                    if (field.GetValue(owner) == element)
                        yield return field.Name;
            yield return (element as Label)?.Text?.Trim();
            yield return (element as Button)?.Text;
            yield return ((element as Image)?.Source as FileImageSource)?.File;
            yield return ((element as Button)?.ImageSource as FileImageSource)?.File;
        }

        static string Describe(AlertArguments alert) => alert.Title + ": " + alert.Message + "  (" + string.Join(" / ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)) + ")";

        /// <summary>Prints the page: title, menu, the busy mark, tabs, then each visible element in order.</summary>
        void Render()
        {
            listed = new List<Element>();
            var page = shown.Last();
            Print("== " + string.Join(" > ", shown.Where(p => !string.IsNullOrEmpty(p.Title)).Select(p => p.Title).DefaultIfEmpty(page.GetType().Name)) + " ==");
            var menu = ToolbarItems().Select(t => t.Text).ToList();
            if (menu.Count > 0)
                Print("menu: " + string.Join(" | ", menu));
            if (shown.Any(p => p.IsBusy))
                Print("(busy)");
            foreach (var tabs in shown.OfType<TabbedPage>())
                Print("tabs: " + string.Join(" | ", tabs.Children.Select((c, i) => i + ":" + c.Title + (c == tabs.CurrentPage ? "*" : ""))));
            if (page is ContentPage content)
                RenderView(content.Content, "");
            foreach (var alert in alerts)
                Print("[open alert] " + Describe(alert));
        }

        void RenderView(Element element, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var taps = Tappable(element) != null;
            string line = element switch
            {
                Entry entry => ("[entry " + Names(entry).FirstOrDefault(n => n != null)).TrimEnd() + "] " + (string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text),
                DatePicker picker => "[date " + picker.StyleId + "] " + picker.Date.ToString("yyyy-MM-dd"),
                Button button => "[button " + string.Join(" ", Names(button).Where(n => n != null).Distinct()) + "]",
                Image image when taps => "[image " + string.Join(" ", Names(image).Where(n => n != null).Distinct()) + "]",
                Label label when !string.IsNullOrEmpty(label.Text) => label.Text.Trim() + (taps ? "  [tap]" : ""),
                ListView list => "[list " + list.StyleId + "]",
                ZXingScannerView scanner => "[camera " + scanner.StyleId + "]" + (scanner.IsAnalyzing ? " scanning" : ""),
                ActivityIndicator spinner when spinner.IsRunning => "(loading)",
                _ => null,
            };
            if (line != null)
            {
                var interactive = taps || element is Entry || element is DatePicker || element is Button || element is ListView || element is ZXingScannerView;
                if (interactive)
                    listed.Add(element);
                Print(indent + (interactive ? "#" + (listed.Count - 1) + " " : "") + line);
            }
            if (element is ListView rows)
                for (var i = 0; i < rows.TemplatedItems.Count; i++)
                {
                    var cell = (ViewCell)rows.TemplatedItems[i];
                    Print(indent + "  row " + i + ": " + string.Join(" | ", Labels(cell.View)));
                }
            else
                foreach (var child in ((IElementController)element).LogicalChildren)
                    RenderView(child, indent);
        }

        static IEnumerable<string> Labels(Element element) =>
            element is Label label ? new[] { label.Text } : ((IElementController)element).LogicalChildren.SelectMany(Labels);
    }
}
