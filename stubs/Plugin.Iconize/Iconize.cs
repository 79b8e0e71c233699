// Stand-in for Plugin.Iconize: the icon-font registry (Iconize.With / Iconize.Init) the app sets up at start.
using System;
using System.Collections.Generic;

namespace Plugin.Iconize
{
    /// <summary>An icon font: the key prefix its icons use (e.g. "fas" in "fas-edit") and its font family.</summary>
    public interface IIconModule
    {
        string Prefix { get; }
        string FontFamily { get; }
    }

    /// <summary>Registry of icon modules; App.xaml.cs chains Iconize.With(a).With(b)...</summary>
    public static class Iconize
    {
        private static readonly List<IIconModule> modules = new List<IIconModule>();
        private static readonly IconizeModules chain = new IconizeModules();

        /// <summary>Modules registered so far, in registration order.</summary>
        public static IReadOnlyList<IIconModule> Modules => modules;

        /// <summary>Toolbar and tab layout resource ids handed over by Iconize.Init (Android head).</summary>
        public static int ToolbarResource { get; private set; }
        public static int TabLayoutResource { get; private set; }

        public static IconizeModules With(IIconModule module) => chain.With(module);

        public static void Init(int toolbarResourceId, int tabLayoutResourceId)
        {
            ToolbarResource = toolbarResourceId;
            TabLayoutResource = tabLayoutResourceId;
            Console.WriteLine($"[Plugin.Iconize] Init: toolbar layout {toolbarResourceId}, tab layout {tabLayoutResourceId}");
        }

        internal static void Add(IIconModule module)
        {
            if (module == null) throw new ArgumentNullException(nameof(module));
            if (!modules.Exists(m => m.GetType() == module.GetType()))
            {
                modules.Add(module);
                Console.WriteLine($"[Plugin.Iconize] registered icon module '{module.Prefix}' ({module.FontFamily})");
            }
        }
    }

    /// <summary>What Iconize.With returns, so further modules can be chained.</summary>
    public sealed class IconizeModules
    {
        internal IconizeModules() { }

        public IconizeModules With(IIconModule module)
        {
            Iconize.Add(module);
            return this;
        }
    }
}
