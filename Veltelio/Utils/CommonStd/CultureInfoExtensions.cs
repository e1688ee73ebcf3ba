/*
 * Adds an extension that builds a new RegionInfo from a culture's LCID on every call.
 */
using System.Globalization;

namespace Veltelio.Utils.CommonStd {
    public static class CultureInfoExtensions {
        public static RegionInfo GetRegionInfo(this CultureInfo cultureInfo) {
            return new RegionInfo(cultureInfo.LCID);
        }
    }
}
