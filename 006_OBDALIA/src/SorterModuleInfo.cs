using System;
using System.Collections.Generic;
using static TraceConceptDefines;

//
// Class to sort modules of ModuleInfo type by VerboseName
//
public class SorterModuleInfo : IComparer<ModuleInfo>
{
    //construct
    public SorterModuleInfo()
    {
    }

    // sorting function of IComparer interface
    public int Compare(ModuleInfo x, ModuleInfo y)
    {
        // Each module sorts by its verbose name, or by its module name when the verbose name is
        // null. An ordinal, culture-aware string comparison decides the order.
        string xStr;
        string yStr;

        // if VerboseName exists
        if (x.moduleVerboseName != null)
        {
            xStr = x.moduleVerboseName;
        }
        // if VerboseName is null
        else
        {
            xStr = x.moduleName;
        }

        // if VerboseName exists
        if (y.moduleVerboseName != null)
        {
            yStr = y.moduleVerboseName;
        }
        // if VerboseName is null
        else
        {
            yStr = y.moduleName;
        }

        // If both names on one side are null, xStr is null and this call throws.
        return xStr.CompareTo(yStr);
    }
}
