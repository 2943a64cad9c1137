/*
 * Options Najwieksza (0) and Najmniejsza (1) for how null dates compare.
 */
namespace eDeklaracje.Common
{
  public enum PorownywanieDatyNullEnum
  {
    Najwieksza = 0,
    Najmniejsza = 1    
  }
}
