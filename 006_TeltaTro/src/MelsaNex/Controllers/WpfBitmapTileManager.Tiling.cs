using System;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Controls.EvdeVo;

namespace TeltaTro.MelsaNex.Controllers
{
  public partial class WpfBitmapTileManager
  {
    /// <summary>
    /// Starts a tiled print or export of the window win (a browser or a legend designer): the
    /// picture of its view is taken and the tiles run over the clip rectangle, left to right and
    /// top to bottom, tilesizeWidth x tilesizeHeight device pixels each. False when the window
    /// has no such view (the tiling does not start).
    /// </summary>
    public unsafe bool BeginTiling(long win, int winType, LRECT* pPortRct, LRECT* pPortRctClip, double hRes, double vRes, double zoom, int tilesizeWidth, int tilesizeHeight)
    {
      EndTiling();
      if (pPortRct == null || pPortRctClip == null || tilesizeWidth <= 0 || tilesizeHeight <= 0)
      {
        return false;
      }
      LRECT port = *pPortRct;
      LRECT clip = *pPortRctClip;
      _win = win;
      _winType = winType;
      _portRct = port;
      _portRctClip = clip;
      _hRes = hRes;
      _vRes = vRes;
      _zoom = zoom;
      _tilesizeWidth = tilesizeWidth;
      _tilesizeHeight = tilesizeHeight;
      _startDrawX = clip.left;
      _startDrawY = clip.top;
      _stopDrawX = clip.right;
      _stopDrawY = clip.bottom;
      _currX = _startDrawX;
      _currY = _startDrawY;
      _fullBitmapRect = port;
      _drawBitmapRect = clip;

      switch (winType)
      {
        case WindowTypeDataGrid:
          {
            DataGridController controller = DataGridController.GetDataGridController(win);
            _visual = controller == null ? null : DataGridMedia.BeginTiling(controller.GetDataGridView());
            break;
          }
        case WindowTypeLegend:
          {
            LegendDesignerController controller = LegendDesignerController.GetController(win);
            double bitmapWidth;
            double bitmapHeight;
            _visual = controller == null ? null : LegendDesignerMedia.BeginTiling(controller.GetLegendDesignerView(), port.right - port.left, port.bottom - port.top,
              hRes, vRes, zoom, out bitmapWidth, out bitmapHeight);
            break;
          }
        default:
          _visual = null;
          break;
      }
      if (_visual == null)
      {
        _winType = 0;
      }
      return _visual != null;
    }
  }
}
