/*
 * Holds a settable pair of strings, a name and a value, for binding.
 */
namespace GUI.Models
{
    public class BindableMenuItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
