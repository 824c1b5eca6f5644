using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The story picture books of the "picture_books" config, one entry per map theme.
    /// </summary>
    public class PictureBookConfig : IUpdateable
    {
        /// <summary>
        /// One picture book: the level whose clearing unlocks it and its picture files.
        /// </summary>
        public class PictureBookSubInfo : IUpdateable
        {
            private readonly List<string> _fileNames = new List<string>();

            public int unlockLevelID { get; private set; }

            public List<string> fileNames
            {
                get { return _fileNames; }
            }

            public void Update(JSONNode data)
            {
                unlockLevelID = data.GetInt("unlockLevelID", 0);
                _fileNames.Clear();
                foreach (var fileName in data.GetCollection("fileNames", new JSONArray()))
                {
                    _fileNames.Add(fileName.Value);
                }
            }
        }

        /// <summary>
        /// The picture books of one map theme.
        /// </summary>
        public class PictureBookInfo : IUpdateable
        {
            private readonly List<PictureBookSubInfo> _books = new List<PictureBookSubInfo>();

            public int themeID { get; private set; }

            public List<PictureBookSubInfo> books
            {
                get { return _books; }
            }

            public void Update(JSONNode data)
            {
                themeID = data.GetInt("themeID", 0);
                _books.Clear();
                foreach (var node in data.GetCollection("books", new JSONArray()))
                {
                    var book = new PictureBookSubInfo();
                    book.Update(node);
                    _books.Add(book);
                }
            }
        }

        private static readonly PictureBookConfig _instance = new PictureBookConfig();

        private readonly List<PictureBookInfo> _pictureBooks = new List<PictureBookInfo>();

        public static PictureBookConfig GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// A new list of every theme's picture books, in config order.
        /// </summary>
        public static List<PictureBookInfo> GetAllPictureBookInfo()
        {
            return new List<PictureBookInfo>(_instance._pictureBooks);
        }

        public void Update(JSONNode data)
        {
            _pictureBooks.Clear();
            foreach (var node in data.GetCollection("content", new JSONArray()))
            {
                var info = new PictureBookInfo();
                info.Update(node);
                _pictureBooks.Add(info);
            }
        }
    }
}
