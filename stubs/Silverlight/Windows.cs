// Stands in for Silverlight 4's runtime (System.Windows and the namespaces beside it): only the members that
// xLitePlayer2 and its XAML use. No layout, drawing or media decoding.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using System.Windows.Interop;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class DependencyObject
    {
        internal FrameworkElement Scope; // the component whose XAML made it: its names
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event MouseButtonEventHandler MouseLeftButtonDown;

        internal void RaiseMouse(string input)
        {
            if (input == "enter")
                MouseEnter?.Invoke(this, new MouseEventArgs());
            else if (input == "leave")
                MouseLeave?.Invoke(this, new MouseEventArgs());
            else
                MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        internal object ToolTip;
        public string Name { get; set; }
        public object Tag { get; set; }
        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object found;
            (Scope ?? this).Names.TryGetValue(name, out found);
            return found;
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }

    public class StartupEventArgs : EventArgs
    {
        public IDictionary<string, string> InitParams { get; internal set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        private UIElement rootVisual;

        public Application()
        {
            Current = this;
            // Source is the path of the app's assembly file here, where Silverlight gives the URI
            // of the downloaded XAP package.
            Host = new SilverlightHost { Source = new Uri(GetType().Assembly.Location) };
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; private set; }
        public event StartupEventHandler Startup;
        /// <summary>
        /// Never raised in this stub; Silverlight raises Exit when the application shuts down.
        /// </summary>
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public UIElement RootVisual
        {
            get { return rootVisual; }
            // This stub accepts every set and raises Loaded at once; Silverlight lets RootVisual
            // be set only once.
            set
            {
                rootVisual = value;
                ((FrameworkElement)value).RaiseLoaded();
            }
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        internal void RaiseStartup(IDictionary<string, string> initParams)
        {
            Startup?.Invoke(this, new StartupEventArgs { InitParams = initParams });
        }

        internal bool RaiseUnhandledException(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; internal set; }
        public Threading.Dispatcher Dispatcher { get; } = new Threading.Dispatcher();
    }

    public struct Duration // default(Duration) is Automatic: a media's length before it has opened
    {
        private readonly TimeSpan timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            this.timeSpan = timeSpan;
            HasTimeSpan = true;
        }

        public bool HasTimeSpan { get; }

        public TimeSpan TimeSpan
        {
            get
            {
                if (!HasTimeSpan)
                    throw new InvalidOperationException("This Duration has no TimeSpan.");
                return timeSpan;
            }
        }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Writes the text to the console and returns nothing, where Silverlight shows a modal
        /// dialog and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageText)
        {
            Console.WriteLine("MessageBox: " + messageText);
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Uri Source { get; internal set; }
        public Content Content { get; } = new Content();
    }

    public class Content
    {
        /// <summary>
        /// Setting this changes nothing and FullScreenChanged is never raised, unlike Silverlight,
        /// where it switches the plug-in's full-screen mode and raises that event.
        /// </summary>
        public bool IsFullScreen { get; set; }
        public event EventHandler FullScreenChanged;
    }
}

namespace System.Windows.Threading
{
    // A queue that is also the thread's SynchronizationContext: Run empties it and waits while an async
    // operation (WebClient's) is pending. An exception from what it runs goes to Application.UnhandledException.
    public class Dispatcher : SynchronizationContext
    {
        private readonly Queue<Action> queue = new Queue<Action>();
        private int pending;

        public void BeginInvoke(Action a)
        {
            lock (queue)
            {
                queue.Enqueue(a);
                Monitor.PulseAll(queue);
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            BeginInvoke(delegate { d(state); });
        }

        public override void OperationStarted()
        {
            lock (queue)
            {
                pending++;
            }
        }

        public override void OperationCompleted()
        {
            lock (queue)
            {
                pending--;
                Monitor.PulseAll(queue);
            }
        }

        internal void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (queue.Count == 0 && pending > 0)
                        Monitor.Wait(queue);
                    if (queue.Count == 0)
                        return;
                    next = queue.Dequeue();
                }

                try
                {
                    next();
                }
                catch (Exception ex)
                {
                    if (!Application.Current.RaiseUnhandledException(ex))
                        throw;
                }
            }
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        /// <summary>
        /// Writes the code to the console and returns null without running it, unlike Silverlight,
        /// which evaluates it as JavaScript in the page and returns the result.
        /// </summary>
        public object Eval(string code)
        {
            Console.WriteLine("Eval: " + code);
            return null;
        }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }
}

namespace System.Windows.Documents
{
    internal class Placeholder // only the namespace is named by the app
    {
    }
}

namespace System.Windows.Ink
{
    internal class Placeholder // only the namespace is named by the app
    {
    }
}
