/*
 * Two flags: whether an item can be dragged and accept drops.
 */
namespace Common.Models.Drag
{
    public class DraggableModel
    {
        public bool IsCanDrag { get; set; }
        public bool IsCanBeTarget { get; set; }
    }
}
