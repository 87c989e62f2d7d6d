/*
 * Wraps a WMTS dimension description so that the value a user picks can be tracked and bound. The
 * first constructor copies from capabilities info and seeds the selection with the default. The
 * copy constructor keeps the current selection instead. Setting the selection raises
 * PropertyChanged only when the value actually changes.
 */
using System.ComponentModel;

namespace TeltaTro.MelsaNex.MiTileServer
{
  public class Dimension : WmtsCapabilities.OgcWmtsDimensionInfo, INotifyPropertyChanged
  {
    private string _userSelectedValue;

    public Dimension(WmtsCapabilities.OgcWmtsDimensionInfo dimensionInfo)
    {
      // A null or whitespace title falls back to the identifier, so Title "  " with Identifier
      // "time" gives Title "time".
      Title = string.IsNullOrWhiteSpace(dimensionInfo.Title) ? dimensionInfo.Identifier : dimensionInfo.Title;
      Identifier = dimensionInfo.Identifier;
      Default = dimensionInfo.Default;
      Abstract = dimensionInfo.Abstract;
      SupportsCurrent = dimensionInfo.SupportsCurrent;
      Values = dimensionInfo.Values;
      UserSelectedValue = dimensionInfo.Default;
    }

    public Dimension(Dimension dimension)
    {
      Title = dimension.Title;
      Identifier = dimension.Identifier;
      Default = dimension.Default;
      Abstract = dimension.Abstract;
      SupportsCurrent = dimension.SupportsCurrent;
      Values = dimension.Values;
      UserSelectedValue = dimension.UserSelectedValue;
    }

    public string UserSelectedValue
    {
      get
      {
        return _userSelectedValue;
      }

      set
      {
        // Plain string equality, so assigning the same text again raises no event.
        if (value != _userSelectedValue)
        {
          _userSelectedValue = value;
          OnPropertyChanged(nameof(UserSelectedValue));
        }
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    private void OnPropertyChanged(string name)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
  }
}
