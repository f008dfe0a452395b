/*
 * Service roles, numbered from Regular at one to FreeService at five.
 */
namespace MELVILIA.Config
{
  public enum ServicePurpose
  {
    Regular = 1,
    AutomaticProcessing,
    Dispatcher,
    DedicatedAutoProcessor,
    FreeService
  }
}
