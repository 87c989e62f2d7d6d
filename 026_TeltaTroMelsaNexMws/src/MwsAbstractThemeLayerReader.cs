using System.Text;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Mws
{
  // .MWS XML Requires ThemeLayer is defined within ThemeTable.
  // There is no way to map to MapBasic Grammar currently,
  // therefore ignore and save it out of this object

  internal abstract class MwsAbstractThemeLayerReader : MwsAbstractLayerReader
  {
    /// <summary>
    /// One entry per legend row, in legend order: true shows the row, false hides it.
    /// </summary>
    protected List<bool> _mLegendRowOverrideList = new List<bool>();

    internal int _shadeId { get; set; }

    public void AddLegendRowOverrideInfo(bool visible)
    {
      _mLegendRowOverrideList.Add(visible);
    }

    /// <summary>
    /// [true, false] gives " auto display on,  auto display off". An empty list gives " auto ".
    /// </summary>
    internal bool GenerateMapbasicForLegendRowInfo(StringBuilder command)
    {
      if (_mLegendRowOverrideList.Count < 1)
      {
        command.Append(" auto ");
      }
      else
      {
        for (var i = 0; i < _mLegendRowOverrideList.Count; i++)
        {
          command.Append(" auto display ");
          command.Append(_mLegendRowOverrideList[i] ? "on" : "off");
          if (i < _mLegendRowOverrideList.Count - 1)
            command.Append(", ");
        }
      }

      return true;
    }
    
  }
}
