/*
 * Builds the player's start page. On load it downloads the XML named by MediaData.FileUrl, which
 * is set from the startup parameters, and gives it to a MediaData. From that data it fills a
 * pageable recent-videos list, six highlighted thumbnails and search suggestions. Paging keeps the
 * whole recent list in _mediaItems and rebinds a ten-item Skip/Take slice on each Prev or Next
 * click. Clicking a thumbnail or preview opens a VideoPlayer for the ID in the element's Tag,
 * passing _mediaData so the loaded XML is reused. Search opens SearchResults the same way.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Linq;

namespace xLitePlayer2
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Ten items per page for the recent list; this is also the step of each Prev or Next
        /// click.
        /// </summary>
        private const int PAGE_SIZE = 10;
        private int mediaItemCount = 0;
        private int currentPage;
        private int nextPage;
        /// <summary>
        /// Its DataFile is set only when the download in wc_OpenReadCompleted finishes, so the
        /// lists are filled from there and not from the constructor.
        /// </summary>
        private MediaData _mediaData = new MediaData(); //Holds all our media data
        private List<Media> _mediaItems;

        public MainPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
            currentPage = 0;
            nextPage = currentPage + PAGE_SIZE;
        }

        #region BasicMainFunctions

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // We load the files data here to pass to the Media Data Object
                System.Net.WebClient client = new System.Net.WebClient();
                client.OpenReadCompleted += new System.Net.OpenReadCompletedEventHandler(wc_OpenReadCompleted);
                // The file URL is resolved against Host.Source, the address of the application
                // package, so a relative FileUrl points next to it. The download is asynchronous,
                // and the page stays empty until the callback runs.
                client.OpenReadAsync(new Uri(Application.Current.Host.Source, MediaData.FileUrl));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void wc_OpenReadCompleted(object sender, System.Net.OpenReadCompletedEventArgs e)
        {
            // On a failed download the error is shown and nothing is filled, so the lists,
            // thumbnails and suggestions stay empty.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.ToString());
                return;
            }

            // The response stream is disposed once the XML is parsed.
            using (System.IO.Stream str = e.Result)
            {
                _mediaData.DataFile = System.Xml.Linq.XDocument.Load(str);
            }

            // Order matters here: the lists need DataFile to be set first. The Populating handler
            // is attached only afterwards, so typing before the load finishes gets no suggestions
            // from it.
            GetRecentMedia();
            GetHighlightedMedia();

            txtSearchBox.Populating += new PopulatingEventHandler(txtSearchBox_Populating);
        }

        private void GetHighlightedMedia()
        {
            List<Media> gotHighlightedMedia = _mediaData.GetHighlightedMedia();

            // Only the first six highlighted items have a slot, clip1 to clip6, and any later ones
            // fall through the switch unused. With fewer than six, the remaining images keep their
            // current source and tag.
            for (int i = 0; i < gotHighlightedMedia.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        clip1.Source = new BitmapImage(new Uri(gotHighlightedMedia[i].ThumbNail, UriKind.RelativeOrAbsolute));
                        clip1.Tag = gotHighlightedMedia[i].ID;
                        ToolTipService.SetToolTip(clip1, gotHighlightedMedia[i].MediaName);
                        break;
                    case 1:
                        clip2.Source = new BitmapImage(new Uri(gotHighlightedMedia[i].ThumbNail, UriKind.RelativeOrAbsolute));
                        clip2.Tag = gotHighlightedMedia[i].ID;
                        ToolTipService.SetToolTip(clip2, gotHighlightedMedia[i].MediaName);
                        break;
                    case 2:
                        clip3.Source = new BitmapImage(new Uri(gotHighlightedMedia[i].ThumbNail, UriKind.RelativeOrAbsolute));
                        clip3.Tag = gotHighlightedMedia[i].ID;
                        ToolTipService.SetToolTip(clip3, gotHighlightedMedia[i].MediaName);
                        break;
                    case 3:
                        clip4.Source = new BitmapImage(new Uri(gotHighlightedMedia[i].ThumbNail, UriKind.RelativeOrAbsolute));
                        clip4.Tag = gotHighlightedMedia[i].ID;
                        ToolTipService.SetToolTip(clip4, gotHighlightedMedia[i].MediaName);
                        break;
                    case 4:
                        clip5.Source = new BitmapImage(new Uri(gotHighlightedMedia[i].ThumbNail, UriKind.RelativeOrAbsolute));
                        clip5.Tag = gotHighlightedMedia[i].ID;
                        ToolTipService.SetToolTip(clip5, gotHighlightedMedia[i].MediaName);
                        break;
                    case 5:
                        clip6.Source = new BitmapImage(new Uri(gotHighlightedMedia[i].ThumbNail, UriKind.RelativeOrAbsolute));
                        clip6.Tag = gotHighlightedMedia[i].ID;
                        ToolTipService.SetToolTip(clip6, gotHighlightedMedia[i].MediaName);
                        break;
                }
            }
        }

        private void txtSearchBox_Populating(object sender, PopulatingEventArgs e)
        {
            // Cancelling tells the AutoCompleteBox to wait for PopulateComplete instead of
            // filtering by itself. Under three characters that call never comes, so no suggestions
            // appear.
            e.Cancel = true;
            if (txtSearchBox.Text.Length >= 3)
            {
                var suggestions = _mediaData.GetSuggestions(txtSearchBox.Text);
                List<string> results = new List<string>();

                foreach (var item in suggestions)
                {
                    // The value of each suggestion's mediaName child element becomes one drop-down
                    // entry.
                    results.Add(item.Element("mediaName").Value);
                }

                txtSearchBox.ItemsSource = results;
                txtSearchBox.PopulateComplete();
            }
        }

        #endregion
        #region CustomFunctions

        private void GetRecentMedia()
        {
            _mediaItems = _mediaData.GetRecentMedia();
            mediaItemCount = _mediaItems.Count;

            var mediaClips = (from media in _mediaItems
                              .Skip(currentPage)
                              .Take(PAGE_SIZE)
                              select media);

            MediaItemResults.ItemsSource = mediaClips;

            btnPrev.IsEnabled = false;

            // Ten or fewer recent items fit on one page, so Next starts disabled.
            if (_mediaItems.Count <= PAGE_SIZE)
                btnNext.IsEnabled = false;

            // With 25 items the header reads 10 of 25; with 7 items it is capped at 7 of 7.
            if (currentPage + PAGE_SIZE > mediaItemCount)
            {
                contentHeader.Content = string.Format("Recently Added Videos: {0} of {1}", mediaItemCount, mediaItemCount);
            }
            else
            {
                contentHeader.Content = string.Format("Recently Added Videos: {0} of {1}", currentPage + PAGE_SIZE, mediaItemCount);
            }
        }
        /// <summary>
        /// Play the clip according to the image clicked, to get the correct video
        /// the item on the screen is tagged with a video id, this is what we 
        /// load a new VideoPlayer with, passing the correct id, also passes the data
        /// file instead of loading it from the server again.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlayMainClip(object sender, EventArgs e)
        {
            // For the highlighted clips, this Tag is the ID set in GetHighlightedMedia.
            Image mediaImage = (Image)sender;
            Child.VideoPlayer videoPlayer = new Child.VideoPlayer(mediaImage.Tag.ToString(), ref _mediaData);
            videoPlayer.Show();
        }
        #endregion
        #region ButtonEvents
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            currentPage -= PAGE_SIZE;
            nextPage = PAGE_SIZE;

            if (currentPage == 0) 
            {
                btnPrev.IsEnabled = false;
            }
            else
            {
                btnPrev.IsEnabled = true;
            }

            // Next is re-enabled unless this page ends exactly at the last item.
            if (mediaItemCount != currentPage + PAGE_SIZE)
            {
                btnNext.IsEnabled = true;
            }

            var mediaClips = (from media in _mediaItems
                             .Skip(currentPage)
                             .Take(PAGE_SIZE)
                              select media);

            // Going back from 20 with 25 items gives currentPage 10 and the header 20 of 25.
            contentHeader.Content = string.Format("Recently Added Videos: {0} of {1}", currentPage + PAGE_SIZE, mediaItemCount);

            MediaItemResults.ItemsSource = mediaClips;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            btnPrev.IsEnabled = true;

            // With 25 items, the first click gives 10; 25 <= 20 fails, so Next stays on and the
            // header reads 20 of 25. The second click gives 20; 25 <= 30 disables Next, and
            // because 30 > 25 the header is capped at 25 of 25.
            currentPage += nextPage;
            nextPage = PAGE_SIZE;
            if (mediaItemCount <= currentPage + PAGE_SIZE)
                btnNext.IsEnabled = false;
            var mediaClips = (from media in _mediaItems
                              .Skip(currentPage)
                              .Take(PAGE_SIZE)
                              select media);

            if (currentPage + PAGE_SIZE > mediaItemCount)
            {
                contentHeader.Content = string.Format("Recently Added Videos: {0} of {1}", mediaItemCount, mediaItemCount);
            }
            else
            {
                contentHeader.Content = string.Format("Recently Added Videos: {0} of {1}", currentPage + PAGE_SIZE, mediaItemCount);
            }

            MediaItemResults.ItemsSource = mediaClips;
        }
        #endregion
        #region MediaClicksEvents
        private void MediaElement_MouseEnter(object sender, MouseEventArgs e)
        {
            MediaElement media = (MediaElement)sender;
            // Hovering plays the preview in place, and MouseLeave stops it.
            media.Play();

            // The element's Tag holds the media ID used to look up its record.
            var cur = _mediaData.GetMediaByID(media.Tag.ToString());

            if (cur[0].Details.Length > 200)
            {
            }
            else
            {
            }
        }

        private void MediaElement_MouseLeave(object sender, MouseEventArgs e)
        {
            MediaElement media = (MediaElement)sender;
            media.Stop();
        }

        private void MediaElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MediaElement media = (MediaElement)sender;
            // The preview is stopped before the full player opens over it.
            media.Stop();

            Child.VideoPlayer videoPlayer = new Child.VideoPlayer(media.Tag.ToString(), ref _mediaData);
            videoPlayer.Show();
        }
        #endregion
        #region SearchPanel

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The text is passed at any length, and the search runs when the child window loads.
            Child.SearchResults searchResults = new Child.SearchResults(txtSearchBox.Text, ref _mediaData);
            searchResults.Show();
        }

        #endregion
    }

    /// <summary>
    /// A plain record for one media entry. All string fields start empty rather than null, and
    /// DateAdded stays DateTime.MinValue until it is set.
    /// </summary>
    public class Media
    {
        private string _id = "";
        private string _mediaName = "";
        private string _path = "";
        private string _details = "";
        private string _highlighted = "";
        private string _thumbNail = "";
        private DateTime _dateAdded;

        public Media()
        {

        }

        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string MediaName
        {
            get { return _mediaName; }
            set { _mediaName = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public string Details
        {
            get { return _details; }
            set { _details = value; }
        }

        public string Highlighted
        {
            get { return _highlighted; }
            set { _highlighted = value; }
        }

        public string ThumbNail
        {
            get { return _thumbNail; }
            set { _thumbNail = value; }
        }

        public DateTime DateAdded
        {
            get { return _dateAdded; }
            set { _dateAdded = value; }
        }
    }
}
