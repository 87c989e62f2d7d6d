namespace TeltaTro.MelsaNex.Base
{
    /// <summary>
    /// This class holds an item in the list of possible units.
    /// It maps to the MB_PRINTLAYOUT_UNITS enumeration.
    /// </summary>
    [System.Serializable]
    public class OnScreenUnit
    {
        /// <summary>
        /// This is copy of the MB_PRINTLAYOUT_UNITS enumeration value (LayoutSpatialConstants.MB_PRINTLAYOUT_UNITS),
        /// which is used by the Variant interface.
        /// </summary>
        private const short UNIT_INCH = 2;

        /// <summary>
        /// This is copy of the MB_PRINTLAYOUT_UNITS enumeration value (LayoutSpatialConstants.MB_PRINTLAYOUT_UNITS), 
        /// which is used by the Variant interface.
        /// </summary>
        private const short UNIT_MM = 5;

        /// <summary>
        /// This is copy of the MB_PRINTLAYOUT_UNITS enumeration value (LayoutSpatialConstants.MB_PRINTLAYOUT_UNITS), 
        /// which is used by the Variant interface.
        /// </summary>
        private const short UNIT_CM = 6;

        /// <summary>
        /// This is copy of the MB_PRINTLAYOUT_UNITS enumeration value (LayoutSpatialConstants.MB_PRINTLAYOUT_UNITS), 
        /// which is used by the Variant interface.
        /// </summary>
        private const short UNIT_POINT = 11;

        /// <summary>
        /// This is copy of the MB_PRINTLAYOUT_UNITS enumeration value (LayoutSpatialConstants.MB_PRINTLAYOUT_UNITS), 
        /// which is used by the Variant interface.
        /// </summary>
        private const short UNIT_PICA = 12;

        /// <summary>
        /// The value of the unit type for this item in the PaperUnits enumeration.
        /// </summary>
        public PaperUnits UnitType
        {
            get;
            set;
        }

        /// <summary>
        /// The name associated with this unit to show on the screen (UI)
        /// </summary>
        public string DisplayName
        {
            // For the list entries this comes from the resource file, so it changes with the UI
            // language. Compare units by UnitType, not by this text.
            get;
            set;
        }

        /// <summary>
        /// The name associated with this unit to be recognized by MapBasic.
        /// </summary>
        public string MbString
        {
            // A fixed literal ("in", "cm", "mm", "pica", "pt"), unlike DisplayName, which is taken
            // from resources.
            get;
            set;
        }

        /// <summary>
        /// Finds the OnScreenUnit item in the list with specified PaperUnits type.
        /// </summary>
        /// <param name="i">The type of unit to search for in the list.</param>
        /// <returns>The associated item or null if not found.</returns>
        public static OnScreenUnit FindUnitType(PaperUnits i)
        {
            // Returns null for a unit that is not in PaperUnitList, such as PaperUnits.Pixels. The
            // list is searched in order and the first match is returned.
            return PaperUnitList.Find(delegate(OnScreenUnit x){ return x.UnitType == i; }    );
        }

        /// <summary>
        /// Finds the type of unit for a given unit ID.
        /// </summary>
        /// <param name="coreUnitId">The unit ID for a unit.</param>
        /// <returns>One of the values of the PaperUnits enumeration. Inches is the default.</returns>
        public static PaperUnits FindUnitTypeByCoreEnumValue(short coreUnitId)
        {
            // Maps the core unit codes 2, 5, 6, 11 and 12 back to PaperUnits. This must stay the
            // inverse of FindCoreEnumValueByUnitType for these five units.
            switch (coreUnitId)
            {
                case UNIT_INCH:
                    return PaperUnits.Inches;

                case UNIT_CM:
                    return PaperUnits.Centimeters;

                case UNIT_MM:
                    return PaperUnits.Millimeters;

                case UNIT_PICA:
                    return PaperUnits.Picas;

                case UNIT_POINT:
                    return PaperUnits.Points;

                // Any other code, including zero or a negative value, is read as inches rather
                // than rejected.
                default:
                    return PaperUnits.Inches;
            }
        }

        /// <summary>
        /// Finds the unit ID for a given paper unit.
        /// </summary>
        /// <param name="unit">One enumeration values from PaperUnits.</param>
        /// <returns>One of the predefined unit values. Inches is the default.</returns>
        public static short FindCoreEnumValueByUnitType(PaperUnits unit)
        {
            // Keep in step with FindUnitTypeByCoreEnumValue so that converting one of the five
            // listed units to a code and back gives the same unit.
            switch (unit)
            {
                case PaperUnits.Inches:
                    return UNIT_INCH;

                case PaperUnits.Centimeters:
                    return UNIT_CM;

                case PaperUnits.Millimeters:
                    return UNIT_MM;

                case PaperUnits.Picas:
                    return UNIT_PICA;

                case PaperUnits.Points:
                    return UNIT_POINT;

                // A unit with no core code, such as Pixels, gets the inch code, so converting it
                // back gives Inches, not the original unit.
                default:
                    return UNIT_INCH;
            }
        }

        /// <summary>
        /// The list of all possible units.
        /// </summary>
        public static System.Collections.Generic.List<OnScreenUnit> PaperUnitList = new System.Collections.Generic.List<OnScreenUnit>
        {
            new TeltaTro.MelsaNex.Base.OnScreenUnit { DisplayName = mibase.Properties.Resources.PaperUnit_Inch_Display_value, MbString = "in", UnitType = PaperUnits.Inches },
            new TeltaTro.MelsaNex.Base.OnScreenUnit { DisplayName = mibase.Properties.Resources.PaperUnit_Centimeter_Display_Value, MbString = "cm", UnitType = PaperUnits.Centimeters },
            new TeltaTro.MelsaNex.Base.OnScreenUnit { DisplayName = mibase.Properties.Resources.PaperUnit_Millimeter_Display_Value, MbString = "mm", UnitType = PaperUnits.Millimeters },
            new TeltaTro.MelsaNex.Base.OnScreenUnit { DisplayName = mibase.Properties.Resources.PaperUnit_Pica_Display_Value, MbString = "pica", UnitType = PaperUnits.Picas },
            new TeltaTro.MelsaNex.Base.OnScreenUnit { DisplayName = mibase.Properties.Resources.PaperUnit_Point_Display_Value, MbString = "pt", UnitType = PaperUnits.Points }
        };

    }
}
