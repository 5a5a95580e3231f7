// Device stand-in: the phone's screen and touch, as text. Render prints what the current page
// shows (title, toolbar, labels, entries, buttons, switches, pickers, list rows, tappable views, web
// pages, the camera) and any open alert; Execute takes one touch command:
//   show | type NAME TEXT | enter NAME | tap NAME-or-TEXT | toggle NAME | pick NAME INDEX | answer TEXT
//   | back | pull NAME | scan TEXT | wait [SECONDS] | quit
// An entry with neither x:Name nor placeholder is named "entry"; a picker opened by Focus() is a
// dialog that "answer ITEM" or "back" closes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public sealed class Screen
    {
        /// <summary>Something on the screen that a command can act on.</summary>
        sealed class Target
        {
            public string Kind;
            public string Name;
            public List<string> Texts = new List<string>();
            public int Depth;
            public VisualElement Element;
            public Action<string> Act;
        }

        static readonly Assembly Forms = typeof(Element).Assembly;
        readonly List<Target> _targets = new List<Target>();
        readonly List<Target> _open = new List<Target>();
        readonly Dictionary<Element, string> _names = new Dictionary<Element, string>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        StringBuilder _out;
        int _indent;

        /// <summary>Reads commands, one a line, until quit or the end; writes each command and the screen after it.</summary>
        public void RunConsole(TextReader input, TextWriter output)
        {
            output.WriteLine(Execute("show"));
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit") break;
                if (line.Length == 0 || line.StartsWith("#")) continue;
                output.WriteLine("> " + line);
                output.WriteLine(Execute(line));
                output.Flush();
            }
        }

        /// <summary>Runs one command on the UI thread, lets the app settle and returns the screen (call it from another thread).</summary>
        public string Execute(string command)
        {
            var parts = command.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0];
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            string reply = null;
            if (verb == "wait")
            {
                Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) ? seconds : 1));
            }
            else if (verb != "show" && verb != "")
            {
                reply = Phone.Invoke(() => Do(verb, rest));
            }
            Phone.Settle();
            return Phone.Invoke(() => (reply == null ? "" : reply + "\n") + Render());
        }

        string Do(string verb, string rest)
        {
            Draw();
            var args = rest.Split(new[] { ' ' }, 2);
            var arg2 = args.Length > 1 ? args[1] : "";
            switch (verb)
            {
                case "type": return Act(Find(args[0], "entry"), args[0], arg2);
                case "tap": return Act(Find(rest, "button", "tap", "row", "toolbar", "link"), rest, null);
                case "enter": return Act(Find(rest, "entry"), rest, "\n");
                case "pull": return Act(Find(rest, "list"), rest, null);
                case "toggle": return Act(Find(rest, "switch"), rest, null);
                case "pick": return Act(Find(args[0], "picker"), args[0], arg2);
                case "scan": return Act(_targets.FirstOrDefault(t => t.Kind == "camera"), "camera", rest);
                case "answer": return Answer(rest);
                case "back": return Back();
                case "swipe": return Act(_targets.FirstOrDefault(t => t.Kind == "carousel"), "carousel", rest);
                default: return $"? unknown command '{verb}'";
            }
        }

        static string Act(Target target, string key, string arg)
        {
            if (target == null) return $"? nothing to act on named '{key}'";
            if (target.Element != null && !target.Element.IsEnabled) return $"? '{key}' is disabled";
            target.Act(arg);
            return null;
        }

        static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>By x:Name, else by a text on it (exact, then in part); the innermost first, then the first on screen.</summary>
        Target Find(string key, params string[] kinds)
        {
            var candidates = _targets.Where(t => kinds.Contains(t.Kind)).ToList();
            return candidates.FirstOrDefault(t => Same(t.Name, key))
                ?? candidates.Where(t => t.Texts.Any(x => Same(x, key))).OrderByDescending(t => t.Depth).FirstOrDefault()
                ?? candidates.Where(t => t.Texts.Any(x => x != null && x.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0)).OrderByDescending(t => t.Depth).FirstOrDefault();
        }

        static IEnumerable<string> Choices(object dialog)
        {
            switch (dialog)
            {
                case AlertArguments alert: return new[] { alert.Accept, alert.Cancel }.Where(c => c != null);
                case ActionSheetArguments sheet: return sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(c => c != null);
                case PromptArguments prompt: return new[] { "(text)", prompt.Cancel };
                case Picker picker: return picker.Items;
                default: return new string[0];
            }
        }

        /// <summary>Answers the alert, sheet or prompt on top.</summary>
        static string Answer(string text)
        {
            var dialog = Phone.Dialogs.LastOrDefault();
            if (dialog == null) return "? no open alert";
            var choice = Choices(dialog).FirstOrDefault(c => Same(c, text))
                ?? Choices(dialog).FirstOrDefault(c => c.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (choice == null && !(dialog is PromptArguments)) return $"? answers: {string.Join(" / ", Choices(dialog))}";
            Phone.Dialogs.Remove(dialog);
            switch (dialog)
            {
                case AlertArguments alert: alert.SetResult(choice == alert.Accept); break;
                case ActionSheetArguments sheet: sheet.SetResult(choice); break;
                case PromptArguments prompt: prompt.SetResult(choice == prompt.Cancel ? null : text); break;
                case Picker picker: picker.SelectedIndex = picker.Items.IndexOf(choice); Unfocus(picker); break;
            }
            return null;
        }

        /// <summary>The back key: dismisses an open alert, else the top page may handle it, else the top modal page is popped.</summary>
        static string Back()
        {
            var dialog = Phone.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                Phone.Dialogs.Remove(dialog);
                (dialog as AlertArguments)?.SetResult(false);
                (dialog as ActionSheetArguments)?.SetResult(null);
                (dialog as PromptArguments)?.SetResult(null);
                if (dialog is Picker picker) Unfocus(picker);
                return null;
            }
            var top = Phone.TopPage();
            if (top == null || top.SendBackButtonPressed()) return null;
            var app = Application.Current;
            if (app.NavigationProxy.ModalStack.Count > 0)
            {
                app.NavigationProxy.PopModalAsync();
                return null;
            }
            // On Android an unhandled back key on the last page finishes the activity and the app
            // leaves the screen; here nothing is popped or closed and only this line comes back,
            // so the app stays as it was.
            return "(back would leave the app)";
        }

        /// <summary>The screen as text, with what happened since the last screen (opened URIs, errors).</summary>
        public string Render()
        {
            if (Thread.CurrentThread != Phone.Ui.Thread) return Phone.Invoke(Render);
            Draw();
            foreach (var note in Phone.TakeNotes()) Line(note);
            return _out.ToString();
        }

        /// <summary>Draws the screen and collects what commands can act on.</summary>
        void Draw()
        {
            _out = new StringBuilder();
            _targets.Clear();
            _open.Clear();
            _names.Clear();
            _indent = 0;
            var top = Phone.TopPage();
            if (top == null) Line("(no page)");
            else RenderPage(top);
            foreach (var dialog in Phone.Dialogs)
            {
                switch (dialog)
                {
                    case AlertArguments alert: Line($"[alert] {alert.Title}: {alert.Message}"); break;
                    case ActionSheetArguments sheet: Line($"[sheet] {sheet.Title}"); break;
                    case PromptArguments prompt: Line($"[prompt] {prompt.Title}: {prompt.Message} [{prompt.Placeholder}]"); break;
                    case Picker picker: Line($"[picker] {picker.Title}"); break;
                }
                Line($"  answers: {string.Join(" / ", Choices(dialog))}");
            }
        }

        void RenderPage(Page page)
        {
            foreach (var item in page.ToolbarItems) Toolbar(item);
            if (page is FlyoutPage flyout)
            {
                RenderPage(flyout.Detail);
                Line("-- menu --");
                RenderPage(flyout.Flyout);
                return;
            }
            if (page is IPageContainer<Page> container)
            {
                if (container.CurrentPage != null) RenderPage(container.CurrentPage);
                return;
            }
            Line($"== {page.Title} ==  ({page.GetType().Name})");
            Render(page);
        }

        void Toolbar(ToolbarItem item)
        {
            Line($"toolbar: {item.Text}");
            var target = Add("toolbar", null, _ => ((IMenuItemController)item).Activate());
            target.Texts.Add(item.Text);
        }

        void Line(string line)
        {
            _out.Append(' ', 2 * _indent).AppendLine(line);
        }

        /// <summary>A line showing text; the text also counts for the open rows and tappable views around it.</summary>
        Target Show(string what, string name, string text, Target target = null, string shown = null)
        {
            Line($"{what}{(name == null ? "" : " " + name)}: {shown ?? text}");
            foreach (var open in _open) open.Texts.Add(text);
            target?.Texts.Add(text);
            return target;
        }

        Target Add(string kind, string name, Action<string> act, VisualElement element = null)
        {
            var target = new Target { Kind = kind, Name = name, Depth = _indent, Element = element, Act = act };
            _targets.Add(target);
            return target;
        }

        Target Open(Target target, string line)
        {
            Line(line);
            _open.Add(target);
            _indent++;
            return target;
        }

        void Close(Target target)
        {
            _open.Remove(target);
            _indent--;
        }

        /// <summary>x:Name of the named elements, from the fields XAML generates in the app's classes.</summary>
        void LearnNames(Element root)
        {
            for (var type = root.GetType(); type != null && type.Assembly != Forms; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(root) is Element element && !_names.ContainsKey(element))
                    {
                        _names[element] = field.Name;
                    }
                }
            }
        }

        void Render(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            LearnNames(element);
            var name = _names.TryGetValue(element, out var n) ? n : element.StyleId;
            switch (element)
            {
                case Label label:
                    var labelTaps = label.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    Show("label", name, label.Text ?? label.FormattedText?.ToString(),
                        labelTaps.Count > 0 ? Add("tap", name, _ => labelTaps.ForEach(t => t.SendTapped(label)), label) : null);
                    return;
                case Button button:
                    // A button showing only an image (the month arrows) goes by the image's file name.
                    var caption = string.IsNullOrEmpty(button.Text) ? (button.ImageSource as FileImageSource)?.File : button.Text;
                    Show("button", name, caption, Add("button", name, _ => button.SendClicked(), button), caption + (button.IsEnabled ? "" : " (disabled)"));
                    return;
                case InputView input:
                    var text = (input as Entry)?.IsPassword == true ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    Show("entry", name, input.Placeholder ?? "entry", Add("entry", name, value => Type(input, value), input), $"[{input.Placeholder}] {text}");
                    return;
                case Switch toggle:
                    Show("switch", name, toggle.IsToggled ? "on" : "off", Add("switch", name, _ => toggle.IsToggled = !toggle.IsToggled, toggle));
                    return;
                case Picker picker:
                    var items = string.Join(" | ", picker.Items.Select((item, i) => $"{i}: {item}"));
                    Show("picker", name, $"[{picker.Title}] {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}  ({items})",
                        Add("picker", name, index => picker.SelectedIndex = int.Parse(index), picker));
                    return;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning) Line("(busy)");
                    return;
                case WebView web:
                    RenderWeb(web, name);
                    return;
                case ListView list:
                    RenderList(list, name);
                    return;
                case ItemsView items2:
                    RenderItems(items2);
                    return;
                case View camera when camera.GetType().Name == "ZXingScannerView":
                    var scanning = camera.GetType().GetProperty("IsScanning")?.GetValue(camera);
                    Show("camera", name, scanning is true ? "scanning" : "off", Add("camera", name, value => Scan(camera, value)));
                    return;
            }
            if (element.GetType().Assembly != Forms && element.GetType().GetProperty("Text")?.GetValue(element) is string own && own.Length > 0)
            {
                Show(element.GetType().Name, name, own);
            }
            var view = element as View;
            var taps = view?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            Target tappable = null;
            if (taps?.Count > 0)
            {
                tappable = Open(Add("tap", name, _ => taps.ForEach(t => t.SendTapped(view)), view), $"tappable{(name == null ? "" : " " + name)}:");
                // A tappable image (the supply chooser icon) goes by its file name.
                if (element is Image image && image.Source is FileImageSource file) Show("image", null, file.File);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                if (!(child is Page)) Render(child);
            }
            if (tappable != null) Close(tappable);
        }

        static void Type(InputView input, string text)
        {
            // The keyboard's return key ("enter NAME"): the entry completes (Completed).
            if (text == "\n")
            {
                (input as Entry)?.SendCompleted();
                return;
            }
            // A phone focuses the field, takes the keys and leaves it when the next touch lands elsewhere.
            ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            // On a phone the keyboard changes Text key by key, so TextChanged fires once per
            // character; here the whole text arrives in one assignment, so TextChanged fires once,
            // with the full string as NewTextValue.
            input.Text = text;
            ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        /// <summary>The picker's list closes: it loses the focus (Unfocused).</summary>
        static void Unfocus(Picker picker) => ((IElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);

        static void Scan(View camera, string text)
        {
            // The ZXingScannerView stand-in takes a decoded code through RaiseScanResult.
            camera.GetType().GetMethod("RaiseScanResult").Invoke(camera, new object[] { new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE) });
        }

        void RenderWeb(WebView web, string name)
        {
            var state = Web.Of(web);
            Show("web", name, state == null ? "(not loaded)" : $"{state.Url} ({state.Status})");
            if (state == null) return;
            _indent++;
            if (state.Text.Length > 0) Line(state.Text.Length > 400 ? state.Text.Substring(0, 400) + "…" : state.Text);
            foreach (var (text, href) in state.Links)
            {
                Show("link", null, text, Add("link", null, _ => Web.Navigate(web, new Uri(new Uri(state.Url), href).ToString())), $"{text} -> {href}");
            }
            _indent--;
        }

        void RenderList(ListView list, string name)
        {
            // Pull to refresh ("pull NAME", or "pull list" for a list without x:Name).
            if (list.IsPullToRefreshEnabled) Add("list", name, _ => ((IListViewController)list).SendRefreshing(), list).Texts.Add("list");
            if (list.Header is View header) Render(header);
            int index = 0;
            foreach (var cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems)
            {
                int row = index++;
                var target = Open(Add("row", name, _ => list.NotifyRowTapped(row, cell), list), $"row {row + 1}:");
                target.Texts.Add($"row {row + 1}");
                switch (cell)
                {
                    case ViewCell viewCell: Render(viewCell.View); break;
                    default: Show("item", null, cell.BindingContext?.ToString()); break;
                }
                Close(target);
            }
            if (list.Footer is View footer) Render(footer);
        }

        /// <summary>A carousel's items, each drawn through its template. A carousel of several shows only
        /// the one at its Position, as a phone does; "swipe left" brings the next, "swipe right" the previous.</summary>
        void RenderItems(ItemsView items)
        {
            var all = (items.ItemsSource ?? new object[0]).Cast<object>().ToList();
            var shown = items is CarouselView carousel && all.Count > 1 ? Math.Max(0, Math.Min(carousel.Position, all.Count - 1)) : -1;
            if (shown >= 0)
            {
                Line($"carousel: {shown + 1} of {all.Count}");
                Add("carousel", null, way => Swipe((CarouselView)items, all, shown + (way == "right" ? -1 : 1)));
            }
            int row = 0;
            foreach (var item in all)
            {
                if (++row != shown + 1 && shown >= 0) continue;
                Line($"item {row}:");
                _indent++;
                var view = ItemView(items, item);
                if (view != null) Render(view);
                else Show("item", null, item?.ToString());
                _indent--;
            }
        }

        static void Swipe(CarouselView carousel, List<object> all, int position)
        {
            if (position < 0 || position >= all.Count) return;
            // A finger swipe on a phone scrolls the carousel and raises Scrolled while it moves;
            // here Position and CurrentItem are set at once, so no Scrolled event is raised. A
            // swipe past either end does nothing, because the range check above returns first.
            carousel.Position = position;
            carousel.CurrentItem = all[position];
        }

        /// <summary>An item's view made from the ItemTemplate (or its selector) once and kept, as a phone keeps it while shown.</summary>
        View ItemView(ItemsView items, object item)
        {
            if (item == null) return null;
            var views = _itemViews.GetOrCreateValue(items);
            if (views.TryGetValue(item, out var view)) return view;
            var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
            view = template?.CreateContent() as View;
            if (view == null) return null;
            view.BindingContext = item;
            view.Parent = items;
            return views[item] = view;
        }
    }
}
