/*
 * Actions a child service can be sent: none, or terminate.
 */
namespace MELVILIA.Config
{
  public enum ChildServiceAction
  {
    NoAction = 0,
    Terminate = 1
  }
}
