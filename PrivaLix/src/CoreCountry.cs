/*
 * Holds country display names, each in its own language, as public static strings that any code
 * can reassign.
 */
using Plugin.Iconize;

namespace PrivaLix
{
    public static class CoreCountry
    {
        public static string Country_Name_de = "Deutschland";
        public static string Country_Name_es = "España";
        public static string Country_Name_fr = "France";
        public static string Country_Name_nl = "Nederland";
        public static string Country_Name_pl = "Polska";
    }
}
