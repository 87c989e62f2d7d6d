using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    /// <summary>
    /// Extension Methods for the RichTextBox
    /// </summary>
    public static class RichTextExtension
    {
        /// <summary>
        /// Default characters defined as word seperator characters
        /// </summary>
        public static HashSet<char> DefaultWhiteSpaceChars = new HashSet<char>
        {'\f', '\n', '\r', '\t', '\v', '\x0085', ' '};

        /// <summary>
        /// Add chars in a HashSet<char> to another HashSet<char>
        /// </summary>
        /// <param name="set"></param>
        /// <param name="enumerable"></param>
        public static void AddRange(this HashSet<char> set, IEnumerable<char> enumerable)
        {
            // Each char goes through HashSet.Add, so a duplicate is skipped without error.
            foreach (var item in enumerable)
            {
                set.Add(item);
            }
        }

        /// <summary>
        /// Gets last word within the textbox at the current caret position or at textPoiner if supplied
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="textPointer"></param>
        /// <returns></returns>
        public static TextPointer GetLastWordPointer(this RichTextBox textBox, TextPointer textPointer, HashSet<char> wordSeperationChars = null)
        {
            // Set word seperators
            if (wordSeperationChars == null)
            {
                // This set is shared and static, so anything added to it later changes word
                // breaking for every caller that passes no set.
                wordSeperationChars = DefaultWhiteSpaceChars;
            }
            else
            {
                // The caller's set is extended in place, so it still holds the default whitespace
                // characters after this call.
                wordSeperationChars.AddRange(DefaultWhiteSpaceChars);
            }

            // We may have an empty textbox, in that case return the 
            // endcursor position
            if (textPointer == null) textPointer = textBox.CaretPosition;

            var start = textPointer;

            // compare the start of the the textbox content to current caret position
            // if they aren't equal get the length of each run until
            // we get to our parameter.caretPosition this will then bean
            // process of finding the starting caret position of the last word.
            while (start != null && (start.CompareTo(textBox.Document.ContentStart) > 0))
            {
                // Steps back one insertion position at a time. The walk ends at ContentStart, at a
                // separator, or when a step spans no text. Example: a caret after "foo bar" yields
                // the pointer just before "b".
                var pointer = start.GetNextInsertionPosition(LogicalDirection.Backward);

                if (pointer == null) break;

                var text = new TextRange(pointer, start).Text;

                // text[0] is the character just stepped over, so the separator itself stays
                // outside the word.
                if (string.IsNullOrEmpty(text) || wordSeperationChars.Contains(text[0])) break;

                start = pointer;
            }

            // Equals the input pointer when the character before it is already a separator.
            return start;
        }

        /// <summary>
        /// Gets next word within the textbox at the current caret position or at textPoiner if supplied
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="textPointer"></param>
        /// <returns></returns>
        public static TextPointer GetNextWordPointer(this RichTextBox textBox, TextPointer textPointer, HashSet<char> wordSeperationChars = null)
        {
            // Set word seperators
            if (wordSeperationChars == null)
            {
                wordSeperationChars = DefaultWhiteSpaceChars;
            }
            else
            {
                // The caller's set is extended in place, as in GetLastWordPointer.
                wordSeperationChars.AddRange(DefaultWhiteSpaceChars);
            }

            // We may have an empty textbox, in that case return the 
            // endcursor position
            if (textPointer == null) textPointer = textBox.CaretPosition;

            var start = textPointer;
            var end = start;

            // compare the start of the the textbox content to current caret position
            // if they aren't equal get the length of each run until
            // we get to our parameter.caretPosition this will then be a
            // process of finding the starting caret position of the last word.
            while (end != null && (end.CompareTo(textBox.Document.ContentEnd) < 0))
            {
                // Mirrors the backward walk: it stops at ContentEnd, at a separator or at an empty
                // step, and never moves past the separator.
                var pointer = end.GetNextInsertionPosition(LogicalDirection.Forward);

                if (pointer == null) break;

                var text = new TextRange(pointer, end).Text;

                if (string.IsNullOrEmpty(text) || wordSeperationChars.Contains(text[0])) break;

                end = pointer;
            }

            // Example: a caret before "foo bar" yields the pointer just after "foo".
            return end;
        }

        /// <summary>
        /// Gets last word within the textbox at the current caret position or at textPoiner if supplied
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="textPointer"></param>
        /// <returns></returns>
        public static string GetLastWord(this RichTextBox textBox, TextPointer textPointer, HashSet<char> wordSeperationChars = null)
        {
            // The same pointer is the range end, so the word runs from its start up to the
            // pointer, not beyond it.
            if (textPointer == null) textPointer = textBox.CaretPosition;
            return new TextRange(GetLastWordPointer(textBox, textPointer, wordSeperationChars),
                textPointer).Text;
        }

        /// <summary>
        /// Gets the character in the specified direction from current caret location or from the textPointer if supplied.
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="direction">LogicalDirection to use 
        /// (LogicalDirection.Forward will retrun the next char in the text direction)
        /// </param>
        /// <param name="textPointer">TextPointer to evaluate from instead of caretposition</param>
        /// <returns>Returns null if on a boundary (ie on start/end char)</returns>
        public static char? GetAdjacentChar(this RichTextBox textBox, LogicalDirection direction, TextPointer textPointer = null)
        {
            var point = textBox.CaretPosition;
            if (textPointer != null)
                point = textPointer;

            var position = point;
            // Negative means before and positive means after. Only a position strictly inside the
            // document may step in the given direction.
            var isBoundry = position.CompareTo(direction == LogicalDirection.Backward
                ? textBox.Document.ContentStart : textBox.Document.ContentEnd);

            if (position != null
                && ((isBoundry > 0 && direction == LogicalDirection.Backward)
                || (isBoundry < 0 && direction == LogicalDirection.Forward)))
            {
                var next = position.GetNextInsertionPosition(direction);
                if (next != null)
                {
                    var text = new TextRange(next, position).Text;
                    if (!string.IsNullOrEmpty(text))
                        return text.ToCharArray()[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true of the char is an whitespace seperator.
        /// </summary>
        /// <param name="charToCheck"></param>
        /// <returns></returns>
        public static bool IsWordSeperationChar(this char charToCheck, HashSet<char> wordSeperationChars = null)
        {
            // Set word seperators
            if (wordSeperationChars == null)
            {
                wordSeperationChars = DefaultWhiteSpaceChars;
            }
            else
            {
                // The supplied set is extended in place, as in GetLastWordPointer.
                wordSeperationChars.AddRange(DefaultWhiteSpaceChars);
            }

            return wordSeperationChars.Contains(charToCheck);
        }

        /// <summary>
        /// Returns true if the string contains only alpha numeric chars
        /// </summary>
        /// <param name="strToCheck"></param>
        /// <returns></returns>
        public static bool IsAlphaNumeric(this string strToCheck)
        {
            // The * quantifier makes an empty string count as alphanumeric. Only ASCII letters and
            // digits match.
            Regex r = new Regex("^[a-zA-Z0-9]*$");
            return r.IsMatch(strToCheck);
        }

        /// <summary>
        /// Returns true if the string contains only alpha numeric chars with spaces and commas
        /// </summary>
        /// <param name="strToCheck"></param>
        /// <returns></returns>
        public static bool IsAlphaNumericWithSpace(this string strToCheck)
        {
            // \s also accepts tabs and line breaks, not just spaces.
            Regex r = new Regex("^[a-zA-Z0-9\\s,]*$");
            return r.IsMatch(strToCheck);
        }

        /// <summary>
        /// Returns true if the RichTextBox document object has no blocks 
        /// or contains zero chars.
        /// </summary>
        /// <param name="textBox"></param>
        /// <returns></returns>
        public static bool IsEmpty(this RichTextBox textBox)
        {
            if (textBox.Document == null)
                return true;

            if (textBox.Document != null && textBox.Document.Blocks.Count == 0)
                return true;

            // A document holding only an empty paragraph has a single insertion position, so both
            // pointers land on it and the method reports empty.
            var start = textBox.Document.ContentStart.GetNextInsertionPosition(LogicalDirection.Forward);
            var end = textBox.Document.ContentEnd.GetNextInsertionPosition(LogicalDirection.Backward);

            if (end == null || start == null)
                return true;

            return start.CompareTo(end) == 0;
        }

        /// <summary>
        /// converts a text length to a TextPointer whether starting from
        /// ContentStart or from a supplied TextPointer,
        /// positive offset only.
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="startPointer"></param>
        /// <param name="textLength"></param>
        /// <returns></returns>
        public static TextPointer TextLengthToTextPointer(this RichTextBox textBox, TextPointer startPointer, int textLength)
        {
            // Did we provide a start pointer (if not lets use start of document)
            if (startPointer == null) startPointer = textBox.Document.ContentStart;

            // Lets work out the Initial pointer
            var textPointer = startPointer.GetPositionAtOffset(textLength, LogicalDirection.Forward);
            // GetPositionAtOffset counts symbols, including element edges, rather than characters,
            // so this first guess can miss and the loop below corrects it one insertion position
            // at a time. Length is measured from startPointer, so the target is textLength
            // characters from the start pointer.
            var calculatedLength =
                new TextRange(startPointer, textPointer).Text.Length;
            LogicalDirection? lastDirection = null;

            // now what if our calculation is off (because of whitespace or formatting)
            while (calculatedLength != textLength)
            {
                // Which direction do we need to move in (if any)?
                var logicalDirection = LogicalDirection.Forward;

                // bigger than last pointer calculation means back a pointer
                if (calculatedLength > textLength) logicalDirection = LogicalDirection.Backward;

                // A change of direction means the target lies inside a multi-character break.
                if (lastDirection.HasValue && lastDirection.Value != logicalDirection) break;
                lastDirection = logicalDirection;

                // GetPositionAtOffset returns null past the document end, and null is then
                // returned.
                if (textPointer == null) break;

                var newPointer = textPointer.GetNextInsertionPosition(logicalDirection);

                // At either document edge the closest position reached is returned, even if its
                // length still differs.
                if (newPointer == null) break;

                textPointer = newPointer;

                // re-calculate length with new pointer
                calculatedLength =
                    new TextRange(startPointer, textPointer).Text.Length;
            }

            return textPointer;
        }

        /// <summary>
        /// Replaces non-formatted text between text pointers with provided text (no formatting),
        /// positions cursor at same distance from end of text regardless of new text length.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="text"></param>
        /// <param name="cursorPosFromEnd"></param> 
        public static void ReplaceText(this RichTextBox textBox, string text, TextPointer start, TextPointer end, int cursorPosFromEnd = 0)
        {
            var range = new TextRange(start, end);
            range.Text = String.Empty;
            textBox.CaretPosition = start;
            textBox.CaretPosition.InsertTextInRun(text ?? "");
            // The offset counts symbols backwards from where the insertion left the caret; 0
            // leaves the caret there.
            textBox.CaretPosition = textBox.CaretPosition.GetPositionAtOffset(-1 * cursorPosFromEnd, LogicalDirection.Forward);
            textBox.Focus();
        }
        /// <summary>
        /// Replaces non-formatted text between offsets from the start with provided text (no formatting),
        /// positions cursor at same distance from end of text regardless of new text length.
        /// </summary>
        /// <param name="startOffset"></param>
        /// <param name="endOffset"></param>
        /// <param name="text"></param> 
        /// <param name="cursorPosFromEnd"></param> 

        public static void ReplaceText(this RichTextBox textBox, string text, int startOffset, int endOffset, int cursorPosFromEnd = 0)
        {
            var start = textBox.TextLengthToTextPointer(null, startOffset);
            // If either offset does not resolve, the document is left untouched.
            if (start == null)
                return;
            var end = textBox.TextLengthToTextPointer(null, endOffset);
            if (end == null) return;

            textBox.Selection.Select(start, end);
            // Emptying the selection collapses it, so the insertion below happens at the caret
            // where the removed text began.
            textBox.Selection.Text = string.Empty;
            textBox.CaretPosition.InsertTextInRun(text ?? "");
            textBox.CaretPosition = textBox.CaretPosition.GetPositionAtOffset(-1 * cursorPosFromEnd, LogicalDirection.Forward);
            textBox.Focus();
        }

        /// <summary>
        /// Builds an indented outline of the element tree of the document or of the supplied element.
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="element"></param> 
        /// <returns></returns>
        public static string GetXaml(this RichTextBox textBox, TextElement element = null)
        {
            var sb = new StringBuilder();

            if (element == null)
            {
                foreach (var block in textBox.Document.Blocks)
                {
                    // The recursive call outlines each top-level block, and the outlines are
                    // joined in document order.
                    sb.Append(textBox.GetXaml(block));
                }
                return sb.ToString();
            }

            var pointer = element.ElementStart;
            var indent = 0;
            // The walk stops at ElementEnd, yet the element's own closing tag is still written
            // because its position lies before ElementEnd.
            while (pointer != null && pointer.CompareTo(element.ElementEnd) < 0)
            {
                var str = "";

                switch (pointer.GetPointerContext(LogicalDirection.Forward))
                {
                    case TextPointerContext.ElementStart:
                        str = StrIndent(indent);
                        // Indent grows after an opening tag and shrinks before a closing tag, so
                        // matching tags sit at the same depth.
                        indent++;
                        // StrIndent starts every entry on a new line, so the output begins with
                        // "\n".
                        sb.AppendFormat("{1}<{0}>", pointer.GetAdjacentElement(LogicalDirection.Forward).GetType().Name, str);
                        break;
                    case TextPointerContext.ElementEnd:
                        indent--;
                        str = StrIndent(indent);
                        sb.AppendFormat("{1}</{0}>", pointer.GetAdjacentElement(LogicalDirection.Forward).GetType().Name, str);
                        break;
                    case TextPointerContext.EmbeddedElement:
                        str = StrIndent(indent);
                        sb.AppendFormat("{1}<{0}/>", pointer.GetAdjacentElement(LogicalDirection.Forward).GetType().Name, str);
                        break;
                    case TextPointerContext.Text:
                        str = StrIndent(indent);
                        sb.AppendFormat("{1}{0}", pointer.GetTextInRun(LogicalDirection.Forward), str);
                        break;
                }

                pointer = pointer.GetNextContextPosition(LogicalDirection.Forward);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the plain text of the document.
        /// </summary>
        /// <param name="textBox"></param>
        /// <returns></returns>
        /// <remarks>return Text property of TextRange from document content start to end.</remarks>
        public static string Text(this RichTextBox textBox)
        {
            if (textBox == null || textBox.Document == null)
                return string.Empty;

            return new TextRange(textBox.Document.ContentStart, textBox.Document.ContentEnd).Text;
        }

        /// <summary>
        /// Create a string with a given number of tabs in its value.
        /// </summary>
        /// <param name="indent">how many indents to apply</param>
        /// <returns>string including specified indents</returns>
        /// <remarks>used in GetXaml to apply pretty printing to Xml</remarks>
        private static string StrIndent(int indent)
        {
            // Example: indent 2 gives "\n" followed by eight spaces; zero or a negative indent
            // gives just "\n".
            var rc = "\n";
            var count = 0;
            while (count++ < indent)
            {
                rc += "    ";
            }

            return rc;
        }

        /// <summary>
        /// Returns the Key representation of a given char.
        /// </summary>
        /// <param name="charToCheck"></param>
        /// <returns></returns>
        static Key AsKey(this char charToCheck)
        {
            var keyStr = charToCheck.ToString();

            switch (charToCheck)
            {
                case ' ':
                    keyStr = "Space";
                    break;
                case '.':
                    keyStr = "Decimal";
                    break;
                case '+':
                    keyStr = "Add";
                    break;
                case '-':
                    keyStr = "Subtract";
                    break;
                case '/':
                    keyStr = "Divide";
                    break;
                case '*':
                    keyStr = "Multiply";
                    break;
                // Digits map to D0–D9 because Enum.TryParse also accepts numeric strings, so "5"
                // would parse to the Key whose value is 5, not to D5.
                case '0':
                    keyStr = "D0";
                    break;
                case '1':
                    keyStr = "D1";
                    break;
                case '2':
                    keyStr = "D2";
                    break;
                case '3':
                    keyStr = "D3";
                    break;
                case '4':
                    keyStr = "D4";
                    break;
                case '5':
                    keyStr = "D5";
                    break;
                case '6':
                    keyStr = "D6";
                    break;
                case '7':
                    keyStr = "D7";
                    break;
                case '8':
                    keyStr = "D8";
                    break;
                case '9':
                    keyStr = "D9";
                    break;
                case '\t':
                    keyStr = "Tab";
                    break;
                // These characters keep their one-character string, which matches no Key name, so
                // they end up as the default Key value.
                case '!':
                    break;
                case '\"':
                    break;
                case '#':
                    break;
                case '$':
                    break;
                case '%':
                    break;
                case '&':
                    break;
                case '\'':
                    break;
                case '(':
                    break;
                case ')':
                    break;
                case ',':
                    break;


            }
            Key val;

            // Parsing ignores case, so 'a' and 'A' both give Key.A. A failed parse leaves val at
            // default(Key).
            Enum.TryParse(keyStr, true, out val);

            return val;
        }

        /// <summary>
        /// Returns the string representation of a given key code.
        /// </summary>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public static string AsString(this Key keyCode)
        {
            switch (keyCode)
            {
                case Key.Add:
                    return "+";
                // Top-row and numeric-pad digits map to the same character.
                case Key.D0:
                    return "0";
                case Key.NumPad0:
                    return "0";
                case Key.D1:
                    return "1";
                case Key.NumPad1:
                    return "1";
                case Key.D2:
                    return "2";
                case Key.NumPad2:
                    return "2";
                case Key.D3:
                    return "3";
                case Key.NumPad3:
                    return "3";
                case Key.D4:
                    return "4";
                case Key.NumPad4:
                    return "4";
                case Key.D5:
                    return "5";
                case Key.NumPad5:
                    return "5";
                case Key.D6:
                    return "6";
                case Key.NumPad6:
                    return "6";
                case Key.D7:
                    return "7";
                case Key.NumPad7:
                    return "7";
                case Key.D8:
                    return "8";
                case Key.NumPad8:
                    return "8";
                case Key.D9:
                    return "9";
                case Key.NumPad9:
                    return "9";
                case Key.Decimal:
                    return ".";
                case Key.Divide:
                    return "/";
                case Key.Multiply:
                    return "*";
                case Key.Space:
                    return " ";
                case Key.Subtract:
                    return "-";
                case Key.Tab:
                    return "\t";
                default:
                    // Any other key yields its enum name; for example, Key.A gives "A" and
                    // Key.Enter gives "Enter".
                    return keyCode.ToString();
            }
        }
    }
}
