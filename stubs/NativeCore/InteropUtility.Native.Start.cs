// Stand-in for the native core of the application (not in the tree): the half of InteropUtility
// that the entry points of 006 and CoreControllerImpl call. The layers of a map are read as the
// layer control reads them (LcModelOps, through MapBasic); the core keeps no table metadata.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class InteropUtility
    {
        /// <summary>The layers of a map window (a MapBasic window id); null when the core has no such map.</summary>
        public static ReadOnlyObservableCollection<LayerDefinition> GetLayersCollection(int mapWindowId)
        {
            long window = Module1.WindowIDFromMapBasicWindowID(mapWindowId);
            if (GetWindowType(window) != 1)
                return null;
            var mapDef = new MapDefinition((UIntPtr)window);
            LcModelOps.UpdateMapDefinition(mapDef);
            return new ReadOnlyObservableCollection<LayerDefinition>(mapDef.Layers);
        }

        /// <summary>A table's metadata (key, value): the core keeps none.</summary>
        public static List<KeyValuePair<string, string>> GetTableMetadata(string tableAlias)
        {
            return new List<KeyValuePair<string, string>>();
        }

        /// <summary>The characters a copy of the text takes in the core, its terminator included.</summary>
        public static int GetStringSize(string text)
        {
            return text == null ? 0 : text.Length + 1;
        }

        public static unsafe bool StringToWChar(string text, char* buffer, int length)
        {
            return StringToChar(text, buffer, (ulong)Math.Max(length, 0), true);
        }

        /// <summary>A copy of the text in the core's memory, handed back through value.</summary>
        public static unsafe void StringToWChar(string text, char** value)
        {
            if (value != null)
                *value = (char*)Marshal.StringToHGlobalUni(text ?? string.Empty);
        }

        /// <summary>A copy of the text in the core's memory: its handle (0 for no text).</summary>
        public static ulong StringToChar(string text)
        {
            return text == null ? 0uL : (ulong)Marshal.StringToHGlobalUni(text);
        }

        /// <summary>Whether a managed value has a core value type (text, number, date, logical).</summary>
        public static unsafe bool ConvertManagedTypeToAllType(ALLTYPE* value, object managed)
        {
            return value != null && managed is IConvertible;
        }
    }
}
