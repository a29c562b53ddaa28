/*
 * Holds five static dictionaries from string to int, shared within the assembly. None is created
 * here, so each stays null until it is assigned.
 */
namespace Lookup {
    using System.Collections.Generic;
    using System.Linq;

    internal class LookupTables {
        internal static Dictionary<string, int> nameIndexA;
        internal static Dictionary<string, int> nameIndexB;
        internal static Dictionary<string, int> nameIndexC;
        internal static Dictionary<string, int> nameIndexD;
        internal static Dictionary<string, int> nameIndexE;
    }
}
