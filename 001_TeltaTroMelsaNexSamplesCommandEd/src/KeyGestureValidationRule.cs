/*
 * Checks a key gesture typed for a command. Blank input, or text equal to the Gesture property,
 * passes. Text fails with one resource message when it does not parse to a gesture with a real
 * key, when an entry in the dialog's shared command list already holds it, or when it is a
 * reserved system gesture.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaTro.MelsaNex.Samples.CommandEditor.Properties;

namespace TeltaTro.MelsaNex.Samples.CommandEditor
{
    /// <summary>
    /// Validation rule for key gesture strings.
    /// </summary>
    public class KeyGestureValidationRule : ValidationRule
    {
        /// <summary>
        /// This value passes as is, ignoring case, so re-entering it is not rejected as a
        /// duplicate.
        /// </summary>
        public string Gesture { get; set; }

        private static readonly string ErrorString = Resources.Error_Invalid_KeyGesture;

        /// <summary>
        /// Executed when content should be validated.
        /// </summary>
        /// <returns>ValidationResult from the validation.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var gesture = value as string;

            if (string.IsNullOrWhiteSpace(gesture) || string.Equals(Gesture, gesture, System.StringComparison.OrdinalIgnoreCase))
            {
                return new ValidationResult(true, null);
            }

            try
            {
                // Text the converter cannot parse makes it throw, and the catch below turns that
                // into a failed result.
                var keyGesture = (KeyGesture)new KeyGestureConverter().ConvertFromString(gesture);

                // A gesture whose key is Key.None names no key and is rejected.
                if ((keyGesture == null || (keyGesture.Key == Key.None)))
                {
                    return new ValidationResult(false, ErrorString);
                }

                //look for gestures already assigned to a command
                if (CommandEditorDialog.TeltaTroCommandsData != null)
                {
                    // Compared as raw text ignoring case, so "ctrl+s" matches a stored "CTRL+S".
                    if (CommandEditorDialog.TeltaTroCommandsData.FirstOrDefault(x => string.Compare(x.KeyGesture, gesture, System.StringComparison.OrdinalIgnoreCase) == 0) != null)
                    {
                        return new ValidationResult(false, ErrorString);
                    }
                }

                //look for reserved keyGestures
                var gestures = new []{"CTRL+TAB", "ALT+F4"};
                if (gestures.Any(p => string.Compare(p, gesture, System.StringComparison.OrdinalIgnoreCase) == 0))
                {
                    return new ValidationResult(false, ErrorString);
                }
                return new ValidationResult(true, null);
            }
            catch
            {
                return new ValidationResult(false, ErrorString);
            }            
        }
    }
}
