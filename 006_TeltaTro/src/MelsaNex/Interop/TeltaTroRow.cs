using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Data;

namespace TeltaTro.MelsaNex.Interop
{
    /**
     * This class defies a row from a TeltaTro table.
     * 
     * The basic unit of information from a table is the Row. 
     * 
     * Essentially a row is the iItem that defines length of a given table. 
     * 
     * In addition to this length definition a row must contain the following:
     *      The attributes corresponding to the column headers in the table
     *      The validity state ( has the row been successfully updated )
    **/
    public class TeltaTroRow : IEditableObject, INotifyPropertyChanged, IBindingState, IDisposable
    {
        /// <summary>
        /// Tab separates the column index from the new value in change notifications, which is why
        /// values must not contain tabs.
        /// </summary>
        private static string _seperatorChar = "\t";
        private bool _isDisposed = false;
        private bool _isInEdit = false;
        private bool _isValid = false;
        private bool _isBound = false;
        private bool _isStale = false;
        private int _rowId = -1;
        private int _browserRowIndex = -1;
        private List<AlltypeWrapper> _attributes = null;
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Construct a new TeltaTroRow using the given size as the initial capacity.
        /// </summary>
        /// <param name="initialCapacity"></param>
        public TeltaTroRow(int initialCapacity)
        {
            // A negative capacity is replaced by 1, so List construction never throws.
            int capacity;
            if( initialCapacity >= 0 )
                capacity = initialCapacity;
            else capacity = 1;

            initialCapacity = capacity;

            _attributes = new List<AlltypeWrapper>(initialCapacity);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            DisposeObject(disposing);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //
        // Handle the added values
        //
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Combine and Remove are not atomic, so add and remove are not thread-safe.
                _propertyChanged = (PropertyChangedEventHandler)System.Delegate.Combine(_propertyChanged, value);
            }
            remove
            {
                _propertyChanged = (PropertyChangedEventHandler)System.Delegate.Remove(_propertyChanged, value);
            }
        }

        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Provies the RowID of the element.
        /// </summary>
        public virtual int RowId
        {
            get
            {
                return _rowId;
            }

            set
            {
                _rowId = value;
            }
        }
    
        /// <summary>
        /// Provies a the initial position of the element within the associated DataTable.
        /// </summary>
        public virtual int BrowserRowIndex
        {
            get
            {
                return _browserRowIndex;
            }

            set
            {
                _browserRowIndex = value;
            }
        }

    /// <summary>
    /// Add an alltype attribute into the row.
    /// </summary>
    /// <param name="item"></param>
        //
        // Additions.
        //
        public virtual void Add(AlltypeWrapper item)
        {
            _attributes.Add(item);
        }

        /// <summary>
        /// After disposal, get returns null and set does nothing. A bad index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual object this[int index]
        {
            get {

                if (_isDisposed)
                    return null;

                return _attributes[index];
            }

            set {

                if (!_isDisposed)
                {
                    // A value that is not a string becomes null and is compared as null.
                    string strValue = value as string;
                    string existingValue = GetDataItem(index);
                    
                    // The value is compared to the DataAwareUI edit text, so text that formats the
                    // same as the current value raises nothing.
                    if (!String.Equals(strValue, existingValue, StringComparison.Ordinal))
                    {
                        try
                        {
                            //
                            // By convention Valid TeltaTro identifiers do not contain the character TAB, '\t'.
                            //
                            string separator = _seperatorChar;
                            // The notification name is "index<TAB>value", for example 3 and "abc"
                            // give "3\tabc". Listeners split it and apply the change.
                            string args = $@"{index}" + separator + strValue;
                            PlayChanged(args);
                        }
                        catch (OperationCanceledException) 
                        {
                        }
                    }                
                }
            }
        }

        public virtual bool IsValid
        {
            get
            {
                return _isValid;
            }

            set
            {
                _isValid = value;
            }
        }

        public virtual bool IsBound
        {
            get
            {
                return _isBound;
            }
            set
            {
                _isBound = value;
            }
        }

        public virtual bool IsStale
        {
            get
            {
                return _isStale;
            }
            set
            {
                _isStale = value;
            }
        }

        public virtual bool IsInEdit
        {
            get
            {
                return _isInEdit;
            }
        }

        public static string SeperatorChar
        {
            get
            {
                return _seperatorChar;
            }
        }

        /// <summary>
        /// One-byte bool return for native callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool UpdateAttributes(TeltaTroRow rowSrc)
        {
            // Copying a row onto itself counts as success and raises no notifications.
            if (rowSrc == this)
                return true;

            bool popDataChange;

            // Values are copied only when the rows match on RowId, validity and column count;
            // otherwise false is returned and nothing changes.
            popDataChange = ((rowSrc != null) && (RowId == rowSrc.RowId) && (IsValid == rowSrc.IsValid) && (_attributes.Count == rowSrc._attributes.Count));

            if (popDataChange)
            {
                //
                // Note: this indexer name is the one bindings listen to for changes
                // of the indexed items.
                //
                string xmlName = string.Format("Item[]");

                // Copying stops at the first failed reset, which can leave earlier columns updated
                // and later ones not.
                for (int i = 0; (i < _attributes.Count) && popDataChange; i++)
                {
                    popDataChange = _attributes[i].ResetAlltype(rowSrc._attributes[i]);
                    // "Item[]" is raised once per column, so bound indexers refresh after each
                    // copy.
                    PlayChanged(xmlName);
                }
           }
                
           return popDataChange;
        }

        ///
        /// Provide readonly access to the internal element store.
        ///
        public List<AlltypeWrapper> Attributes
        {
            get
            {
                return _attributes;
            }
        }
    
        ///
        /// Record new data changes in the associated attribute.
        ///
        /// <param name="propertyName">A string to identify the associated property.</param>
        private void Changed(string propertyName)
        {
            PlayChanged(propertyName);
        }

        private void PlayChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void DisposeObject(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Goes through the property setter, so an override of IsValid runs during
                    // disposal too.
                    IsValid = false;

                    //
                    // No point in notifying if we're disposing.
                    // Clear any associated delegates.
                    //
                    if (_propertyChanged != null)
                    {
                        // Handlers are removed one by one from a snapshot of the invocation list,
                        // so the loop can change the delegate safely.
                        Delegate[] dels = _propertyChanged.GetInvocationList();

                        for (int i = 0; (i < dels.Length); i++)
                        {
                            PropertyChangedEventHandler del = dels[i] as PropertyChangedEventHandler;
                            if (del != null)
                            {
                                _propertyChanged = (PropertyChangedEventHandler)System.Delegate.Remove(_propertyChanged, del);
                            }
                        }                       
                    }

                    // The row is only marked disposed when disposing is true; otherwise the
                    // attributes are still released below.
                    _isDisposed = true;
                }

                //
                // Clear the AlltypeWrapper container object.  Because this wrapper manages unmanged
                // resources this will trigger the release of the native Alltype data as a result.
                //
                foreach (IDisposable disp in _attributes)
                {
                    if (disp != null)
                    {
                        disp.Dispose();
                    }
                }
                // The wrappers are disposed before the list is cleared, since clearing alone would
                // leave their native data allocated.
                _attributes.Clear();
            }
        }

        /// <summary>
        /// Get the display edit format of the attribute at the given index.
        /// </summary>
        /// <param name="index">The index of the attribute to display.</param>
        /// <returns>A display formatted string encapsulating the desired attribute value.</returns>
        private string GetDataItem(int index)
        {
            // Goes through the indexer, so the result is null once the row has been disposed.
            AlltypeWrapper item = this[index] as AlltypeWrapper;
            if (item != null)
            {
                return (item.EditFormat(FormatUI.DataAwareUI));
            }
            return null;
        }

        //
        // IEditableObject
        //
        public virtual void BeginEdit()
        {
            // Edit methods only toggle the flag; CancelEdit does not restore earlier values.
            _isInEdit = true;
        }

        public virtual void CancelEdit()
        {
            _isInEdit = false;
        }
        
        public virtual void EndEdit()
        {
            _isInEdit = false;
        }
    } // class
} // namespace
