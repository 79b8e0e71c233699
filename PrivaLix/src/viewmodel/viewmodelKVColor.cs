/*
 * Bindable, selectable key/value item. Key and Value raise PropertyChanged when they change, and
 * Color1 and Color2 are computed from Is_Selected by choosing between an unselected and a selected
 * color pair. Selection changes only through Toggle_Selected, Select or Unselect, which also
 * notify both colors and Is_Selected so bound views redraw.
 */
using System.ComponentModel;

using Xamarin.Forms;

namespace PrivaLix.viewmodel
{
    public class viewmodelKVColor: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private string key = "";
        public string Key
        {
            set
            {
                // Only a real change notifies, so assigning the same text twice raises one event.
                if (key != value)
                {
                    key = value;
                    OnPropertyChanged("Key");
                }
            }
            get
            {
                return key;
            }
        }
        private string value = "";
        public string Value
        {
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
            }
            get
            {
                return value;
            }
        }
        private Color color1 = Color.White;
        /// <summary>
        /// Computed on each read: with the defaults it is white when unselected and black when
        /// selected.
        /// </summary>
        public Color Color1
        {
            get
            {
                if (Is_Selected)
                    return Color1_Selected;
                else
                    return Color1_Unselected;
            }
        }
        /// <summary>
        /// Plain fields, so changing one raises no event and bound views keep the old color until a
        /// selection change notifies Color1 or Color2.
        /// </summary>
        public Color Color1_Unselected = Color.White;
        public Color Color2_Unselected = Color.Black;
        public Color Color1_Selected = Color.Black;
        public Color Color2_Selected = Color.White;
        public Color Color2
        {
            get
            {
                if (Is_Selected)
                    return Color2_Selected;
                else
                    return Color2_Unselected;
            }
        }
        private bool is_Selected = false;
        public bool Is_Selected
        {
            get
            {
                return is_Selected;
            }
            // Raises no event itself; the three selection methods notify Is_Selected and both
            // colors.
            private set
            {
                is_Selected = value;
            }
        }
        public void Toggle_Selected()
        {
            if (Is_Selected)
                Is_Selected = false;
            else
                Is_Selected = true;

            OnPropertyChanged("Color1");
            OnPropertyChanged("Color2");
            OnPropertyChanged("Is_Selected");
        }
        /// <summary>
        /// Notifies only when the state actually flips, unlike Toggle_Selected, which always
        /// notifies.
        /// </summary>
        public void Unselect()
        {
            if (Is_Selected)
            {
                Is_Selected = false;

                OnPropertyChanged("Color1");
                OnPropertyChanged("Color2");
                OnPropertyChanged("Is_Selected");
            }
        }
        public void Select()
        {
            if (!Is_Selected)
            {
                Is_Selected = true;

                OnPropertyChanged("Color1");
                OnPropertyChanged("Color2");
                OnPropertyChanged("Is_Selected");
            }
        }
    }
}
