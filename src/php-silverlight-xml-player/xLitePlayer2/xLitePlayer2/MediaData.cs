/*
 * Reads a media catalog held as an XML document and turns its "mediaPath" elements into Media
 * objects. Each element must have id, mediaName, path, details, dateAdded, isHighlighted and
 * thumbnail children. The four list queries copy those children in the same way and put the shared
 * static RootUrl in front of the path and of any non-empty thumbnail. GetSuggestions applies the
 * same text filter as the search but returns the raw elements. The caller must set DataFile before
 * any query runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml.Linq;


namespace xLitePlayer2
{
    public class MediaData
    {
        /// <summary>
        /// Set from outside through DataFile; every query reads it and throws if it is still null.
        /// </summary>
        private XDocument _dataFile;
        /// <summary>
        /// Static, so one value is shared by all instances.
        /// </summary>
        private static string _fileUrl;
        /// <summary>
        /// Static base put in front of each path and thumbnail: "media/" + "a.wmv" gives
        /// "media/a.wmv".
        /// </summary>
        private static string _rootUrl;

        public MediaData()
        {
           
        }

        public XDocument DataFile
        {
            get
            {
                return _dataFile;
            }
            set
            {
                _dataFile = value;
            }
        }

        public static string FileUrl
        {
            get
            {
                return _fileUrl;
            }
            set
            {
                _fileUrl = value;
            }
        }

        public static string RootUrl
        {
            get
            {
                return _rootUrl;
            }
            set
            {
                _rootUrl = value;
            }
        }

        public List<Media> GetRecentMedia()
        {
            List<Media> TmpMediaList = new List<Media>();

            // Takes the first 50 elements in document order, so the file's order decides which
            // items appear; Skip(0) leaves the sequence unchanged.
            var Node = from n in DataFile.Descendants("mediaPath")
                       .Skip(0).Take(50) select n;

            foreach (var n in Node)
            {
                Media TmpMedia = new Media();
                TmpMedia.ID = n.Element("id").Value;
                TmpMedia.MediaName = n.Element("mediaName").Value;
                TmpMedia.Path = RootUrl + n.Element("path").Value;
                TmpMedia.Details = n.Element("details").Value;
                // DateTime.Parse throws FormatException on text it cannot read, and a missing
                // child element throws before that.
                TmpMedia.DateAdded = DateTime.Parse(n.Element("dateAdded").Value);
                TmpMedia.Highlighted = n.Element("isHighlighted").Value;
                

                // An empty thumbnail falls back to a packaged default image that gets no RootUrl
                // prefix.
                if (n.Element("thumbnail").Value == string.Empty)
                    TmpMedia.ThumbNail = "images/defaultVidThumb.png";
                else
                    TmpMedia.ThumbNail = RootUrl + n.Element("thumbnail").Value;

                TmpMediaList.Add(TmpMedia);
            }

            return TmpMediaList;
        }

        public List<Media> GetHighlightedMedia()
        {
            List<Media> TmpMediaList = new List<Media>();

            // Only the exact text "1" counts as highlighted, and at most 12 matches are returned
            // in document order.
            var Node = (from n in DataFile.Descendants("mediaPath")
                       where(n.Element("isHighlighted").Value == "1")                       
                       select n).Skip(0).Take(12);

            foreach (var n in Node)
            {
                Media TmpMedia = new Media();
                TmpMedia.ID = n.Element("id").Value;
                TmpMedia.MediaName = n.Element("mediaName").Value;
                TmpMedia.Path = RootUrl + n.Element("path").Value;
                TmpMedia.Details = n.Element("details").Value;
                TmpMedia.DateAdded = DateTime.Parse(n.Element("dateAdded").Value);
                TmpMedia.Highlighted = n.Element("isHighlighted").Value;

                if (n.Element("thumbnail").Value == string.Empty)
                    TmpMedia.ThumbNail = "images/defaultVidThumb.png";
                else
                    TmpMedia.ThumbNail = RootUrl + n.Element("thumbnail").Value;

                TmpMediaList.Add(TmpMedia);
            }

            return TmpMediaList;
        }

        public List<Media> GetMediaBySearch(string search)
        {
            List<Media> TmpMediaList = new List<Media>();

            // Case-insensitive substring match on details or name; an empty search string matches
            // every element.
            var Node = from n in DataFile.Descendants("mediaPath")
                   where n.Element("details").Value.ToLower().Contains(search.ToLower()) ||
                         n.Element("mediaName").Value.ToLower().Contains(search.ToLower())
                       select n;
            
            foreach (var n in Node)
            {
                Media TmpMedia = new Media();
                TmpMedia.ID = n.Element("id").Value;
                TmpMedia.MediaName = n.Element("mediaName").Value;
                TmpMedia.Path = RootUrl + n.Element("path").Value;
                TmpMedia.Details = n.Element("details").Value;
                TmpMedia.DateAdded = DateTime.Parse(n.Element("dateAdded").Value);
                TmpMedia.Highlighted = n.Element("isHighlighted").Value;

                if (n.Element("thumbnail").Value == string.Empty)
                    TmpMedia.ThumbNail = "images/defaultVidThumb.png";
                else
                    TmpMedia.ThumbNail = RootUrl + n.Element("thumbnail").Value;


                TmpMediaList.Add(TmpMedia);
            }
                      

            return TmpMediaList;
        }

        public List<Media> GetMediaByID(string id)
        {
            List<Media> TmpMediaList = new List<Media>();

            // Ids are compared as exact strings, so duplicate ids all come back and an unknown id
            // gives an empty list.
            var Node = from n in DataFile.Descendants("mediaPath")
                       where n.Element("id").Value == id
                       select n;

            foreach (var n in Node)
            {
                Media TmpMedia = new Media();
                TmpMedia.ID = n.Element("id").Value;
                TmpMedia.MediaName = n.Element("mediaName").Value;
                TmpMedia.Path = RootUrl + n.Element("path").Value;
                TmpMedia.Details = n.Element("details").Value;
                TmpMedia.DateAdded = DateTime.Parse(n.Element("dateAdded").Value);
                TmpMedia.Highlighted = n.Element("isHighlighted").Value;

                if (n.Element("thumbnail").Value == string.Empty)
                    TmpMedia.ThumbNail = "images/defaultVidThumb.png";
                else
                    TmpMedia.ThumbNail = RootUrl + n.Element("thumbnail").Value;


                TmpMediaList.Add(TmpMedia);
            }


            return TmpMediaList;
        }

        public List<XElement> GetSuggestions(string prefixText)
        {
            // Returns the elements unchanged, so their paths have no RootUrl prefix; an empty
            // prefix matches every element.
            return DataFile.Descendants("mediaPath").Where(n => n.Element("details").Value.ToLower().Contains(prefixText.ToLower()) || n.Element("mediaName").Value.ToLower().Contains(prefixText.ToLower())).ToList();
        }

    }
}
