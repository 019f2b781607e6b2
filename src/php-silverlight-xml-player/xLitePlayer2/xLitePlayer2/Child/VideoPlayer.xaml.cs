/*
 * Hosts a video in a child window, with play, pause, stop, seek, volume and a list of similar
 * items from the shared catalog. When the window loads, the media id given to the constructor is
 * looked up in the catalog, and the first match sets the title, the description and the source.
 * Playback starts once the media opens. A per-frame rendering handler copies the playback position
 * into the time slider and the time label. The duringTickEvent flag lets the slider handler skip
 * seeks that come from that copy. Choosing a suggestion replaces the id and loads the new item
 * into this same window. Closing the window unhooks the global events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using System.Collections.Generic;

namespace xLitePlayer2.Child
{
    public partial class VideoPlayer : ChildWindow
    {
        /// <summary>
        /// Id of the item being shown; a clicked suggestion overwrites it before the item is
        /// reloaded.
        /// </summary>
        string _ID;
        /// <summary>
        /// Catalog used for the id lookup and for suggestions; its document must already be loaded
        /// before Loaded fires.
        /// </summary>
        MediaData _mediaData;
        /// <summary>
        /// True only while CompositionTarget_Rendering is writing the slider, so the slider handler
        /// can tell that write apart from a user drag.
        /// </summary>
        bool duringTickEvent = false;

        public VideoPlayer(string ID, ref MediaData media)
        {
            InitializeComponent();
            _ID = ID;
            _mediaData = media;

            mainVid.MediaOpened += new RoutedEventHandler(mainVid_MediaOpened);
            this.Loaded += new RoutedEventHandler(VideoPlayer_Loaded);
            // Rendering is a static, app-wide event, so this handler keeps running after the
            // window is gone unless VideoPlayer_Closed removes it.
            CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);
            Application.Current.Host.Content.FullScreenChanged += new EventHandler(Content_FullScreenChanged);
            this.Closed += new EventHandler(VideoPlayer_Closed);
            // The pause control shows first because the media plays as soon as it opens.
            canPauseSymbol.Visibility = Visibility.Visible;
            PlaySymbol.Visibility = Visibility.Collapsed;
            RectDescriptionProjection.Begin();
        }

        void VideoPlayer_Closed(object sender, EventArgs e)
        {
            // A new delegate still removes the old subscription, because delegates compare equal
            // by target and method.
            CompositionTarget.Rendering -= new EventHandler(CompositionTarget_Rendering);
            Application.Current.Host.Content.FullScreenChanged -= new EventHandler(Content_FullScreenChanged);
        }

        void Content_FullScreenChanged(object sender, EventArgs e)
        {
            UpdateVideoSize();
        }


        private void UpdateVideoSize()
        {
            if (Application.Current.Host.Content.IsFullScreen)
            {
            }
            else
            {
            }
        }

        void VideoPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup waits until Loaded so the named elements from InitializeComponent exist.
            GetMediaByID();
        }

        private void GetMediaByID()
        {
            List<Media> tmpMedia = _mediaData.GetMediaByID(_ID);
            // Only the first match is used; an id with no match leaves the list empty, and
            // indexing it throws.
            Title = tmpMedia[0].MediaName;
            txtVidDescription.Text = tmpMedia[0].Details;
            // Path is resolved against the application's host source, so a relative path points
            // next to where the application was loaded from.
            mainVid.Source = new Uri(Application.Current.Host.Source, tmpMedia[0].Path);         
            mainVid.IsMuted = false;
        }

        void mainVid_MediaOpened(object sender, RoutedEventArgs e)
        {            
            // NaturalDuration is only known once the media has opened, which is why the total time
            // is set here.
            txtMediaTime.Text = TimeSpanToString(mainVid.NaturalDuration.TimeSpan);
            
            mainVid.Play();
        }

        void mainVid_BufferingProgressChanged(object sender, RoutedEventArgs e)
        {
            
        }

        void mainVid_CurrentStateChanged(object sender, RoutedEventArgs e)
        {
            // A playing state shows the pause control; paused and stopped both show the play
            // control.
            if (mainVid.CurrentState == MediaElementState.Playing)
            { 
                canPauseSymbol.Visibility = Visibility.Visible;
                PlaySymbol.Visibility = Visibility.Collapsed;
            }
            else if (mainVid.CurrentState == MediaElementState.Paused)
            {
                PlaySymbol.Visibility = Visibility.Visible;
                canPauseSymbol.Visibility = Visibility.Collapsed;
            }
            else if (mainVid.CurrentState == MediaElementState.Stopped)
            {
                PlaySymbol.Visibility = Visibility.Visible;
                canPauseSymbol.Visibility = Visibility.Collapsed;
            }
        }

        void mainVid_DownloadProgressChanged(object sender, RoutedEventArgs e)
        {
            MediaElement media = (MediaElement)e.OriginalSource;

            // DownloadProgress runs from 0 to 1; 0.456 shows as "Downloading... 46%", and the
            // label hides once it reaches exactly 1.
            if (media.DownloadProgress != 1)
            {
                txtProgPercent.Visibility = Visibility.Visible;
                txtProgPercent.Text = string.Format("Downloading... {0:0}%", media.DownloadProgress * 100);
            }
            else
                txtProgPercent.Visibility = Visibility.Collapsed;
        }

        void mainVid_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {

        }

        void mainVid_MediaEnded(object sender, RoutedEventArgs e)
        {

        }

        void sliderMediaTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Reaching the slider's maximum rewinds playback to the start and resets the slider to
            // 0.
            if (e.NewValue == sliderMediaTime.Maximum)
            {
                mainVid.Position = new TimeSpan(0, 0, 0);
                sliderMediaTime.Value = 0;
            }

            // The rendering handler's own slider writes end here, so they never seek back to the
            // position they came from.
            if (duringTickEvent)
                return;

            Seek(sliderMediaTime.Value);
        }

        void Seek(double percentComplete)
        {
            if (duringTickEvent)
                throw new Exception("Can't call Seek() now, you'll get an infinite loop");

            // The slider value scales the duration in whole seconds: 120 s at 0.25 gives 30 s.
            // With no known duration, every value seeks to 0.
            TimeSpan duration = mainVid.NaturalDuration.HasTimeSpan ? mainVid.NaturalDuration.TimeSpan : TimeSpan.Zero;
            int newPosition = (int)(duration.TotalSeconds * percentComplete);
            mainVid.Position = new TimeSpan(0, 0, newPosition);
        }

        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            duringTickEvent = true;

            // A zero duration is skipped so the division below cannot run on an unopened media.
            TimeSpan duration = mainVid.NaturalDuration.HasTimeSpan ? mainVid.NaturalDuration.TimeSpan : TimeSpan.Zero;
            if (duration.TotalSeconds != 0)
            {
                double percentComplete = mainVid.Position.TotalSeconds / duration.TotalSeconds;
                sliderMediaTime.Value = percentComplete;
                string text = TimeSpanToString(mainVid.Position);
                // The label text changes only once per second, so most frames skip the assignment.
                if (txtcurrMediaTime.Text != text)
                    txtcurrMediaTime.Text = text;
            }

            duringTickEvent = false;
        }


        string TimeSpanToString(TimeSpan time)
        {
            // Hours fold into the minutes: 1 h 5 min 7 s shows as "65:07".
            return string.Format("{0:00}:{1:00}", (time.Hours * 60) + time.Minutes, time.Seconds);
        }

        void PlaySymbol_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainVid.Play();
        }

        void canPauseSymbol_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainVid.Pause();
        }

        void rectStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainVid.Stop();
        }

        void imgVolume_MouseEnter(object sender, MouseEventArgs e)
        {
            showSliderVolume.Begin();
        }

        void sliderVolume_MouseLeave(object sender, MouseEventArgs e)
        {
            // The opacity check keeps the hide animation from restarting when the slider is
            // already hidden.
            if(sliderVolume.Opacity > 0)
            hideSliderVolume.Begin();
        }

        void sliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The null check covers the event firing before the named slider field has been
            // assigned.
            if (sliderVolume != null)
            mainVid.Volume = sliderVolume.Value;
        }

        void btnSimiliarVideos_MouseEnter(object sender, MouseEventArgs e)
        {
            ListBoxSimiliarFadeIn.Begin();

            // The first word of the title is the search text: "Ocean Waves Part 2" searches for
            // "Ocean"; a title with no space is used whole.
            string title = Title.ToString();
            int spaceIndex = title.IndexOf(" ");
            List<XElement> Simiitems = _mediaData.GetSuggestions(spaceIndex >= 0 ? title.Substring(0, spaceIndex) : title);

            List<ContentControl> conCtrl = new List<ContentControl>();
              
                foreach (XElement xe in Simiitems)
                {
                    ContentControl tmpCon = new ContentControl();
                    tmpCon.Content = xe.Element("mediaName").Value;
                    tmpCon.Tag = xe.Element("id").Value;
                    // Each entry keeps its media id in Tag so the click handler can reload that
                    // item.
                    tmpCon.MouseLeftButtonDown += new MouseButtonEventHandler(tmpCon_MouseLeftButtonDown);
                    conCtrl.Add(tmpCon);
                }
                lstBoxSimiliarNames.ItemsSource = conCtrl;
        }

        void tmpCon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContentControl tmpCon = (ContentControl)sender;
            // The window stays open, and the source, title and description are replaced by the
            // chosen item.
            _ID = tmpCon.Tag.ToString();
            GetMediaByID();
        }

        void lstBoxSimiliarNames_MouseLeave(object sender, MouseEventArgs e)
        {
            if(lstBoxSimiliarNames.Opacity > 0)
            ListBoxSimiliarFadeOut.Begin();
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mainVid.Stop();
            mainVid.IsMuted = true;
            // Setting DialogResult closes the child window, which raises Closed and unhooks the
            // global handlers.
            DialogResult = false;
        }
    }
}
