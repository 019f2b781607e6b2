/*
 * Drives the whole app through Plugin: each test starts App with an initParams string and then
 * sends clicks, pointer moves, typing, slides and frame ticks to elements it finds by Name. It
 * then checks the screen, a MediaElement or the captured console text. Plugin.Screen lists the
 * topmost window (the last open ChildWindow, else the root visual) and its visible elements in
 * tree order, so every lookup sees only what is shown on top. Console output, open windows,
 * pending media and MediaData.RootUrl are process-wide, so the assembly attribute runs the tests
 * one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Silverlight;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace xLitePlayer2.Tests
{
    // Each job started as the host starts the program, and used through the plug-in's input.
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test reads only the console text
        /// written since it began.
        /// </summary>
        private readonly StringWriter output = new StringWriter();

        public JobTests()
        {
            // The message boxes and script evals of the Windows stub land here, which is how
            // failures are asserted.
            Console.SetOut(output);
        }

        /// <summary>
        /// Fails the test when no visible element has the name, because Screen leaves out Collapsed
        /// and fully transparent elements; hidden controls are therefore checked with
        /// DoesNotContain on Screen.
        /// </summary>
        private static T Shown<T>(string name) where T : FrameworkElement
        {
            return (T)Plugin.Screen().First(e => e.Name == name);
        }

        private static string[] Listed()
        {
            // Item titles are the TextBlocks that Screen lists from the element named
            // MediaItemResults up to btnPrev, so this depends on the order in which Screen walks
            // the tree.
            return Plugin.Screen().SkipWhile(e => e.Name != "MediaItemResults").TakeWhile(e => e.Name != "btnPrev").OfType<TextBlock>().Select(t => t.Text).ToArray();
        }

        private static string Title()
        {
            // Screen()[0] is the topmost window; the cast throws while the main page is on top, so
            // this works only with a player or search window open.
            return ((ChildWindow)Plugin.Screen()[0]).Title.ToString();
        }

        private static void Input(string input, string name, string text = null)
        {
            Plugin.Input(input, Plugin.Screen().First(e => e.Name == name), text);
        }

        private static MediaElement OpenPlayer()
        {
            Plugin.Start<App>("FileUrl=media.xml,RootUrl=");
            // clip1 is the first highlighted entry, "Ocean Waves at Dawn". Plugin.Input draws a
            // frame and then opens the new media before it returns, so MediaOpened has already
            // run.
            Input("click", "clip1");
            return Shown<MediaElement>("mainVid");
        }

        [Fact]
        public void Start_TakesInitParamsAndShowsMainPage_ReportsAMissingOne()
        {
            Plugin.Start<App>("FileUrl=media.xml,RootUrl=http://example.com/");
            Assert.IsType<MainPage>(Plugin.Screen()[0]);
            Assert.Equal("http://example.com/", MediaData.RootUrl);
            Assert.DoesNotContain("Unhandled", output.ToString());

            // Start clears the windows, pending media and frame handlers of the first run. With no
            // RootUrl key, startup fails; the Dispatcher hands the exception to
            // Application.UnhandledException, and the test expects its message inside a JavaScript
            // throw, which HtmlWindow.Eval writes to the console.
            Plugin.Start<App>("FileUrl=media.xml");
            Assert.Contains("throw new Error(\"Unhandled Error in Silverlight Application The given key 'RootUrl'", output.ToString());
        }

        [Fact]
        public void Load_ShowsTheReadErrorOfAMissingList()
        {
            // The Dispatcher waits while WebClient's download is pending, so the read error is
            // already in the output when Start returns.
            Plugin.Start<App>("FileUrl=missing.xml,RootUrl=");
            Assert.Contains("MessageBox: System.Net.WebException", output.ToString());
            Assert.Contains("missing.xml", output.ToString());
        }

        [Fact]
        public void RecentVideos_PageTenAtATimeWithPrevAndNext()
        {
            Plugin.Start<App>("FileUrl=media.xml,RootUrl=");
            // media.xml has 12 entries, and the header counts the entries shown so far out of the
            // total: the first page gives 10 of 12.
            Assert.Equal("Recently Added Videos: 10 of 12", Shown<ContentControl>("contentHeader").Content);
            Assert.Equal(10, Plugin.Screen().OfType<MediaElement>().Count());
            Assert.False(Shown<Button>("btnPrev").IsEnabled);

            // The second page holds the remaining 12 - 10 = 2 entries, hence 12 of 12.
            Input("click", "btnNext");
            Assert.Equal("Recently Added Videos: 12 of 12", Shown<ContentControl>("contentHeader").Content);
            Assert.Equal(new[] { "Island Kite Surfing", "Volcano Lava Flow" }, Listed());
            Assert.False(Shown<Button>("btnNext").IsEnabled);

            Input("click", "btnPrev");
            Assert.Equal("Recently Added Videos: 10 of 12", Shown<ContentControl>("contentHeader").Content);
            Assert.Equal("Ocean Waves at Dawn", Listed()[0]);
            Assert.False(Shown<Button>("btnPrev").IsEnabled);
            Assert.True(Shown<Button>("btnNext").IsEnabled);
        }

        [Fact]
        public void HighlightedClips_ShowTheFirstSixAndOpenThePlayer()
        {
            Plugin.Start<App>("FileUrl=media.xml,RootUrl=");
            // The six clip images show the first six highlighted entries, ids 12, 11, 9, 7, 6 and
            // 4 in MediaDataTests' order; the seventh, id 2, is left out.
            string[] tips = Enumerable.Range(1, 6).Select(i => (string)ToolTipService.GetToolTip(Shown<Image>("clip" + i))).ToArray();
            Assert.Equal(new[] { "Ocean Waves at Dawn", "Mountain Trail Run", "Ocean Reef Dive", "Forest Birdsong", "Harbour Sailing Race", "Canyon River Rafting" }, tips);
            // clip4 is entry 7, whose thumbnail is empty, so it gets the default image path with
            // no RootUrl in front.
            Assert.Equal("images/defaultVidThumb.png", ((BitmapImage)Shown<Image>("clip4").Source).UriSource.OriginalString);

            Input("click", "clip2");
            Assert.Equal("Mountain Trail Run", Title());
        }

        [Fact]
        public void ListPreview_PlaysUnderThePointerAndOpensThePlayer()
        {
            Plugin.Start<App>("FileUrl=media.xml,RootUrl=");
            MediaElement first = Plugin.Screen().OfType<MediaElement>().First();
            Plugin.Input("enter", first, null);
            Assert.Equal(MediaElementState.Playing, first.CurrentState);
            Plugin.Input("leave", first, null);
            Assert.Equal(MediaElementState.Stopped, first.CurrentState);

            Plugin.Input("click", first, null);
            Assert.Equal("Ocean Waves at Dawn", Title());
        }

        [Fact]
        public void Suggestions_NamesMatchingThreeOrMoreCharacters()
        {
            Plugin.Start<App>("FileUrl=media.xml,RootUrl=");
            // Every Text set closes the drop-down and raises Populating; the test expects the app
            // to call PopulateComplete only once three characters are typed.
            Input("type", "txtSearchBox", "su");
            Assert.False(Shown<AutoCompleteBox>("txtSearchBox").IsDropDownOpen);

            // Matching ignores case: "Ocean Waves at Dawn" matches through "surf" in its
            // description, and "Island Kite Surfing" matches through its name.
            Input("type", "txtSearchBox", "SUR");
            AutoCompleteBox box = Shown<AutoCompleteBox>("txtSearchBox");
            Assert.True(box.IsDropDownOpen);
            Assert.Equal(new[] { "Ocean Waves at Dawn", "Island Kite Surfing" }, box.ItemsSource.Cast<string>());
        }

        [Fact]
        public void SearchResults_ListMatchesOpenThePlayerAndClose()
        {
            Plugin.Start<App>("FileUrl=media.xml,RootUrl=");
            Input("type", "txtSearchBox", "ocean");
            Input("click", "btnSearch");
            Assert.Equal("xLite Player Search Results For - \"ocean\"", Title());
            Assert.Equal("Select a Video: 3 of 3", Shown<ContentControl>("contentHeader").Content);
            Assert.False(Shown<Button>("btnNext").IsEnabled);

            // "ocean" finds entries 12, 9 and 2, so the last Image on screen belongs to entry 2.
            Plugin.Input("click", Plugin.Screen().OfType<Image>().Last(), null);
            Assert.Equal("Island Kite Surfing", Title());
            // Each txtClose is looked up in the topmost window: the first closes the player, the
            // second the search window beneath it.
            Input("click", "txtClose");
            Input("click", "txtClose");
            Assert.IsType<MainPage>(Plugin.Screen()[0]);

            Input("click", "btnSearch");
            Input("click", "OKButton");
            Assert.IsType<MainPage>(Plugin.Screen()[0]);
        }

        [Fact]
        public void Player_ShowsTheMediaAndSwitchesPlayPauseStop()
        {
            MediaElement video = OpenPlayer();
            Assert.Equal("Sunrise over the breaking surf on a quiet beach.", Shown<TextBlock>("txtVidDescription").Text);
            Assert.EndsWith("/videos/ocean-waves.wmv", video.Source.AbsoluteUri);
            Assert.Equal(MediaElementState.Playing, video.CurrentState);

            Input("click", "canPauseSymbol");
            Assert.Equal(MediaElementState.Paused, video.CurrentState);
            Assert.DoesNotContain(Plugin.Screen(), e => e.Name == "canPauseSymbol");
            Input("click", "PlaySymbol");
            Assert.Equal(MediaElementState.Playing, video.CurrentState);
            Assert.DoesNotContain(Plugin.Screen(), e => e.Name == "PlaySymbol");

            // Stop in the MediaElement stub sets Position back to zero, so the 5 seconds must end
            // at zero.
            video.Position = TimeSpan.FromSeconds(5);
            Input("click", "rectStop");
            Assert.Equal(MediaElementState.Stopped, video.CurrentState);
            Assert.Equal(TimeSpan.Zero, video.Position);
        }

        [Fact]
        public void Player_SeeksAShareOfTheDurationAndShowsTheTime()
        {
            MediaElement video = OpenPlayer();
            // Plugin raises the frame before it opens the media, so the app's frame handler first
            // meets NaturalDuration as Automatic, whose TimeSpan getter throws.
            Assert.DoesNotContain("Unhandled", output.ToString()); // a frame drawn before the media opened
            video.NaturalDuration = new Duration(TimeSpan.FromMinutes(2));
            // The slider is a share of the length: 0.25 × 120 s = 30 s.
            Input("slide", "sliderMediaTime", "0.25");
            Assert.Equal(TimeSpan.FromSeconds(30), video.Position);

            video.Position = TimeSpan.FromSeconds(90);
            // A tick only draws a frame, which moves the slider to 90 / 120 = 0.75 and writes the
            // time as minutes:seconds.
            Plugin.Input("tick", null, null);
            Assert.Equal(0.75, Shown<Slider>("sliderMediaTime").Value);
            Assert.Equal("01:30", Shown<TextBlock>("txtcurrMediaTime").Text);

            // Sliding to the very end sends the player back to the start, with position and slider
            // both at zero.
            Input("slide", "sliderMediaTime", "1");
            Assert.Equal(TimeSpan.Zero, video.Position);
            Assert.Equal(0, Shown<Slider>("sliderMediaTime").Value);
        }

        [Fact]
        public void Player_VolumeSliderShowsOverTheIconAndSetsTheVolume()
        {
            MediaElement video = OpenPlayer();
            Assert.DoesNotContain(Plugin.Screen(), e => e.Name == "sliderVolume");
            Input("enter", "imgVolume");
            Input("slide", "sliderVolume", "0.8");
            Assert.Equal(0.8, video.Volume);

            Input("leave", "sliderVolume");
            Assert.DoesNotContain(Plugin.Screen(), e => e.Name == "sliderVolume");
        }

        [Fact]
        public void Player_SimilarVideosShareTheFirstWordAndPlayInTheSamePlayer()
        {
            MediaElement video = OpenPlayer();
            // The expected list is the same three entries, in the same order, that a search for
            // "ocean", the open clip's first word, gives.
            Input("enter", "btnSimiliarVideos");
            // Matching the exact type leaves out Buttons, UserControls and ChildWindows, which are
            // ContentControls too, keeping only the listed entries.
            ContentControl[] similar = Plugin.Screen().OfType<ContentControl>().Where(c => c.GetType() == typeof(ContentControl)).ToArray();
            Assert.Equal(new[] { "Ocean Waves at Dawn", "Ocean Reef Dive", "Island Kite Surfing" }, similar.Select(c => c.Content));

            Plugin.Input("click", similar[1], null);
            Assert.Equal("Ocean Reef Dive", Title());
            Assert.Equal("Divers drift past coral and a sleeping turtle.", Shown<TextBlock>("txtVidDescription").Text);
            Assert.EndsWith("/videos/reef-dive.wmv", video.Source.AbsoluteUri);
        }

        [Fact]
        public void Player_CloseStopsMutesAndReturnsToTheMainPage()
        {
            MediaElement video = OpenPlayer();
            // The slider is kept before closing, because Screen no longer lists it once the player
            // is gone.
            Slider time = Shown<Slider>("sliderMediaTime");
            Input("click", "txtClose");
            Assert.Equal(MediaElementState.Stopped, video.CurrentState);
            Assert.True(video.IsMuted);
            Assert.IsType<MainPage>(Plugin.Screen()[0]);

            // If a frame still updated the slider, 60 s of 120 s would set it to 0.5.
            video.NaturalDuration = new Duration(TimeSpan.FromMinutes(2));
            video.Position = TimeSpan.FromSeconds(60);
            Plugin.Input("tick", null, null);
            Assert.Equal(0, time.Value); // a closed player draws no more frames
        }
    }
}
