/*
 * Sets the WPF mouse override cursor while an instance lives and restores the previous one on
 * dispose. All instances share one static stack, so nested uses must be disposed in reverse order
 * of creation.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace TeltaTro.MelsaNex.MiTileServer
{
  public class WaitCursor : System.IDisposable
  {
    private static readonly Stack<Cursor> _sStack = new Stack<Cursor>();

    private bool _disposed;

    public WaitCursor() : this(Cursors.Wait)
    {
      _disposed = false;
    }

    public WaitCursor(Cursor changeToCursor)
    {
      _sStack.Push(changeToCursor);

      if (Mouse.OverrideCursor != changeToCursor)
      {
        Mouse.OverrideCursor = changeToCursor;
      }
    }

    #region IDisposable Members
    public void Dispose()
    {
      Dispose(true);
    }
    #endregion

    protected virtual void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        if (disposing)
        {
          _sStack.Pop();
          // An empty stack yields null, which removes the override entirely.
          Cursor cursorToShow = _sStack.Count > 0 ? _sStack.Peek() : null;
          if (cursorToShow != Mouse.OverrideCursor)
          {
            Mouse.OverrideCursor = cursorToShow;
          }
        }
      }

      // Marking disposed even on the non-disposing path keeps a second Dispose from popping again.
      _disposed = true;
    }
  }
}
