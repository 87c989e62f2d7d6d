using TeltaTro.MelsaNex.UndoRedo;

namespace TeltaTro.MelsaNex.Controls.Layout.UndoRedo
{
    /// <summary>
    /// Undoes adding, removing or changing one frame of a layout page. The action is made right
    /// after a frame was added, right before one is removed, or before a text frame is changed,
    /// and takes the item at itemNum then. Like every undo action, each Undo call reverses the
    /// previous one: an added frame is taken off the page and put back, a removed one put back and
    /// taken off again, a changed text frame swaps its text and style with the ones kept.
    /// </summary>
    public class DesignerItemUndoRedoAction : IUndoRedoAction
    {
        public enum UndoAction
        {
            Add,
            Delete,
            Change
        }

        private readonly ILayoutView _view;
        private readonly int _itemNum;
        private readonly int _layoutPageIndex;
        private readonly UndoAction _action;
        private readonly DesignerItem _item;
        private bool _onPage;
        private string _text;
        private TextFrameAttributes _textStyle;
        private LineSpacing _lineSpacing;

        public DesignerItemUndoRedoAction(ILayoutView view, int itemNum, int layoutPageIndex, UndoAction action, string name)
        {
            _view = view;
            _itemNum = itemNum;
            _layoutPageIndex = layoutPageIndex;
            _action = action;
            Name = name;
            _item = view?.GetDesignerItem(itemNum, layoutPageIndex);
            _onPage = action != UndoAction.Delete;
            if (action == UndoAction.Change && _item?.Content is ITextFrameControl textFrame)
            {
                _text = textFrame.Text;
                _textStyle = textFrame.GetTextStyle();
                _lineSpacing = textFrame.LineSpacing;
            }
        }

        public string Name { get; }

        public void Undo()
        {
            if (_view == null || _item == null)
            {
                return;
            }
            if (_action == UndoAction.Change)
            {
                SwapTextFrameState();
                return;
            }
            if (_onPage)
            {
                // Only the item is taken off; its frame stays intact for the next call.
                int itemNum = _view.GetItemNum(_item.Content as IFrame, _layoutPageIndex);
                if (itemNum >= 0)
                {
                    _view.RemoveItem(itemNum, _layoutPageIndex, false);
                }
            }
            else
            {
                int count = _view.GetNumItemsOnPage(_layoutPageIndex);
                _view.AddItem(_item, _layoutPageIndex, _itemNum <= count ? _itemNum : -1, false);
                if (_item.Content is IFrame frame)
                {
                    _view.Controller?.NotifyFrameAdded(frame);
                }
            }
            _onPage = !_onPage;
            _view.Controller?.NotifyWinContentsChanged();
        }

        private void SwapTextFrameState()
        {
            if (!(_item.Content is ITextFrameControl textFrame))
            {
                return;
            }
            string text = textFrame.Text;
            TextFrameAttributes textStyle = textFrame.GetTextStyle();
            LineSpacing lineSpacing = textFrame.LineSpacing;
            textFrame.Text = _text;
            textFrame.SetTextStyle(_textStyle, false);
            textFrame.LineSpacing = _lineSpacing;
            _text = text;
            _textStyle = textStyle;
            _lineSpacing = lineSpacing;
            _view.Controller?.NotifyWinContentsChanged();
        }
    }
}
