/*
 * Keeps keywords, each with a colour and a description, in a list sorted by word, ignoring case
 * under the invariant culture, so that exact lookups and prefix filters can use binary search.
 * Duplicate words are allowed and sit next to each other; colour and description never affect the
 * order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    internal class KeywordTupleComparer : IComparer<Tuple<string, Color, string>>
    {
        /// <summary>
        /// Only the word is compared, so a probe tuple with any colour and description finds an
        /// entry with that word.
        /// </summary>
        public int Compare(Tuple<string, Color, string> x, Tuple<string, Color, string> y)
        {
            return String.Compare(x.Item1, y.Item1, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    internal class KeywordLookup
    {
        private readonly List<Tuple<string, Color, string>> _keywordItems = new List<Tuple<string, Color, string>>();

        public void Add(string word, Color color, string description)
        {
            Add(new Tuple<string, Color, string>(word, color, description));
        }

        public void Add(Tuple<string, Color, string> keywordTuple)
        {
            if (string.IsNullOrEmpty(keywordTuple.Item1)) return;

            // An equal word is inserted after the match found, otherwise at the bitwise complement
            // of the search result, the first larger position; if the search throws, the item is
            // appended and the full sort that follows puts it in order.
            try
            {
                var index = _keywordItems.BinarySearch(keywordTuple, new KeywordTupleComparer());
                if (index >= 0)
                    _keywordItems.Insert(index + 1, keywordTuple);
                else
                    _keywordItems.Insert(~index, keywordTuple);
            }
            catch (Exception)
            {
                _keywordItems.Add(keywordTuple);
            }

            _keywordItems.Sort(new KeywordTupleComparer());
        }

        public void Remove(string word)
        {
            if (string.IsNullOrEmpty(word)) return;

            // With duplicate words, this removes whichever match the binary search lands on.
            var item = Find(word);
            Remove(item);
        }

        public void Remove(Tuple<string, Color, string> tuple)
        {
            if (tuple == null || string.IsNullOrEmpty(tuple.Item1)) return;

            // Tuple equality compares all three items, so a tuple built with a different colour or
            // description removes nothing.
            _keywordItems.Remove(tuple);
        }

        public void Clear()
        {
            _keywordItems.Clear();
        }

        public Tuple<string, Color, string> Find(string word)
        {
            if (string.IsNullOrEmpty(word)) return null;

            Tuple<string, Color, string> tuple = null;

            var index = _keywordItems.BinarySearch(new Tuple<string, Color, string>(word, Colors.Black ,""), new KeywordTupleComparer());
            if (index >= 0)
            {
                tuple = _keywordItems[index];
            }

            return tuple;
        }

        public List<Tuple<string, Color, string>> Filter(string word)
        {
            var returnList = new List<Tuple<string, Color, string>>();

            // An empty word returns the backing list itself, not a copy.
            if (string.IsNullOrEmpty(word)) return _keywordItems;

            // Example: with abc, Abs, Add, Max stored, ab is not found, the complement gives index
            // 0, and the walk collects abc and Abs, stopping at Add.
            var index = _keywordItems.BinarySearch(new Tuple<string, Color, string>(word, Colors.Black, ""), new KeywordTupleComparer());
            if (index < 0)
                index = ~index;

            if (index > -1 && index < _keywordItems.Count)
            {
                // StartsWith here ignores case with the invariant culture, matching the sort order,
                // so mixed-case entries stay in the run.
                while (index < _keywordItems.Count && _keywordItems[index].Item1.StartsWith(word, StringComparison.InvariantCultureIgnoreCase))
                {
                    returnList.Add(_keywordItems[index]);
                    index++;
                }
            }

            return returnList;
        }

        /// <summary>
        /// The backing list is exposed directly; Find and Filter rely on it staying sorted by the
        /// comparer.
        /// </summary>
        public List<Tuple<string, Color, string>> KeywordItems
        {
            get { return _keywordItems; }
        }

        public bool IsKnownKeyword(string word)
        {
            return Find(word) != null;
        }
    }
}
