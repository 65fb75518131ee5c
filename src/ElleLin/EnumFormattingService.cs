using System;
using System.Collections.Generic;
using System.Linq;

namespace ElleLin
{
    /// <summary>
    /// Turns enum values into their names, the strings scene and blockable ids are keyed by.
    /// </summary>
    public class EnumFormattingService
    {
        public List<string> EnumIEnumerableToStringList(IEnumerable<Enum> values)
        {
            return values.Select(value => value.ToString()).ToList();
        }
    }
}
