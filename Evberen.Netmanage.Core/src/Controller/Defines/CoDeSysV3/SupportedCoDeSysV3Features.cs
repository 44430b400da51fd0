/*
 * Holds two lists of version ranges, each named for a CoDeSys V3 service.
 */
using System.Collections.Generic;

namespace Evberen.Netmanage.Core.Controller.Defines.CoDeSysV3
{
    public class SupportedCoDeSysV3Features
    {
        public IList<VersionRange> GetControllerInfoSupportedVersionRanges { get; set; }

        public IList<VersionRange> ExecuteNetmanageServiceSupportedVersionRanges { get; set; }
    }
}
