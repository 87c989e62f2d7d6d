using System.Windows.Input;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The legend designer's commands that the host's ribbon runs, under the names the layout
    /// designer's commands have.
    /// </summary>
    public interface ILegendCommand
    {
        ICommand FramePropertiesCommand { get; }
        ICommand ModifyThemeCommand { get; }
        ICommand LegendQuickRefreshCommand { get; }
        ICommand ToggleGridLinesCommand { get; }
        ICommand SnapToGridCommand { get; }
        ICommand AddHorizontalGuidelineCommand { get; }
        ICommand AddVerticalGuidelineCommand { get; }
        ICommand SnapToTopGuidelineCommand { get; }
        ICommand SnapToBottomGuidelineCommand { get; }
        ICommand SnapToLeftGuidelineCommand { get; }
        ICommand SnapToRightGuidelineCommand { get; }
    }
}
