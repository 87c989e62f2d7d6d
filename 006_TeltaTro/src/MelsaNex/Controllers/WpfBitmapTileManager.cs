using System;
using TeltaTro.MelsaNex.Interop;

using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controllers
{
  /// <summary>
  /// Class for tiling temporary bitmaps created by host code inorder for drawing operaion
  /// performed time of export operation. e.g.Print/Export.
  /// Base class for tiling temporary bitmaps created by host code inorder for drawing operaion
  /// performed time of export operation. e.g.Legend designer view print/export.
  /// </summary>
  public partial class WpfBitmapTileManager
  {
    #region Static members

    /// <summary>
    /// Single lazily created instance; creation is not locked, so GetInstance is assumed to be
    /// called from one thread.
    /// </summary>
    private static WpfBitmapTileManager s_pWpfBitmapTileManager = null;
    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns></returns>
    public static WpfBitmapTileManager GetInstance()
    {
      if (s_pWpfBitmapTileManager == null)
      {
        s_pWpfBitmapTileManager = new WpfBitmapTileManager();
      }

      return s_pWpfBitmapTileManager;
    }

    #endregion Static members
     
    #region Private members

    /// <summary>
    /// Window type codes that choose which native end-of-tiling call runs; other types skip native
    /// cleanup.
    /// </summary>
    private const int WindowTypeDataGrid = 33;
    private const int WindowTypeLegend = 35;

    private Visual _visual;
    private long _win;
    private int _winType;
    private System.ValueType _portRct;
    private System.ValueType _portRctClip;
    private double _hRes;
    private double _vRes;
    private double _zoom;
    private int _tilesizeWidth;
    private int _tilesizeHeight;
    private int _currX;
    private int _currY;
    private int _startDrawX;
    private int _startDrawY;
    private int _stopDrawX;
    private int _stopDrawY;
    private System.ValueType _fullBitmapRect;
    private System.ValueType _drawBitmapRect;

    #endregion

    /// <summary>
    /// Initializes a new instance with default tiling state.
    /// </summary>
    private WpfBitmapTileManager()
    {
      _visual = null;
      _win = 0;
      _winType = 0;
      _portRct = null;
      _portRctClip = null;
      _hRes = 0.0;
      _vRes = 0.0;
      _zoom = 1.0;
      _tilesizeWidth = 0;
      _tilesizeHeight = 0;
      _currX = 0;
      _currY = 0;
      _startDrawX = 0;
      _startDrawY = 0;
      _stopDrawX = 0;
      _stopDrawY = 0;
      _fullBitmapRect = null;
    }


    #region Private Methods

    /// <summary>
    /// Ends the tiling.
    /// </summary>
    public void EndTiling()
    {
      switch (_winType)
      {
        case WindowTypeDataGrid:
          {
              Module1.DataGridEndTiling(_visual);
              break;
          }
        case WindowTypeLegend:
          {
              Module1.LegendDesignerEndTiling(_visual);
              break;
          }
      }

      // The visual is disposed if it supports it, and is always cleared so the next tiling starts
      // without one.
      if (_visual is IDisposable)
        (_visual as IDisposable).Dispose();
      _visual = null;
    }



    /// <summary>
    /// Computes the next tile position.
    /// </summary>
    private void ComputeNextTilePosition()
    {
      // Moves one tile right; when the row reaches _stopDrawX it wraps to _startDrawX and moves
      // down one tile height. Example: start 0, stop 300, tile 100 gives X values 0, 100, 200,
      // then 0 on the next row.
      _currX = _tilesizeWidth + _currX;
      if (_currX >= _stopDrawX)
      {
        _currX = _startDrawX;
        _currY = _tilesizeHeight + _currY;
      }
    }
    #endregion
  }  
}
