/*
 * Plain key, value and icon holder without change notification.
 */
namespace PrivaLix.viewmodel
{
    public class viewmodelKVI
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string Icon { get; set; }
    }
}
