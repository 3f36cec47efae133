/*
 * Enumerates the call transfer modes: none, blind, or attended.
 */
namespace GUI.Models.SIP.Data
{
  public enum TransferMode
  {
    None,
    Blind,
    Attended
  };
}
