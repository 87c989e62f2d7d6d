using System;
using System.Collections.Generic;
using System.Drawing;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>What the adornment dialogs ask of the controller they are shown with.</summary>
    public interface IAdornmentController
    {
        ICommonAdornmentController GetCommonAdornmentController();
        bool CanCreateAdornment(Int16 adornmentType);
        void ShowHelp();
        void OnOK();
    }

    /// <summary>The settings all adornments share, for the adornment type dialog.</summary>
    public interface ICommonAdornmentController : IAdornmentController
    {
        CommonAdornmentInfo GetAdornmentInfo();
        void PopulateRelativePositions(List<short> positions, List<Bitmap> bitmaps);
        void PopulateTypes(List<string> typeNames, List<Int16> types);
        void PopulatePaperUnits(List<string> paperUnits, List<Int16> paperUnitValues, Int16 paperUnitIndex, ref short paperUnitListIndex);
        bool VerifyNumericValue(string value, bool quite);
        bool AreToolsSame(UIntPtr hToolSettings1, UIntPtr hToolSettings2, bool isBackgroundStyle);
        String FormatValue(double value, Int16 valueUnit, Int16 precisionDigits);
    }

    /// <summary>The scale bar dialog's controller.</summary>
    public interface IScaleBarController : IAdornmentController
    {
        ScaleBarInfo GetScaleBarInfo();
        bool IsRegionStyleRequired(Int16 scaleBarStyle);
    }

    /// <summary>The table panel dialog's controller.</summary>
    public interface ITableAdornmentController : IAdornmentController
    {
        TableAdornmentInfo GetTableAdornmentInfo();
    }
}
