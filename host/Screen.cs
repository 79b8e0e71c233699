// The phone's screen and touch for the ELRITO host and for tests: Dump() prints what is on
// screen as text, Do(line) carries out one touch command. Both work through the Phone stand-in
// (Xamarin.Forms.Platform.Android.Phone) and touch Forms objects only on the UI thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace ELRITO.Host
{
    /// <summary>
    /// Scan walks the main page chain, the side menu, every modal and the open dialogs and fills
    /// the items list. Along the way it names elements after the fields that hold them and records
    /// which element is which list row. Render prints that list. Tap, type and pick call Scan again
    /// before searching it, so a command acts on the tree as it is at that moment.
    /// </summary>
    public sealed class Screen
    {
        /// <summary>
        /// Returned by "help" and also appended to the error for an unknown command.
        /// </summary>
        public const string Help =
@"commands:
  show                       print the screen
  tap <text or name>         tap a button, label, row, toolbar item, switch ...
  type <name or placeholder> <text>   put text into an entry (quote a target with spaces: type ""Your name"" Max);
                             ""entry 2"" / ""picker 1"" address the n-th field of that kind on screen
  pick <picker name> <item>  choose an item (date pickers: yyyy-MM-dd, time pickers: HH:mm, or #index)
  answer <button text>       answer the open dialog (for a prompt: the text to enter)
  menu                       open the side menu
  back | sleep | resume      the back key, app to background, app to foreground
  intent key=value ...       hand the activity a new intent (e.g. a notification tap)
  token <token>              Firebase hands the app a new push token
  push <json>                a Firebase data message arrives; its ""data"" is <json>
                             ({""title"":..,""message"":..,""payload"":{""Action"":..,""Lang"":..,""Link"":..,""Version"":..,""ANA"":[..]}})
  notification [<id>]        list the shown notifications, or tap the one with that id
  wait <seconds>             let time pass, then wait until idle";

        /// <summary>One thing on screen.</summary>
        sealed class Item
        {
            /// <summary>
            /// Null for header lines such as "page: ..." and for dialogs; Find drops items without
            /// an element, so such lines are printed but can never be a target.
            /// </summary>
            public Element Element;
            /// <summary>
            /// Reachable lets commands see only "layer" items when a top modal exists, otherwise
            /// "menu", "toolbar" and "page" items; "under", "top" and "dialog" items are never
            /// targets.
            /// </summary>
            public string Scope;       // "dialog", "layer", "menu", "toolbar", "page"
            /// <summary>
            /// A null Line keeps the item out of Render while its Keys stay searchable, as with the
            /// separate toolbar items.
            /// </summary>
            public string Line;
            public int Indent;
            /// <summary>
            /// The names Find compares a target with: field name, AutomationId, StyleId, trimmed
            /// texts, and for fields the label printed just before them.
            /// </summary>
            public readonly List<string> Keys = new List<string>();
            /// <summary>
            /// TwoPart filters on these two flags: "type" only reaches Typeable items and "pick"
            /// only reaches Pickable ones.
            /// </summary>
            public bool Typeable, Pickable;
        }

        sealed class RowInfo
        {
            /// <summary>
            /// The ListView or ItemsView the row belongs to; TapElement uses its type to decide
            /// between a row-tapped event and a selection change.
            /// </summary>
            public object Owner;       // ListView or ItemsView
            public object Item;
            /// <summary>
            /// Group is -1 for ungrouped lists; Index counts from zero within the group and is
            /// printed plus one, so Index 0 shows as "row 1".
            /// </summary>
            public int Group, Index;
        }

        /// <summary>
        /// Cleared and rebuilt by every Scan, in screen order; Find and Render both read it.
        /// </summary>
        readonly List<Item> items = new List<Item>();
        /// <summary>
        /// Element to the name of the field holding it; the first name found is kept.
        /// </summary>
        readonly Dictionary<Element, string> names = new Dictionary<Element, string>();
        /// <summary>
        /// Maps a ListView cell or an ItemsView row view to its row data, so a tap on anything
        /// inside the row can raise the list's own row tap or selection.
        /// </summary>
        readonly Dictionary<Element, RowInfo> rows = new Dictionary<Element, RowInfo>();
        /// <summary>
        /// Per ItemsView, the views a template made for each slot. The table holds the list weakly,
        /// and reusing the views keeps a tapped view the same object as the one last printed.
        /// </summary>
        static readonly ConditionalWeakTable<ItemsView, List<(object Item, View View)>> itemViews = new ConditionalWeakTable<ItemsView, List<(object, View)>>();
        /// <summary>
        /// Shared by every Screen, hence the lock in Names; holds the Element-typed fields of each
        /// user type.
        /// </summary>
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>How long commands wait for the app to settle.</summary>
        public TimeSpan IdleLimit { get; set; } = TimeSpan.FromSeconds(10);

        // ---------------------------------------------------------------- dump

        /// <summary>The screen as text.</summary>
        public string Dump() => OnUi(() => { Scan(); return Render(); });

        /// <summary>
        /// Runs f at once when already on the UI thread and otherwise hands it to Phone.Run, so a
        /// call that is already on the UI thread does not dispatch a second time.
        /// </summary>
        static T OnUi<T>(Func<T> f) => Phone.Ui.IsCurrent ? f() : Phone.Run(f);

        /// <summary>
        /// Prints each visible item at two spaces per indent level and merges a row marker with the
        /// first line of its row.
        /// </summary>
        string Render()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                var it = items[i];
                if (it.Line == null) continue;
                var line = it.Line;
                // A list row: its first line goes on the row's "-" line.
                if (line == "-" && i + 1 < items.Count && items[i + 1].Line != null && items[i + 1].Indent == it.Indent + 1 && items[i + 1].Line != "-")
                    line = "- " + items[++i].Line;
                sb.Append(new string(' ', it.Indent * 2)).AppendLine(line);
            }
            return sb.ToString();
        }

        void Scan()
        {
            // Clearing all three maps means an element that has left the screen can no longer be
            // found or tapped.
            items.Clear(); names.Clear(); rows.Clear();
            var app = Application.Current;
            // Once the app has ended only this line is produced; modals and dialogs are not
            // scanned.
            if (Phone.Finished) { Add(null, "top", 0, "(the app has ended)"); return; }
            var main = app?.MainPage;
            // With no main page yet the scan still goes on to modals and dialogs.
            if (main == null) { Add(null, "top", 0, "(no page yet)"); }
            else
            {
                // From the main page down through Phone.Inner to the page actually shown, which is
                // the last one in the chain.
                var chain = Chain(main);
                var visible = chain.Last();
                var path = string.Join(" > ", chain.Select(p => p.GetType().Name));
                var nav = chain.OfType<NavigationPage>().LastOrDefault();
                // Counts the innermost navigation page's stack, so three pushed pages give "(back
                // to 2 page(s))".
                var depth = nav != null ? nav.Navigation.NavigationStack.Count : 1;
                Add(visible, "top", 0, $"page: {Q(Title(chain))} [{path}]" + (depth > 1 ? $" (back to {depth - 1} page(s))" : ""));
                // Toolbar items of every page in the chain are gathered into one line.
                AddToolbar(chain, "toolbar", 0);
                var menu = Phone.MenuPage;
                if (menu != null)
                {
                    // Menu content is walked only while the menu is open, so a closed menu adds no
                    // "menu" items and its entries cannot be tapped.
                    if (Phone.MenuOpen)
                    {
                        Add(menu, "top", 0, "menu (open):");
                        WalkPage(menu, "menu", 1);
                    }
                    else Add(menu, "top", 0, "menu: closed");
                }
                // Walked after the menu, so Reachable lists menu items ahead of page items and an
                // exact name match in the menu wins.
                WalkPage(visible, "page", 1);
            }

            var modals = Phone.ModalStack;
            for (int i = 0; i < modals.Count; i++)
            {
                var chain = Chain(modals[i]);
                // Only the top modal is reachable; lower modals are printed under the "under"
                // scope, which no command looks at.
                var scope = i == modals.Count - 1 ? "layer" : "under";
                // Numbered from 1, bottom first, with the innermost page's type name and its title
                // when it has one.
                Add(modals[i], "top", 0, $"layer {i + 1}: {chain.Last().GetType().Name}" + (string.IsNullOrEmpty(chain.Last().Title) ? "" : " " + Q(chain.Last().Title)));
                AddToolbar(chain, scope, 1);
                WalkPage(chain.Last(), scope, 1);
            }

            // A field is also known by the label just before it ("Name" for the entry after it).
            for (int i = 1; i < items.Count; i++)
            {
                var prev = items[i - 1];
                // The label must be the very previous item, at the same indent, with non-blank
                // text; a label one layout level up does not count.
                if ((items[i].Typeable || items[i].Pickable) && prev.Element is Label l && prev.Indent == items[i].Indent && !string.IsNullOrWhiteSpace(l.Text))
                    items[i].Keys.Add(l.Text.Trim());
            }

            // Dialogs are read under their own lock, and only open ones are listed, each with its
            // kind, title, message and buttons in parentheses.
            lock (Phone.Dialogs)
            {
                foreach (var d in Phone.Dialogs.Where(d => d.IsOpen))
                {
                    var it = Add(null, "dialog", 0, $"dialog [{d.Kind}] {Q(d.Title)}" + (string.IsNullOrEmpty(d.Message) ? "" : " " + Q(d.Message)) + " " + string.Join(" ", d.Buttons.Select(b => "(" + b + ")")));
                    it.Keys.AddRange(d.Buttons);
                }
            }
        }

        /// <summary>
        /// Outermost page first; Phone.Inner returns the next inner page, or null to end the chain.
        /// </summary>
        static List<Page> Chain(Page page)
        {
            var list = new List<Page>();
            while (page != null)
            {
                list.Add(page);
                page = Phone.Inner(page);
            }
            return list;
        }

        /// <summary>
        /// Takes the innermost non-empty title, so a navigation page's own title is used only when
        /// the pages inside it have none; gives "" when no page has a title.
        /// </summary>
        static string Title(List<Page> chain)
        {
            for (int i = chain.Count - 1; i >= 0; i--)
                if (!string.IsNullOrEmpty(chain[i].Title)) return chain[i].Title;
            return "";
        }

        void AddToolbar(List<Page> chain, string scope, int indent)
        {
            // Items come from every page in the chain, outermost first, and are printed together
            // on one line.
            var tools = chain.SelectMany(p => p.ToolbarItems).ToList();
            if (tools.Count == 0) return;
            // Each tool shows its text, else its icon source, else "?", with "(disabled)" added
            // when it is off.
            Add(null, scope, indent, "toolbar: " + string.Join(" ", tools.Select(t => "[" + (t.Text ?? t.IconImageSource?.ToString() ?? "?") + (t.IsEnabled ? "" : " (disabled)") + "]")));
            foreach (var t in tools)
            {
                // Line stays null, so the tool appears only in the summary line but can still be
                // found by its text or AutomationId.
                var it = new Item { Element = t, Scope = scope, Line = null };
                Keys(it, t, t.Text, t.AutomationId);
                items.Add(it);
            }
        }

        void WalkPage(Page page, string scope, int indent)
        {
            // Collects field names before walking, so controls of this page can print as "#Name".
            Names(page);
            // A ContentPage is walked through its Content and a TemplatedPage through its logical
            // children; other page kinds add nothing.
            if (page is ContentPage cp) Walk(cp.Content, scope, indent);
            else if (page is TemplatedPage) foreach (var c in ((IElementController)page).LogicalChildren) Walk(c, scope, indent);
        }

        Item Add(Element e, string scope, int indent, string line)
        {
            var it = new Item { Element = e, Scope = scope, Indent = indent, Line = line };
            items.Add(it);
            return it;
        }

        /// <summary>
        /// Key order is field name, AutomationId, StyleId, then the texts; blank texts are skipped
        /// and the rest trimmed.
        /// </summary>
        void Keys(Item it, Element e, params string[] texts)
        {
            if (e != null && names.TryGetValue(e, out var n)) it.Keys.Add(n);
            if (e != null && !string.IsNullOrEmpty(e.AutomationId)) it.Keys.Add(e.AutomationId);
            if (e != null && !string.IsNullOrEmpty(e.StyleId)) it.Keys.Add(e.StyleId);
            foreach (var t in texts) if (!string.IsNullOrWhiteSpace(t)) it.Keys.Add(t.Trim());
        }

        /// <summary>
        /// Prefers the field name over the AutomationId and gives "" when neither exists, e.g. "
        /// #Save_Button".
        /// </summary>
        string NameOf(Element e) => e != null && names.TryGetValue(e, out var n) ? " #" + n : (!string.IsNullOrEmpty(e?.AutomationId) ? " #" + e.AutomationId : "");

        /// <summary>The first items of a long list, and how many there are.</summary>
        static string Few(IEnumerable list)
        {
            // Null entries become null strings, which Join prints as empty.
            var all = list.Cast<object>().Select(o => o?.ToString()).ToList();
            // Up to 12 entries are listed in full; 15 entries print the first 10 followed by ",
            // ... (15 items)".
            return all.Count <= 12 ? string.Join(", ", all) : string.Join(", ", all.Take(10)) + $", ... ({all.Count} items)";
        }

        /// <summary>
        /// Null prints as "" and newlines as \n, so one element never spans two lines of the dump.
        /// </summary>
        static string Q(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

        /// <summary>
        /// Only views with at least one TapGestureRecognizer count; Find and Walk use this to tell
        /// tappable labels from plain ones.
        /// </summary>
        static bool Tappable(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>Field names of user-written classes (x:Name fields, code-built controls).</summary>
        void Names(Element owner)
        {
            // Forms' own types hold no user fields and are skipped.
            var type = owner.GetType();
            // Example: a page class deriving from ContentPage gives its own fields, plus those of
            // any user base classes, and stops at the first Forms type.
            if (type.Assembly == typeof(Element).Assembly) return;
            FieldInfo[] fields;
            lock (fieldCache)
            {
                if (!fieldCache.TryGetValue(type, out fields))
                {
                    var list = new List<FieldInfo>();
                    for (var t = type; t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
                        list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(f => typeof(Element).IsAssignableFrom(f.FieldType)));
                    // Only Element-typed fields are kept, and the result is cached per concrete
                    // type for later scans.
                    fieldCache[type] = fields = list.ToArray();
                }
            }
            foreach (var f in fields)
            {
                // Skips the owner's own reference and elements already named, so when two fields
                // point at one element the first field seen keeps it.
                if (f.GetValue(owner) is Element e && e != owner && !names.ContainsKey(e))
                {
                    var n = f.Name;
                    // An auto-property's backing field "<Name>k__BackingField" is shortened to
                    // "Name".
                    if (n.StartsWith("<") && n.Contains(">k__BackingField")) n = n.Substring(1, n.IndexOf('>') - 1);
                    names[e] = n;
                }
            }
        }

        void Walk(Element e, string scope, int indent)
        {
            if (e == null) return;
            // A hidden element is dropped together with its whole subtree, so nothing inside it
            // can be found or tapped.
            if (e is VisualElement ve && !ve.IsVisible) return;
            // Also names the fields of custom views, not only of pages.
            Names(e);
            var tap = Tappable(e) ? " [tap]" : "";
            var off = e is VisualElement v2 && !v2.IsEnabled ? " (disabled)" : "";
            Item it;
            switch (e)
            {
                case Label l:
                    var text = l.FormattedText != null ? l.FormattedText.ToString() : l.Text;
                    // A label with no text, no tap and no field name adds nothing, which keeps
                    // blank spacer labels out of the dump.
                    if (string.IsNullOrEmpty(text) && tap == "" && !names.ContainsKey(l)) return;
                    it = Add(l, scope, indent, $"label{NameOf(l)} {Q(text)}{tap}");
                    Keys(it, l, text);
                    return;
                case Button b:
                    it = Add(b, scope, indent, $"button{NameOf(b)} [{b.Text}]{off}");
                    Keys(it, b, b.Text);
                    return;
                case ImageButton ib:
                    it = Add(ib, scope, indent, $"imagebutton{NameOf(ib)} {ib.Source}{off}");
                    Keys(it, ib);
                    return;
                case Entry en:
                    // A password entry shows one '*' per character, so "abc" prints as "***"; an
                    // empty one prints as "".
                    it = Add(en, scope, indent, $"entry{NameOf(en)} {Q(en.IsPassword && !string.IsNullOrEmpty(en.Text) ? new string('*', en.Text.Length) : en.Text)}" + (string.IsNullOrEmpty(en.Placeholder) ? "" : $" (placeholder {Q(en.Placeholder)})") + off);
                    Keys(it, en, en.Placeholder);
                    it.Typeable = true;
                    return;
                case Editor ed:
                    it = Add(ed, scope, indent, $"editor{NameOf(ed)} {Q(ed.Text)}" + (string.IsNullOrEmpty(ed.Placeholder) ? "" : $" (placeholder {Q(ed.Placeholder)})") + off);
                    Keys(it, ed, ed.Placeholder);
                    it.Typeable = true;
                    return;
                case SearchBar sb:
                    it = Add(sb, scope, indent, $"searchbar{NameOf(sb)} {Q(sb.Text)}" + (string.IsNullOrEmpty(sb.Placeholder) ? "" : $" (placeholder {Q(sb.Placeholder)})"));
                    Keys(it, sb, sb.Placeholder);
                    it.Typeable = true;
                    return;
                case Picker pk:
                    // An index outside the items, including -1, prints as "(none)".
                    var sel = pk.SelectedIndex >= 0 && pk.SelectedIndex < pk.Items.Count ? pk.Items[pk.SelectedIndex] : null;
                    it = Add(pk, scope, indent, $"picker{NameOf(pk)} = {(sel == null ? "(none)" : Q(sel))}" + (string.IsNullOrEmpty(pk.Title) ? "" : $" (title {Q(pk.Title)})") + $" items: {Few(pk.Items)}{tap}{off}");
                    // The selected text is also a key, so a picker can be found by its current
                    // value.
                    Keys(it, pk, pk.Title, sel);
                    it.Pickable = true;
                    return;
                case DatePicker dp:
                    it = Add(dp, scope, indent, $"datepicker{NameOf(dp)} = {dp.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}{off}");
                    Keys(it, dp);
                    it.Pickable = true;
                    return;
                case TimePicker tp:
                    // Printed as hours:minutes, the same format that PickIn parses.
                    it = Add(tp, scope, indent, $"timepicker{NameOf(tp)} = {tp.Time:hh\\:mm}{off}");
                    Keys(it, tp);
                    it.Pickable = true;
                    return;
                case Switch sw:
                    it = Add(sw, scope, indent, $"switch{NameOf(sw)} {(sw.IsToggled ? "on" : "off")}{off}");
                    // "switch" is added as a key, so "tap switch" works when only one switch is
                    // reachable.
                    Keys(it, sw, "switch");
                    return;
                case CheckBox cb:
                    it = Add(cb, scope, indent, $"checkbox{NameOf(cb)} [{(cb.IsChecked ? "x" : " ")}]{off}");
                    Keys(it, cb, "checkbox");
                    return;
                case RadioButton rb:
                    it = Add(rb, scope, indent, $"radio{NameOf(rb)} ({(rb.IsChecked ? "x" : " ")}) {Q(rb.Content?.ToString())}{off}");
                    Keys(it, rb, rb.Content?.ToString());
                    return;
                case Slider sl:
                    it = Add(sl, scope, indent, $"slider{NameOf(sl)} = {sl.Value}");
                    Keys(it, sl);
                    return;
                case Stepper st:
                    it = Add(st, scope, indent, $"stepper{NameOf(st)} = {st.Value}");
                    Keys(it, st);
                    return;
                case ActivityIndicator ai:
                    // Shown only while running; an idle indicator adds no line.
                    if (ai.IsRunning) Add(ai, scope, indent, "(busy)");
                    return;
                case ProgressBar pb:
                    Add(pb, scope, indent, $"progress {pb.Progress:0.##}");
                    return;
                case Image img:
                    // Images are printed only when tappable or held in a field.
                    if (tap == "" && !names.ContainsKey(img)) return;
                    it = Add(img, scope, indent, $"image{NameOf(img)} {img.Source}{tap}");
                    Keys(it, img);
                    return;
                // Box views are treated as decoration and never printed or walked.
                case BoxView _:
                    return;
                case ListView lv:
                    WalkList(lv, scope, indent);
                    return;
                case ItemsView iv:
                    WalkItems(iv, scope, indent);
                    return;
                case TableView tv:
                    it = Add(tv, scope, indent, $"table{NameOf(tv)}:");
                    Keys(it, tv);
                    foreach (var section in tv.Root)
                    {
                        if (!string.IsNullOrEmpty(section.Title)) Add(null, scope, indent + 1, $"section {Q(section.Title)}");
                        foreach (var cell in section) WalkCell(cell, scope, indent + 2);
                    }
                    return;
                case Cell c:
                    WalkCell(c, scope, indent);
                    return;
            }

            // Non-view elements from other libraries are first tried as switch, picker or time
            // rows; one that matches is printed as a single row.
            if (!(e is View) && e.GetType().Assembly != typeof(Element).Assembly && ForeignRow(e, scope, indent)) return;

            var children = Children(e);
            // A view that has no children and is neither a layout nor a content view is a control
            // the dump does not know.
            if (e is View && children.Count == 0 && !(e is Layout) && !(e is ContentView))
            {
                // A control this dump does not know: its type and any text it carries.
                var t = TextOf(e);
                it = Add(e, scope, indent, $"{e.GetType().Name.ToLowerInvariant()}{NameOf(e)}" + (t == null ? "" : " " + Q(t)) + tap + off);
                Keys(it, e, t);
                return;
            }
            // A container gets its own line only when it is tappable, or when it is a non-view
            // element that carries text; its children are then printed one level deeper.
            if (tap != "" || (e is Element && !(e is View) && TextOf(e) != null))
            {
                var t = e is View ? null : TextOf(e);
                // A tappable view prints as "area" when it has children and as "background" when
                // it has none.
                it = Add(e, scope, indent, (e is View ? (children.Count == 0 ? "background" : "area") : e.GetType().Name.ToLowerInvariant()) + NameOf(e) + (t == null ? "" : " " + Q(t)) + tap + off + (children.Count > 0 ? ":" : ""));
                Keys(it, e, t);
                // The extra key lets "tap background" reach an empty tappable view.
                if (children.Count == 0) it.Keys.Add("background");
                indent++;
            }
            // A container without its own line passes the same indent to its children, so plain
            // layouts do not deepen the dump.
            foreach (var c in children) Walk(c, scope, indent);
        }

        /// <summary>Logical children; for other element collections (e.g. settings sections) their items.</summary>
        static List<Element> Children(Element e)
        {
            // Child pages are left out; they are handled through Chain and the modal stack
            // instead.
            var list = ((IElementController)e).LogicalChildren.Where(c => !(c is Page)).ToList();
            // When there are no logical children, the element's own enumeration is used, except
            // for layouts, whose children are already logical.
            if (list.Count == 0 && e is IEnumerable en && !(e is View && e is Layout))
                foreach (var o in en) if (o is Element el) list.Add(el);
            // As a last resort for types outside Forms, the public properties Root, Sections,
            // Cells and Children are read by reflection; single elements and collections of
            // elements both count.
            if (list.Count == 0 && e.GetType().Assembly != typeof(Element).Assembly)
            {
                foreach (var name in new[] { "Root", "Sections", "Cells", "Children" })
                {
                    var prop = e.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                    if (prop == null || prop.GetIndexParameters().Length != 0) continue;
                    var value = prop.GetValue(e);
                    if (value is Element re) list.Add(re);
                    else if (value is IEnumerable r) foreach (var o in r) if (o is Element el) list.Add(el);
                }
            }
            return list;
        }

        /// <summary>
        /// Null when the property is missing or is an indexer, which lets callers probe properties
        /// of unknown types.
        /// </summary>
        static object Prop(object o, string name) =>
            o.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public) is PropertyInfo p && p.GetIndexParameters().Length == 0 ? p.GetValue(o) : null;

        /// <summary>
        /// Unlike Prop, this returns the property itself, so callers can check its type or write to
        /// it.
        /// </summary>
        static PropertyInfo PropInfo(object o, string name) => o.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);

        /// <summary>A row of another library (e.g. a settings cell): a switch (On), an item picker
        /// (Items + SelectedItem) or a time picker (Time). False for anything else.</summary>
        bool ForeignRow(Element e, string scope, int indent)
        {
            // Text for the row's label, from TextOf; it may be null.
            var title = TextOf(e);
            var kind = e.GetType().Name.ToLowerInvariant();
            Item it;
            // Probes in a fixed order: a bool On property wins over Items and SelectedItem, which
            // win over a TimeSpan Time property.
            if (PropInfo(e, "On")?.PropertyType == typeof(bool))
            {
                it = Add(e, scope, indent, $"{kind}{NameOf(e)} {Q(title)} {((bool)Prop(e, "On") ? "on" : "off")}");
                Keys(it, e, title, "switch");
                return true;
            }
            if (PropInfo(e, "Items") != null && PropInfo(e, "SelectedItem") != null)
            {
                // A null or non-enumerable Items gives an empty list, printed as "items: ".
                var list = (Prop(e, "Items") as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                var sel = Prop(e, "SelectedItem");
                it = Add(e, scope, indent, $"{kind}{NameOf(e)} {Q(title)} = {(sel == null ? "(none)" : Q(sel.ToString()))} items: {Few(list)}");
                Keys(it, e, title, sel?.ToString());
                it.Pickable = true;
                return true;
            }
            if (PropInfo(e, "Time")?.PropertyType == typeof(TimeSpan))
            {
                it = Add(e, scope, indent, $"{kind}{NameOf(e)} {Q(title)} = {((TimeSpan)Prop(e, "Time")).ToString("hh\\:mm")}");
                Keys(it, e, title);
                it.Pickable = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Probed in this order, so text joins as Text, Title, Label, ValueText, Description, then
        /// Detail.
        /// </summary>
        static readonly string[] textProps = { "Text", "Title", "Label", "ValueText", "Description", "Detail" };

        /// <summary>
        /// Only non-empty string properties count, e.g. Title "Sound" and Detail "Loud" give "Sound
        /// | Loud"; null when no property has text.
        /// </summary>
        static string TextOf(object o)
        {
            var parts = new List<string>();
            foreach (var name in textProps)
            {
                var p = o.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0 && p.GetValue(o) is string s && s.Length > 0) parts.Add(s);
            }
            return parts.Count == 0 ? null : string.Join(" | ", parts);
        }

        void WalkList(ListView lv, string scope, int indent)
        {
            // The list gets its own line; its header, rows and footer go one level deeper.
            var it = Add(lv, scope, indent, $"list{NameOf(lv)}:");
            Keys(it, lv);
            // An element header is walked like any view; any other header object prints as its
            // quoted text.
            if (lv.Header is Element h) Walk(h, scope, indent + 1);
            else if (lv.Header != null) Add(lv, scope, indent + 1, Q(lv.Header.ToString()));
            // Reads the list's realized cells instead of its ItemsSource, so rows show the cells
            // the template actually produced.
            var templated = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    // Group headers are printed but not recorded in rows, so tapping one gives no
                    // row event.
                    if (group.HeaderContent != null) WalkCell(group.HeaderContent, scope, indent + 1);
                    for (int i = 0; i < group.Count; i++)
                    {
                        var cell = group[i];
                        // Records the cell's binding context and position so a tap can raise the
                        // list's row-tapped event for that exact row.
                        rows[cell] = new RowInfo { Owner = lv, Item = cell.BindingContext, Group = g, Index = i };
                        // The row marker sits one level in and the cell content two levels in,
                        // which is the layout Render merges into "- ...".
                        Add(cell, scope, indent + 1, "-");
                        WalkCell(cell, scope, indent + 2);
                    }
                }
            }
            else
            {
                for (int i = 0; i < templated.Count; i++)
                {
                    var cell = templated[i];
                    rows[cell] = new RowInfo { Owner = lv, Item = cell.BindingContext, Group = -1, Index = i };
                    Add(cell, scope, indent + 1, "-");
                    WalkCell(cell, scope, indent + 2);
                }
            }
            // Only an element footer is shown; a footer made of plain data is not printed.
            if (lv.Footer is Element f) Walk(f, scope, indent + 1);
        }

        void WalkCell(Cell cell, string scope, int indent)
        {
            Item it;
            switch (cell)
            {
                case SwitchCell sc:
                    // Printed as one line with its text and on/off state; tapping it toggles On in
                    // TapElement.
                    it = Add(sc, scope, indent, $"switch{NameOf(sc)} {Q(sc.Text)} {(sc.On ? "on" : "off")}");
                    Keys(it, sc, sc.Text);
                    break;
                case EntryCell ec:
                    // The label and placeholder both become keys, so "type" can reach the cell by
                    // either.
                    it = Add(ec, scope, indent, $"entry{NameOf(ec)} {Q(ec.Label)}: {Q(ec.Text)}" + (string.IsNullOrEmpty(ec.Placeholder) ? "" : $" (placeholder {Q(ec.Placeholder)})"));
                    Keys(it, ec, ec.Label, ec.Placeholder);
                    it.Typeable = true;
                    break;
                case TextCell tc:
                    it = Add(tc, scope, indent, $"cell{NameOf(tc)} {Q(tc.Text)}" + (string.IsNullOrEmpty(tc.Detail) ? "" : " " + Q(tc.Detail)));
                    Keys(it, tc, tc.Text, tc.Detail);
                    break;
                case ViewCell vc:
                    // A view cell prints nothing of its own; its view is walked at the cell's
                    // indent.
                    Walk(vc.View, scope, indent);
                    break;
                default:
                    var t = TextOf(cell);
                    // Any other cell kind prints its type name and text, then walks its children
                    // one level deeper.
                    it = Add(cell, scope, indent, $"{cell.GetType().Name.ToLowerInvariant()}{NameOf(cell)}" + (t == null ? "" : " " + Q(t)));
                    Keys(it, cell, t);
                    foreach (var c in Children(cell)) Walk(c, scope, indent + 1);
                    break;
            }
        }

        void WalkItems(ItemsView iv, string scope, int indent)
        {
            // Uses the view type's lowercased name, e.g. "collectionview:".
            var it = Add(iv, scope, indent, $"{iv.GetType().Name.ToLowerInvariant()}{NameOf(iv)}:");
            Keys(it, iv);
            var views = itemViews.GetOrCreateValue(iv);
            // One running slot count covers group headers and rows alike, so each keeps a stable
            // position in the cached views.
            int n = 0;
            var grouped = iv is GroupableItemsView gv && gv.IsGrouped;
            var source = iv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            // The empty view is shown only when the source has no items; an element is walked,
            // anything else prints as quoted text.
            if (source.Count == 0 && iv.EmptyView != null)
            {
                if (iv.EmptyView is Element ev) Walk(ev, scope, indent + 1);
                else Add(iv, scope, indent + 1, Q(iv.EmptyView.ToString()));
            }
            for (int g = 0; g < source.Count; g++)
            {
                if (grouped)
                {
                    // A group header takes a slot of its own, ahead of that group's rows.
                    var header = ItemView(iv, views, n++, source[g], ((GroupableItemsView)iv).GroupHeaderTemplate);
                    if (header != null) Walk(header, scope, indent + 1);
                    int i = 0;
                    // Each group is enumerated for its rows; a group object that is not enumerable
                    // gives no rows.
                    foreach (var item in (source[g] as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        Row(iv, views, n++, item, g, i++, scope, indent + 1);
                }
                else Row(iv, views, n++, source[g], -1, g, scope, indent + 1);
            }
            // Drops cached views beyond the slots used in this pass, so views of removed items are
            // released.
            if (views.Count > n) views.RemoveRange(n, views.Count - n);
        }

        void Row(ItemsView iv, List<(object Item, View View)> views, int slot, object item, int group, int index, string scope, int indent)
        {
            var view = ItemView(iv, views, slot, item, iv.ItemTemplate);
            var it = Add(view, scope, indent, "-");
            // Without a template the row prints as the item's quoted text; the item has no
            // element, so Find never picks it.
            if (view == null) { it.Line = "- " + Q(item?.ToString()); Keys(it, null, item?.ToString()); return; }
            // Keyed by the template's view, so a tap on any control inside the row can climb to
            // this entry.
            rows[view] = new RowInfo { Owner = iv, Item = item, Group = group, Index = index };
            Walk(view, scope, indent + 1);
        }

        /// <summary>The view a template makes for an item, kept while the item stays in its slot.</summary>
        static View ItemView(ItemsView iv, List<(object Item, View View)> views, int slot, object item, DataTemplate template)
        {
            // Returning null sends Row down the plain-text path.
            if (template == null) return null;
            while (views.Count <= slot) views.Add((null, null));
            // The cached view is reused only while the very same item object stays in the slot; an
            // equal but different object gets a new view.
            if (views[slot].View != null && ReferenceEquals(views[slot].Item, item)) return views[slot].View;
            // A selector is resolved per item, so rows of one list may use different templates.
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, iv);
            var content = template.CreateContent();
            // A template that yields a ViewCell is unwrapped to its view; anything else becomes a
            // null view.
            var view = content as View ?? (content as ViewCell)?.View;
            if (view != null)
            {
                view.BindingContext = item;
                // The parent link lets TapElement's upward walk pass through the row view and on
                // to the list, and the disabled check covers the list too.
                view.Parent = iv;
            }
            // Stored even when the view is null, so the slot is marked as used for this item.
            views[slot] = (item, view);
            return view;
        }

        // ---------------------------------------------------------------- commands

        /// <summary>Carries out one command line and returns what happened (for "show": the screen).</summary>
        public string Do(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0) return "";
            var sp = line.IndexOf(' ');
            // The command word is matched case-insensitively: "Tap  Save" gives cmd "tap" and rest
            // "Save".
            var cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            var rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            string result;
            try
            {
                switch (cmd)
                {
                    // Waits for the app to settle before printing, and returns without the second
                    // idle wait at the end.
                    case "show": Phone.Idle(IdleLimit); return Dump();
                    case "help": return Help;
                    // Commands that read or change Forms objects run on the UI thread.
                    case "tap": result = OnUi(() => Tap(Unquote(rest))); break;
                    case "type": result = OnUi(() => TwoPart(rest, true)); break;
                    case "pick": result = OnUi(() => TwoPart(rest, false)); break;
                    // Runs off the UI thread, because Answer works only through Phone.
                    case "answer": result = Answer(Unquote(rest)); break;
                    case "menu":
                        result = OnUi(() =>
                        {
                            if (Phone.MenuPage == null) return "error: this page has no menu";
                            Phone.MenuOpen = true;
                            return "menu opened";
                        });
                        break;
                    case "back": Phone.Back(); result = Phone.Finished ? "back: the app has ended" : "back"; break;
                    case "sleep": Phone.Sleep(); result = "sleeping"; break;
                    case "resume": Phone.Resume(); result = "resumed"; break;
                    case "wait":
                        // Seconds in invariant culture, default 1, so "wait 2.5" sleeps two and a
                        // half seconds before the idle wait below.
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest.Length == 0 ? "1" : rest, CultureInfo.InvariantCulture)));
                        result = "waited";
                        break;
                    case "intent":
                        var intent = new Android.Content.Intent();
                        // Parts without '=' or starting with '=' are ignored; the split is at the
                        // first '=', so "a=b=c" sets extra a to "b=c".
                        foreach (var kv in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                        {
                            var eq = kv.IndexOf('=');
                            if (eq > 0) intent.Extras[kv.Substring(0, eq)] = kv.Substring(eq + 1);
                        }
                        Phone.NewIntent(intent);
                        result = "intent sent";
                        break;
                    case "token":
                        Plugin.FirebasePushNotification.FirebasePushNotificationManager.Instance.RefreshToken(Unquote(rest));
                        result = "token issued";
                        break;
                    case "push":
                        // The rest of the line is handed over unparsed as the message's "data"
                        // entry.
                        Plugin.FirebasePushNotification.FirebasePushNotificationManager.Instance.Deliver(new Dictionary<string, object> { ["data"] = rest });
                        result = "push delivered";
                        break;
                    case "notification":
                        result = TapNotification(rest);
                        break;
                    // Returns at once, without the idle wait.
                    default: return "error: unknown command '" + cmd + "'\n" + Help;
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a date that does not match yyyy-MM-dd, becomes an error
                // line carrying the innermost exception's message.
                result = "error: " + e.GetBaseException().Message;
            }
            // Every command that gets here waits up to IdleLimit, so its result is returned only
            // after the app has reacted.
            Phone.Idle(IdleLimit);
            return result;
        }

        /// <summary>Lists the shown notifications, or taps one: Android starts the activity with its ReturningData.</summary>
        static string TapNotification(string id)
        {
            var shown = Plugin.LocalNotification.NotificationCenter.Current.Notifications;
            // With no id, each shown notification is listed on its own line, with its time when it
            // has one.
            if (id.Length == 0)
                return shown.Count == 0 ? "no notifications" : string.Join("\n", shown.Select(n => $"notification {n.NotificationId} {Q(n.Title)} {Q(n.Description)}" + (n.NotifyTime.HasValue ? " at " + n.NotifyTime.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : "")));
            // Ids are compared as invariant-culture text; when several match, the last one shown
            // is used.
            var request = shown.LastOrDefault(n => n.NotificationId.ToString(CultureInfo.InvariantCulture) == id);
            if (request == null) return $"error: no notification {id} is shown";
            var intent = new Android.Content.Intent();
            // The notification's returning data goes into the new intent under the library's
            // return-request key, the way a real tap would deliver it.
            intent.Extras[Plugin.LocalNotification.NotificationCenter.ReturnRequest] = request.ReturningData;
            Phone.NewIntent(intent);
            return $"tapped notification {id}";
        }

        static string Unquote(string s)
        {
            s = s.Trim();
            // Strips one pair of surrounding quotes, so ""Your name"" becomes Your name; a lone
            // quote is left as it is.
            return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
        }

        /// <summary>Things a tap can reach: the top layer, else the open menu, the page and the toolbar.</summary>
        IEnumerable<Item> Reachable()
        {
            // An open layer hides everything else, so the page and menu cannot be tapped while it
            // is shown.
            if (items.Any(i => i.Scope == "layer")) return items.Where(i => i.Scope == "layer");
            return items.Where(i => i.Scope == "menu").Concat(items.Where(i => i.Scope == "toolbar" || i.Scope == "page"));
        }

        Item Find(string target, Func<Item, bool> filter, out string error, bool exactOnly = false)
        {
            error = null;
            // Header lines and dialogs have no element and are never candidates.
            var candidates = Reachable().Where(i => i.Element != null && filter(i)).ToList();
            // "entry 2", "picker 1": the n-th of that kind on screen, for fields with no name or label.
            var nth = System.Text.RegularExpressions.Regex.Match(target, @"^(entry|picker) (\d+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (nth.Success)
            {
                // Matches the printed line's prefix, so "entry 2" is the second reachable entry or
                // entry cell; an out-of-range number falls through to matching by name.
                var kind = candidates.Where(i => i.Line.StartsWith(nth.Groups[1].Value.ToLowerInvariant())).ToList();
                int n = int.Parse(nth.Groups[2].Value);
                if (n >= 1 && n <= kind.Count) return kind[n - 1];
            }
            var exact = candidates.Where(i => i.Keys.Any(k => string.Equals(k, target, StringComparison.OrdinalIgnoreCase))).ToList();
            // Among exact matches, anything but a plain label wins, so a button "Save" is chosen
            // over a caption label "Save"; otherwise the first match is used.
            if (exact.Count > 0) return exact.FirstOrDefault(i => !(i.Element is Label) || Tappable(i.Element)) ?? exact[0];
            if (exactOnly) { error = $"error: nothing on screen is called '{target}'"; return null; }
            // A partial match is a case-insensitive substring of any key and must be unique.
            var partial = candidates.Where(i => i.Keys.Any(k => k.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
            if (partial.Count == 1) return partial[0];
            // With several matches, the error names up to six of them by their first key.
            error = partial.Count > 1
                ? $"error: '{target}' matches {partial.Count} things: " + string.Join(", ", partial.Take(6).Select(i => i.Keys.FirstOrDefault()))
                : $"error: nothing on screen matches '{target}'";
            return null;
        }

        string Tap(string target)
        {
            // Rescans first, so the target is looked up among what is on screen right now.
            Scan();
            var it = Find(target, i => true, out var error);
            if (it == null) return error;
            return TapElement(it.Element);
        }

        string TapElement(Element e)
        {
            if (e is MenuItem mi)
            {
                // A toolbar item is activated directly unless it is disabled.
                if (!mi.IsEnabled) return "disabled";
                ((IMenuItemController)mi).Activate();
                return $"tapped [{mi.Text}]";
            }
            // Climbs from the target through its parents up to the page, and the first ancestor
            // that reacts handles the tap; e.g. a label inside a tappable frame fires the frame's
            // recognizer.
            for (var cur = e; cur != null && !(cur is Page); cur = cur.Parent)
            {
                // Any disabled ancestor on the way blocks the tap.
                if (cur is VisualElement ve && !ve.IsEnabled) return "disabled";
                switch (cur)
                {
                    case Button b: b.SendClicked(); return $"tapped button [{b.Text}]";
                    case ImageButton ib: ib.SendClicked(); return "tapped image button";
                    case Switch sw: sw.IsToggled = !sw.IsToggled; return "switch " + (sw.IsToggled ? "on" : "off");
                    case CheckBox cb: cb.IsChecked = !cb.IsChecked; return "checkbox " + (cb.IsChecked ? "checked" : "unchecked");
                    case RadioButton rb: rb.IsChecked = true; return "radio checked";
                    case SwitchCell sc: sc.On = !sc.On; return "switch " + (sc.On ? "on" : "off");
                    case Entry _:
                    case Editor _:
                        // Focus is set and then cleared through the renderer key, so focus and
                        // unfocus handlers run while the text stays unchanged.
                        var focus = typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) as BindablePropertyKey;
                        if (focus != null) { ((IElementController)cur).SetValueFromRenderer(focus, true); ((IElementController)cur).SetValueFromRenderer(focus, false); }
                        return "focused (use: type)";
                    case Picker _:
                    case DatePicker _:
                    case TimePicker _:
                        // A picker with its own tap recognizer goes on to gesture handling;
                        // otherwise the reply points to the pick command.
                        if (!Tappable(cur)) return "a picker (use: pick)";
                        break;
                }
                if (cur is View v)
                {
                    // Only single-tap recognizers are fired, and all of them in order.
                    var taps = v.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired <= 1).ToList();
                    if (taps.Count > 0)
                    {
                        foreach (var t in taps) t.SendTapped(v);
                        return "tapped " + cur.GetType().Name;
                    }
                }
                if (rows.TryGetValue(cur, out var row))
                {
                    if (row.Owner is ListView lv)
                    {
                        // Grouped rows pass both group and index, ungrouped rows only the index,
                        // matching the positions recorded by WalkList.
                        if (row.Group >= 0) lv.NotifyRowTapped(row.Group, row.Index, (Cell)cur);
                        else lv.NotifyRowTapped(row.Index, (Cell)cur);
                        return $"tapped row {row.Index + 1}";
                    }
                    if (row.Owner is SelectableItemsView sv)
                    {
                        // Single selection sets the item, multiple selection toggles it in or out,
                        // and a list without selection does nothing.
                        if (sv.SelectionMode == SelectionMode.Single) sv.SelectedItem = row.Item;
                        else if (sv.SelectionMode == SelectionMode.Multiple)
                        {
                            if (sv.SelectedItems.Contains(row.Item)) sv.SelectedItems.Remove(row.Item);
                            else sv.SelectedItems.Add(row.Item);
                        }
                        else return "nothing happens (the list does not select)";
                        return $"selected item {row.Index + 1}";
                    }
                }
                if (cur is Cell cell)
                {
                    // A cell's Command runs first; without one, the protected OnTapped is invoked
                    // by reflection so that its Tapped handlers fire.
                    if (Command(cur, out var done)) return done;
                    typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(cell, null);
                    return "tapped " + cell.GetType().Name;
                }
                // For non-view elements of other libraries, a Command property runs first, then a
                // writable bool On is toggled.
                if (!(cur is View) && Command(cur, out var ran)) return ran;
                if (!(cur is View) && PropInfo(cur, "On")?.PropertyType == typeof(bool) && PropInfo(cur, "On").CanWrite)
                {
                    var on = !(bool)Prop(cur, "On");
                    PropInfo(cur, "On").SetValue(cur, on);
                    return "switch " + (on ? "on" : "off");
                }
            }
            // Nothing on the path up to the page reacted to the tap.
            return "nothing happens";
        }

        /// <summary>Runs a Command property (with CommandParameter) of an element of another library.</summary>
        static bool Command(object o, out string result)
        {
            result = null;
            var p = o.GetType().GetProperty("Command", BindingFlags.Instance | BindingFlags.Public);
            // The element must have a public Command property holding an ICommand.
            if (p == null || !(p.GetValue(o) is ICommand command)) return false;
            var parameter = o.GetType().GetProperty("CommandParameter", BindingFlags.Instance | BindingFlags.Public)?.GetValue(o);
            // A command that cannot execute with its parameter reports "disabled" and still counts
            // as handled, so the walk stops there.
            if (!command.CanExecute(parameter)) { result = "disabled"; return true; }
            command.Execute(parameter);
            result = "tapped " + o.GetType().Name;
            return true;
        }

        /// <summary>type/pick: the target is the shortest run of leading words (or a quoted string) that names one.</summary>
        string TwoPart(string rest, bool type)
        {
            Scan();
            // "type" considers only text fields and "pick" only pickers, so one name can point to
            // different targets for each command.
            Func<Item, bool> filter = type ? (Func<Item, bool>)(i => i.Typeable) : (i => i.Pickable);
            List<(string target, string value)> splits = new List<(string, string)>();
            if (rest.StartsWith("\""))
            {
                var end = rest.IndexOf('"', 1);
                // The text after the closing quote is the value; an unclosed quote gives no splits
                // and so the error below.
                if (end > 0) splits.Add((rest.Substring(1, end - 1), rest.Substring(end + 1)));
            }
            else
            {
                var words = rest.Split(' ');
                // "Your name Max" is tried as ("Your", "name Max"), then ("Your name", "Max"),
                // then ("Your name Max", "").
                for (int n = 1; n <= words.Length; n++)
                    splits.Add((string.Join(" ", words.Take(n)), string.Join(" ", words.Skip(n))));
            }
            // Exact names first, then the shortest unique partial match.
            foreach (var exactOnly in new[] { true, false })
            {
                // Shorter targets are tried first, and an exact-name pass runs over every split
                // before any partial matching.
                foreach (var (target, value) in splits)
                {
                    var it = Find(target, filter, out var error, exactOnly);
                    if (it != null) return type ? TypeInto(it.Element, Unquote(value.Trim())) : PickIn(it.Element, Unquote(value.Trim()));
                }
            }
            return $"error: nothing on screen to {(type ? "type into" : "pick in")} matches '{rest}'";
        }

        static string TypeInto(Element e, string text)
        {
            // Focus is set before the text and cleared after it, so handlers for focus, text
            // change and unfocus run in the order a real keyboard causes.
            var key = typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) as BindablePropertyKey;
            if (key != null) ((IElementController)e).SetValueFromRenderer(key, true);
            switch (e)
            {
                case Entry en: en.Text = text; break;
                case Editor ed: ed.Text = text; break;
                case SearchBar sb: sb.Text = text; break;
                case EntryCell ec: ec.Text = text; break;
            }
            if (key != null) ((IElementController)e).SetValueFromRenderer(key, false);
            return $"typed {Q(text)}";
        }

        static string PickIn(Element e, string value)
        {
            switch (e)
            {
                case Picker pk:
                    int index = -1;
                    // "#2" selects the second item, index 1; a bad number leaves the index at -1
                    // so name matching follows.
                    if (value.StartsWith("#") && int.TryParse(value.Substring(1), out var n)) index = n - 1;
                    // Next tries an exact match on the trimmed item text, ignoring case.
                    if (index < 0) index = pk.Items.ToList().FindIndex(i => string.Equals(i?.Trim(), value, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                    {
                        // Last, a substring match, used only when exactly one item contains the
                        // value.
                        var part = pk.Items.Select((s, i) => (s, i)).Where(x => x.s != null && x.s.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                        if (part.Count == 1) index = part[0].i;
                    }
                    // Out-of-range "#" numbers also end here, and the error lists every item.
                    if (index < 0 || index >= pk.Items.Count) return $"error: the picker has no item '{value}' (items: {string.Join(", ", pk.Items)})";
                    pk.SelectedIndex = index;
                    return $"picked {Q(pk.Items[index])}";
                case DatePicker dp:
                    // The date must be yyyy-MM-dd; anything else throws, and Do turns that into an
                    // error line.
                    dp.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    return "picked " + value;
                case TimePicker tp:
                    tp.Time = TimeSpan.ParseExact(value, "hh\\:mm", CultureInfo.InvariantCulture);
                    return "picked " + value;
            }
            if (PropInfo(e, "Items") != null && PropInfo(e, "SelectedItem") != null)
            {
                var list = (Prop(e, "Items") as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                // For other libraries' pickers an exact text match comes first, then "#n" counting
                // from 1.
                var found = list.FirstOrDefault(o => string.Equals(o?.ToString()?.Trim(), value, StringComparison.OrdinalIgnoreCase));
                if (found == null && value.StartsWith("#") && int.TryParse(value.Substring(1), out var k) && k >= 1 && k <= list.Count) found = list[k - 1];
                if (found == null) return $"error: no item '{value}' (items: {string.Join(", ", list)})";
                PropInfo(e, "SelectedItem").SetValue(e, found);
                return $"picked {Q(found.ToString())}";
            }
            if (PropInfo(e, "Time")?.PropertyType == typeof(TimeSpan))
            {
                // The value must be in hh:mm form, the same form Walk prints.
                PropInfo(e, "Time").SetValue(e, TimeSpan.ParseExact(value, "hh\\:mm", CultureInfo.InvariantCulture));
                return "picked " + value;
            }
            return "error: not a picker";
        }

        static string Answer(string text)
        {
            var d = Phone.OpenDialog;
            if (d == null) return "error: no dialog is open";
            // Buttons are matched case-insensitively against the command's text.
            var button = d.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
            // A prompt takes any text as its answer when no button matches; every other dialog
            // needs one of its buttons.
            if (button == null && d.Kind != "prompt") return $"error: the dialog has no button '{text}' ({string.Join(", ", d.Buttons)})";
            Phone.Answer(button ?? text);
            return "answered " + Q(button ?? text);
        }
    }
}
