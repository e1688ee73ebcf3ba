/*
 * Gives the current UTC time and that time passed through ToNorwayLocalTime.
 */
using System;

namespace Veltelio.Utils.CommonStd.ClrExtensions
{
  public static class DbTime
  {
    public static DateTime NorwayNow => UtcNow.ToNorwayLocalTime();
    public static DateTime UtcNow => DateTime.UtcNow;
  }
}
