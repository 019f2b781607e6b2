// Stands in for Silverlight's XAML parser (Application.LoadComponent): each element becomes the stand-in type
// of its name, x:Name goes into the component's names, an attribute naming an event hooks the component's
// method of that name, one naming a property is converted and set, and what the stand-in lacks is skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly Dictionary<string, Type> Types = typeof(XamlLoader).Assembly.GetExportedTypes()
            .Where(t => typeof(DependencyObject).IsAssignableFrom(t)).ToDictionary(t => t.Name);

        internal static void Load(object component, Uri uri)
        {
            string path = uri.OriginalString.Substring(uri.OriginalString.IndexOf(";component/") + 11);
            using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(path))
            {
                Fill(component, XElement.Load(stream), component as FrameworkElement, component, null);
            }
        }

        // Builds an element, or a template's copy with {Binding X} read from item; null for a type the stand-in lacks.
        internal static object Create(XElement xml, FrameworkElement scope, object component, object item)
        {
            Type type;
            if (!Types.TryGetValue(xml.Name.LocalName, out type))
                return null;
            DependencyObject element = (DependencyObject)Activator.CreateInstance(type);
            element.Scope = scope;
            Fill(element, xml, scope, component, item);
            return element;
        }

        private static void Fill(object target, XElement xml, FrameworkElement scope, object component, object item)
        {
            foreach (XAttribute attribute in xml.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                string value = attribute.Value;
                if (value.StartsWith("{Binding "))
                {
                    // A {Binding} with no template item is skipped, and one with an item copies
                    // the value once; Silverlight instead binds to the DataContext and follows
                    // later changes.
                    if (item == null)
                        continue;
                    value = Convert.ToString(item.GetType().GetProperty(value.Substring(9).TrimEnd('}')).GetValue(item), CultureInfo.InvariantCulture);
                }

                int dot = name.IndexOf('.');
                EventInfo evt = target.GetType().GetEvent(name);
                PropertyInfo property = target.GetType().GetProperty(name);
                if (attribute.Name == X + "Name")
                {
                    if (target is FrameworkElement)
                        ((FrameworkElement)target).Name = value;
                    scope.Names[value] = target;
                }
                else if (attribute.Name.Namespace == X)
                {
                    // x:Class: the build step's, not the loader's
                }
                else if (dot > 0)
                {
                    Type owner;
                    MethodInfo set = Types.TryGetValue(name.Substring(0, dot), out owner) ? owner.GetMethod("Set" + name.Substring(dot + 1)) : null;
                    set?.Invoke(null, new[] { target, ConvertTo(value, set.GetParameters()[1].ParameterType) });
                }
                else if (evt != null)
                {
                    MethodInfo method = component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    evt.AddEventHandler(target, Delegate.CreateDelegate(evt.EventHandlerType, component, method));
                }
                else if (property != null && property.CanWrite)
                {
                    object converted = ConvertTo(value, property.PropertyType);
                    if (converted != null)
                        property.SetValue(target, converted);
                }
            }

            foreach (XElement child in xml.Elements())
            {
                string name = child.Name.LocalName;
                ItemsControl list = target as ItemsControl;
                if (name.EndsWith(".Resources"))
                {
                    foreach (XElement resource in child.Elements())
                        Create(resource, scope, component, item);
                }
                else if (name.EndsWith(".ItemTemplate") && list != null)
                {
                    list.ItemTemplate = child.Elements().First().Elements().First();
                    list.TemplateComponent = component;
                }
                else if (!name.Contains("."))
                {
                    object element = Create(child, scope, component, item);
                    if (element == null)
                        continue;
                    if (target is Panel)
                        ((Panel)target).Children.Add((UIElement)element);
                    else if (target is Storyboard)
                        ((Storyboard)target).Children.Add((Timeline)element);
                    else if (target is ContentControl)
                        ((ContentControl)target).Content = element;
                }
            }
        }

        private static object ConvertTo(string value, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
                return value;
            if (type == typeof(double))
                return double.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(bool))
                return bool.Parse(value);
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (type == typeof(Uri))
                return new Uri(value, UriKind.RelativeOrAbsolute);
            if (type == typeof(ImageSource))
                return new BitmapImage(new Uri(value, UriKind.RelativeOrAbsolute));
            // A type with no case here gives null, so a property attribute is left unset, where
            // Silverlight reports a parse error.
            return null;
        }
    }
}
