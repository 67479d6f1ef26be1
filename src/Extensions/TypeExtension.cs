/*
 * Turns a type name written in XAML into a Type object. ProvideValue returns null for a blank name
 * and first tries Type.GetType. Failing that, it searches already loaded assemblies by simple
 * name, and throws if the type is still not found.
 */
using System;
using System.Windows.Markup;
using System.Linq;
using System.Windows;

namespace SOLLATRA.LibCore.Toolkit.Extensions
{
    [MarkupExtensionReturnType(typeof(Type))]
    public class TypeExtension : MarkupExtension
    {
        public string TypeName { get; set; }

        public TypeExtension()
        {
        }

        public TypeExtension(string typeName) => TypeName = typeName;

        public override object? ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrWhiteSpace(TypeName))
                return null;

            var directType = Type.GetType(TypeName);
            if (directType != null)
                return directType;

            // Splits only at the first comma, so "Ns.Foo, MyAsm" gives "Ns.Foo" and "MyAsm". Any
            // version or culture text stays in the assembly part, which then fails the exact name
            // match below.
            var parts = TypeName.Split(',', 2);
            var typeNameOnly = parts[0].Trim();
            var assemblyName = parts.Length > 1 ? parts[1].Trim() : null;

            if (assemblyName is not null)
            {
                // Only assemblies already loaded into the current domain are searched. Nothing is
                // loaded here.
                var assembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(a => a.GetName().Name == assemblyName);

                if (assembly is not null)
                {
                    var t = assembly.GetType(typeNameOnly);
                    if (t is not null)
                        return t;
                }
            }

            throw new InvalidOperationException($"Tipo '{TypeName}' não encontrado.");
        }
    }
}
