// Stands in for the web page and the Silverlight plug-in: starts xLitePlayer2 with the initParams given
// ("FileUrl=media.xml,RootUrl="), prints the screen, then reads commands from standard input and prints the
// screen after each: click N, enter N, leave N, type N TEXT, slide N VALUE, tick.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Silverlight;

namespace SilverlightHost
{
    /// <summary>
    /// Instead of mouse and keyboard input, the app is driven by typed lines: N is the position in
    /// the most recently printed list, reprinted after every line, and a line with an unknown
    /// number or a missing number still reprints the screen after showing the help text.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Plugin.Start<xLitePlayer2.App>(args.Length > 0 ? args[0] : "");
            List<FrameworkElement> screen = Print();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, 3);
                int n;
                if (words[0] == "tick")
                    Plugin.Input("tick", null, null);
                else if (words.Length > 1 && int.TryParse(words[1], out n) && n >= 1 && n <= screen.Count)
                    Plugin.Input(words[0], screen[n - 1], words.Length > 2 ? words[2] : "");
                else
                    Console.WriteLine("commands: click N, enter N, leave N, type N TEXT, slide N VALUE, tick");
                screen = Print();
            }
        }

        private static List<FrameworkElement> Print()
        {
            List<FrameworkElement> screen = Plugin.Screen();
            Console.WriteLine("----");
            for (int i = 0; i < screen.Count; i++)
                Console.WriteLine("{0,3} {1}", i + 1, Describe(screen[i]));
            return screen;
        }

        private static string Describe(FrameworkElement e)
        {
            string text = e.GetType().Name + (string.IsNullOrEmpty(e.Name) ? "" : " " + e.Name);
            if (e is ChildWindow)
                text += " title=\"" + ((ChildWindow)e).Title + "\"";
            else if (e is ContentControl && ((ContentControl)e).Content != null && !(((ContentControl)e).Content is UIElement))
                text += " \"" + ((ContentControl)e).Content + "\"";
            if (e is TextBlock)
                text += " \"" + ((TextBlock)e).Text + "\"";
            if (e is Image && ((Image)e).Source is BitmapImage)
                text += " source=" + ((BitmapImage)((Image)e).Source).UriSource;
            if (e is MediaElement)
                text += " source=" + ((MediaElement)e).Source + " " + ((MediaElement)e).CurrentState + " volume=" + ((MediaElement)e).Volume;
            if (e is RangeBase)
                text += " value=" + ((RangeBase)e).Value;
            if (e is AutoCompleteBox)
                text += " \"" + ((AutoCompleteBox)e).Text + "\"";
            if (e is AutoCompleteBox && ((AutoCompleteBox)e).IsDropDownOpen)
                text += " suggestions: " + string.Join(" | ", ((AutoCompleteBox)e).ItemsSource.Cast<object>());
            if (ToolTipService.GetToolTip(e) != null)
                text += " tooltip=\"" + ToolTipService.GetToolTip(e) + "\"";
            if (e is Control && !((Control)e).IsEnabled)
                text += " disabled";
            return text;
        }
    }
}
