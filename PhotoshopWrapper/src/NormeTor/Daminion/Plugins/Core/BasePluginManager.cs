using System;
using System.Collections.Generic;
using System.Reflection;

namespace NormeTor.Daminion.Plugins.Core
{
    public enum PluginCriteria
    {
        /// <summary>
        /// Public, non-abstract types that derive from the given type.
        /// </summary>
        Application
    }

    /// <summary>
    /// Finds plug-in types in assembly files and creates their instances.
    /// </summary>
    public static class BasePluginManager
    {
        /// <summary>
        /// Loads each file and maps its path to the types in it that meet the criteria.
        /// </summary>
        public static Dictionary<string, Type[]> LoadPluginTypes(string[] files, PluginCriteria criteria, Type baseType)
        {
            Dictionary<string, Type[]> result = new Dictionary<string, Type[]>();
            foreach (string file in files)
            {
                List<Type> types = new List<Type>();
                foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes())
                {
                    if (!type.IsAbstract && type.IsSubclassOf(baseType))
                    {
                        types.Add(type);
                    }
                }
                result.Add(file, types.ToArray());
            }
            return result;
        }

        public static object CreateInstanceFrom(string file, Type type)
        {
            return Activator.CreateInstanceFrom(file, type.FullName).Unwrap();
        }
    }
}
