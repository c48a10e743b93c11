// Stands in for WPFLocalizeExtension's LocExtension.GetLocalizedValue<T>, which no registry serves
// here: the key is looked up in the .resources of the loaded assemblies for the current UI culture.
using System;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace WPFLocalizeExtension.Extensions
{
    public class LocExtension
    {
        /// <summary>
        /// The first value of type T found under the key, or default(T) when no resource holds it.
        /// </summary>
        public static T GetLocalizedValue<T>(string key)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                try
                {
                    foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".resources") && !n.EndsWith(".g.resources")))
                    {
                        var value = new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly).GetObject(key, CultureInfo.CurrentUICulture);
                        if (value is T result)
                        {
                            return result;
                        }
                    }
                }
                catch (Exception)
                {
                    // An assembly whose resources cannot be read holds no value for the key.
                }
            }
            return default(T);
        }
    }
}
