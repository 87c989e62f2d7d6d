using System;
using TeltaTro.MelsaNex.Controls;
using System.Drawing.Drawing2D;
using System.Windows.Controls;
using TeltaTro.MelsaNex.Controls.Layout;
using TeltaTro.MelsaNex.Controls.Layout.Properties;
 using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Dialogs
{
  /// <summary>
  /// Business logic of the Frame Properties dialog.
  /// </summary>
  /// <remarks>
  /// Separated from UI.
  /// </remarks>
  public class WidthAndHeightValidator : ValidationRule
  {
    #region Properties
    /// <summary>Gets and sets the Minimum value in this range.</summary>
    /// <value>The Minimum value for this range.</value>
    public double Min { get; set; }

    /// <summary>Gets and sets the Maximum value in this range.</summary>
    /// <value>The Maximum value for this range.</value>
    public double Max { get; set; }

    /// <summary>Gets and sets the name of the field being validated.</summary>
    /// <value>The name of the field being validated.</value>
    public string FieldName { get; set; }

    /// <summary>Gets and sets true if field being validated is the Width property.</summary>
    /// <value>True if field being validated is the Width property.</value>
    public bool IsWidth { get; set; }

    /// <summary>Gets and sets true if field being validated is the Height property.</summary>
    /// <value>True if field being validated is the Height property.</value>
    public bool IsHeight { get; set; }

    /// <summary>Gets and sets the current width value, provided by the UI.</summary>
    /// <value>The current width value, provided by the UI.</value>
    public double CurrentWidth { get; set; }

    /// <summary>Gets and sets the current height value, provided by the UI.</summary>
    /// <value>The current height value, provided by the UI.</value>
    public double CurrentHeight { get; set; }

    /// <summary>Gets and sets true if the frame being validated is a LineFrame.</summary>
    /// <value>True if the frame being validated is a LineFrame.</value>
    public bool IsLine { get; set; }

    /// <summary>Gets and sets the Line Type of the LineFrame being validated.</summary>
    /// <value>The LineType of the LineFRame being validated.</value>
    public LayoutFrameProperties.BasicLineType LineType { get; set; }
    #endregion Properties

    #region Overridden Methods
    /// <summary>Determines whether the specified value is valid as a width/height.</summary>
    /// <param name="value">The value to be validated.</param>
    /// <param name="cultureInfo"><i>Not used</i>.</param>
    /// <returns>A ValidationResult object.  May have valid set to <i>false</i> with appropriate error content.</returns>
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
      // Any exception from parsing is reported as non-numeric input.
      double enteredValue;
      try
      {
        enteredValue = UiUnitsUtility.GetDouble((string)value, 0.0);
      }
      catch (Exception)
      {
        // non-numeric value
        return new ValidationResult(false, Resource.FramePropertiesDialog_InputValidation_NumericOnly);
      }

      // check for negative
      if (enteredValue < 0.0)
      {
        // Negatives get their own message before the range check. With Min="0" as in the XAML, a
        // negative value never shows the range message.
        return new ValidationResult(false, Resource.FramePropertiesDialog_InputValidation_GreaterThanZero);
      }

      // The bounds are inclusive. "0.###" prints at most three decimals, so Max 1000 shows as
      // "1000" and 0.12345 shows as "0.123".
      if (enteredValue < Min || enteredValue > Max)
      {
        return new ValidationResult(false, string.Format(Resource.FramePropertiesDialog_WHValidation_RangeString, FieldName, Min.ToString("0.###"), Max.ToString("0.###")));
      }

      // check for width or height of 0 and LineFrame
      if (IsLine)
      {
        // A zero width is rejected for a Vertical line, or when the current height is also zero,
        // which would leave the line with no extent.
        if (IsWidth && WpfHelper.DoublesEqual(enteredValue,0.0))
        {
          if (LineType == LayoutFrameProperties.BasicLineType.Vertical || WpfHelper.DoublesEqual(CurrentHeight,0.0))
          {
            return new ValidationResult(false, Resource.FramePropertiesDialog_WHValidation_Line);
          }
        }
        // The same rule applies to height, for a Horizontal line or when the current width is also
        // zero.
        if (IsHeight && WpfHelper.DoublesEqual(enteredValue, 0.0))
        {
          if (LineType == LayoutFrameProperties.BasicLineType.Horizontal || WpfHelper.DoublesEqual(CurrentWidth,0.0))
          {
            return new ValidationResult(false, Resource.FramePropertiesDialog_WHValidation_Line);
          }
        }
      }

      // must have passed validation
      return new ValidationResult(true, null);
    }
    #endregion Overridden Methods
  }

  /// <summary>
  /// Validator for validating the X and Y coordinates of the top corner of a layout item.
  /// </summary>
  public class CanvasPositionValidator : ValidationRule
  {
    #region Properties
    /// <summary>Gets and sets the Minimum value in this range.</summary>
    /// <value>The Minimum value for this range.</value>
    public double Min { get; set; }

    /// <summary>Gets and sets the Maximum value in this range.</summary>
    /// <value>The Maximum value for this range.</value>
    public double Max { get; set; }

    /// <summary>Gets and sets the name of the field being validated.</summary>
    /// <value>The name of the field being validated.</value>
    public string FieldName { get; set; }
    #endregion Properties

    #region Overridden Methods
    /// <summary>Determines whether the specified value is valid as a layout item position.</summary>
    /// <param name="value">The value to be validated.</param>
    /// <param name="cultureInfo"><i>Not used</i>.</param>
    /// <returns>A ValidationResult object.  May have valid set to <i>false</i> with appropriate error content.</returns>
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
      // Unlike the size validator, this only checks the range. Negative positions are allowed down
      // to Min, which is -1000 in the XAML.
      double enteredValue;

      try
      {
        enteredValue = UiUnitsUtility.GetDouble((string)value, 0.0);
      }
      catch (Exception)
      {
        // non-numeric value
        return new ValidationResult(false, Resource.FramePropertiesDialog_InputValidation_NumericOnly);
      }

      // Check for range
      if (enteredValue < Min || enteredValue > Max)
      {
        return new ValidationResult(false, string.Format(Resource.FramePropertiesDialog_InputValidation_RangeString, FieldName, Min.ToString("0.###"), Max.ToString("0.###")));
      }

      //must have passed validation
      return new ValidationResult(true, null);
    }
    #endregion Overridden Methods
  }

  /// <summary>
  /// Accepts angles from 0 to 360 inclusive, so 0 and 360 both pass. Non-numeric text gets the
  /// numeric-only message.
  /// </summary>
  public class RotationAngleValidator : ValidationRule
  {
    #region Overridden Methods

    /// <summary>Determines whether the specified value is valid as a rotation angle.</summary>
    /// <param name="value">The value to be validated.</param>
    /// <param name="cultureInfo"><i>unused</i></param>
    /// <returns>A ValidationResult object.  May have valid set to <i>false</i> with appropriate error content.</returns>
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {

      double enteredValue;

      try
      {
        enteredValue = UiUnitsUtility.GetDouble((string)value, 0.0);

        // check for deg of rotation being between 0 and 360
        if (enteredValue < 0.0 || enteredValue > 360.0)
        {
          // invalid value
          return new ValidationResult(false, Resource.FramePropertiesDialog_Rotation_Validation_RangeString);
        }
      } catch (Exception)
      {
        // non-numeric value
        return new ValidationResult(false, Resource.FramePropertiesDialog_InputValidation_NumericOnly);
      }

        // must have passed validation
        return new ValidationResult(true, null);
    }
    #endregion Overridden Methods
  }
}
