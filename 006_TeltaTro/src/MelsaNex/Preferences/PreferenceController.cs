/*
 * Saves and loads ProPrefs to preferences.xml in the Preferences special folder, and reads single
 * preference values by reflection over ProPreferenceAttribute ids. GetPreference goes two levels:
 * it finds the static ProPrefs property whose id equals the segment, then finds the instance
 * property on that object whose id equals the ordinal. GetSessionPreference adds a level, starting
 * from the segment-63 object. A shared instance is created lazily by GetPreferenceController.
 */
using System;

using System.IO;


using System.Reflection;

using TeltaTro.MelsaNex;

using TeltaTro.MelsaNex.Interop;



namespace TeltaTro.MelsaNex.Preferences

{
    /// <summary>

    /// Summary description for PreferenceController.

    /// </summary>

    public class PreferenceController

    {

        #region Fields

        TeltaTro.MelsaNex.EventBroker _eventBroker;

        /// <summary>
        /// Joined to the same special folder by Save and Load, so both methods use one file.
        /// </summary>
        static string PREF_FILENAME = "preferences.xml";

        static string DOCK_STATE_FILENAME = "MIDockingWindowsState.xml";

        /// <summary>
        /// Holds the instance that GetPreferenceController creates on its first call.
        /// </summary>
        static PreferenceController _preferenceController = null;

        #endregion



        #region Constructors



        public PreferenceController()

        {

            _eventBroker = TeltaTro.MelsaNex.EventBroker.GetEventBroker();

        }



        #endregion



        #region Internal data methods



        public void Save()

        {

            SpecialFolders folder = SpecialFolders.Preferences;

            string userPrefFileName = InteropUtility.GetSpecialProFolder(folder);

            string filename = Path.Combine(userPrefFileName, PREF_FILENAME);

            ProPrefs.Save(filename);

        }



        public void Load()

        {

            SpecialFolders folder = SpecialFolders.Preferences;

            string userPrefFileName = InteropUtility.GetSpecialProFolder(folder);

            string filename = Path.Combine(userPrefFileName, PREF_FILENAME);

            ProPrefs.Load(filename);

            // Runs only after ProPrefs.Load has returned, so it sees the values just read from the
            // file.
            global::Module1.CredentialInitializePreferences();

        }



        /// <summary>
        /// Passing inherit=false means only attributes declared on the property itself count; null
        /// is returned for zero or for more than one match.
        /// </summary>
        public ProPreferenceAttribute GetProPreferenceAttribute(PropertyInfo propertyInfo)

        {

            // Retrieve custom attributes and verify we got something back         

            object[] prefAttributes = propertyInfo.GetCustomAttributes(typeof(ProPreferenceAttribute), false);



            // Ensure only one attribute found and return it            

            if ((prefAttributes != null) && (prefAttributes.Length == 1))

            {

                // Return the attribute

                return prefAttributes[0] as ProPreferenceAttribute;

            }

            return null;

        }



        /// <summary>
        /// A null result cannot be told apart from a preference whose stored value is null.
        /// </summary>
        public object GetPreference(int segment, int ordinal)

        {

            object preference = null;



            // Start with the ProPrefs object

            Type proPrefsType = typeof(ProPrefs);

            if (proPrefsType != null)

            {

                // Retrieve segment ID/Preference object

                preference = GetPreferenceValue(proPrefsType, null, BindingFlags.Public | BindingFlags.Static, segment);

                if (preference != null)

                {

                    // Retrieve the type of the Segment object

                    Type preferenceType = preference.GetType();

                    if (preferenceType != null)

                    {

                        // Verify the ordinal is  valid for this Attribute ID

                        int maxNumberOfAttrs = GetMaxNumberOfAttributes(segment);

                        // Example: segment 52 allows ordinals up to 3, so ordinal 3 is looked up
                        // and ordinal 4 returns null. The check has no lower bound, so 0 or a
                        // negative ordinal still passes.
                        if (ordinal <= maxNumberOfAttrs)

                        {

                            // Retrieve the value for that Attribute ID

                            object preferenceValue = GetPreferenceValue(preferenceType, preference, BindingFlags.Public | BindingFlags.Instance, ordinal);

                            return preferenceValue;

                        }

                    }

                }

            }



            return null;

        }



        /// <returns>System.object</returns>

        public object GetPreferenceValue(Type type, object value, BindingFlags flags, int attributeId)

        {

            // Returns the value of the first property that GetProperties lists with a matching
            // AttributeId; if two properties share an id, that order decides which one wins.
            PropertyInfo[] properties = type.GetProperties(flags);

            foreach (PropertyInfo propertyInfo in properties)

            {

                if (propertyInfo != null)

                {

                    ProPreferenceAttribute attr = GetProPreferenceAttribute(propertyInfo);

                    if ((attr != null) && (attr.AttributeId == attributeId))

                    {

                        // value is null for static properties; for instance properties it must be
                        // the object that owns them.
                        return propertyInfo.GetValue(value);

                    }

                }

            }

            return null;

        }



        /// <summary>
        /// Unlike GetPreference, this method does not check the ordinal against
        /// GetMaxNumberOfAttributes.
        /// </summary>
        public object GetSessionPreference(int segment, int ordinal)

        {

            object preference = null;

            object sessionPreference = null;

            // Start with the ProPrefs object

            Type proPrefsType = typeof(ProPrefs);

            if (proPrefsType != null)

            {

                // Retrieve segment ID/Session Preference object

                sessionPreference = GetPreferenceValue(proPrefsType, null, BindingFlags.Public | BindingFlags.Static, 63);

                if (sessionPreference != null)

                {

                    // Retrieve the type of the Session Segment object

                    Type sessionSegmentType = sessionPreference.GetType();

                    if (sessionSegmentType != null)

                    {

                        // Retrieve the value for that Attribute ID

                        preference = GetPreferenceValue(sessionSegmentType, sessionPreference, BindingFlags.Public | BindingFlags.Instance, segment);

                        if (preference != null)

                        {

                            Type preferenceType = preference.GetType();

                            // The ordinal is matched against properties of the segment object that
                            // was found inside the session object.
                            return GetPreferenceValue(preferenceType, preference, BindingFlags.Public | BindingFlags.Instance, ordinal);

                        }



                    }

                }

            }

            return null;

        }



        /// <summary>
        /// Later calls return the same instance. The constructor is public, so other instances can
        /// still be created directly.
        /// </summary>
        public static PreferenceController GetPreferenceController()

        {

            if (_preferenceController == null)

            {

                _preferenceController = new PreferenceController();

            }

            return _preferenceController;

        }



        #endregion



        #region Helper object methods



        /// <summary>

        /// Returns the max number of attributes that the segment currently has defined.

        /// NOTE: this must be set.

        /// </summary>

        /// <param name="segment">ID of the Segment attribute for which the max ordinal needs to be returned.</param>

        /// <returns></returns>

        public int GetMaxNumberOfAttributes(int segment)

        {

            // Example: segment 60 gives 21 and segment 63 gives 1.
            switch (segment)

            {

                case 50:

                    return 10;

                case 51:

                    return 8;

                case 52:

                    return 3;

                case 53:

                    return 2;

                case 54:

                    return 3;

                case 55:

                    return 2;

                case 56:

                    return 9;

                case 57:

                    return 3;

                case 58:

                    return 5;

                case 59:

                    return 3;

                case 60:

                    return 21;

                case 61:

                    return 2;

                case 62:

                    return 6;

                case 63:

                    return 1;

                default:

                    // For a segment outside 50–63, the result -1 makes GetPreference reject every
                    // ordinal of 0 or more.
                    return -1;

            }

        }

        #endregion

    }

}
