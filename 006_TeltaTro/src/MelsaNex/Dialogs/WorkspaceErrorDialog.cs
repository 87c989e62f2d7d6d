using System;
using System.Windows;
using System.Windows.Controls;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The workspace error dialog: the workspace and the errors met while opening it; the user
    /// repairs the workspace (saves it again without the failing parts) or leaves it as it is.
    /// </summary>
    public class WorkspaceErrorDialog : WpfModalDialog
    {
        public enum WorkspaceAction
        {
            None,
            RepairWorkspace,
        }

        public WorkspaceErrorDialog(IWorkspaceErrorController controller) : base(controller)
        {
            Title = "Workspace Errors";
            Width = 480;
            SizeToContent = SizeToContent.Height;
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = controller.WorkspacePath, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new ListBox { ItemsSource = controller.Errors, Height = 200, Margin = new Thickness(0, 8, 0, 0) });
            panel.Children.Add(DialogButtons.Row(Tuple.Create<string, Action>("Repair", () => Close(controller, WorkspaceAction.RepairWorkspace)),
                Tuple.Create<string, Action>("Close", () => Close(controller, WorkspaceAction.None)), Tuple.Create<string, Action>("Help", controller.ShowHelp)));
            Content = panel;
        }

        private void Close(IWorkspaceErrorController controller, WorkspaceAction action)
        {
            controller.Action = action;
            DialogResult = action == WorkspaceAction.RepairWorkspace;
        }
    }
}
