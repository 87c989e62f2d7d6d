using System.Collections.Generic;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>The layer control's view: it shows the model's maps and layers and the rows chosen.</summary>
    public interface ILcView
    {
        ILcController Controller { set; }
        LcViewInfo ViewInfo { set; }
        /// <summary>Shows the model again.</summary>
        void UpdateList();
        /// <summary>The rows chosen, in order.</summary>
        List<ItemId> SelectionCollection { get; }
        /// <summary>Chooses these rows (those the view has).</summary>
        void SelectItems(IEnumerable<ItemId> items);
    }

    /// <summary>A change the ribbon shows on the chosen layers before the user keeps it (LcController.Preview*).</summary>
    public interface ILcPreview
    {
        void Preview(LayerDefinitionList layers);
    }
}
