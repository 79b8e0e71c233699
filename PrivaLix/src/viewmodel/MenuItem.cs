/*
 * Models menu entries and headed groups of them for the menu views. A group is itself the list of
 * its items.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace PrivaLix.viewmodel
{
    public class Menu_Item
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Text_Color { get; set; }
        /// <summary>
        /// Parses Text_Color as hex when it is set. Otherwise it reads the colorMenuText app
        /// resource, which must exist.
        /// </summary>
        public Color Text_Color_Set
        {
            get
            {
                if (Text_Color != null) return Color.FromHex(Text_Color);
                else return (Color)Xamarin.Forms.Application.Current.Resources["colorMenuText"];
            }
        }
        public string Icon { get; set; }
    }

    public class Menu_List : List<Menu_Item>
    {
        public string Heading { get; set; }
        /// <summary>
        /// Returns the group itself, not a copy.
        /// </summary>
        public List<Menu_Item> Menu_Items { get { return this; } }
    }
}
