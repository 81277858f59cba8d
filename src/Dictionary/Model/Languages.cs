/*
 * Holds a language code together with its display name.
 */
namespace WintoolNET209.Dictionary.Model
{
    public class Languages
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
