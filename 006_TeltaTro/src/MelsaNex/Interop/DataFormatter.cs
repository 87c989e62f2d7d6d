using System;
using System.Security;
using TeltaTro.MelsaNex.Data;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Class responsible for formating an alltype value given to it.
    /// </summary>
    public class DataFormatter
    {
        //
        // Display format logic is not context sesitive, but the edit
        // display is.  This distinction manifests itself in the design
        // by providing two distinct formatting variants.
        //

        /// <summary>
        /// Create a display formated string from the given Alltype object using the given schema information.
        /// </summary>
        /// <param name="fieldData">The existing value to be formated.</param>
        /// <param name="decplaces">The decimal places to assume.</param>
        /// <returns>A display formated version of the given value.</returns>
        public unsafe static string DisplayFormat(ALLTYPE* fieldData, int decplaces)
        {
            string formatedDisplayText = null;

            // 510 bytes hold 255 UTF-16 characters; the 255 passed below must stay equal to the
            // byte size divided by 2.
            char* pszbuf = (char*)Module1.allocate((ulong)510);
            if (pszbuf != (void*)0)
            {
                // Display formatting always uses the currency table format, whatever the caller
                // wants.
                Module1.AlltypeToStringFmtCtl(fieldData, pszbuf, 255, decplaces, FormatUI.CurrencyTableUI);
                // The native call must null-terminate within the buffer before it is copied to a
                // managed string.
                formatedDisplayText = new string(pszbuf);
                // The buffer is freed right after the copy, so no pointer to it may be kept.
                Module1.deallocate(pszbuf);
            };

            // Null is returned only when the allocation fails.
            return formatedDisplayText;
        }

        /// <summary>
        /// Create an edit display formatting from the given Alltype object using the given schema.
        /// </summary>
        /// <param name="fieldData">The existing value to be edited.</param>
        /// <param name="decplaces">The decimal places to assume.</param>
        /// <param name="formatUI">The edit capacities of the applied format.</param>
        /// <returns>A formatted string for editing the given value.</returns>
        public unsafe static string EditFormat(ALLTYPE* fieldData, int decplaces, int formatUI)
        {
            string formatedDisplayText = null;

            // Same 510-byte buffer for 255 characters as DisplayFormat; the two sizes must change
            // together.
            char* pszbuf = (char*)Module1.allocate((ulong)510);
            if (pszbuf != (void*)0)
            {
                // formatUI is narrowed to short, so values outside the short range are cut down.
                Module1.AlltypeToStringEditCtl(fieldData, pszbuf, 255, decplaces, (short)((Int32)formatUI));
                formatedDisplayText = new string(pszbuf);
                Module1.deallocate(pszbuf);
            };

            return formatedDisplayText;
        }
    }
}
