// Stands in for Silverlight 4's controls (System.Windows.Controls, the Toolkit's AutoCompleteBox and ChildWindow):
// only the members that xLitePlayer2 and its XAML use. No layout, drawing or media decoding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl
    {
    }

    public class Button : ButtonBase
    {
    }

    public class ChildWindow : ContentControl
    {
        internal static readonly List<ChildWindow> Open = new List<ChildWindow>();
        private bool? dialogResult;

        public object Title { get; set; }

        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                Close();
            }
        }

        public void Show()
        {
            Open.Add(this);
            RaiseLoaded();
        }

        public event EventHandler Closed;

        public void Close()
        {
            Open.Remove(this);
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Canvas : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ItemsControl : Control
    {
        internal readonly List<UIElement> Items = new List<UIElement>();
        internal Xml.Linq.XElement ItemTemplate; // a copy of it is made for each item that is not an element
        internal object TemplateComponent;
        private IEnumerable itemsSource;

        /// <summary>
        /// Setting null throws here because foreach reads the value; Silverlight's ItemsControl
        /// accepts null and empties its items.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                Items.Clear();
                foreach (object item in value)
                    Items.Add(item as UIElement ?? (UIElement)XamlLoader.Create(ItemTemplate, Scope, TemplateComponent, item));
            }
        }
    }

    public class ListBox : ItemsControl
    {
    }

    public class Slider : RangeBase
    {
    }

    /// <summary>
    /// Silverlight's MediaElementState also has Opening, Buffering, AcquiringLicense and
    /// Individualizing; here Play, Pause and Stop change the state at once, where Silverlight
    /// reports the change later.
    /// </summary>
    public enum MediaElementState
    {
        Closed,
        Playing,
        Paused,
        Stopped
    }

    public class MediaElement : FrameworkElement
    {
        internal static readonly List<MediaElement> Opening = new List<MediaElement>(); // opened after the plug-in's next frame
        private Uri source;

        public MediaElementState CurrentState { get; private set; }
        public Duration NaturalDuration { get; set; } // unknown until opened, then zero unless set by whoever plays the decoder's part
        public TimeSpan Position { get; set; }
        public double Volume { get; set; } = 0.5;
        public bool IsMuted { get; set; }
        /// <summary>
        /// Always 0 in this stub, unlike Silverlight, which reports the share downloaded.
        /// </summary>
        public double DownloadProgress { get; }
        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler CurrentStateChanged;

        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                NaturalDuration = default(Duration);
                Opening.Add(this);
            }
        }

        internal void Open()
        {
            if (!NaturalDuration.HasTimeSpan)
                NaturalDuration = new Duration(TimeSpan.Zero);
            MediaOpened?.Invoke(this, new RoutedEventArgs());
        }

        public void Play()
        {
            SetState(MediaElementState.Playing);
        }

        public void Pause()
        {
            SetState(MediaElementState.Paused);
        }

        public void Stop()
        {
            Position = TimeSpan.Zero;
            SetState(MediaElementState.Stopped);
        }

        private void SetState(MediaElementState state)
        {
            CurrentState = state;
            CurrentStateChanged?.Invoke(this, new RoutedEventArgs());
        }
    }

    public delegate void PopulatingEventHandler(object sender, PopulatingEventArgs e);

    public class PopulatingEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class AutoCompleteBox : Control
    {
        private string text = "";

        public IEnumerable ItemsSource { get; set; }
        public bool IsDropDownOpen { get; private set; } // shows ItemsSource as the suggestions
        public event PopulatingEventHandler Populating;

        public string Text
        {
            get { return text; }
            // This stub ignores Cancel and opens the drop-down only on PopulateComplete; the
            // Toolkit box, when Populating is not cancelled, filters ItemsSource and opens it
            // itself.
            set
            {
                text = value;
                IsDropDownOpen = false;
                Populating?.Invoke(this, new PopulatingEventArgs());
            }
        }

        public void PopulateComplete()
        {
            IsDropDownOpen = true;
        }
    }

    public static class ToolTipService
    {
        public static void SetToolTip(DependencyObject element, object value)
        {
            ((FrameworkElement)element).ToolTip = value;
        }

        public static object GetToolTip(DependencyObject element)
        {
            return ((FrameworkElement)element).ToolTip;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class RangeBase : Control
    {
        private double value;

        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        /// <summary>
        /// Value is stored as given, not coerced into Minimum..Maximum as Silverlight's RangeBase
        /// does.
        /// </summary>
        public double Value
        {
            get { return value; }
            set
            {
                double old = this.value;
                this.value = value;
                if (old != value)
                    ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(old, value));
            }
        }
    }
}
