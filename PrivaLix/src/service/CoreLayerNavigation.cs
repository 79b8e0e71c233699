using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrivaLix.debug;
using PrivaLix.helper;
using Xamarin.Forms;

namespace PrivaLix.service
{
    /// <summary>
    /// The stack of open layers. Each layer is shown as a modal page over the current main page;
    /// the newest is on top.
    /// </summary>
    public class CoreLayerNavigation
    {
        public List<LayerPage> Layer_Stack { get; } = new List<LayerPage>();

        public Task Open(LayerPage Layer)
        {
            CoreLog.debug("CoreLayerNavigation Open " + Layer.GetType().Name);
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                Layer_Stack.Add(Layer);
                await Application.Current.MainPage.Navigation.PushModalAsync(Layer, false);
            });
        }

        public Task Close(LayerPage Layer)
        {
            CoreLog.debug("CoreLayerNavigation Close " + Layer.GetType().Name);
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                if (!Layer_Stack.Remove(Layer)) { return; }

                // Layers above the closed one are taken off and put back, as a modal stack only
                // pops from the top.
                INavigation Navigation = Application.Current.MainPage.Navigation;
                if (!Navigation.ModalStack.Contains(Layer)) { return; }
                List<Page> Above = new List<Page>();
                while (Navigation.ModalStack.Count > 0 && Navigation.ModalStack.Last() != Layer)
                {
                    Above.Insert(0, await Navigation.PopModalAsync(false));
                }
                await Navigation.PopModalAsync(false);
                foreach (Page Page_Above in Above)
                {
                    await Navigation.PushModalAsync(Page_Above, false);
                }
            });
        }

        /// <summary>
        /// Closes the top layer; false when none is open.
        /// </summary>
        public bool Close_Top()
        {
            if (Layer_Stack.Count == 0) { return false; }
            _ = Close(Layer_Stack.Last());
            return true;
        }

        /// <summary>
        /// After the main page is replaced, the open layers are shown again over the new one.
        /// </summary>
        public void Move_Layer_Stack()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                INavigation Navigation = Application.Current?.MainPage?.Navigation;
                if (Navigation == null) { return; }
                foreach (LayerPage Layer in Layer_Stack.ToList())
                {
                    if (!Navigation.ModalStack.Contains(Layer))
                    {
                        await Navigation.PushModalAsync(Layer, false);
                    }
                }
            });
        }
    }
}
