using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// Reads an object's properties by reflection.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// The readable properties that <paramref name="flags"/> select and that carry none of the
        /// <paramref name="ignoreAttributes"/>, by name with their values.
        /// </summary>
        public static Dictionary<string, object> GetProperies(object source, Type[] ignoreAttributes, BindingFlags flags)
        {
            return source.GetType().GetProperties(flags)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !ignoreAttributes.Any(a => p.IsDefined(a, true)))
                .ToDictionary(p => p.Name, p => p.GetValue(source));
        }
    }
}
