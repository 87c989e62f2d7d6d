/*
 * Backs the common adornment dialog with the single CommonAdornmentInfo passed in, which
 * GetAdornmentInfo returns by reference. It supplies the dialog's choice lists, forwards value
 * checks and formatting to AdornmentModelOps, and on OK generates a scale bar from that info.
 * Every public method is virtual, and the scale bar and table controllers each hold one of these
 * for their shared common info.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    public class CommonAdornmentController : ICommonAdornmentController
    {
        #region Private Members
        private CommonAdornmentInfo _adornmentInfo;
        #endregion

        #region Public Members
        public CommonAdornmentController(CommonAdornmentInfo adornmentInfo)
        {
            _adornmentInfo = adornmentInfo;
        }

        public virtual CommonAdornmentInfo GetAdornmentInfo()
        {
            return _adornmentInfo;
        }

        public virtual ICommonAdornmentController GetCommonAdornmentController()
        {
            return this;
        }

        /// <summary>
        /// Fills two parallel lists: positions 0, 2, 6 and 8 pair by index with the bitmaps from
        /// resources 977, 979, 978 and 980, so reordering either list breaks the pairing. Both
        /// lists are appended to, not cleared.
        /// </summary>
        public virtual void PopulateRelativePositions(List<short> positions, List<Bitmap> bitmaps)
        {
            positions.Add(0);
            positions.Add(2);
            positions.Add(6);
            positions.Add(8);

            Bitmap bmp = InteropUtility.MiBitmapToBitmap(Module1.GetMIBitmapFromResourceId(977));
            bitmaps.Add(bmp);

            bmp = InteropUtility.MiBitmapToBitmap(Module1.GetMIBitmapFromResourceId(979));           
            bitmaps.Add(bmp);

            bmp = InteropUtility.MiBitmapToBitmap(Module1.GetMIBitmapFromResourceId(978));
            bitmaps.Add(bmp);

            bmp = InteropUtility.MiBitmapToBitmap(Module1.GetMIBitmapFromResourceId(980));
            bitmaps.Add(bmp);
        }

        /// <summary>
        /// Offers a single choice, type 0, with its resource name, and keeps both lists in matching
        /// order.
        /// </summary>
        public virtual void PopulateTypes(List<string> typeNames, List<Int16> types)
        {
            typeNames.Add(InteropUtility.GetResString(18050));
            types.Add(0);
        }

        public virtual void PopulatePaperUnits(List<string> paperUnits, List<Int16> paperUnitValues, Int16 paperUnitIndex, ref short paperUnitListIndex)
        {
            AdornmentModelOps.GetPaperUnits(paperUnits, paperUnitValues, paperUnitIndex, ref paperUnitListIndex);            
        }

        public virtual bool VerifyNumericValue(string value, bool quite)
        {
            return AdornmentModelOps.VerifyNumericValue(value, quite);
        }

        public virtual bool AreSameValues(double firstValue, double secondValue)
        {
            return AdornmentModelOps.AreSameValues(firstValue, secondValue);
        }

        public virtual bool AreToolsSame(UIntPtr hToolSettings1, UIntPtr hToolSettings2, bool isBackgroundStyle)
        {
            return AdornmentModelOps.AreToolsSame(hToolSettings1, hToolSettings2, isBackgroundStyle);
        }

        public virtual String FormatValue(double value, Int16 valueUnit, Int16 precisionDigits)
        {
            return AdornmentModelOps.FormatValue(value, valueUnit, precisionDigits, true);
        }

        /// <summary>
        /// Only type 0 is allowed; type 1, for example, returns false.
        /// </summary>
        public virtual bool CanCreateAdornment(Int16 adornmentType)
        {
            if (adornmentType== 0)
                return true;

            return false;
        }

        public virtual void ShowHelp()
        {
            InteropUtility.OpenHelpContext(10011);
        }

        /// <summary>
        /// Generates a scale bar from the common info, whatever type is selected.
        /// </summary>
        public virtual void OnOK()
        {
	        AdornmentModelOps.GenerateScaleBar(_adornmentInfo);
        }
        #endregion
    }
}
