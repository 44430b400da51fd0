/*
 * Property bag describing a CoDeSys V3 controller: target type, ID, version text, and the mask the
 * comparer applies to versions, plus feature and rule sets.
 */
using System;
using Evberen.Netmanage.Core.Controller;
namespace Evberen.Netmanage.Core.Controller.Defines.CoDeSysV3
{
    public class ControllerInfoCoDeSysV3
    {
        #region Properties

        public long Type{get;set;}

        public string ID{get;set;}

        public string Version{get;set;}

        public int VersionMask{get;set;}

        public SupportedCoDeSysV3Features SupportedCoDeSysV3Features{get;set;}
        public CoDeSysV3Rules CoDeSysV3Rules{get;set;}
        #endregion
    }
}
