namespace TeltaTro.MelsaNex.CursorType
{
    /// <summary>The cursor display setting of the core (implemented by Cursor.CursorType).</summary>
    public interface ICursorType
    {
        bool GetTrueColorCursorVal();
    }
}
