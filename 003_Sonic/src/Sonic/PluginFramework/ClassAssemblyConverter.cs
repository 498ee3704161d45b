using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Sonic.PluginFramework
{
    /// <summary>
    /// Turns an assembly name given as text, as in a plug-in's XAML, into the loaded assembly.
    /// </summary>
    public class ClassAssemblyConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string name = value as string;
            if (name == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            return Assembly.Load(name);
        }
    }
}
