// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System.Collections.Generic;

    /// <summary>The application object the host hands to an add-in's Initialize.</summary>
    public interface ITeltaTroPro
    {
        /// <summary>Evaluates a MapBasic expression and returns its value as text.</summary>
        string EvalMapBasicCommand(string command);

        /// <summary>Runs a MapBasic statement (the callers give no meaning for the flag).</summary>
        void RunMapBasicCommand(string command, bool flag);

        /// <summary>The running MapBasic application (.mbx) that loaded the add-in.</summary>
        IMapBasicApplication GetMapBasicApplication(string mbxname);

        /// <summary>The handle of the host's main window, the owner of an add-in's dialogs.</summary>
        System.IntPtr MainHwnd { get; }

        /// <summary>Shows a short message in a pop-up that closes by itself.</summary>
        void ShowNotification(NotificationObject notification);

        /// <summary>The host's open windows.</summary>
        IEnumerable<IWindowInfo> Windows { get; }

        /// <summary>The host's docking system.</summary>
        IDockingManager DockingManager { get; }

        /// <summary>The host's ribbon, where add-ins add their tabs, groups and controls.</summary>
        IRibbon Ribbon { get; }

        /// <summary>The host's backstage (the File tab).</summary>
        IBackStage BackStage { get; }

        /// <summary>The host's background tasks.</summary>
        IBackgroundTasks BackgroundTasks { get; }
    }
}
