using System;

namespace PrivaLix
{
    /// <summary>
    /// The platform's back button: it first closes the top layer, else the platform's own back runs.
    /// </summary>
    public static class CoreLayer
    {
        public static void SendBackPressed(Action Default_Back)
        {
            if (!CoreViewmodel.CoreLayerNavigation_Instance.Close_Top())
            {
                Default_Back();
            }
        }
    }
}
