/*
 * Holds one shared instance of each core view model. Each property creates its object on first
 * access and returns that same object on every later access, so all callers share state through
 * it.
 */
using PrivaLix.service;
using PrivaLix.viewmodel;

namespace PrivaLix
{
    public class CoreViewmodel
    {
        /// <summary>
        /// Backing fields stay null until the matching property is first read. Nothing here resets
        /// them, so an instance lives for the rest of the process.
        /// </summary>
        private static viewmodelCoreNavigation coreNavigation_Instance;
        private static CoreLayerNavigation coreLayerNavigation_Instance;
        private static viewmodelCoreMenu coreMenu_Instance;
        private static viewmodelCoreRun coreRun_Instance;
        private static viewmodelCoreUserList coreUserList_Instance;

        public static viewmodelCoreNavigation CoreNavigation_Instance
        {
            get
            {
                if (coreNavigation_Instance == null)
                {
                    coreNavigation_Instance = new viewmodelCoreNavigation();
                }
                return coreNavigation_Instance;
            }
        }

        public static CoreLayerNavigation CoreLayerNavigation_Instance
        {
            get
            {
                if (coreLayerNavigation_Instance == null)
                {
                    coreLayerNavigation_Instance = new CoreLayerNavigation();
                }
                return coreLayerNavigation_Instance;
            }
        }

        public static viewmodelCoreMenu CoreMenu_Instance
        {
            get
            {
                if (coreMenu_Instance == null)
                {
                    coreMenu_Instance = new viewmodelCoreMenu();
                }
                return coreMenu_Instance;
            }
        }

        /// <summary>
        /// CoreUserSync applies synced values through this instance, so they land on the same
        /// object every other reader of this property gets.
        /// </summary>
        public static viewmodelCoreRun CoreRun_Instance
        {
            get
            {
                if (coreRun_Instance == null)
                {
                    coreRun_Instance = new viewmodelCoreRun();
                }
                return coreRun_Instance;
            }
        }

        public static viewmodelCoreUserList CoreUserList_Instance
        {
            get
            {
                if (coreUserList_Instance == null)
                {
                    coreUserList_Instance = new viewmodelCoreUserList();
                }
                return coreUserList_Instance;
            }
        }
    }
}
