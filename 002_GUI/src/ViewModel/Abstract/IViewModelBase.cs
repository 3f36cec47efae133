/*
 * Declares view-model Init and Close plus a settable IsInit flag.
 */
namespace GUI.ViewModel.Abstract
{
  public interface IViewModelBase
  {
    void Init();
    void Close();
    bool IsInit { get; set; }
  }
}
