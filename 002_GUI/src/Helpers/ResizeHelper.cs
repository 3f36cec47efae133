/*
 * Holds a single read/write flag, IsResize, with no logic of its own.
 */
namespace GUI.Helpers
{
    public class ResizeHelper : IResizeHelper
    {
        #region Properties

        public bool IsResize { get; set; }

        #endregion
    }
}
