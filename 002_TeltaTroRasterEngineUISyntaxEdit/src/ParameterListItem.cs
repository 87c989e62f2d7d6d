/*
 * Holds one method signature for the parameter popup and splits it into the text before, at and
 * after the current parameter so the current one can be shown apart. Example: parameters a, b, c
 * with index 1, opening '(', closing ')' and return type int give "(a, ", "b" and ", c): int"
 * followed by a newline and the description.
 */
using System;
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    public class ParameterListItem
    {
        private readonly List<string> _parameters = new List<string>();

        public string MethodName { get; set; }

        public string ReturnType { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// -1, or any index outside Parameters, marks no current parameter; then the pre string
        /// lists all parameters and the current string is empty.
        /// </summary>
        public int CurrentParameterIndex { get; set; }

        public char ParamatersClosingChar { get; set; }

        public char ParamatersOpeningChar { get; set; }

        public List<string> Parameters
        {
            get { return _parameters; }
        }

        public string FormattedCurrentParameterString
        {
            get
            {
                var returnString = "";

                if (CurrentParameterIndex >= 0 && CurrentParameterIndex < Parameters.Count)
                {
                    returnString = Parameters[CurrentParameterIndex];
                }

                return returnString;
            }
        }

        public string FormattedPreParameterString
        {
            get
            {
                var returnString = ParamatersOpeningChar.ToString();
                for (var i = 0; i < Parameters.Count; i++)
                {
                    if (i == CurrentParameterIndex)
                    {
                        returnString += (i == 0 ? "" : ", ");
                        break;
                    }

                    returnString += (i == 0 ? "" : ", ") + Parameters[i];
                }

                return returnString;
            }
        }

        public string FormattedPostParameterString
        {
            get
            {
                var returnString = "";
                if (CurrentParameterIndex >= 0 && CurrentParameterIndex < Parameters.Count)
                {
                    for (var i = CurrentParameterIndex + 1; i < Parameters.Count; i++)
                    {
                        // The loop starts at index 1 or higher, so every parameter here is
                        // preceded by a comma and space.
                        returnString += (i == 0 ? "" : ", ") + Parameters[i];
                    }
                }

                // The closing char, return type and description are appended even when no
                // parameter is current.
                returnString += string.Format("{0}: {1}{2}", ParamatersClosingChar, ReturnType, "\n");
                returnString += Description;
                return returnString;
            }
        }
    }
}
