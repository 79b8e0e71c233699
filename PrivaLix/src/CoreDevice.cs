/*
 * Integer codes for the device platform, with zero meaning Missing.
 */
using PrivaLix.config;

namespace PrivaLix
{
    public class CoreDevice
    {
        public static readonly int Missing = 0;
        public static readonly int Android = 1;
        public static readonly int iOS = 2;
    }
}
