/*
 * Declares a single read-write boolean property, IsResize, for implementers to expose.
 */
namespace GUI.Helpers
{
    interface IResizeHelper
    {
        bool IsResize { get; set; }
    }
}
