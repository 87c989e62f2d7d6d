using System;
using TeltaTro.MelsaNex.Collections;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// A map window in the layer control: its window (Id), title and rows (Layers, the cosmetic
    /// layer first), and the MapBasic statements that wait to be run on it (PendingMBStatements,
    /// run by LcModelOps.ApplyChanges).
    /// </summary>
    public class MapDefinition : ModelBase
    {
        private readonly ModelValue<string> _title = new ModelValue<string>(string.Empty);
        private readonly LayerDefinitionList _layers = new LayerDefinitionList();

        public MapDefinition(UIntPtr id)
        {
            Id = id;
        }

        public UIntPtr Id { get; private set; }
        public ModelValue<string> Title { get { return _title; } }
        public LayerDefinitionList Layers { get { return _layers; } }
        public string PendingMBStatements { get; set; }

        public override void Dispose()
        {
            _layers.Dispose();
        }
    }
}
