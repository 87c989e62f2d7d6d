/*
 * Stores fonts from whichever selection exists (labels first, then text objects) and later
 * reapplies them, with _settingsContainsLabels choosing which kind receives them. Disposal passes
 * the unmanaged _settings array to DeleteToolSettings when it is non-null.
 */
using System;




using TeltaTro.MelsaNex.Interop;



namespace TeltaTro.MelsaNex.Controllers

{
	public unsafe partial class LabelController:TeltaTro.MelsaNex.Interop.ILabelController, IDisposable

    {

		#region Fields

		/// <summary>
		/// When true, ApplyStoredTextFonts targets selected labels; when false, selected text
		/// objects.
		/// </summary>
		private Boolean _settingsContainsLabels;

		/// <summary>
		/// Pointers to unmanaged label tool settings; null means there is nothing to delete, which
		/// both cleanup paths check before calling DeleteToolSettings.
		/// </summary>
		private tLABEL_TOOL_SETTINGS* [] _settings;

		#endregion



		#region Constructors



		public LabelController()

        {

			_settingsContainsLabels = false;

			_settings = null;

        }



		#endregion



		#region Private and protected methods

        private void MyFinalizer()

        {

            if (_settings != null)

            {

                DeleteToolSettings();

            }

        }

        private void ClearSettings()

        {

            if (_settings != null)

            {

                DeleteToolSettings();

            }

        }

        /// <summary>
        /// Returns false when the targeted kind has nothing selected, even if the other kind does;
        /// for example, with the flag false, 2 labels and 0 text objects selected, nothing is
        /// applied and the result is false.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]

		public virtual Boolean ApplyStoredTextFonts()

		{

			Boolean stat = false;



			if (_settingsContainsLabels)

			{

				if (NSelectedLabels() > 0)

				{

					stat = ApplyStoredLabelFonts();

				}

			}

			else

			{

				if (NSelectedTextObjects() > 0)

				{

					stat = ApplyStoredTextObjectFonts();

				}

			}

			return stat;

		}



        public virtual int NumSelectedLabels()

        {

            return NSelectedLabels();

        }





        public virtual int NumSelectedTextObjects()

        {

            return NSelectedTextObjects();

        }



        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]

		public virtual Boolean StoreSelectedTextFonts()

		{

			Boolean stat = false;



			// Labels take precedence: with 1 label and 3 text objects selected, only label fonts
			// are stored.
			if (NSelectedLabels() > 0)

			{

				stat = StoreSelectedLabelFonts();

			}

			else if (NSelectedTextObjects() > 0)

			{

				stat = StoreSelectedTextObjectFonts();

			}

			return stat;

		}



        /// <summary>
        /// Both branches call DeleteToolSettings only when _settings is non-null, so the disposing
        /// flag does not change what is freed.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]

		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean disposing)

        {

			if (disposing)

			{

                ClearSettings();

            }

			else

			{

                MyFinalizer();

            }

        }



        #endregion



        #region Public methods



        public void Dispose()

        {

            // Do not change this code.  Put cleanup code in Dispose(Boolean disposing) above.

            Dispose(true);

			GC.SuppressFinalize(this);

        }



        #endregion

    }

}
