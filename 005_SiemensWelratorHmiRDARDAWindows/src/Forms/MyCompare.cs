using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Hmi.RDA.RDACore;

/* Definiert die Komponente mit der die beiden Listen der gefundenen und 
   bereits vorhandenen Hosts miteinander verglichen werden. */
namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Forms
{
    class MyCompare : IEqualityComparer<LocalDevice>
    {
        /// <summary>
        /// Comparison is ordinal and case-sensitive, so MACs differing only in letter case count as
        /// different devices.
        /// </summary>
        public bool Equals(LocalDevice x, LocalDevice y)
        {
            // Soll auf die Gleichheit der Mac-Adresse überprüft werden
            return string.Equals(x.MACAddress, y.MACAddress);
        }

        public int GetHashCode([DisallowNull] LocalDevice obj)
        {
            // Null MACs hash to 0, matching Equals, which counts two null MACs as equal.
            return obj.MACAddress?.GetHashCode() ?? 0;
        }
    }
}
