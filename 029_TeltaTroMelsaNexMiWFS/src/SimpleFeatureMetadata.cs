/*
 * Column set plus a primary-key description for a feature. The key starts as Implicit, and an
 * explicit key is a private copy of a list of names.
 */
using System.Collections.Specialized;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class SimpleFeatureMetadata : IFeatureMetadata
    {
        private KeyType _keytype;
        private StringCollection _keydefinition;

        public SimpleFeatureMetadata(IColumns columns)
        {
            Columns = columns;
            _keytype = KeyType.Implicit;
        }

        public IColumns Columns { get; }

        public KeyType PrimaryKeyType
        {
            get { return _keytype; }
            set
            {
                _keytype = value;
                // Switching to Implicit discards any stored key names, whereas setting Explicit
                // keeps whatever list is already stored.
                if (_keytype == KeyType.Implicit)
                {
                    _keydefinition?.Clear();
                    _keydefinition = null;
                }

            }
        }

        public StringCollection PrimaryKeyDefinition
        {
            get
            {
                // Returns a copy, so editing the returned collection does not change the stored
                // key.
                var list = new StringCollection();

                if (_keydefinition != null)
                {
                    foreach (string def in _keydefinition)
                    {
                        list.Add(def);
                    }
                }

                return list;
            }
            set
            {
                // Resets to Implicit first, so a null or empty value clears the key, while a
                // non-empty one is copied and marks the key Explicit.
                PrimaryKeyType = KeyType.Implicit;

                if (value != null && value.Count > 0)
                {
                    _keydefinition = new StringCollection();
                    foreach (string s in value)
                    {
                        _keydefinition.Add(s);
                    }

                    _keytype = KeyType.Explicit;
                }
            }
        }
    }
}
