using TeltaTro.MelsaNex.Data;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// The half of AlltypeWrapper that takes a value from the core and hands it out as text: the
    /// wrapper keeps its own copy of the value in a native container, and the column's decimal
    /// places to format it with.
    /// </summary>
    public partial class AlltypeWrapper
    {
        private int _decplaces;

        /// <summary>
        /// Copies value into a new container; the caller keeps (and frees) its own value.
        /// </summary>
        public unsafe AlltypeWrapper(ALLTYPE* value, int decplaces)
        {
            _pContainer = (AlltypeContainer*)Module1.@new((ulong)sizeof(AlltypeContainer));
            Module1.DupAlltype2((ALLTYPE*)_pContainer, value);
            _decplaces = decplaces;
        }

        /// <summary>The value as the browser shows it.</summary>
        public unsafe string DisplayFormat()
        {
            return (_pContainer == null) ? null : DataFormatter.DisplayFormat((ALLTYPE*)_pContainer, _decplaces);
        }

        /// <summary>The value as text to edit, in the given format.</summary>
        public unsafe string EditFormat(FormatUI formatUI)
        {
            return (_pContainer == null) ? null : DataFormatter.EditFormat((ALLTYPE*)_pContainer, _decplaces, (int)formatUI);
        }

        /// <summary>
        /// Takes the value of source (a fresh read of the same cell) in place of its own; false when
        /// either wrapper holds no value.
        /// </summary>
        public unsafe bool ResetAlltype(AlltypeWrapper source)
        {
            if (_pContainer == null || source == null || source._pContainer == null)
                return false;
            Module1.FreeAlltype((ALLTYPE*)_pContainer);
            Module1.DupAlltype2((ALLTYPE*)_pContainer, (ALLTYPE*)source._pContainer);
            _decplaces = source._decplaces;
            return true;
        }
    }
}
