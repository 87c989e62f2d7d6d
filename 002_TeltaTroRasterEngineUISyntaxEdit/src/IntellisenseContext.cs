using System.Collections.Generic;
using System.Windows.Documents;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    /// <summary>
    /// State shared between the key handlers, the context builders and the popups for one
    /// completion session: the typed word, its surroundings and the span to replace.
    /// </summary>
    public class IntellisenseContext
    {
        private readonly List<AutoCompleteItem> _autoCompleteItems = new List<AutoCompleteItem>();
        private readonly List<ParameterListItem> _parameterListItems = new List<ParameterListItem>();

        /// <summary>
        ///  Gets or sets the interaction mode.
        /// </summary>
        /// <value>
        ///   The interaction mode.
        /// </value>
        public IntellisenseInteractionMode InteractionMode { get; set; }

        /// <summary>
        ///   Gets or sets the interaction key char.
        /// </summary>
        /// <value>
        ///   The interaction key char.
        /// </value>
        public char InteractionKeyChar { get; set; }

        /// <summary>
        ///   Gets or sets the completion word.
        /// </summary>
        /// <value>
        ///   The completion word.
        /// </value>
        public string CompletionWord { get; set; }

        /// <summary>
        ///   Gets or sets the insertion start pointer.
        /// </summary>
        /// <value>
        ///   The insertion start pointer.
        /// </value>
        public TextPointer InsertionStartPointer { get; set; }

        /// <summary>
        ///   Gets or sets the insertion end pointer.
        /// </summary>
        /// <value>
        ///   The insertion end pointer.
        /// </value>
        public TextPointer InsertionEndPointer { get; set; }

        /// <summary>
        ///   Gets or sets the insertion start offset.
        /// </summary>
        /// <value>
        ///   The insertion start offset.
        /// </value>
        public int InsertionStartOffset { get; set; }

        /// <summary>
        ///   Gets or sets the insertion end offset.
        /// </summary>
        /// <value>
        ///   The insertion end offset.
        /// </value>
        public int InsertionEndOffset { get; set; }

        /// <summary>
        ///   Gets or sets the contextual word.
        /// </summary>
        /// <value>
        ///   The contextual word.
        /// </value>
        public string ContextualWord { get; set; }

        /// <summary>
        ///   Gets or sets the tag.
        /// </summary>
        /// <value>
        ///   The tag.
        /// </value>
        public object Tag { get; set; }

        /// <summary>
        ///   Gets the auto complete items.
        /// </summary>
        /// <value>
        ///   The auto complete items.
        /// </value>
        public List<AutoCompleteItem> AutoCompleteItems
        {
            get { return _autoCompleteItems; }
        }

        /// <summary>
        ///   Gets the parameter list items.
        /// </summary>
        /// <value>
        ///   The parameter list items.
        /// </value>
        public List<ParameterListItem> ParameterListItems
        {
            get { return _parameterListItems; }
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="IntellisenseContext" /> class.
        /// </summary>
        public IntellisenseContext()
        {
            // Defaults to a Ctrl+Space session with a newline key char and no span;
            // InitializeContext fills in the real values from the caret.
            Tag = null;
            ContextualWord = string.Empty;
            CompletionWord = string.Empty;
            InteractionKeyChar = '\n';
            InteractionMode = IntellisenseInteractionMode.CtrlSpace;
            InsertionStartPointer = null;
            InsertionEndPointer = null;
            InsertionStartOffset = 0;
            InsertionEndOffset = 0;
        }
    }
}
