/*
 * Carries one list of version ranges, named for allowing communication service calls on a CoDeSys
 * V3 controller.
 */
using System.Collections.Generic;

namespace Evberen.Netmanage.Core.Controller.Defines.CoDeSysV3
{
    public class CoDeSysV3Rules
    {
        public IEnumerable<VersionRange> AllowCallCommunicationServicesVersionRanges { get; set; }
    }
}
