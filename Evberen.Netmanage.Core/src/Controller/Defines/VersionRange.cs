/*
 * Pair of versions giving the lower and upper bound of a range.
 */
using System;

namespace Evberen.Netmanage.Core.Controller.Defines
{
    public class VersionRange
    {
        public Version MinVersion;
        public Version MaxVersion;
    }
}
