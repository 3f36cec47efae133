using Common.Models.Drag;

namespace Common.Models.AnyNumber
{
    /// <summary>
    /// A number the user typed into the any-number panel, to drag onto a phone line.
    /// </summary>
    public class AnyNumberModel : DraggableModel
    {
        public string Number { get; set; }
    }
}
