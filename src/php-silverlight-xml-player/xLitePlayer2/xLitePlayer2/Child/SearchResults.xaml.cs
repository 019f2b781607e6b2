/*
 * Shows the search matches for a term in a child window, 24 per page. The constructor only stores
 * the term and the MediaData it is given. The search runs when the window's Loaded event fires,
 * filling mediaItems and binding the first page. Prev and Next move currentPage by PAGE_SIZE and
 * rebind the grid to a Skip/Take slice of the same list, and the header shows how far through the
 * results the page reaches. Clicking a thumbnail opens a VideoPlayer for the ID in its Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace xLitePlayer2.Child
{
    public partial class SearchResults : ChildWindow
    {
        /// <summary>
        /// Sets both the slice size and the step of each Prev or Next click.
        /// </summary>
        private const int PAGE_SIZE = 24;
        private int mediaItemCount = 0;
        /// <summary>
        /// Index of the first item shown, moved in steps of PAGE_SIZE from 0. nextPage is the
        /// amount Next adds, and every path sets it to PAGE_SIZE.
        /// </summary>
        private int currentPage;
        private int nextPage;
        private string search = "";
        private List<Media> mediaItems;
        private MediaData _mediaData;

        public SearchResults(string searchText, ref MediaData media)
        {
            InitializeComponent();
            _mediaData = media;

            search = searchText;
            currentPage = 0;
            nextPage = currentPage + PAGE_SIZE;
            this.Title = string.Format("xLite Player Search Results For - \"{0}\"", searchText);

            this.Loaded += new RoutedEventHandler(SearchResults_Loaded);
        }

        void SearchResults_Loaded(object sender, RoutedEventArgs e)
        {
            GetMediaBySearch();
        }

        private void GetMediaBySearch()
        {
            // The whole result list is kept so that paging can re-slice it without searching
            // again.
            mediaItems = _mediaData.GetMediaBySearch(search);
            mediaItemCount = mediaItems.Count;

            var mediaClips = (from media in mediaItems
                              .Skip(currentPage)
                              .Take(PAGE_SIZE)
                              select media);

            MediaItemResults.ItemsSource = mediaClips;

            btnPrev.IsEnabled = false;

            // With 24 or fewer results there is no second page, so Next starts disabled; otherwise
            // it keeps its initial state.
            if (mediaItems.Count <= PAGE_SIZE)
                btnNext.IsEnabled = false;

            // The header is capped at the total: 10 results read 10 of 10, while 50 results read
            // 24 of 50.
            if (currentPage + PAGE_SIZE > mediaItemCount)
            {
                contentHeader.Content = string.Format("Select a Video: {0} of {1}", mediaItemCount, mediaItemCount);
            }
            else
            {
                contentHeader.Content = string.Format("Select a Video: {0} of {1}", currentPage + PAGE_SIZE, mediaItemCount);
            }
        }

        private void PlayMainClip(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Image mediaImage = (Image)sender;
            // The image's Tag holds the media ID handed to the player.
            VideoPlayer videoPlayer = new VideoPlayer(mediaImage.Tag.ToString(), ref _mediaData);
            videoPlayer.Show();
        }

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

            if (mediaItemCount != currentPage + PAGE_SIZE)
            {
                btnNext.IsEnabled = true;
            }

            var mediaClips = (from media in mediaItems
                             .Skip(currentPage)
                             .Take(PAGE_SIZE)
                              select media);

            contentHeader.Content = string.Format("Select a Video: {0} of {1}", currentPage + PAGE_SIZE, mediaItemCount);

            MediaItemResults.ItemsSource = mediaClips;

        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            btnPrev.IsEnabled = true;

            // With 50 results, the first click moves to 24; 50 <= 48 fails, so Next stays enabled
            // and the header reads 48 of 50. The second click moves to 48; 50 <= 72 disables Next,
            // and the header is capped at 50 of 50.
            currentPage += nextPage;
            nextPage = PAGE_SIZE;
            if (mediaItemCount <= currentPage + PAGE_SIZE)
                btnNext.IsEnabled = false;

            var mediaClips = (from media in mediaItems
                              .Skip(currentPage)
                              .Take(PAGE_SIZE)
                              select media);

            if (currentPage + PAGE_SIZE > mediaItemCount)
            {
                contentHeader.Content = string.Format("Select a Video: {0} of {1}", mediaItemCount, mediaItemCount);
            }
            else
            {
                contentHeader.Content = string.Format("Select a Video: {0} of {1}", currentPage + PAGE_SIZE, mediaItemCount);
            }


            MediaItemResults.ItemsSource = mediaClips;
        }
        #endregion
        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Setting DialogResult closes the ChildWindow.
            this.DialogResult = false;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        
    }
}
