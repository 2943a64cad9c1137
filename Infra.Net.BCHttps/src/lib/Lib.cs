namespace Infra.Net.BCHttps.lib
{
  // This dummy class is needed to access this class in another namespace
  // from the main module.
  internal class Lib
  {
  }
}
