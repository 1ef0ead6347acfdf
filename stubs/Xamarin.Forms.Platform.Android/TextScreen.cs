// Stand-in for the Xamarin.Forms Android renderers: the text screen. After each command read from
// standard input it prints the page on top and its elements, numbering those it can act on; it sends
// Appearing / Disappearing as pages come and go and shows alerts and action sheets until answered.
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class TextScreen
    {
        class Target
        {
            public string Text;
            public object Item;
            public Action Tap;
        }

        static readonly object Gate = new object();
        static readonly List<object> Dialogs = new List<object>();
        static readonly List<Target> Targets = new List<Target>();
        static List<Page> _shown = new List<Page>();
        static Page _root;
        static bool _rootBehindModal;
        static volatile bool _loading;

        internal static Application Application { get; set; }

        static TextScreen()
        {
            // Alerts and action sheets are only queued in Dialogs instead of being shown as
            // Android dialogs, so the page's awaiting task stays pending until Answer, reached
            // through the answer or back command, sets its result.
            MessagingCenter.Subscribe<Page, AlertArguments>(Gate, Page.AlertSignalName, (p, a) => { lock (Gate) Dialogs.Add(a); });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Gate, Page.ActionSheetSignalName, (p, a) => { lock (Gate) Dialogs.Add(a); });
            // A busy overlay is up: a person waits for it to go.
            MessagingCenter.Subscribe<object, bool>(Gate, "Loading", (s, on) => _loading = on);
        }

        public static void Run()
        {
            var commands = new BlockingCollection<string>();
            var printed = new AutoResetEvent(false);
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Add(line);
                    printed.WaitOne();
                }
                commands.Add(null);
            }) { IsBackground = true }.Start();
            Settle(0);
            while (true)
            {
                string line;
                while (!commands.TryTake(out line))
                {
                    if (Forms.MainQueue.TryTake(out var action, 20))
                    {
                        Execute(action);
                    }
                }
                if (line == null || line.Trim() == "quit")
                {
                    break;
                }
                var wait = 0;
                Console.WriteLine("> " + line);
                try
                {
                    wait = Command(line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine("Unhandled exception: " + e);
                }
                Settle(wait);
                printed.Set();
            }
        }

        static void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine("Unhandled exception: " + e);
            }
        }

        // Runs the main-thread queue until it and the thread pool have been idle for a while, then prints.
        static void Settle(int waitMs)
        {
            var until = DateTime.UtcNow.AddMilliseconds(waitMs);
            var limit = until.AddSeconds(10);
            var idleSince = DateTime.UtcNow;
            while (DateTime.UtcNow < limit)
            {
                if (Forms.MainQueue.TryTake(out var action, 10))
                {
                    Execute(action);
                    idleSince = DateTime.UtcNow;
                    continue;
                }
                ThreadPool.GetAvailableThreads(out var available, out _);
                ThreadPool.GetMaxThreads(out var max, out _);
                if (available < max || ThreadPool.PendingWorkItemCount > 0 || UpdatePages() || (_loading && !DialogOpen()))
                {
                    idleSince = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow >= until && (DateTime.UtcNow - idleSince).TotalMilliseconds >= 200)
                {
                    break;
                }
            }
            Print();
        }

        static Page Top()
        {
            var modals = Application?.MainPage?.Navigation.ModalStack;
            return modals != null && modals.Count > 0 ? modals[modals.Count - 1] : Application?.MainPage;
        }

        static void AddShown(Page page, List<Page> list)
        {
            if (page == null)
            {
                return;
            }
            list.Add(page);
            if (page is NavigationPage nav)
            {
                AddShown(nav.CurrentPage, list);
            }
            else if (page is FlyoutPage fp)
            {
                AddShown(fp.Flyout, list);
                AddShown(fp.Detail, list);
            }
        }

        // Sends Disappearing / Appearing where the shown pages changed; true when something changed.
        static bool UpdatePages()
        {
            var all = new List<Page>();
            AddShown(Application?.MainPage, all);
            foreach (var modal in Application?.MainPage?.Navigation.ModalStack ?? new List<Page>())
            {
                AddShown(modal, all);
                if (modal is NavigationPage nav)
                {
                    all.AddRange(nav.Navigation.NavigationStack);
                }
            }
            foreach (var page in all.Where(p => !p.IsPlatformEnabled))
            {
                // No renderer is ever created for these pages, so they are marked platform-enabled
                // here, which on Android happens when a page gets its renderer.
                page.IsPlatformEnabled = true;
            }
            // As on Android, a new main page whose constructor pushed a modal still appears behind it.
            var modalCount = Application?.MainPage?.Navigation.ModalStack.Count ?? 0;
            if (Application?.MainPage != _root)
            {
                _root = Application?.MainPage;
                _rootBehindModal = modalCount > 0;
            }
            _rootBehindModal &= modalCount > 0;
            var shown = new List<Page>();
            if (_rootBehindModal)
            {
                AddShown(_root, shown);
            }
            // A popup is drawn over the page below it, which stays shown.
            var modals = Application?.MainPage?.Navigation.ModalStack ?? new List<Page>();
            var under = modals.Count;
            while (under > 0 && IsPopup(modals[under - 1]))
            {
                under--;
            }
            if (under < modals.Count)
            {
                AddShown(under > 0 ? modals[under - 1] : Application.MainPage, shown);
            }
            AddShown(Top(), shown);
            shown = shown.Distinct().ToList();
            if (shown.SequenceEqual(_shown))
            {
                return false;
            }
            var old = _shown;
            _shown = shown;
            // Appearing and Disappearing come only from this comparison of shown pages, not from a
            // native page lifecycle: pages that left are told first, in reverse order, then pages
            // that arrived.
            foreach (var page in old.Where(p => !shown.Contains(p)).Reverse())
            {
                page.SendDisappearing();
            }
            foreach (var page in shown.Where(p => !old.Contains(p)))
            {
                page.SendAppearing();
            }
            return true;
        }

        static bool IsPopup(Page page)
        {
            for (var type = page.GetType(); type != null; type = type.BaseType)
            {
                if (type.FullName == "Rg.Plugins.Popup.Pages.PopupPage")
                {
                    return true;
                }
            }
            return false;
        }

        static Page Leaf(Page page)
        {
            while (true)
            {
                if (page is NavigationPage nav && nav.CurrentPage != null)
                {
                    page = nav.CurrentPage;
                }
                else if (page is FlyoutPage fp && fp.Detail != null)
                {
                    page = fp.IsPresented ? fp.Flyout : fp.Detail;
                }
                else
                {
                    return page;
                }
            }
        }

        static void Print()
        {
            Targets.Clear();
            var page = Leaf(Top());
            if (page == null)
            {
                Console.WriteLine("(no page)");
                return;
            }
            Console.WriteLine("=== " + page.Title + " (" + page.GetType().Name + ")");
            var tools = page.ToolbarItems.Select(t => Add(t.Text, t, () => ((IMenuItemController)t).Activate())).ToList();
            if (tools.Count > 0)
            {
                Console.WriteLine("toolbar: " + string.Join("  ", tools));
            }
            Walk(page, 1);
            object dialog;
            lock (Gate)
            {
                dialog = Dialogs.LastOrDefault();
            }
            if (dialog is AlertArguments alert)
            {
                Console.WriteLine("*** alert: " + alert.Title + (string.IsNullOrEmpty(alert.Message) ? "" : " - " + alert.Message));
                Console.WriteLine("    " + string.Join("  ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => Add(b, dialog, () => Answer(b)))));
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                Console.WriteLine("*** action sheet: " + sheet.Title);
                var buttons = new[] { sheet.Destruction }.Concat(sheet.Buttons ?? new string[0]).Concat(new[] { sheet.Cancel }).Where(b => b != null);
                Console.WriteLine("    " + string.Join("  ", buttons.Select(b => Add(b, dialog, () => Answer(b)))));
            }
        }

        static string Add(string text, object item, Action tap)
        {
            Targets.Add(new Target { Text = text ?? "", Item = item, Tap = tap });
            return "[" + Targets.Count + "] " + text;
        }

        static void Line(int depth, string text)
        {
            Console.WriteLine(new string(' ', depth * 2) + text);
        }

        static string LabelText(Label label) => label.FormattedText != null ? label.FormattedText.ToString() : label.Text;

        // The visible texts inside an element, for list cells and tappable areas.
        static IEnumerable<string> Texts(Element e)
        {
            if (e is VisualElement ve && !ve.IsVisible)
            {
                yield break;
            }
            if (e is Label label)
            {
                yield return LabelText(label);
            }
            else if (e is Button button)
            {
                yield return button.Text;
            }
            else if (e is Image image && image.Source is FileImageSource file)
            {
                yield return "(" + file.File + ")";
            }
            else if (e is TextCell cell)
            {
                yield return string.IsNullOrEmpty(cell.Detail) ? cell.Text : cell.Text + " - " + cell.Detail;
                if (cell is ImageCell imageCell && imageCell.ImageSource is FileImageSource cellFile)
                {
                    yield return "(" + cellFile.File + ")";
                }
            }
            else
            {
                foreach (var child in ((IElementController)e).LogicalChildren)
                {
                    foreach (var text in Texts(child))
                    {
                        yield return text;
                    }
                }
            }
        }

        static string CellText(Cell cell)
        {
            return string.Join(" | ", Texts(cell is ViewCell vc ? vc.View : (Element)cell).Where(t => !string.IsNullOrWhiteSpace(t)));
        }

        static void Walk(Element e, int depth)
        {
            if (e is VisualElement ve && !ve.IsVisible)
            {
                return;
            }
            var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            Action tapAction = tap == null ? null : (Action)(() => tap.SendTapped((View)e));
            switch (e)
            {
                case Label label:
                    var text = LabelText(label);
                    if (tap != null)
                    {
                        Line(depth, Add(text, e, tapAction));
                    }
                    else if (!string.IsNullOrWhiteSpace(text))
                    {
                        Line(depth, text);
                    }
                    return;
                case Button button:
                    Line(depth, button.IsEnabled ? Add(button.Text, e, () => ((IButtonController)button).SendClicked()) + " (button)" : button.Text + " (button, disabled)");
                    return;
                case Entry entry:
                    Line(depth, Add(entry.Placeholder, e, null) + " [entry] \"" + (entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "***" : entry.Text) + "\"");
                    return;
                case Editor editor:
                    Line(depth, Add(editor.Placeholder, e, null) + " [editor] \"" + editor.Text + "\"");
                    return;
                case Switch sw:
                    Line(depth, Add("switch", e, () => sw.IsToggled = !sw.IsToggled) + ": " + (sw.IsToggled ? "on" : "off"));
                    return;
                case CheckBox box:
                    Line(depth, Add("check box", e, () => box.IsChecked = !box.IsChecked) + ": " + (box.IsChecked ? "checked" : "unchecked"));
                    return;
                case Picker picker:
                    Line(depth, Add(picker.Title, e, null) + " [picker] \"" + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "") + "\" choices: " + string.Join(" | ", picker.Items));
                    return;
                case DatePicker date:
                    Line(depth, Add("date", e, null) + ": " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    return;
                case TimePicker time:
                    Line(depth, Add("time", e, null) + ": " + time.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture));
                    return;
                case ListView list:
                    WalkList(list, depth);
                    return;
                case ItemsView items:
                    var template = items.ItemTemplate;
                    var position = (items as CarouselView)?.Position ?? -1;
                    var i = 0;
                    foreach (var item in items.ItemsSource ?? new object[0])
                    {
                        var content = template is DataTemplateSelector selector ? selector.SelectTemplate(item, items).CreateContent() : template?.CreateContent();
                        var view = content as Element;
                        if (view is BindableObject bo)
                        {
                            bo.BindingContext = item;
                        }
                        Line(depth, (i++ == position ? "> " : "- ") + (view == null ? item?.ToString() : string.Join(" | ", Texts(view))));
                    }
                    return;
                case Image image:
                    if (tap != null)
                    {
                        Line(depth, Add("image " + image.Source, e, tapAction));
                    }
                    else if (image.Source is FileImageSource file)
                    {
                        Line(depth, "(" + file.File + ")");
                    }
                    return;
            }
            if (tap != null)
            {
                Line(depth, Add(string.Join(" ", Texts(e)), e, tapAction) + " (tap area)");
            }
            foreach (var child in ((IElementController)e).LogicalChildren)
            {
                Walk(child, depth + (tap != null ? 1 : 0));
            }
        }

        static void WalkList(ListView list, int depth)
        {
            var items = list.TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                for (var i = 0; i < items.Count; i++)
                {
                    var index = i;
                    var cell = items[i];
                    Line(depth, Add(CellText(cell), cell, () => list.NotifyRowTapped(index, cell)));
                    ContextMenu(cell, depth + 1);
                }
                return;
            }
            for (var g = 0; g < items.Count; g++)
            {
                var group = ((ITemplatedItemsList<Cell>)items).GetGroup(g);
                Line(depth, CellText(group.HeaderContent));
                for (var i = 0; i < group.Count; i++)
                {
                    var (gi, ii, cell) = (g, i, group[i]);
                    Line(depth + 1, Add(CellText(cell), cell, () => list.NotifyRowTapped(gi, ii, cell)));
                    ContextMenu(cell, depth + 2);
                }
            }
        }

        // A cell's long-press menu items, each tappable.
        static void ContextMenu(Cell cell, int depth)
        {
            foreach (var item in cell.ContextActions)
            {
                Line(depth, Add(item.Text, item, () => ((IMenuItemController)item).Activate()) + " (menu)");
            }
        }

        static Target Find(string x, Func<Target, bool> fits, bool loose)
        {
            if (int.TryParse(x, out var n))
            {
                return n >= 1 && n <= Targets.Count && fits(Targets[n - 1]) ? Targets[n - 1] : null;
            }
            var c = StringComparison.OrdinalIgnoreCase;
            return Targets.FirstOrDefault(t => fits(t) && (string.Equals(t.Text.Trim(), x, c) || t.Text.Split(" | ").Any(p => string.Equals(p.Trim(), x, c))))
                ?? (loose ? Targets.FirstOrDefault(t => fits(t) && t.Text.StartsWith(x, c)) ?? Targets.FirstOrDefault(t => fits(t) && t.Text.IndexOf(x, c) >= 0) : null);
        }

        // Splits "X VALUE" where X may hold spaces: the first split whose X names a fitting element.
        static (Target, string) Split(string args, Func<Target, bool> fits)
        {
            var words = args.Split(' ');
            for (var pass = 0; pass < 2; pass++)
            {
                for (var k = 1; k < words.Length; k++)
                {
                    var t = Find(string.Join(" ", words.Take(k)), fits, pass == 1);
                    if (t != null)
                    {
                        return (t, string.Join(" ", words.Skip(k)));
                    }
                }
            }
            return (null, null);
        }

        static bool DialogOpen()
        {
            lock (Gate)
            {
                return Dialogs.Count > 0;
            }
        }

        static void Answer(string button)
        {
            object dialog;
            lock (Gate)
            {
                dialog = Dialogs.LastOrDefault();
                Dialogs.Remove(dialog);
            }
            if (dialog is AlertArguments alert)
            {
                // An alert gives true only for its accept button; back passes null, so it gives
                // false.
                alert.SetResult(button != null && button == alert.Accept);
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                // Back passes null, so an action sheet then gives its Cancel text, which may
                // itself be null.
                sheet.SetResult(button ?? sheet.Cancel);
            }
        }

        // Runs one command; returns how long to wait before printing.
        // A person waits for what they mean to press: up to 10 s of the app's work, printed to no one.
        static void Await(Func<bool> shown)
        {
            var output = Console.Out;
            Console.SetOut(TextWriter.Null);
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!shown() && DateTime.UtcNow < end)
            {
                Settle(200);
            }
            Console.SetOut(output);
        }

        static int Command(string line)
        {
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var args = space < 0 ? "" : line.Substring(space + 1).Trim();
            var dialogOpen = DialogOpen();
            if (dialogOpen && verb != "answer" && verb != "back" && verb != "wait" && verb != "screen")
            {
                Console.WriteLine("(a dialog is open: answer it first)");
                return 0;
            }
            switch (verb)
            {
                case "":
                case "screen":
                    return 0;
                case "wait":
                    return int.TryParse(args, out var ms) ? ms : 0;
                case "answer":
                    Await(DialogOpen);
                    var button = Find(args, t => t.Item is AlertArguments || t.Item is ActionSheetArguments, true);
                    if (button == null)
                    {
                        Console.WriteLine("(no such button)");
                    }
                    else
                    {
                        button.Tap();
                    }
                    return 0;
                case "back":
                    var top = Top();
                    if (dialogOpen)
                    {
                        // With a dialog open, back only dismisses the newest dialog and never
                        // reaches the page.
                        Answer(null);
                    }
                    else if (top != null && !top.SendBackButtonPressed())
                    {
                        if (Application.MainPage.Navigation.ModalStack.Count > 0)
                        {
                            Application.MainPage.Navigation.PopModalAsync();
                        }
                        else
                        {
                            // Where Android would leave the app at this point, this only prints a
                            // note and stays on the page.
                            Console.WriteLine("(nothing to go back to)");
                        }
                    }
                    return 0;
                case "menu":
                    var master = (Application?.MainPage as FlyoutPage)?.Flyout;
                    var menu = master == null ? null : FindList(master);
                    if (menu == null || Application.MainPage.Navigation.ModalStack.Count > 0)
                    {
                        Console.WriteLine("(no side menu on this screen)");
                        return 0;
                    }
                    var items = menu.TemplatedItems;
                    for (var i = 0; i < items.Count; i++)
                    {
                        if (string.Equals(CellText(items[i]).Split(" | ")[0], args, StringComparison.OrdinalIgnoreCase))
                        {
                            menu.NotifyRowTapped(i, items[i]);
                            return 0;
                        }
                    }
                    Console.WriteLine("(no menu item " + args + ")");
                    return 0;
                case "tap":
                    Await(() => Find(args, t => t.Tap != null, true) != null);
                    var target = Find(args, t => t.Tap != null, true);
                    if (target == null)
                    {
                        Console.WriteLine("(nothing to tap: " + args + ")");
                    }
                    else
                    {
                        target.Tap();
                    }
                    return 0;
                case "toggle":
                    var toggle = Find(args, t => t.Item is Switch || t.Item is CheckBox, true);
                    if (toggle == null)
                    {
                        Console.WriteLine("(no switch: " + args + ")");
                    }
                    else
                    {
                        toggle.Tap();
                    }
                    return 0;
            }
            var (element, value) = Split(args, t => verb == "type" ? t.Item is Entry || t.Item is Editor : verb == "pick" ? t.Item is Picker : verb == "date" ? t.Item is DatePicker : verb == "time" && t.Item is TimePicker);
            if (element == null)
            {
                Console.WriteLine("(unknown command or element: " + line + ")");
                return 0;
            }
            switch (element.Item)
            {
                case Entry entry:
                    entry.Text = value;
                    break;
                case Editor editor:
                    editor.Text = value;
                    break;
                case Picker picker:
                    var index = picker.Items.ToList().FindIndex(s => string.Equals(s, value, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                    {
                        Console.WriteLine("(no choice " + value + ")");
                    }
                    else
                    {
                        picker.SelectedIndex = index;
                    }
                    break;
                case DatePicker date:
                    date.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case TimePicker time:
                    time.Time = TimeSpan.ParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture);
                    break;
            }
            return 0;
        }

        static ListView FindList(Element e)
        {
            return e as ListView ?? ((IElementController)e).LogicalChildren.Select(FindList).FirstOrDefault(l => l != null);
        }
    }
}
