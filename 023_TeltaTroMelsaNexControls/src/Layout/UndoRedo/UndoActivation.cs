/*
 * Reads the LayoutUndo app setting once, on first use of the class, to decide whether layout undo
 * starts active; callers may change it afterwards.
 */
using System;
using System.Configuration;

namespace TeltaTro.MelsaNex.Controls.Layout.UndoRedo
{
    public static class UndoActivation
    {
        private const string LayoutUndoKey = "LayoutUndo";

        static UndoActivation()
        {
            string isMapperUndoActive = ConfigurationManager.AppSettings[LayoutUndoKey];
            // A missing key counts as active; otherwise only "true" in any case, such as "TRUE",
            // turns it on, while "yes" does not.
            IsActive = isMapperUndoActive == null || isMapperUndoActive.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        #region public Interface

        public static bool IsActive { get; set; }
        #endregion
    }
}
