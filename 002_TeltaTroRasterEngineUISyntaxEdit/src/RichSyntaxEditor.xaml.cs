namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for RichSyntaxEditor.xaml
    /// </summary>
    public partial class RichSyntaxEditor : UserControl
    {
        #region Private members
        private readonly UndoManager _undoManager = new UndoManager();
        #region keyword lookup
        private readonly KeywordLookup _keywordLookup = new KeywordLookup();
        #endregion
        #region intellisense
        private readonly Dictionary<char, ICollection<IContextBuilder>> _intellisenseContextBuilders =
            new Dictionary<char, ICollection<IContextBuilder>>();
        #region event handling
        /// <summary>
        /// These handler instances are static and shared by every editor; _currentHandlers swaps
        /// between them to switch the key handling between the default state and the popup states.
        /// </summary>
        private static readonly DefaultStateEventHandler DEFAULT_STATE = new DefaultStateEventHandler();
        private static readonly EditorFocusWithPopupEventHandler EDITORFOCUSWITHPOPUP = new EditorFocusWithPopupEventHandler();
        private static readonly ParametersPopupEventHandler PARAMETERSPOPUP = new ParametersPopupEventHandler();
        private readonly IntellisenseEventHandlers _currentHandlers = new IntellisenseEventHandlers
            (DEFAULT_STATE);
        #endregion
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public RichSyntaxEditor()
        {
            InitializeComponent();
            WordSeperationChars = new HashSet<char>
            {
                '\f', '\n', '\r', '\t', '\v', '\x0085', ' '
            };//Default set of word separation chars, can overridden using WordSeperationChars property

            // The document starts with no blocks; TextChangedHandler and InvalidateSyntax rebuild
            // it as a single paragraph.
            exprRTB.Document.Blocks.Clear();
            // Add handler to commit paste operations
            DataObject.AddPastingHandler(exprRTB, PastingHandler);

            exprRTB.TextChanged += TextChangedHandler;

            #region event handling
            // The text is recorded as an undo unit on every key press, before the key changes the
            // text, so each unit holds the text as it was before that keystroke.
            exprRTB.PreviewKeyDown += (sender, args) =>
            {
                //To keep track of undo units. modifier keys can to be added to the undo unit
                //as a best effort, just check for common new line and separator keys
                _undoManager.AddUndoUnit(exprRTB.Text());
                // Space, Tab, Backspace and Return lock the current unit, so undo steps back one
                // word or line at a time rather than one character at a time.
                if (args.Key == Key.Space || args.Key == Key.Tab || args.Key == Key.Back || args.Key == Key.Return)
                {
                    //lock the undo unit so that the modified text is committed for the undo action
                    _undoManager.LockUndoUnit();
                }

                // The undo bookkeeping runs before the state handler so it still happens when the
                // handler marks the key as handled.
                _currentHandlers.PreviewKeyDown(this, args);
            };

            exprRTB.PreviewTextInput +=
                (sender, args) => { _currentHandlers.PreviewTextInput(this, args); };

            IntellisensePopup.Closed += (sender, args) =>
            {
                _currentHandlers.Clear();
                _currentHandlers.AddHandler(DEFAULT_STATE);
                HideParametersBox();
            };
            ParametersPopup.Closed += (sender, args) =>
            {
                _currentHandlers.Clear();
                _currentHandlers.AddHandler(DEFAULT_STATE);
                HideIntellisense();
            };

            //different handlers for key events and text input,
            //use PreviewKeyDown for non-text keys, PreviewTextInput for text
            //because Space and Tab are non-text input keys
            //Clicks on IntellisenseBox's items reach IntellisenseBoxOnMouseDown through the EventSetter
            //of its item style, before the item handles them, so each editor hears only its own list

            #endregion
        }
        private void IntellisenseBoxOnMouseDown(object sender, RoutedEventArgs routedEventArgs)
        {
            ListBoxItem item = sender as ListBoxItem;
            if ((item != null && item.Tag is string)
                    && (item.Tag as string).Equals("IntellisenseLBItem", StringComparison.InvariantCultureIgnoreCase))
            {
                AutoCompleteItem eContext = item.Content as AutoCompleteItem;
                if (eContext != null)
                {
                    item.IsSelected = true;
                    IntellisenseContext ieContext = IntellisensePopup.Tag as IntellisenseContext;
                    if (ieContext != null)
                    {
                        exprRTB.ReplaceText(eContext.Template, ieContext.InsertionStartOffset,
                            ieContext.InsertionEndOffset, eContext.CursorPosition);
                    }
                }
            }
            HideIntellisense();
        }

        #endregion

        #region Public Members
        /// <summary>
        /// Returns the RichTextBox Control
        /// </summary>
        public RichTextBox TextBox
        {
            get { return exprRTB; }
        }
        #endregion

        #region Editor Functions implementation
        private void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            //Overides the Control+V key to paste only Text
            Clipboard.SetText(Clipboard.GetText());
            if (Clipboard.ContainsText())
            {
                exprRTB.Selection.Text = Clipboard.GetText();
            }

            // Cancel the command so the default paste handling doesn't run
            e.CancelCommand();
        }
        private void TextChangedHandler(object sender, TextChangedEventArgs e)
        {
            if (exprRTB.Document == null)
            {
                exprRTB.Document = new FlowDocument();
            }

            // The caret position is measured as a count of plain-text characters, which is the
            // unit that InvalidateSyntax(string, int) and UpdateTextBoxSyntax expect.
            TextRange textRange = new TextRange(exprRTB.Document.ContentStart, exprRTB.Document.ContentEnd);
            string allText = textRange.Text;
            TextRange textRange1 = new TextRange(exprRTB.Document.ContentStart, exprRTB.CaretPosition);
            var caretPos = textRange1.Text.Length;

            InvalidateSyntax(allText, caretPos);
        }

        /// <summary>
        ///Function to apply the Syntax highlighting on the current Document or a part of the Docuement
        /// </summary>
        public void InvalidateSyntax()
        {
            string allText = new TextRange(exprRTB.Document.ContentStart, exprRTB.Document.ContentEnd).Text;
            // A character count, as in TextChangedHandler; the caret is put back by text length.
            int caretPos = new TextRange(exprRTB.Document.ContentStart, exprRTB.CaretPosition).Text.Length;

            InvalidateSyntax(allText, caretPos);
        }
        private void InvalidateSyntax(string allText, int caretPos)
        {
            List<Run> runList = new List<Run>();

            bool insideQuote = false;//If true the text is inside double quote
            //To takecare of the textchange event
            if (allText.Length >= 2)
            {
                //Ending "\n\r" appears for each end
                allText = allText.Remove(allText.Length - 2);
            }
            //First check if change in text is assocoated with cleared text
            if (string.IsNullOrEmpty(allText))
            {
                // When the text becomes empty the document is left as it is, so the last
                // highlighting is never redrawn.
                return;
            }

            List<int> quotes = new List<int>();
            int textStart = 0, wordStart = 0;
            // A single pass splits the text into runs: plain text goes into Tag 0 runs and known
            // keywords into Tag 1 runs, while the positions of quotes are collected separately.
            for (int t = 0; t < allText.Length; t++)
            {
                if (allText[t] == '"')
                {
                    insideQuote = !insideQuote;
                    if (insideQuote)
                    {
                        // For example, in ab"cd"e the quotes list gets 2 at the opening quote and
                        // 6 just past the closing quote, so the range [2,6) includes both quote
                        // characters.
                        quotes.Add(t); //Add start of quote
                    }
                    else
                    {
                        quotes.Add(t + 1); //Add end of quote
                    }
                }
                if (allText[t].IsWordSeperationChar(WordSeperationChars))
                {
                    string word = allText.Substring(wordStart, t - wordStart);
                    // Keywords inside quotes stay part of the plain text, so quoted text is
                    // coloured only by the quote pass.
                    if (!insideQuote && _keywordLookup.IsKnownKeyword(word))
                    {
                        string text = allText.Substring(textStart, wordStart - textStart);
                        //Default writer
                        if (!string.IsNullOrEmpty(text))
                        {
                            Run run = new Run(text) { Tag = 0 };
                            runList.Add(run);
                        }
                        //Keywords:
                        Tuple<string, Color, string> syntaxWordTuple = _keywordLookup.Find(word);
                        if (syntaxWordTuple != null)
                        {
                            Run run1 = new Run(word)
                            {
                                Tag = 1
                            };
                            if (!string.IsNullOrWhiteSpace(syntaxWordTuple.Item3))
                            {
                                run1.ToolTip = new ToolTip { Content = syntaxWordTuple.Item3 };
                            }
                            runList.Add(run1);
                            //Writing keyword colour
                            TextRange tr = new TextRange(run1.ContentStart, run1.ContentEnd);
                            tr.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(syntaxWordTuple.Item2));
                        }
                        // textStart points at the separator that follows the keyword, so the
                        // separator becomes the start of the next plain run.
                        textStart = t;
                    }
                    wordStart = t + 1;
                }

                //Failsafe
                if (t == allText.Length - 1)
                {
                    if (allText[t].IsWordSeperationChar(WordSeperationChars))
                    {
                        string subText = allText.Substring(textStart, t - textStart + 1);
                        Run run = new Run(subText) { Tag = 0 };
                        if (!string.IsNullOrEmpty(subText))
                        {
                            runList.Add(run);
                        }
                    }
                    else
                    {
                        string word = allText.Substring(wordStart, t - wordStart + 1);
                        if (!insideQuote && _keywordLookup.IsKnownKeyword(word))
                        {
                            string text = allText.Substring(textStart, wordStart - textStart);

                            //Default writer
                            if (!string.IsNullOrEmpty(text))
                            {
                                Run run = new Run(text) { Tag = 0 };
                                runList.Add(run);
                            }
                            //Keywords:
                            Tuple<string, Color, string> syntaxWordTuple = _keywordLookup.Find(word);
                            if (syntaxWordTuple != null)
                            {
                                Run run1 = new Run(word)
                                {
                                    Tag = 1
                                };
                                if (!string.IsNullOrWhiteSpace(syntaxWordTuple.Item3))
                                {
                                    run1.ToolTip = new ToolTip { Content = syntaxWordTuple.Item3 };
                                }
                                runList.Add(run1);
                                //Writing keyword colour
                                TextRange tr = new TextRange(run1.ContentStart, run1.ContentEnd);
                                tr.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(syntaxWordTuple.Item2));
                            }
                        }
                        else
                        {
                            string subText = allText.Substring(textStart, t - textStart + 1);
                            Run run = new Run(subText) { Tag = 0 };
                            if (!string.IsNullOrEmpty(subText))
                            {
                                runList.Add(run);
                            }
                        }
                        
                    }
                }
            }

            //Replacing the RichTextBox Text
            UpdateTextBoxSyntax(runList, caretPos, quotes);
        }

        private void UpdateTextBoxSyntax(IEnumerable<Run> runList, int caretPos, List<int> quotes)
        {
            exprRTB.TextChanged -= TextChangedHandler;
            //Remove Text
            //Replace with new paragraph
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.AddRange(runList);
            exprRTB.Document.Blocks.Clear();
            exprRTB.Document.Blocks.Add(paragraph);

            //Fuchsia colour to quoted text
            for (int quote = 0; quote < quotes.Count - 1; quote += 2)
            {
                int startTextStart = quotes[quote];
                int endTextStart = quotes[quote + 1];
                // The positions are character counts into the plain text, so they are turned into
                // pointers by text length rather than by symbol offset.
                TextRange insideQuoted = new TextRange(exprRTB.TextLengthToTextPointer(exprRTB.Document.ContentStart, startTextStart),
                                               exprRTB.TextLengthToTextPointer(exprRTB.Document.ContentStart, endTextStart));
                insideQuoted.ApplyPropertyValue(TextElement.ForegroundProperty,
                    new SolidColorBrush(Colors.Fuchsia));
            }

            //Caret position should remain unchanged
            TextPointer pointer = exprRTB.Document.ContentStart.GetPositionAtOffset(caretPos, LogicalDirection.Forward) ??
                                  exprRTB.Document.ContentEnd;
            int indexInText = new TextRange(exprRTB.Document.ContentStart, pointer).Text.Length;
            var prevPointer = pointer;
            LogicalDirection? lastDirection = null;
            while (indexInText != caretPos)
            {
                prevPointer = pointer;
                LogicalDirection direction = LogicalDirection.Forward;
                if (indexInText > caretPos)
                {
                    direction = LogicalDirection.Backward;
                }
                // A change of direction means caretPos lies inside a multi-character break.
                if (lastDirection.HasValue && lastDirection.Value != direction) break;
                lastDirection = direction;

                pointer = pointer.GetNextInsertionPosition(direction);
                if (pointer == null)
                {
                    // When the pointer runs off the start or end of the document, the loop stops
                    // and the last valid pointer is used.
                    break;
                }
                indexInText = new TextRange(exprRTB.Document.ContentStart, pointer).Text.Length;
            }

            exprRTB.CaretPosition = pointer ?? prevPointer;

            exprRTB.InvalidateVisual();
            exprRTB.TextChanged += TextChangedHandler;
        }
        #endregion

        #region Intellisense

        /// <summary>
        /// Build up the context For the entire Document
        /// </summary>
        /// <param name="iContext">IntellisenseContext</param>
        public void BuildContext(IntellisenseContext iContext)
        {
            char interactionKeyChar = '\n';
            // With no context nothing is built; with no builders registered for the key character
            // nothing is built either.
            if (iContext == null)
            {
                return;
            }
            interactionKeyChar = iContext.InteractionKeyChar;

            ICollection<IContextBuilder> builderList = null;
            IntellisenseContextBuilders.TryGetValue(interactionKeyChar, out builderList);
            if (builderList == null)
            {
                return;
            }

            foreach (var iBuilder in builderList)
            {
                // When a popup is opened by its interaction key, only builders that set
                // BuildAlways run; any other mode runs every builder.
                if (iBuilder.BuildAlways || iContext.InteractionMode != IntellisenseInteractionMode.InteractionKey)
                {
                    iBuilder.BuildContext(this, iContext);
                }
            }
        }
        /// <summary>
        /// User defined Characters seperating the words from each other
        /// defaults: \f, \n,  \r, \t, \v, \x0085, ' '
        /// </summary>
        public HashSet<char> WordSeperationChars { get; set; }

        /// <summary>
        /// Dictionary of interaction key to collection of IContextBuilder
        /// </summary>
        public Dictionary<char, ICollection<IContextBuilder>> IntellisenseContextBuilders
        {
            get { return _intellisenseContextBuilders; }
        }

        #region SyntaxWords
        /// <summary>
        /// To add words to the syntax highlighter
        /// </summary>
        /// <param name="word">to add to the list of words that will get syntax highlighted</param>
        /// <param name="color">Color to use when the word is encountered</param>
        /// <param name="description">Description when the mouse is over the word</param>
        public void AddSyntaxWord(string word, Color color, string description)
        {
            _keywordLookup.Add(new Tuple<string, Color, string>(word, color, description));
        }

        /// <summary>
        /// To find the color of the word
        /// </summary>
        /// <param name="word">to find the tupple corresponding to the syntax word</param>
        public Tuple<string, Color, string> FindSyntaxWord(string word)
        {
            return _keywordLookup.Find(word);
        }

        /// <summary>
        /// To remove the keyword from the syntax highlighter list
        /// </summary>
        /// <param name="word">to remove from the list of words that will get syntax highlighted</param>
        public void RemoveSyntaxWord(string word)
        {
            _keywordLookup.Remove(word);
        }

        /// <summary>
        /// Removes all the keywords from the syntax highlighting
        /// </summary>
        public void ClearAllSyntaxWords()
        {
            _keywordLookup.Clear();
        }

        #endregion

        #region IntellisenseMethods
        /// <summary>
        /// Displays the Intellisense
        /// </summary>
        /// <param name="iContext">Show the Intellisense as defined by the context</param>
        public void ShowIntellisense(IntellisenseContext iContext)
        {
            #region IntellisenseBox
            // The earlier selection is kept so the same row stays highlighted while the list is
            // filtered as the user types; if it falls out of range, selection falls back to the
            // first row.
            int selectedIndex = IntellisenseBox.SelectedIndex;
            IntellisenseBox.ItemsSource = null;

            if (iContext == null)
            {
                return;
            }
            if (iContext.AutoCompleteItems.Count > 0)
            {
                CollectionViewSource view = new CollectionViewSource { Source = iContext.AutoCompleteItems };
                // The filter is attached before the view is bound, so Items.Count below counts
                // only the items that pass the filter.
                view.Filter += (sender, args) => { ViewOnFilter(iContext, sender, args); };

                IntellisenseBox.ItemsSource = view.View;

                if (IntellisenseBox.Items.Count <= 0)
                {
                    HideIntellisense();
                }
                else
                {
                    IntellisenseBox.SelectedIndex = selectedIndex;
                    if (IntellisenseBox.SelectedIndex < 0)
                    {
                        IntellisenseBox.SelectedIndex = 0;
                    }

                    IntellisensePopup.Tag = iContext;
                    IntellisensePopup.PlacementRectangle = exprRTB.CaretPosition.GetCharacterRect(LogicalDirection.Forward);
                    IntellisensePopup.IsOpen = true;
                    // Focus goes back to the editor so typing continues there and the popup list
                    // never takes keyboard focus.
                    exprRTB.Focus();//To make sure that the caret position does not change

                    _currentHandlers.RemoveHandler(DEFAULT_STATE);
                    _currentHandlers.AddHandler(EDITORFOCUSWITHPOPUP);
                }
            }
            #endregion

            #region Parameters Box
            // iContext is known not to be null from here on, because of the return above.
            if (iContext.ParameterListItems.Count > 0)
            {
                selectedIndex = ParametersBox.SelectedIndex;
                CollectionViewSource view = new CollectionViewSource { Source = iContext.ParameterListItems };

                ParametersBox.ItemsSource = view.View;

                if (ParametersBox.Items.Count <= 0)
                {
                    HideParametersBox();
                    return;
                }
                ParametersBox.SelectedIndex = selectedIndex;
                if (ParametersBox.SelectedIndex < 0)
                {
                    ParametersBox.SelectedIndex = 0;
                }

                #region "If no items returned"
                //Description box logic
                string closingChar = iContext.ParameterListItems[ParametersBox.SelectedIndex].ParamatersClosingChar.ToString();
                //if closing character found, hide the box
                if (iContext.CompletionWord.Contains(closingChar))
                {
                    HideParametersBox();
                    return;
                }
                if (!iContext.ContextualWord.Equals(iContext.ParameterListItems[ParametersBox.SelectedIndex].MethodName))
                {
                    HideParametersBox();
                    return;
                }
                //show description cotntaining arguments and their types 
                //if no of commas are less than no of expected arg, hide the box
                //at 0. no, of expected arg Math.Max
                var args = iContext.CompletionWord.Split(',');
                if (args.Length > iContext.ParameterListItems[ParametersBox.SelectedIndex].Parameters.Count)
                {
                    HideParametersBox();
                    return;
                }

                //Set current parameter index
                foreach (ParameterListItem item in iContext.ParameterListItems)
                {
                    item.CurrentParameterIndex = -1;
                }
                iContext.ParameterListItems[ParametersBox.SelectedIndex].CurrentParameterIndex =
                    args.Length - 1;
                #endregion
                ParametersPopup.Tag = iContext;
                ParametersPopup.PlacementRectangle = exprRTB.CaretPosition.GetCharacterRect(LogicalDirection.Forward);
                ParametersPopup.IsOpen = true;
                exprRTB.Focus();//To make sure that the caret position does not change

                _currentHandlers.RemoveHandler(DEFAULT_STATE);
                _currentHandlers.AddHandler(PARAMETERSPOPUP);
            }

            #endregion

            //Close IntellisenseWindow if no items were found in either box
            if (iContext.AutoCompleteItems.Count <= 0 && iContext.ParameterListItems.Count <= 0)
            {
                HideIntellisense();
                HideParametersBox();
            }
        }

        //This filter method is only applied to items of Templates, Words and Methods
        //Keywords and Variable names should always be visible
        private void ViewOnFilter(IntellisenseContext context, object sender, FilterEventArgs filterEventArgs)
        {
            if (context == null)
            {
                filterEventArgs.Accepted = true;
                return;
            }
            // An empty completion word shows every item; otherwise only the text after the last
            // comma is used as a case-insensitive prefix.
            if (string.IsNullOrEmpty(context.CompletionWord))
            {
                filterEventArgs.Accepted = true;
                return;
            }
            if (filterEventArgs.Item is AutoCompleteItem)
            {
                AutoCompleteItem eItem = filterEventArgs.Item as AutoCompleteItem;
                var strArray = context.CompletionWord.Split(',');
                var comp = strArray[strArray.Length - 1];
                filterEventArgs.Accepted = eItem.DisplayName.StartsWith(comp, StringComparison.InvariantCultureIgnoreCase);
            }
            else
            {
                // Items that are not AutoCompleteItem are always hidden when a completion word is
                // present.
                filterEventArgs.Accepted = false;
            }
        }

        /// <summary>
        /// Hides the Intellisense box
        /// </summary>
        public void HideIntellisense()
        {
            IntellisenseBox.ItemsSource = null;
            IntellisensePopup.IsOpen = false;
        }

        /// <summary>
        /// Hides the Parameters box
        /// </summary>
        public void HideParametersBox()
        {
            ParametersBox.ItemsSource = null;
            ParametersPopup.IsOpen = false;
        }
        #endregion

        #endregion

        #region UndoManager
        /// <summary>
        /// To determine whether an undo operation can be performed
        /// </summary>
        /// <returns>true if can undo</returns>
        public bool CanUndo()
        {
            return _undoManager.CanUndo();
        }

        /// <summary>
        /// To determine whether a redo operation can be performed
        /// </summary>
        /// <returns>true if can redo</returns>
        public bool CanRedo()
        {
            return _undoManager.CanRedo();
        }

        /// <summary>
        /// To perform undo operation
        /// </summary>
        public void Undo()
        {
            if (!_undoManager.CanUndo())
            {
                return;
            }

            // The undo manager is turned off while the restored text is written, so the restore is
            // not recorded as a new undo unit.
            _undoManager.IsEnabled = false;

            string s = _undoManager.Undo();
            exprRTB.Document.Blocks.Clear();
            // The restored text replaces the whole document with the caret at 0, and the
            // highlighting is then rebuilt from scratch.
            exprRTB.ReplaceText(s, 0, 0, 0);

            InvalidateSyntax();

            _undoManager.IsEnabled = true;
        }

        /// <summary>
        /// To perform redo operation
        /// </summary>
        public void Redo()
        {
            if (!_undoManager.CanRedo())
            {
                return;
            }

            _undoManager.IsEnabled = false;

            string s = _undoManager.Redo();
            exprRTB.Document.Blocks.Clear();
            exprRTB.ReplaceText(s, 0, 0, 0);

            InvalidateSyntax();
            _undoManager.IsEnabled = true;
        }

        /// <summary>
        /// Lock the undo units. Will be part of the same undo unit
        /// </summary>
        public void LockUndoUnit()
        {
            // Calling Undo and then Redo reads back the last committed text without changing the
            // stack; a new unit is added only if the current text differs from it.
            var committedText = _undoManager.Undo();  // get the commited text again
            var currentText = exprRTB.Text();
            _undoManager.Redo();  // reset the stack again
            if (!currentText.Equals(committedText))
            {
                _undoManager.AddUndoUnit(currentText);
            }

            _undoManager.LockUndoUnit();
        }
        #endregion

        /// <summary>
        /// Easy way to replace a word,
        /// Note that any surrounding special characters should be specified in the text.
        /// Also, does not perform open bracket , close bracket completion
        /// </summary>
        /// <param name="oldWord">existing word that should be replaced</param>
        /// <param name="newWord">new word to replace the old one</param>
        public void ReplaceWord(string oldWord, string newWord)
        {
            if (string.IsNullOrWhiteSpace(oldWord) || string.IsNullOrWhiteSpace(newWord))
            {
                return;
            }
            string exprStr = new TextRange(exprRTB.Document.ContentStart, exprRTB.Document.ContentEnd).Text;
            // caretPos is a character count taken before the replace; the caret keeps that count,
            // so it does not follow a change of length before it.
            int caretPos = new TextRange(exprRTB.Document.ContentStart, exprRTB.CaretPosition).Text.Length;
            // Every occurrence is replaced, including ones that are part of longer words or that
            // sit inside quotes.
            string modifiedExprStr = exprStr.Replace(oldWord, newWord);
            new TextRange(exprRTB.Document.ContentStart, exprRTB.Document.ContentEnd).Text = modifiedExprStr;

            InvalidateSyntax(modifiedExprStr, caretPos);
        }
    }
}
