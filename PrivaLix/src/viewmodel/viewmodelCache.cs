/*
 * Holds one cache entry as three strings: a key, its value and a type label.
 */
using PrivaLix.db;
using Xamarin.Forms;
using Xamarin.Essentials;
using PrivaLix.debug;
using PrivaLix.config;
using System.Resources;
using PrivaLix.layer;
using PrivaLix.helper;

namespace PrivaLix.viewmodel
{
    public class viewmodelCache
    {
        public string Cache_Key { get; set; }
        public string Cache_Value { get; set; }
        public string Cache_Type { get; set; }

    }
}
