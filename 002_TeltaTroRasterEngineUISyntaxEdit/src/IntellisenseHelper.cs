/*
 * Fills an IntellisenseContext from the text before the caret in the caret's Run: the span a
 * completion will replace, as TextPointers and as character offsets, the partial word typed so
 * far, the word just left of the trigger character, and the trigger character itself. Text holding
 * a double quote is read as a string literal, other text is scanned backwards for the trigger, and
 * empty text clears both words. When isInteractionKeyCharInitialized is true the context's
 * existing trigger is kept, and if it no longer matches, the words and item lists are cleared.
 */
using System;
using System.Linq;
using System.Windows.Documents;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    internal static class IntellisenseHelper
    {
        /// <summary>
        /// Initializes the context.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="context">The context.</param>
        /// <param name="additionalText">The additional text.</param>
        /// <param name="isInteractionKeyCharInitialized">if set to <c>true</c> [is interaction key char initialized].</param>
        public static void InitializeContext(RichSyntaxEditor editor, IntellisenseContext context, string additionalText = null, bool isInteractionKeyCharInitialized = false)
        {
            // Set only when the run holds no trigger character and no text lies before it in the
            // document, so the span starts at the run start.
            var backspaceEncountered = false;

            // validating the caret position
            if (editor.TextBox.CaretPosition == null) return;

            var caretPosition = editor.TextBox.CaretPosition;
            if (context == null) return;

            // Each call first collapses the span to the caret and clears both words, so the early
            // returns below leave those values reset rather than carrying values from an earlier
            // call.
            context.InsertionStartPointer = caretPosition;
            context.InsertionEndPointer = caretPosition;
            context.CompletionWord = string.Empty;
            context.ContextualWord = string.Empty;

            if (!string.IsNullOrEmpty(additionalText) && additionalText.Equals("{BACKSPACE}"))
            {
                // Backspace handlers call this before the deletion happens, so the marker moves
                // the read position one insertion position back, past the character about to be
                // removed.
                caretPosition = editor.TextBox.CaretPosition.GetNextInsertionPosition(LogicalDirection.Backward);
            }

            // There is no earlier insertion position at the very start of the document.
            if (caretPosition == null) return;

            // getting local offset
            var caretOffset = editor.TextBox.Document.ContentStart.GetOffsetToPosition(caretPosition);

            context.InsertionStartOffset = caretOffset;
            context.InsertionEndOffset = caretOffset;

            // Only the caret's own run is read; extra text is a character not yet inserted and is
            // appended as if typed, whereas the backspace marker is not appended.
            var precedingText = caretPosition.GetTextInRun(LogicalDirection.Backward);
            if (!string.IsNullOrEmpty(additionalText) && !additionalText.Equals("{BACKSPACE}"))
            {
                precedingText += additionalText;
            }
            var currentRunner = caretPosition.Parent as Run;

            #region // in literal string

            // in literal string
            if (precedingText.Contains("\""))
            {
                // Example: preceding text load "ab splits into "load " and "ab", so startOffset is
                // 5, the completion word is ab, and the trigger character is the space before the
                // quote. Any text after a second quote is ignored.
                var indices = precedingText.Split('"');
                var startOffset = indices[0].Length;

                if (currentRunner != null)
                {
                    context.InsertionStartPointer = currentRunner.ContentStart.GetPositionAtOffset(startOffset, LogicalDirection.Forward);

                    if (context.InsertionStartPointer != null)
                    {
                        context.InsertionEndPointer = context.InsertionStartPointer.GetPositionAtOffset(indices[1].Length, LogicalDirection.Forward);
                    }

                    // Continuing the example with 10 characters before the run, the start offset
                    // is 10 + 5 = 15 and the end offset is 15 + 8 - 5 = 18.
                    context.InsertionStartOffset = new TextRange(editor.TextBox.Document.ContentStart, currentRunner.ContentStart).Text.Length + startOffset;
                    context.InsertionEndOffset = context.InsertionStartOffset + precedingText.Length - startOffset;
                }

                context.CompletionWord = indices[1];

                if (!string.IsNullOrEmpty(indices[0]))
                {
                    if (!isInteractionKeyCharInitialized)
                    {
                        context.InteractionKeyChar = indices[0][indices[0].Length - 1];
                    }
                    else if (context.InteractionKeyChar != indices[0][indices[0].Length - 1])
                    {
                        // The character before the quote differs from the kept trigger, so the
                        // context no longer applies and is emptied.
                        context.CompletionWord = "";
                        context.ContextualWord = "";
                        context.AutoCompleteItems.Clear();
                        context.ParameterListItems.Clear();
                        return;
                    }

                    // The last piece left of the quote, split at the editor's word separation
                    // characters, becomes the contextual word; if that piece is blank, for example
                    // when the text ends in a separator, the previous run is tried instead.
                    var sections = indices[0].Split(editor.WordSeperationChars.ToArray());
                    if (sections.Length > 0 && !string.IsNullOrWhiteSpace(sections[sections.Length - 1]))
                    {
                        context.ContextualWord = sections[sections.Length - 1];
                        return;
                    }

                    if (currentRunner != null)
                    {
                        if (currentRunner.PreviousInline is Run)
                        {
                            var run = currentRunner.PreviousInline as Run;
                            // A preceding Run whose Tag is the integer 1 supplies its whole text
                            // as the contextual word.
                            if ((int)run.Tag == 1)
                            {
                                context.ContextualWord = run.Text;
                                return;
                            }
                        }
                    }
                }
            }

            #endregion // in literal string

            #region // normal

            // normal
            else if (precedingText.Length > 0)
            {
                var interactionKeyChar = '\n';
                var possibleInteractionKeyChar = '\n';

                // initializing the interaction key char (if not initializd)
                if (isInteractionKeyCharInitialized)
                {
                    interactionKeyChar = context.InteractionKeyChar;
                }

                int runnerEndOffset;
                // Scans right to left for the trigger character: the kept one when initialized,
                // otherwise the first character reached that has registered context builders.
                // Example: with '.' registered, img.wid stops at index 3, giving trigger '.',
                // start 4, completion word wid and contextual word img.
                for (runnerEndOffset = precedingText.Length - 1; runnerEndOffset >= 0; runnerEndOffset--)
                {
                    possibleInteractionKeyChar = precedingText[runnerEndOffset];
                    if (isInteractionKeyCharInitialized)
                    {
                        if (possibleInteractionKeyChar == context.InteractionKeyChar) break;
                    }
                    else if (editor.IntellisenseContextBuilders.Keys.Contains(possibleInteractionKeyChar))
                    {
                        interactionKeyChar = possibleInteractionKeyChar;
                        break;
                    }
                }

                // No trigger was found in this run; when no text lies between the document start
                // and the run start, newline becomes the trigger, matching IntellisenseContext's
                // default, and the span starts at offset 0 of the run.
                if (runnerEndOffset == -1 && currentRunner != null)
                {
                    if (new TextRange(currentRunner.ContentStart, editor.TextBox.Document.ContentStart).Text.Length <= 0)
                    {
                        possibleInteractionKeyChar = (char) 10;
                        interactionKeyChar = (char) 10;
                        backspaceEncountered = true;
                    }
                }

                // After a scan that found nothing, this compares the first character of the text,
                // or newline in the case above, so a kept trigger that is no longer present
                // empties the context.
                if (isInteractionKeyCharInitialized && possibleInteractionKeyChar != context.InteractionKeyChar) // invalid interaction key char
                {
                    context.CompletionWord = "";
                    context.ContextualWord = "";
                    context.AutoCompleteItems.Clear();
                    context.ParameterListItems.Clear();

                    return;
                }

                // When the scan finds nothing in a run that has text before it, start becomes 1,
                // so the first character of the run stays outside the completion word.
                if (runnerEndOffset == -1) // not reset yet
                {
                    runnerEndOffset = 0;
                }

                int start = runnerEndOffset + 1;

                if (backspaceEncountered)
                    start = 0;

                if (currentRunner != null)
                {
                    context.InsertionStartPointer = currentRunner.ContentStart.GetPositionAtOffset(start, LogicalDirection.Forward);
                    if (context.InsertionStartPointer != null)
                    {
                        // The end pointer is the caret, or one insertion position before it after
                        // a backspace.
                        context.InsertionEndPointer = caretPosition;
                    }

                    // Same arithmetic as the literal branch: characters before the run plus start,
                    // then the end adds the length of the text after start.
                    context.InsertionStartOffset = new TextRange(editor.TextBox.Document.ContentStart, currentRunner.ContentStart).Text.Length + start;
                    context.InsertionEndOffset = context.InsertionStartOffset + precedingText.Length - start;
                }

                // Everything after the trigger, including appended extra text, is the completion
                // word.
                context.CompletionWord = precedingText.Remove(0, start);

                if (!isInteractionKeyCharInitialized)
                {
                    // initializing the interaction keychar
                    context.InteractionKeyChar = interactionKeyChar;
                }

                // Getting the contextual word (i.e just left of the key char)
                if (runnerEndOffset >= 0)
                {
                    // Text left of the trigger; its last separator-delimited piece becomes the
                    // contextual word, and only when that text is blank does a previous run tagged
                    // 1 supply it.
                    var contextualText = precedingText.Remove(runnerEndOffset);
                    if (!string.IsNullOrWhiteSpace(contextualText))
                    {
                        var sections = contextualText.Split(editor.WordSeperationChars.ToArray());
                        if (sections.Length > 0 && !string.IsNullOrWhiteSpace(sections[sections.Length - 1]))
                        {
                            context.ContextualWord = sections[sections.Length - 1];
                            return;
                        }
                    }
                    else if (currentRunner != null)
                    {
                        if (currentRunner.PreviousInline is Run)
                        {
                            var run = currentRunner.PreviousInline as Run;
                            if ((int)run.Tag == 1)
                            {
                                context.ContextualWord = run.Text;
                                return;
                            }
                        }
                    }
                }
            }

            #endregion // normal

            else // no completionword input as well as additional text
            {
                // No text before the caret in this run and no extra text, so there is nothing to
                // complete.
                context.CompletionWord = "";
                context.ContextualWord = "";
            }
        }
    }
}
