using TeltaTro.MelsaNex.UndoRedo;

namespace TeltaTro.MelsaNex.Controls.Layout.UndoRedo
{
    /// <summary>
    /// Undoes a change of a frame's properties (position, size, rotation, style, z-order) and,
    /// for a symbol frame, of its symbol. It is made with the properties from before the change;
    /// each Undo call puts the kept properties back and keeps the ones it replaced, so the next
    /// call reverses it.
    /// </summary>
    public class DesignerItemUndoRedoFrameProperties : IUndoRedoAction
    {
        private readonly LayoutControl _view;
        private readonly DesignerItem _item;
        private LayoutFrameProperties _frameProperties;
        private SymbolProperties _symbolProperties;

        public DesignerItemUndoRedoFrameProperties(LayoutControl view, int itemNum, int layoutPageIndex,
            LayoutFrameProperties frameProperties, SymbolProperties symbolProperties, string name)
        {
            _view = view;
            _item = view?.GetDesignerItem(itemNum, layoutPageIndex);
            _frameProperties = frameProperties == null ? null : new LayoutFrameProperties(frameProperties);
            _symbolProperties = symbolProperties?.Clone() as SymbolProperties;
            Name = name;
        }

        public string Name { get; }

        public void Undo()
        {
            if (_view == null || _item == null || _frameProperties == null)
            {
                return;
            }
            _view.GetItemProperties(_item, out LayoutFrameProperties currentFrameProperties);
            _view.GetItemSymbolProperties(_item, out SymbolProperties currentSymbolProperties);
            currentSymbolProperties = currentSymbolProperties?.Clone() as SymbolProperties;

            if (_symbolProperties != null && currentSymbolProperties != null)
            {
                // The symbol is restored about the frame's centre, which also restores its size.
                _view.UpdateSymbolItem(_item, currentSymbolProperties, _symbolProperties, false);
            }
            _view.SetItemProperties(_item, _frameProperties, false);

            _frameProperties = currentFrameProperties;
            _symbolProperties = currentSymbolProperties;
        }
    }
}
