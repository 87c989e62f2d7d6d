using System.Security;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Data;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Registry;
using TeltaTro.MelsaNex.Spatial;
using TeltaTro.MelsaNex.Utilities;
using TeltaTro.MelsaNex.Wrappers;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// This class defines the controller for the CharsetPickerDialog.
    /// </summary>
    /// <remarks>
    /// <para>The purpose of this class is to provide the workflow logic and
    /// access to the backend logic and data required to support the Charset Picker.</para>
    /// <para>The Charset Picker is used to select a charset for the CharsetDialog which 
    /// is presented by MI Pro when opening a table with the OpenTable command.</para>
    /// <para>This is the default controller class for the 
    /// CharsetPickerDialog.</para>
    /// </remarks>
    public partial class CharsetPickerController : ModalDialogController, ICharsetPickerController
    {
        /// <summary>
        /// This member variable contains an int indicating whether we are selecting a 'Character set' or a 'Language Driver'
        /// </summary>
        private int  _ids;
        /// <summary>
        /// Dialog state is held in these fields; the shown code never sets them.
        /// </summary>
        private bool _allowUnicode;
        private bool _constrainToSource;
        /// <summary>
        /// _inputCharset and _defaultCharset hold charset codes as plain ints.
        /// </summary>
        private int _inputCharset;
        private int _defaultCharset;
    }
	    
    /// <summary>
    /// The layout is fixed at 12 bytes to match a native type of the same name; the size must not
    /// change while native code shares it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal unsafe struct WebTimeouts
    {
    }
}
