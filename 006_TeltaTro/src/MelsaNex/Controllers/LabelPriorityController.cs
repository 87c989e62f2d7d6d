/*
 * Shows a modal dialog for choosing the label priority order of one map's layers. When the user
 * confirms, it turns the chosen layer order into a MapBasic "Set Map Window ... Label Priority"
 * command and runs it. The dialog is built with this controller as its argument. The remaining
 * members give the help topic, the map's current custom-order state and a flag for OK.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Class that controlls the opening and closing of the LabelPriority dialog
    /// </summary>
    public class LabelPriorityController : ModalDialogController, ILabelPriorityController, IDisposable
    {
        bool _bOK;
		MapDefinition _mapDef;

        /// <summary>
        /// The controller sets the label priority of the given map.
        /// </summary>
        public LabelPriorityController(MapDefinition mapDef)
        {
            _mapDef = mapDef;
        }

         #region Methods
         /// <summary>
         /// invoke the LabelPriority modal dialog
         /// </summary>
         /// <returns>true for OK, false for cancel</returns>
        public virtual unsafe bool InvokeView()
        {

			bool fRetVal = false;
			var labelPriorityDialog = new LabelPriorityDialog(this);
			IntPtr owner = (IntPtr)InteropUtility.ObtainDialogOwner(e_win_type.WINDOW_FRONTWIND);
			bool? showModalDialogResult = labelPriorityDialog.ShowModalDialog(owner, true);

			// A null result counts as cancel, just as false does, so no command is sent and false
			// is returned.
			if (null != showModalDialogResult && (bool)showModalDialogResult)
			{
				fRetVal = true;
                ObservableCollection<LabeledLayer> customOrder =  labelPriorityDialog.GetCustomLayerOrder();
                string strMapBasicCommand;
                UIntPtr intWindId;
                intWindId = _mapDef.Id;
                // The map's Id pointer is converted into a MapBasic window number for the command
                // text.
                strMapBasicCommand = "Set Map " +
                    "Window " + InteropUtility.MapBasicWindowIDFromWindow(intWindId.ToPointer()).ToString() + " "
                    + "Label Priority ";
                // A null order selects the default priority. For layer IDs 3 then 1, the command
                // ends "Label Priority 3, 1". An empty but non-null collection adds no IDs.
                if (customOrder != null)
                {
                    bool bFirst = true;
                    foreach(LabeledLayer layer in customOrder)
                    {
                        // bFirst keeps the separator off the first ID, so commas fall only between
                        // IDs.
                        if (!bFirst)
                            strMapBasicCommand += ", ";
                        strMapBasicCommand += layer.LayerID.ToString();
                        bFirst = false;
                    }
                }
                else
                    strMapBasicCommand += "Default ";
                InteropUtility.RunMapBasicCommand(strMapBasicCommand, false, false);

			}
			return fRetVal;
        }

      
		#endregion Methods

        public virtual bool IsCustomLayerOrder()
        {
            return global::Module1.MapHasCustomLabelOrder(global::Module1._mapwin) != 0;
        }

        #region ModalDialogController_Members
        public virtual void ShowHelp()
        {
            InteropUtility.OpenHelpContext(10087u);
        }
        #endregion ModalDialogController_Members
		public virtual void OnOK()
		{
            // Only this flag is set here; InvokeView decides from the dialog's own result.
            _bOK = true;
		}

        #region Dispose
        protected virtual void Dispose(bool bDisposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose
    }
}
