// Stands in for the Silverlight plug-in and the pointer: starts the app with the page's initParams, takes input
// on an element, runs the dispatcher until it is idle and tells what is on the screen. The host and the tests use it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Silverlight
{
    public static class Plugin
    {
        // initParams as the page writes them: "FileUrl=media.xml,RootUrl="
        public static void Start<TApp>(string initParams) where TApp : Application, new()
        {
            ChildWindow.Open.Clear();
            MediaElement.Opening.Clear();
            CompositionTarget.Reset();
            Deployment.Current = new Deployment();
            Dictionary<string, string> values = initParams.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0].Trim(), p => p.Length > 1 ? p[1].Trim() : "");
            Run(delegate { new TApp().RaiseStartup(values); });
        }

        // input: click (a Button's Click, else MouseLeftButtonDown), enter, leave, type (an AutoCompleteBox's Text),
        // slide (a Slider's Value) or tick (no element: only the frame drawn after each input). A disabled control takes none.
        public static void Input(string input, UIElement element, string text)
        {
            Run(delegate
            {
                if (input == "tick")
                    return;
                else if (element is Control && !((Control)element).IsEnabled)
                    return;
                else if (input == "type")
                    ((AutoCompleteBox)element).Text = text;
                else if (input == "slide")
                    ((RangeBase)element).Value = double.Parse(text, CultureInfo.InvariantCulture);
                else if (input == "click" && element is ButtonBase)
                    ((ButtonBase)element).RaiseClick();
                else
                    element.RaiseMouse(input);
            });
        }

        // The topmost window (the last open ChildWindow, else the RootVisual) and each visible element in it, in order.
        public static List<FrameworkElement> Screen()
        {
            List<FrameworkElement> screen = new List<FrameworkElement>();
            Add(ChildWindow.Open.LastOrDefault() ?? Application.Current.RootVisual, screen);
            return screen;
        }

        private static void Add(UIElement element, List<FrameworkElement> screen)
        {
            if (element == null || element.Visibility == Visibility.Collapsed || element.Opacity <= 0)
                return;
            screen.Add((FrameworkElement)element);
            if (element is Panel)
                ((Panel)element).Children.ForEach(child => Add(child, screen));
            if (element is ItemsControl)
                ((ItemsControl)element).Items.ForEach(child => Add(child, screen));
            if (element is ContentControl)
                Add(((ContentControl)element).Content as UIElement, screen);
        }

        // Runs the action until the dispatcher is idle, then draws a frame, after which the media given a source opens.
        private static void Run(Action action)
        {
            Deployment.Current.Dispatcher.BeginInvoke(action);
            Deployment.Current.Dispatcher.Run();
            Deployment.Current.Dispatcher.BeginInvoke(CompositionTarget.RaiseRendering);
            MediaElement.Opening.ForEach(media => Deployment.Current.Dispatcher.BeginInvoke(media.Open));
            MediaElement.Opening.Clear();
            Deployment.Current.Dispatcher.Run();
        }
    }
}
