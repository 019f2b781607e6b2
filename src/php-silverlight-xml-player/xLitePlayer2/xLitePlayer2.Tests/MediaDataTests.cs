/*
 * Checks MediaData's queries on the media.xml copied beside the test assembly. Each test gets a
 * new MediaData loaded from that file and sets the static RootUrl that the paths begin with, which
 * JobTests also changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace xLitePlayer2.Tests
{
    // The rules of MediaData on the shipped media list.
    public class MediaDataTests
    {
        private readonly MediaData data = new MediaData();

        public MediaDataTests()
        {
            data.DataFile = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "media.xml"));
            // RootUrl is static, so each test sets it instead of relying on what ran before.
            MediaData.RootUrl = "http://example.com/media/";
        }

        [Fact]
        public void Highlighted_AreTheEntriesMarkedOneInListOrder()
        {
            Assert.Equal(new[] { "12", "11", "9", "7", "6", "4", "2" }, data.GetHighlightedMedia().Select(m => m.ID));

            // The copy of the first entry keeps its highlight mark; appended at the end as id 13,
            // it comes last, so the order follows the file and not the ids.
            XElement thirteenth = new XElement(data.DataFile.Descendants("mediaPath").First());
            thirteenth.Element("id").Value = "13";
            data.DataFile.Descendants("mediaPath").Last().AddAfterSelf(thirteenth);
            Assert.Equal("13", data.GetHighlightedMedia().Last().ID);
        }

        [Fact]
        public void Search_MatchesNameOrDetailsWhateverTheCase()
        {
            Assert.Equal(new[] { "12", "9", "2" }, data.GetMediaBySearch("OCEAN").Select(m => m.ID));
            Assert.Equal(new[] { "12", "9", "2" }, data.GetSuggestions("Ocean").Select(n => n.Element("id").Value));
            Assert.Empty(data.GetMediaBySearch("piano"));
        }

        [Fact]
        public void Paths_GetTheRootUrl_AnEmptyThumbnailTheDefault()
        {
            Media reef = data.GetMediaByID("9").Single();
            Assert.Equal("http://example.com/media/videos/reef-dive.wmv", reef.Path);
            Assert.Equal("http://example.com/media/thumbs/reef-dive.jpg", reef.ThumbNail);
            Assert.Equal(new DateTime(2010, 6, 3), reef.DateAdded);
            // Entry 7 has an empty thumbnail, so it gets the default image, without RootUrl.
            Assert.Equal("images/defaultVidThumb.png", data.GetMediaByID("7").Single().ThumbNail);
        }
    }
}
