/*
 * Keeps one lazily created CursorType and reports true-color cursors as on only when the native
 * flag from Module1 equals exactly 1.
 */
namespace TeltaTro.MelsaNex.Cursor
{
    public class CursorType : TeltaTro.MelsaNex.CursorType.ICursorType
    {
        private CursorType(CursorType other)
        {
        }
        
        public virtual bool GetTrueColorCursorVal()
        {
            return Module1.GetTrueColorCursors() == 1;
        }
        private static CursorType m_instance = null;
        public static CursorType GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new CursorType();
            }
            return m_instance;
        }
        private CursorType()
        {
        }
    }
}
