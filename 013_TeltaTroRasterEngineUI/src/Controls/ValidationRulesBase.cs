namespace TeltaTro.RasterEngine.UI.Controls
{
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Subclasses supply Validate(value, culture); this override also records the result on the
    /// grid item and on the whole grid.
    /// </summary>
    public abstract class ValidationRulesBase : ValidationRule
    {

        /// <summary>
        /// Override of validate to grab the owning binding expression and look up the corresponding property
        /// value and store the ValidationResult to be displayed
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo, BindingExpressionBase owner)
        {
            ValidationResult editedResult = null;
            
            // The rule runs outside the try block, so exceptions it throws are not swallowed.
            ValidationResult result = Validate(value, cultureInfo);
            try
            {
                var bindingExpression = owner as System.Windows.Data.BindingExpression;
                if (bindingExpression != null)
                {
                    var propertyItem = bindingExpression.DataItem as PropertyGridItem;
                    if (propertyItem != null)
                    {
                        // The item's own ErrorMessage, when set, replaces the rule's message;
                        // validity is unchanged.
                        editedResult = new ValidationResult(result.IsValid, string.IsNullOrEmpty(propertyItem.ErrorMessage) ? result.ErrorContent : propertyItem.ErrorMessage);
                        propertyItem.HasError = !result.IsValid;
                        // The grid's error flag is recomputed from all items after each
                        // validation, so it clears once every error has been fixed.
                        var currentPropertyGrid = CheckGridItems(propertyItem.Owner.ObjectProperties.ToList());
                        propertyItem.Owner.HasError = currentPropertyGrid;
                    }
                }
            }
            catch
            {

            }
            return editedResult == null ? result : editedResult;
        }


        /// <summary>
        /// To check the child object and if there are errors on the child object and return bool.
        /// </summary>
        /// <param name="gridItemCollection"></param>
        /// <returns>bool</returns>
        private bool CheckGridItems(System.Collections.Generic.List<PropertyGridItem> gridItemCollection)
        {
            if (gridItemCollection.Count > 0)
            {
                foreach (PropertyGridItem item in gridItemCollection)
                {
                    // Reading Children can start property discovery on items that were never
                    // expanded; an error anywhere in a subtree returns true.
                    if (item.Children.Count >= 1 && CheckGridItems(item.Children.ToList()))
                    {
                        return true;
                    }

                    if (item.HasError)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

    }
}
