// Stands in for Silverlight 4's media, animation and shapes (System.Windows.Media..., System.Windows.Shapes):
// only the members that xLitePlayer2 and its XAML use. Nothing is drawn, decoded or animated over time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace System.Windows.Media
{
    public class ImageSource : DependencyObject
    {
    }

    public static class CompositionTarget
    {
        public static event EventHandler Rendering;

        internal static void Reset()
        {
            Rendering = null;
        }

        internal static void RaiseRendering()
        {
            Rendering?.Invoke(null, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; private set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject
    {
        internal string TargetName;
        internal string TargetProperty;
    }

    public class DoubleAnimation : Timeline
    {
        public double To { get; set; }
    }

    // Begin() sets each animation's target property to its To at once; a path it can't set is skipped.
    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new List<Timeline>();

        public static void SetTargetName(Timeline element, string name)
        {
            element.TargetName = name;
        }

        public static void SetTargetProperty(Timeline element, string path)
        {
            element.TargetProperty = path;
        }

        public void Begin()
        {
            foreach (DoubleAnimation animation in Children)
            {
                object target = Scope.FindName(animation.TargetName);
                PropertyInfo property = target?.GetType().GetProperty(animation.TargetProperty);
                property?.SetValue(target, animation.To);
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
    }

    public class Path : FrameworkElement
    {
    }
}
