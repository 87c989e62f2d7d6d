/*
 * Builds the add-in's raster ribbon tab, adds controls to the host's first contextual tab, and
 * adds a backstage section and a preferences option; CleanUp removes them again. AddRasterTab
 * drives setup. CreateRasterTab inserts the tab and builds groups and controls depth-first from an
 * embedded XML resource through CreateChildControl and the reflective AddChildRasterControls. The
 * Create*Section methods then look those controls up by name, host WPF menus in them and wire
 * commands. One ColorViewModel is shared by both rendering groups, and its PropertyChanged
 * handlers rebuild drop-downs and captions. Host window, layer-selection and table-closing events
 * reload or reset that view model.
 */
using System;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml.Linq;
using TeltaTro.Addin.BackStage;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Addin.Commands;
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Controls.Preferences;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.Types;
using HelpTopic = TeltaTro.RasterEngine.UI.Helpers.HelpTopic;
using Strings = TeltaTro.RasterEngine.UI.Resources.Strings;

namespace TeltaTro.RasterEngine.UI.Addin
{
    /// <summary>
    /// Holds the ribbon objects it creates so CleanUp can remove them, and the shared color view
    /// model that all rendering controls and host event handlers work on.
    /// </summary>
    public class AddInRibbon 
    {
        /// <summary>
        /// Created by CreateRasterTab. It receives every XML TabGroup that is not marked
        /// contextual, and CleanUp removes it from the ribbon.
        /// </summary>
        private IRibbonTab _rasterTab;
        /// <summary>
        /// The "Rendering" group on the contextual tab, looked up in AddRasterTab after the XML has
        /// built it. CleanUp removes it from the contextual tab.
        /// </summary>
        private IRibbonControlGroup _contexualTabGroup;

        /// <summary>
        /// Stays null when the host has no contextual tab groups. AddRasterTab and any XML TabGroup
        /// marked IsContexualTab dereference it, so they need that group to exist.
        /// </summary>
        private readonly IRibbonTab _contextualStyleTab;
        private readonly RasterAddIn _thisAddIn;

        /// <summary>
        /// Set by CreateBackStageRasterTab from an `as` cast, so it is null if the inserted control
        /// is not a custom control. CleanUp removes it from the add-ins backstage tab.
        /// </summary>
        public IRibbonCustomControl AddinAdvancedAboutSection;
        /// <summary>
        /// Assigned only when IsPreferenceEnabled is true and the host returns an option tab;
        /// otherwise it stays null.
        /// </summary>
        private IRibbonButtonControl _addInOptionPreferences;
        /// <summary>
        /// Created once in CreateColorTable and reused by every later color-section call. The
        /// front-window, layer-selection and closed-tables handlers dereference it, so they need
        /// AddRasterTab to have run first.
        /// </summary>
        private ColorViewModel _colorMenuViewModel;

        #region Delegate
        
        /// <summary>
        /// Function to get the name of active raster table which is visible on the map.
        /// </summary>
        private readonly Func<string> _activefileNameExtractor = GetActiveFileName;

        /// <summary>
        ///  Function to call the /help command.
        /// </summary>
        private readonly Action<HelpTopic> _helpInvoker = x => Helpers.Helper.InvokeHelp((int) x);
        #endregion
 
        /// <summary>
        /// Only stores the add-in and picks the contextual tab. No ribbon content is created until
        /// AddRasterTab is called.
        /// </summary>
        public AddInRibbon(RasterAddIn addIn)
        {
            _thisAddIn = addIn;

            // Takes the first tab of the first contextual group; any other contextual groups or
            // tabs are ignored.
            if (MiApplication.MiApp.Ribbon.ContextualTabGroups.Count > 0)
            {
                _contextualStyleTab = MiApplication.MiApp.Ribbon.ContextualTabGroups[0].Tabs[0];
            }
        }

        /// <summary>
        /// The order here matters. The XML must build the tab and groups before the section methods
        /// look controls up by name and cast them. CreateColorSection must run before
        /// AttachEventHandlers, because the handlers use the view model it creates.
        /// </summary>
        public void AddRasterTab()
        {
            // Create Raster Tab.
            CreateRasterTab();

            // Get ContexualTab Group Groups
            _contexualTabGroup = _contextualStyleTab.Groups["Rendering"];

            // Create Color Section
            CreateColorSection(_rasterTab.Groups["Rendering"]);     
            // The second call finds _colorMenuViewModel already set and reuses it. Both the raster
            // tab's and the contextual tab's rendering controls therefore read and change the same
            // color settings.
            CreateColorSection(_contexualTabGroup);

            // Create Grid Creation section
            CreateGridCreationSection(_rasterTab.Groups["GridCreation"]);
            
            // Create Backstage Raster Tab.
            CreateBackStageRasterTab();

            // Load the look up data
            LookupDataManager.LoadLookupData();

            // Hooked only after the color view model exists, because every handler dereferences
            // it.
            AttachEventHandlers();

            // Runs last. It catches its own exceptions, so a locale failure does not undo the tab
            // built above.
            InitLocalizationCall();
            
        }

        /// <summary>
        /// Clean-up UI.
        /// </summary>
        public void CleanUp()
        {
            // Undoes AddRasterTab in reverse scope: the contextual group, the raster tab, then the
            // backstage section.
            _contextualStyleTab.Groups.Remove(_contexualTabGroup);
            MiApplication.MiApp.Ribbon.Tabs.Remove(_rasterTab);
            MiApplication.MiApp.BackStage.GetBackStageTab(BackStageTabs.AddIns).Controls.Remove(AddinAdvancedAboutSection);
            // Mirrors the condition under which CreateBackStageRasterTab added the option. The
            // null-conditional covers a host that returns no option tab.
            if (IsPreferenceEnabled)
            {
                MiApplication.MiApp.BackStage.GetBackStageOptionTab()?.RemoveOption(_addInOptionPreferences, "RasterPreferenceGroup");
            }
        }


        /// <summary>
        /// Each event is removed before it is added, so calling this more than once still leaves
        /// exactly one subscription per handler.
        /// </summary>
        private void AttachEventHandlers()
        {

            MiUtility.Instance.FrontWindowChangedEvent -= Instance_FrontWindowChangedEvent;
            MiUtility.Instance.FrontWindowChangedEvent += Instance_FrontWindowChangedEvent;

            MiUtility.Instance.LayerSelectionChangedEvent -= Instance_LayerSelectionChangedEvent;
            MiUtility.Instance.LayerSelectionChangedEvent += Instance_LayerSelectionChangedEvent;

            MiUtility.Instance.ClosedAllTablesEvent -= Instance_ClosedAllTablesEvent;
            MiUtility.Instance.ClosedAllTablesEvent += Instance_ClosedAllTablesEvent;
        }


        /// <summary>
        /// HAndle the layer selection changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_LayerSelectionChangedEvent(object sender, EventArgs e)
        {
            // GetActiveFileName prefers the selected layer's raster, so a selection change can
            // change the active file. The front-window refresh is reused to reload settings for
            // it.
            Instance_FrontWindowChangedEvent(null, null);
        }


        private void Instance_ClosedAllTablesEvent(object sender, EventArgs e)
        {
            // Clears the shared color settings once the host reports that all tables are closed.
            _colorMenuViewModel.ResetColourSettings();
        }


        #region Create Raster Controls

        /// <summary>
        /// Generic worker for every XML-built and dynamically built ribbon item. It resolves
        /// resource strings, adds the control under the group, then sets properties according to
        /// which interfaces the new control implements. It returns null when the added control is
        /// not a T, and all configuration is skipped in that case.
        /// </summary>
        private T AddChildRasterControls<T>(IControlGroup group, ControlType controlType, string name, string captionId,
            string tooltipTextId, string tooltipDescId, string largeIcon, string smallIcon, HelpTopic topicId, string keyTip = "", string tooltipDisabledDescID="", bool isLargeIconDisplay = true) where T : class, IRibbonItem
        {
            string tooltipText = Strings.ResourceManager.GetString(tooltipTextId);
            string tooltipDesc = Strings.ResourceManager.GetString(tooltipDescId);
            // The disabled tooltip is looked up only when a key is given; otherwise it is empty.
            string tooltipDisabledDesc = !string.IsNullOrEmpty(tooltipDisabledDescID)?Strings.ResourceManager.GetString(tooltipDisabledDescID):"";
            string caption = Strings.ResourceManager.GetString(captionId);
			// When no resource matches, the key itself becomes the caption. This is how field and
			// band names passed in from CreateFieldMapping and CreateBandMapping appear as-is.
			if(string.IsNullOrEmpty(caption)) {caption = captionId;}

			
            // The `as T` cast yields null when the host returns a different control type, which
            // the null check further down relies on.
            T t = group.Controls.Add(name, caption, controlType) as T;

            var teltaTroControl = t as ITeltaTroControl;
            if (teltaTroControl != null)
            {
                // Any control that implements ITeltaTroControl gets a context-help pair of the
                // "RasterHelp" key and the numeric help topic.
                teltaTroControl.ContextHelpIdentifier = new Tuple<string, int>("RasterHelp", (int)topicId);
            }


            // Tool buttons are forced to the default arrow cursor, freehand drawing mode and large
            // size. An `is` test on null is false, so this block is skipped for a null result.
            if (t is IRibbonToolButtonControl)
            {
                var button = (IRibbonToolButtonControl)t;

                button.Cursor = MiCursors.DefaultArrow;
                button.DrawMode = DrawingInputModes.Freehand;
                button.IsLarge = true;
            }


            if (t != null)
            {
                var control = t as IImageControl;
                if (control != null)
                {
                    control.LargeIcon = Helpers.Helper.GetImagePathUri(largeIcon);
                    control.SmallIcon = Helpers.Helper.GetImagePathUri(smallIcon);
                    // Gallery items keep whatever size the gallery gives them; every other image
                    // control follows isLargeIconDisplay.
                    if (!(control is IRibbonGalleryItem))
                    {
                        control.IsLarge = isLargeIconDisplay;
                    }
                }

                // A tooltip is attached only when its main text resolved. The resolved text goes
                // into ToolTipDescription and the description into ToolTipText.
                if (!string.IsNullOrEmpty((tooltipText)))
                {
                    t.ToolTip = new TeltaTroRibbonToolTip
                    {
                        ToolTipDescription = tooltipText,
                        ToolTipText = tooltipDesc,
                        ToolTipDisabledText = tooltipDisabledDesc
                    };
                }

                if (t is IRibbonGalleryItem)
                {
                    var item = (IRibbonGalleryItem)t;
                    // Gallery items do not toggle a checked state on click and are kept off the
                    // quick access toolbar.
                    item.CheckOnClick = false;
                    item.IsQatItem = false;
                }

                if (t is IRibbonSplitControl)
                {
                    var splitButton = (IRibbonSplitControl)t;
                    // Split buttons remember the last chosen command and are shown large.
                    splitButton.RememberLastCommand = true;
                    splitButton.IsLarge = true;
                }

                // keyTip is a resource key, not the key tip itself. Stack panels and custom
                // controls never get one, even when the XML supplies it.
                if (keyTip != string.Empty && !(t is IStackPanel) && !(t is IRibbonCustomControl))
                {
                    t.KeyTip = Strings.ResourceManager.GetString(keyTip);
                }
            }

            return t;
        }

        #endregion Create Raster Controls

        #region Create Raster Tab

        /// <summary>
        /// Inserts the tab right after the tab named "TabLayout", or at the end of the tab list. It
        /// then loads the embedded XML that defines the tab's groups and controls.
        /// </summary>
        private void CreateRasterTab()
        {
            var tabCount = MiApplication.MiApp.Ribbon.Tabs.Count;
            int TabLayoutIndex = 0;
            for (int ctr = 0; ctr < tabCount; ctr++)
            {
                // Stops at the first tab named "TabLayout".
                if (MiApplication.MiApp.Ribbon.Tabs[ctr].Name.Equals("TabLayout"))
                {
                    TabLayoutIndex = ctr;
                    break;
                }
            }
            // An index of 0 is treated like "not found". For example, TabLayout at index 4 puts
            // the raster tab at 5, while TabLayout at index 0 or no TabLayout appends it at
            // tabCount.
            if (TabLayoutIndex > 0)
            {
                _rasterTab = MiApplication.MiApp.Ribbon.Tabs.Insert(TabLayoutIndex + 1, "rasterTab", Strings.ResourceManager.GetString("Ribbon_RasterTab"));
                _rasterTab.KeyTip = Strings.ResourceManager.GetString("KeyTip_RasterTab");
            }
            else
            {
                _rasterTab = MiApplication.MiApp.Ribbon.Tabs.Insert(tabCount, "rasterTab", Strings.ResourceManager.GetString("Ribbon_RasterTab"));
                _rasterTab.KeyTip = Strings.ResourceManager.GetString("KeyTip_RasterTab");
            }


            // Stays null when the resource is not embedded. No groups or controls are built then,
            // and the name lookups in AddRasterTab have nothing to find.
            XDocument ribbonMenu = null;
            //Read the Ribbon XML
            using (var stream = Assembly.GetAssembly(typeof(HelpTopicProvider)).GetManifestResourceStream("TeltaTro.RasterEngine.UI.Resources.RasterRibbonMenu.xml"))
            {
                if (stream != null)
                    ribbonMenu = XDocument.Load(stream);
            }

            // Only the root's direct TabItem children are top-level entries; their own TabItem
            // children are handled by recursion.
            if (ribbonMenu?.Root != null)
            {
                //Get all the XML node 
                var tabMenuItems = ribbonMenu.Root.Elements("TabItem");

                //Create Element nested into the TabControl.
                CreateNestedElements(tabMenuItems);
            }

        }

        /// <summary>
        /// Create nested element.
        /// </summary>
        /// <param name="elementList"></param>
        /// <param name="parent"></param>
        private void CreateNestedElements(IEnumerable<XElement> elementList, object parent = null)
        {
            // Depth-first. The control returned for an element becomes the parent of its TabItem
            // children, so a TabGroup's children land in that group and a gallery's children in
            // that gallery. Top-level entries get a null parent, which only TabGroup handles.
            foreach (var el in elementList)
            {
                var addedControl = CreateChildControl(el, parent);
                if (el.HasElements)
                {
                    CreateNestedElements(el.Elements("TabItem"), addedControl);
                }
            }
        }

        private IRibbonItem CreateChildControl(XElement el, object parent = null)
        {
            // The ControlType attribute is required; a missing attribute throws here. "TabGroup",
            // "GalleryControl" and "GalleryGroup" get special handling, and every other value must
            // parse as a ControlType enum name.
            var controlTypeString = el.Attribute("ControlType").Value;

            if (controlTypeString.Equals("TabGroup"))
            {
                IRibbonControlGroup addedGroup;
                // Only the exact string "true" routes the group to the contextual tab; anything
                // else, or a missing attribute, routes it to the raster tab.
                if (el.Attribute("IsContexualTab") != null &&
                    el.Attribute("IsContexualTab").Value.Equals("true"))
                {
                    addedGroup = _contextualStyleTab.Groups.Add(el.Attribute("Name").Value,
                        Strings.ResourceManager.GetString(el.Attribute("Caption").Value));
                }
                else
                {
                    addedGroup = _rasterTab.Groups.Add(el.Attribute("Name").Value,
                        Strings.ResourceManager.GetString(el.Attribute("Caption").Value));
                }
                // Group launchers are hidden for every group built from the XML.
                addedGroup.IsLauncherVisible = false;


                // CollapsedImagePath is read without a null check, so every TabGroup element must
                // carry it. An empty value leaves the collapsed image unset.
                if (!string.IsNullOrEmpty(el.Attribute("CollapsedImagePath").Value))
                {
                    addedGroup.CollapsedImage =
                        Helpers.Helper.GetImagePathUri(el.Attribute("CollapsedImagePath").Value);
                }

                return addedGroup;
            }

            // The numeric attributes are resource keys whose string values must parse as int; the
            // defaults are 3 items, 105 wide and 120 expand height. Example: with the defaults the
            // gallery is 3 × 105 + 20 = 335 wide.
            if (controlTypeString.Equals("GalleryControl"))
            {
                return AddRasterGalleryControl((IControlGroup)parent,
                    el.Attribute("Name").Value,
                    Strings.ResourceManager.GetString(el.Attribute("Caption").Value),
                    el.Attribute("ItemCount") != null
                        ? int.Parse(Strings.ResourceManager.GetString(el.Attribute("ItemCount").Value))
                        : 3,
                    el.Attribute("ItemWidth") != null
                        ? int.Parse(Strings.ResourceManager.GetString(el.Attribute("ItemWidth").Value))
                        : 105,
                    el.Attribute("ExpandHeight") != null
                        ? int.Parse(Strings.ResourceManager.GetString(el.Attribute("ExpandHeight").Value))
                        : 120,
                    el.Attribute("KeyTip") != null ? el.Attribute("KeyTip").Value : string.Empty,
                   el.Attribute("HelpTopicID") != null
                    ? (HelpTopic)Enum.Parse(typeof(HelpTopic), el.Attribute("HelpTopicID").Value)
                    : HelpTopic.HelpChildren

                    );
            }

            // The parent must be a gallery control. Each group also adds a filter named by its
            // caption, after the "All" filter that AddRasterGalleryControl added. FilterIndex
            // pairs 0 with the group count after adding, so the first group gets {0, 1} and the
            // second {0, 2}, matching the filter positions.
            if (controlTypeString.Equals("GalleryGroup"))
            {
                var galleryGroup = (parent as IRibbonGalleryControl).Groups.Add(el.Attribute("Name").Value,
                    Strings.ResourceManager.GetString(el.Attribute("Caption").Value)) as IRibbonGalleryGroup;
                (parent as IRibbonGalleryControl)?.AddFilter(Strings.ResourceManager.GetString(el.Attribute("Caption").Value));
                galleryGroup.FilterIndex = new[] { 0, (parent as IRibbonGalleryControl).Groups.Count };
                return galleryGroup;
            }

            // Any other ControlType string must be a valid enum name, or Enum.Parse throws.
            var controlType = (ControlType)Enum.Parse(typeof(ControlType), controlTypeString);
            Type ribbonItemType = null;
            // Picks the interface that AddChildRasterControls is closed over. Types not listed,
            // such as GalleryControl, fall back to the button interface.
            switch (controlType)
            {
                case ControlType.Button:
                    ribbonItemType = typeof(IRibbonButtonControl);
                    break;
                case ControlType.GalleryItem:
                    ribbonItemType = typeof(IRibbonGalleryItem);
                    break;
                case ControlType.ToolButton:
                    ribbonItemType = typeof(IRibbonToolButtonControl);
                    break;
                case ControlType.StackPanel:
                    ribbonItemType = typeof(IStackPanel);
                    break;
                case ControlType.Control:
                    ribbonItemType = typeof(IRibbonCustomControl);
                    break;
                case ControlType.SplitButton:
                    ribbonItemType = typeof(IRibbonSplitControl);
                    break;
                case ControlType.DropDownButton:
                    ribbonItemType = typeof(IRibbonDropDownControl);
                    break;
                default:
                    ribbonItemType = typeof(IRibbonButtonControl);
                    break;
            }

            // The item type is known only at run time, so the private generic method is closed
            // over it by reflection. NonPublic | Instance is required for GetMethod to find a
            // private instance method.
            var methodInfo = typeof(AddInRibbon).GetMethod(nameof(AddChildRasterControls), BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(ribbonItemType);
            // The array is matched by position to AddChildRasterControls' parameters, so its order
            // must follow that signature. Missing attributes become empty strings, HelpChildren,
            // or a large icon when IsLargeIcon is absent.
            var addedControl = methodInfo.Invoke(this,
                new object[]
                {
                    parent,
                    (ControlType) Enum.Parse(typeof(ControlType), el.Attribute("ControlType").Value),
                    el.Attribute("Name") != null ? el.Attribute("Name").Value : string.Empty,
                    el.Attribute("Caption") != null ? el.Attribute("Caption").Value : string.Empty,
                    el.Attribute("ToolTipText") != null ? el.Attribute("ToolTipText").Value : string.Empty,
                    el.Attribute("ToolTipDesc") != null ? el.Attribute("ToolTipDesc").Value : string.Empty,
                    el.Attribute("LargeIcon") != null ? el.Attribute("LargeIcon").Value : string.Empty,
                    el.Attribute("SmallIcon") != null ? el.Attribute("SmallIcon").Value : string.Empty,
                    el.Attribute("HelpTopicID") != null? (HelpTopic) Enum.Parse(typeof(HelpTopic), el.Attribute("HelpTopicID").Value): HelpTopic.HelpChildren,
                    el.Attribute("KeyTip") != null ? el.Attribute("KeyTip").Value :string.Empty,
                    el.Attribute("ToolTipDisabledDesc") != null ? el.Attribute("ToolTipDisabledDesc").Value : "",
                    el.Attribute("IsLargeIcon") == null  || el.Attribute("IsLargeIcon").Value == "true"
                });

            // When IsRoutedButtonControl is "true", a second plain button is added to the same
            // parent with the name from ButtonControlName and the same texts and icons. Its return
            // value is not kept, so the command wiring below applies only to the first control.
            if (el.Attribute("IsRoutedButtonControl")!= null && el.Attribute("IsRoutedButtonControl").Value.Equals("true"))
            {
                AddChildRasterControls<IRibbonButtonControl>((IControlGroup) parent, ControlType.Button,
                    el.Attribute("ButtonControlName") != null
                        ? el.Attribute("ButtonControlName").Value
                        : string.Empty,
                    el.Attribute("Caption") != null
                        ? el.Attribute("Caption").Value
                        : string.Empty,
                    el.Attribute("ToolTipText") != null
                        ? el.Attribute("ToolTipText").Value
                        : string.Empty,
                    el.Attribute("ToolTipDesc") != null
                        ? el.Attribute("ToolTipDesc").Value
                        : string.Empty,
                    el.Attribute("LargeIcon") != null
                        ? el.Attribute("LargeIcon").Value
                        : string.Empty,
                    el.Attribute("SmallIcon") != null
                        ? el.Attribute("SmallIcon").Value
                        : string.Empty,
                    el.Attribute("HelpTopicID") != null
                        ? (HelpTopic) Enum.Parse(typeof(HelpTopic), el.Attribute("HelpTopicID").Value)
                        : HelpTopic.HelpChildren,
                    el.Attribute("KeyTip") != null ? el.Attribute("KeyTip").Value : string.Empty,
                    el.Attribute("ToolTipDisabledDesc") != null ? el.Attribute("ToolTipDisabledDesc").Value : "",
                    el.Attribute("IsLargeIcon") == null ||
                    el.Attribute("IsLargeIcon").Value == "true");
            }

            // The Command attribute names a class in the Commands namespace. A generic form taking
            // one type argument is tried first and closed over the item type. Its constructor
            // receives the add-in, the application and the control, and the instance is not kept
            // here.
            if (addedControl is ICommandControl)
            {
                if (el.Attribute("Command") != null)
                {
                    // Custom controls never get a command from the XML.
                    if (ribbonItemType != typeof(IRibbonCustomControl))
                    {
                        // Type.GetType with a namespace-qualified name and no assembly name
                        // searches only the calling assembly and the core library, so the command
                        // classes must live in this assembly.
                        Type command = Type.GetType("TeltaTro.RasterEngine.UI.Addin.Commands." + el.Attribute("Command").Value + "`1");
                        if (command != null)
                        {
                            Activator.CreateInstance(command.MakeGenericType(ribbonItemType), _thisAddIn, MiApplication.MiApp, addedControl);
                        }
                        else
                        {
                            // Non-generic fallback: the class needs a parameterless constructor
                            // and must implement ICommand, or the cast throws. It is wrapped in a
                            // contract adapter and assigned to the control. A name that resolves
                            // to neither form is ignored.
                            command = Type.GetType("TeltaTro.RasterEngine.UI.Addin.Commands." + el.Attribute("Command").Value);
                            if (command != null)
                            {
                                var cmdHandler = Activator.CreateInstance(command);
                                ((ICommandControl)addedControl).Command = CommandAdapters.ViewToContractAdapter((ICommand)cmdHandler);
                            }
                        }
                    }
                }
            }

            // Returned so CreateNestedElements can pass it as parent to nested elements.
            return (IRibbonItem) addedControl;
        }

        /// <summary>
        /// Adds an inline gallery, 70 high, whose width fits itemCount items plus 20. Its first
        /// filter is the localized "All" entry, which the index pairs set in CreateChildControl
        /// rely on. A null result from the `as` cast skips all configuration and is returned as is.
        /// </summary>
        private IRibbonGalleryControl AddRasterGalleryControl(IControlGroup parentControl, string name, string caption, int itemCount, int itemWidth, int expandHeight, string keyTip, HelpTopic helpTopic, int itemHeight= 30)
        {
            var galleryCtrl = parentControl.Controls.Add(name, caption, ControlType.GalleryControl) as IRibbonGalleryControl;
            if (galleryCtrl != null)
            {
                galleryCtrl.Inline = true;
                galleryCtrl.IsLarge = false;
                galleryCtrl.IsMenuIconBarEnabled = true;
                galleryCtrl.IsManipulationEnabled = true;
                galleryCtrl.Width = itemCount * itemWidth + 20;
                galleryCtrl.Height = 70;
                galleryCtrl.ItemWidth = itemWidth;
                galleryCtrl.ItemHeight = itemHeight;
                galleryCtrl.ExpandHeight = expandHeight;
                galleryCtrl.AddFilter(Strings.ResourceManager.GetString("Ribbon_Group_All"));

                galleryCtrl.KeyTip = Strings.ResourceManager.GetString(keyTip);

                // Help context
                var help = new Tuple<string, int>("RasterHelp", (int)helpTopic);
                // Uses the same "RasterHelp" and topic-number pair as AddChildRasterControls.
                galleryCtrl.ContextHelpIdentifier = help;
            }
            return galleryCtrl;
        }

        #endregion Create Raster Tab

        #region Raster Table Style Tab

        /// <summary>
        /// Create both Rendering group and Contextual Rendering Group
        /// For color section buttons
        /// </summary>
        /// <param name="tabGroup"></param>
        private void CreateColorSection(IRibbonControlGroup tabGroup)
        {
            // CreateColorTable must come first, because it creates _colorMenuViewModel, which the
            // later calls take as an argument. The hill-shading call uses its own view model.
            CreateColorTable(tabGroup);
            CreateColorStrech(tabGroup,_colorMenuViewModel);
            CreateHillShading(tabGroup);
            CreateFieldMapping(tabGroup, _colorMenuViewModel);
            CreateDisplayMode(tabGroup, _colorMenuViewModel);
            CreateBandMapping(tabGroup, _colorMenuViewModel);
        }

        /// <summary>
        /// Starts the field drop-down disabled. It subscribes a handler that captures this group's
        /// controls, so the raster and contextual groups each keep their own copy in sync with the
        /// shared view model.
        /// </summary>
        private void CreateFieldMapping(IRibbonControlGroup tabGroup, ColorViewModel viewModel)
        {
            var spbtnfield = (IRibbonDropDownControl)tabGroup.Controls["FieldMapping"];
            spbtnfield.Enabled = false;
            spbtnfield.IsLarge = true;
            spbtnfield.HorizontalAlignment = HorizontalAlignment.Left;
            spbtnfield.VerticalAlignment = VerticalAlignment.Top;

            viewModel.PropertyChanged += ((sender, e) =>
            {
                if (e.PropertyName.Equals("FieldItemSource"))
                {
                    // The sibling drop-downs are looked up on each event; the XML must give this
                    // group controls named "DisplayMode" and "PseudoBandMapping".
                    var psbtnDisplayMode = (IRibbonDropDownControl)tabGroup.Controls["DisplayMode"];
                    var spbtnPseudoBand = (IRibbonDropDownControl) tabGroup.Controls["PseudoBandMapping"];
                    // Old field buttons are removed before rebuilding, so each FieldItemSource
                    // change replaces the list rather than appending to it.
                    spbtnfield.Controls.Clear();

                    // i counts the buttons added. It supplies the names btn0, btn1 and so on, and
                    // the single-field check below.
                    int i = 0;
                    if (viewModel.FieldItemSource != null)
                    {
                        spbtnfield.Enabled = true;
                        foreach (var item in viewModel.FieldItemSource)
                        {
                            var fieldIcon = GetRasterFieldIcon(item.Type);
                            // At least one field makes the display-mode and band drop-downs
                            // usable.
                            if (!psbtnDisplayMode.Enabled)
                            {
                                psbtnDisplayMode.Enabled = true;
                            }

                            if (!spbtnPseudoBand.Enabled)
                            {
                                spbtnPseudoBand.Enabled = true;
                            }
                            // item.Name goes in as the caption key, so a field name with no
                            // matching resource is shown unchanged.
                            var child = this.AddChildRasterControls<IRibbonButtonControl>(spbtnfield, ControlType.Button,
                                $"btn{i}", item.Name, string.Empty, string.Empty, fieldIcon[0], fieldIcon[1], HelpTopic.HelpChildren, isLargeIconDisplay: false);

                            child.Width = 150;
                            // Tag and CommandParameter both hold the item's position in
                            // FieldItemSource. The SelectedFieldInfo branch later finds the button
                            // to highlight by this Tag.
                            child.Tag = viewModel.FieldItemSource.IndexOf(item);
                            child.CommandParameter = viewModel.FieldItemSource.IndexOf(item);
                            child.Command = CommandAdapters.ViewToContractAdapter(viewModel.FieldMappingCommand);
                            i++;
                        }
                    }
                    else
                    {
                        // A null source resets all three drop-downs to their disabled default
                        // icons and captions.
                        spbtnfield.Enabled = false;
                        spbtnfield.SmallIcon = Helpers.Helper.GetImagePathUri("fieldMapping_16x16.png");
                        spbtnfield.LargeIcon = Helpers.Helper.GetImagePathUri("fieldMapping_32x32.png");
                        spbtnfield.Caption = Strings.ResourceManager.GetString("Ribbon_ColorMenu_FieldMapping");

                        psbtnDisplayMode.Enabled = false;
                        psbtnDisplayMode.LargeIcon = Helpers.Helper.GetImagePathUri("displayMode_32x32.png");
                        psbtnDisplayMode.SmallIcon = Helpers.Helper.GetImagePathUri("displayMode_16x16.png");
                        psbtnDisplayMode.Caption = Strings.ResourceManager.GetString("Ribbon_ColorMenu_DisplayMode");

                        spbtnPseudoBand.Enabled = false;
                        spbtnPseudoBand.Caption = Strings.ResourceManager.GetString("Ribbon_ColorMenu_BandMapping");
                    }

                    // With exactly one field, its command runs at once, so that field is applied
                    // without a click. With two or more fields the user picks, and in the null
                    // branch i is always 0.
                    if (i == 1)
                    {
                        ((IRibbonButtonControl)spbtnfield.Controls[0]).Command.Execute(
                            ((IRibbonButtonControl)spbtnfield.Controls[0]).CommandParameter);
                    }
                }

                else if (e.PropertyName.Equals("SelectedFieldInfo"))
                {
                    // GetRasterFieldIcon returns {small, large}, so icon[0] is the 16×16 image. A
                    // null SelectedFieldInfo would throw here, so the view model must raise this
                    // only with a field set.
                    var icon = GetRasterFieldIcon(viewModel.SelectedFieldInfo.Type);
                    spbtnfield.SmallIcon = Helpers.Helper.GetImagePathUri(icon[0]);
                    spbtnfield.LargeIcon = Helpers.Helper.GetImagePathUri(icon[1]);
                    spbtnfield.Caption = GetDisplaySplitCaption(viewModel.SelectedFieldInfo.Name);
                    foreach (var item in spbtnfield.Controls)
                        ((IRibbonButtonControl)item).IsSelected = false;

                    // Single requires exactly one button whose Tag equals the selected field's
                    // index; it throws when none matches.
                    var selectedButton = spbtnfield.Controls.Cast<IRibbonButtonControl>().Single(x => ((int)x.Tag).Equals(viewModel.FieldItemSource.IndexOf(viewModel.SelectedFieldInfo)));
                    selectedButton.IsSelected = true;
                }
            });
        }

        /// <summary>
        /// Starts the single-band drop-down disabled and rebuilds it from BandItemSource, filtered
        /// by the selected field's type. It also builds the RGB band-mapping stack, which stays
        /// collapsed until RGB display mode is chosen.
        /// </summary>
        private void CreateBandMapping(IRibbonControlGroup tabGroup, ColorViewModel viewModel)
        {
            var spbtnPseudoBand = (IRibbonDropDownControl)tabGroup.Controls["PseudoBandMapping"];
            spbtnPseudoBand.Enabled = false;
            spbtnPseudoBand.HorizontalAlignment = HorizontalAlignment.Left;
            spbtnPseudoBand.VerticalAlignment = VerticalAlignment.Top;

            viewModel.PropertyChanged += ((sender, e) =>
            {
                if (e.PropertyName.Equals("BandItemSource"))
                {
                    spbtnPseudoBand.Controls.Clear();

                    int i = 0;

                    if (viewModel.BandItemSource != null)
                    {
                        foreach (var item in viewModel.BandItemSource)
                        {
                            // Filter: a Color field keeps Numeric bands, or any band when there is
                            // only one. Continuous and Classified fields keep Numeric and
                            // Undefined bands. Any other field type, such as Mixed, keeps none.
                            // SelectedFieldInfo must be set whenever BandItemSource is non-null.
                            if (viewModel.SelectedFieldInfo.Type.Equals(RasterFieldType.Color) && (item.BandType.Equals(RasterBandType.Numeric) || viewModel.BandItemSource.Count == 1))
                            { }
                            else if ((viewModel.SelectedFieldInfo.Type.Equals(RasterFieldType.Continuous) || viewModel.SelectedFieldInfo.Type.Equals(RasterFieldType.Classified)) && (item.BandType.Equals(RasterBandType.Numeric) || item.BandType.Equals(RasterBandType.Undefined)))
                            { }
                            else continue;

                            // Only enabled once a band passes the filter, so a list with no usable
                            // band leaves the drop-down disabled.
                            if (!spbtnPseudoBand.Enabled)
                            {
                                spbtnPseudoBand.Enabled = true;
                            }


                            var child = this.AddChildRasterControls<IRibbonButtonControl>(spbtnPseudoBand, ControlType.Button,
                                $"btn{i}", item.Name, string.Empty, string.Empty, string.Empty, string.Empty,
                                 HelpTopic.HelpChildren, isLargeIconDisplay: false);

                            child.Width = 150;
                            child.Tag = viewModel.BandItemSource.IndexOf(item);
                            child.CommandParameter = viewModel.BandItemSource.IndexOf(item);
                            child.Command = CommandAdapters.ViewToContractAdapter(viewModel.PseudoBandMappingCommand);
                            i++;
                        }

                        // Unlike the field list, the first listed band is applied whenever at
                        // least one band passes the filter, not only when there is exactly one.
                        if (i > 0)
                        {
                            ((IRibbonButtonControl)spbtnPseudoBand.Controls[0]).Command.Execute(((IRibbonButtonControl)spbtnPseudoBand.Controls[0]).CommandParameter);
                        }
                    }
                    else
                    {
                        // A null source disables the drop-down and restores its default caption.
                        spbtnPseudoBand.Enabled = false;
                        spbtnPseudoBand.Caption = Strings.ResourceManager.GetString("Ribbon_ColorMenu_BandMapping");
                    }
                }
                else if (e.PropertyName.Equals("SelectedPseudoBandInfo"))
                {
                    // A null SelectedPseudoBandInfo would throw here.
                    spbtnPseudoBand.Caption = GetDisplaySplitCaption(viewModel.SelectedPseudoBandInfo.Name);

                    foreach (var item in spbtnPseudoBand.Controls)
                        ((IRibbonButtonControl)item).IsSelected = false;

                    // FirstOrDefault rather than Single, because the selected band may have been
                    // filtered out and have no button; nothing is then highlighted.
                    var selectedButton = spbtnPseudoBand.Controls.Cast<IRibbonButtonControl>().FirstOrDefault(x => ((int)x.Tag).Equals(viewModel.BandItemSource.IndexOf(viewModel.SelectedPseudoBandInfo)));
                    if (selectedButton != null)
                        selectedButton.IsSelected = true;
                }
            });

            // The XML must give this group an "RgbBandMapping" stack panel holding
            // "CustomBandMapping" and "ButtonBandMapping".
            var stackMenuGroup = (IStackPanel)tabGroup.Controls["RgbBandMapping"];
            var stackMenu = (IRibbonCustomControl)stackMenuGroup.Controls["CustomBandMapping"];
            var rgbBandButton = (IRibbonButtonControl)stackMenuGroup.Controls["ButtonBandMapping"];

            stackMenuGroup.Width = 50;
            stackMenuGroup.Orientation = Orientation.Horizontal;
            stackMenuGroup.HorizontalAlignment = HorizontalAlignment.Left;

            // The hosted control is kept 1 wide. The visible button's proxy command focuses it and
            // toggles its popup instead.
            stackMenu.Width = 1;
            var colorBandMapping = new ColorBandMapping { DataContext = viewModel.RgbBandMappingVm, Height = 16 };

            var customCommand = new ProxyCommandForCustomControl<IRibbonButtonControl>(_thisAddIn, MiApplication.MiApp, rgbBandButton);
           
            customCommand.ProxyToCustomControl +=
                (o, e) =>
                {
                    colorBandMapping.Focus();
                    colorBandMapping.ToggleColorPopup(false);
                };

            // The button is only enabled while CanExecuteRgbSplitMenuCommand finds an image raster
            // with a suitable field.
            customCommand.CanExecuteValidator = CanExecuteRgbSplitMenuCommand;
            
            rgbBandButton.Command = CommandAdapters.ViewToContractAdapter(customCommand);

            // The WPF control is wrapped as a native-handle contract so it can be hosted in the
            // host's ribbon across the add-in boundary.
            var supportedContent = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(colorBandMapping));
            stackMenu.SetContent(supportedContent);

            // Hidden at first; CreateDisplayMode shows it only when the render style is Rgb.
            stackMenuGroup.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Each of the three display-mode buttons carries its RenderStyleType as both
        /// CommandParameter and Tag, and all share DisplayModeCommand. The handler updates the
        /// drop-down face and switches between the single-band drop-down and the RGB stack.
        /// </summary>
        private void CreateDisplayMode(IRibbonControlGroup tabGroup, ColorViewModel viewModel)
        {
            var displaySplit = (IRibbonDropDownControl)tabGroup.Controls["DisplayMode"];
            var pseudoBtn = (IRibbonButtonControl)displaySplit.Controls["PseudoDisplayMode"];
            var rgbBtn = (IRibbonButtonControl)displaySplit.Controls["RgbDisplayMode"];
            var classifiedBtn = (IRibbonButtonControl)displaySplit.Controls["ClassifiedDisplayMode"];
            displaySplit.Enabled = false;
            displaySplit.HorizontalAlignment = HorizontalAlignment.Left;
            displaySplit.VerticalAlignment = VerticalAlignment.Top;

            pseudoBtn.CommandParameter = RenderStyleType.PseudoColor;
            pseudoBtn.Tag = RenderStyleType.PseudoColor;
            pseudoBtn.Command = CommandAdapters.ViewToContractAdapter(viewModel.DisplayModeCommand);

            rgbBtn.CommandParameter = RenderStyleType.Rgb;
            rgbBtn.Tag = RenderStyleType.Rgb;
            rgbBtn.Command = CommandAdapters.ViewToContractAdapter(viewModel.DisplayModeCommand);

            classifiedBtn.CommandParameter = RenderStyleType.Classified;
            classifiedBtn.Tag = RenderStyleType.Classified;
            classifiedBtn.Command = CommandAdapters.ViewToContractAdapter(viewModel.DisplayModeCommand);

            viewModel.PropertyChanged += ((sender, e) =>
            {
                if (e.PropertyName.Equals("SelectedRenderStyleType"))
                {
                    // The drop-down is enabled on the first render-style change and is not
                    // disabled here again.
                    displaySplit.Enabled = true;
                    var pseudoBandMapping = (IRibbonDropDownControl)tabGroup.Controls["PseudoBandMapping"];
                    var rgbBandMappingGroup = tabGroup.Controls["RgbBandMapping"];

                    // PseudoColor and Classified show the single-band drop-down, and Rgb shows the
                    // RGB stack. A style value not listed leaves the icon, caption and visibility
                    // unchanged.
                    switch (viewModel.SelectedRenderStyleType)
                    {
                        case RenderStyleType.PseudoColor:
                            displaySplit.LargeIcon = Helpers.Helper.GetImagePathUri("pseudoDisplay_32x32.png");
                            displaySplit.SmallIcon = Helpers.Helper.GetImagePathUri("pseudoDisplay_16x16.png");
                            displaySplit.Caption =GetDisplaySplitCaption(Strings.ResourceManager.GetString("Ribbon_Button_PseudoDisplayMode"));
                            pseudoBandMapping.Visibility = Visibility.Visible;
                            rgbBandMappingGroup.Visibility = Visibility.Collapsed;
                            break;
                        case RenderStyleType.Rgb:
                            displaySplit.LargeIcon = Helpers.Helper.GetImagePathUri("rgbDisplay_32x32.png");
                            displaySplit.SmallIcon = Helpers.Helper.GetImagePathUri("rgbDisplay_16x16.png");
                            displaySplit.Caption = GetDisplaySplitCaption(Strings.ResourceManager.GetString("Ribbon_Button_RgbDisplayMode"));
                            pseudoBandMapping.Visibility = Visibility.Collapsed;
                            rgbBandMappingGroup.Visibility = Visibility.Visible;
                            break;
                        case RenderStyleType.Classified:
                            displaySplit.LargeIcon = Helpers.Helper.GetImagePathUri("classifiedDisplay_32x32.png");
                            displaySplit.SmallIcon = Helpers.Helper.GetImagePathUri("classifiedDisplay_16x16.png");
                            displaySplit.Caption = GetDisplaySplitCaption(Strings.ResourceManager.GetString("Ribbon_Button_ClassifiedDisplayMode"));
                            pseudoBandMapping.Visibility = Visibility.Visible;
                            rgbBandMappingGroup.Visibility = Visibility.Collapsed;
                            break;
                    }

                    foreach (var item in displaySplit.Controls)
                        ((IRibbonButtonControl)item).IsSelected = false;

                    // Single requires exactly one of the three buttons to carry the selected style
                    // in its Tag; otherwise it throws.
                    var selectedButton = displaySplit.Controls.Cast<IRibbonButtonControl>().Single(x => ((RenderStyleType)x.Tag).Equals(viewModel.SelectedRenderStyleType));
                    selectedButton.IsSelected = true;
                }
            });

        }

        /// <summary>
        /// Adding Color Table Widget
        /// </summary>
        /// <param name="tabGroup"></param>
        private void CreateColorTable(IRibbonControlGroup tabGroup)
        {
            // The XML must give this group a "ColorTableContainer" stack panel holding
            // "CustomColorTable" and "ButtonColorTable".
            var stackMenuGroup = (IStackPanel)tabGroup.Controls["ColorTableContainer"];
            var stackMenu = (IRibbonCustomControl)stackMenuGroup.Controls["CustomColorTable"];
            var advColorButton = (IRibbonButtonControl)stackMenuGroup.Controls["ButtonColorTable"];

            stackMenuGroup.Orientation = Orientation.Horizontal;
            stackMenuGroup.HorizontalAlignment = HorizontalAlignment.Left;

            // Fixed width, so the button's caption can show a color-table name.
            stackMenuGroup.Width = 120;

            stackMenu.Width = 1;
            var colordropdown = new ColorMenuControl { Height = 16 };

            var customCommand = new ProxyCommandForCustomControl<IRibbonButtonControl>(_thisAddIn,MiApplication.MiApp, advColorButton);
            customCommand.ProxyToCustomControl += (o, e) =>
            {
                colordropdown.Focus();
                colordropdown.ToggleColorPopup(false);
            };
             
            customCommand.CanExecuteValidator = CanExecuteColorTable;
            advColorButton.Command = CommandAdapters.ViewToContractAdapter(customCommand);

            // The command is created without a control and only handed to the view model.
            AdvColorOptionsCommand<IRibbonButtonControl> advColorOptionsCommand = new AdvColorOptionsCommand<IRibbonButtonControl>(_thisAddIn,MiApplication.MiApp, null);
            // The `??` keeps one view model for both color sections. The first call creates it and
            // the second reuses it.
            _colorMenuViewModel = _colorMenuViewModel ?? new ColorViewModel(advColorOptionsCommand) { HelpInvoker = _helpInvoker };

            // Added once per call, so each group's color button follows the same view model. With
            // the preference on, the caption becomes the active table's name cut to 15 characters
            // plus "...". For example, "Elevation Spectrum Blue" becomes "Elevation Spect...".
            // With it off, every property change resets the caption to the localized default.
            _colorMenuViewModel.PropertyChanged += (sender, e) =>
              {
                  if (PreferenceProvider.ShowColorNameEnabled)
                  {
                      if (e.PropertyName.Equals("ActiveColorTable"))
                      {
                          if (((ColorViewModel) sender).ActiveColorTable != null)
                          {
                              var sNameText = ((ColorViewModel) sender).ActiveColorTable.DisplayName;
                              var sDispName = sNameText.Substring(0, (sNameText.Length < 15) ? sNameText.Length : 15);
                              if (sNameText != sDispName) sDispName += "...";
                              advColorButton.Caption = sDispName;
                          }
                      }
                  }
                  else
                  {
                      advColorButton.Caption = Strings.ResourceManager.GetString("Ribbon_Color");
                  }
              };
              
             // The same view model instance also backs the color-stretch menu and all field, band
             // and display-mode handlers.
             colordropdown.DataContext = _colorMenuViewModel;

            // Insulate the WPF control outside the AppDomain
            var contract = FrameworkElementAdapters.ViewToContractAdapter(colordropdown);
            // Wrapped the same way as the band-mapping control above, so the host ribbon can show
            // it.
            var supportedContent = new NativeHandleContractInsulator(contract);
            stackMenu.SetContent(supportedContent);

        }


        /// <summary>
        /// Adding ColorStretch Widget
        /// </summary>
        /// <param name="tabGroup"></param>
        private void CreateColorStrech(IRibbonControlGroup tabGroup, ColorViewModel colorMenuViewModel)
        {
            // The XML must give this group a "ColorStretchContainer" stack panel holding
            // "CustomColorStretch" and "ButtonColorStretch".
            var stackMenuGroup = (IStackPanel)tabGroup.Controls["ColorStretchContainer"];
            var stackMenu = (IRibbonCustomControl)stackMenuGroup.Controls["CustomColorStretch"];
            var advColorButton = (IRibbonButtonControl)stackMenuGroup.Controls["ButtonColorStretch"];

            // The menu is kept at 1 high and 1 wide, and only its popup, opened through the
            // button, is used.
            var colorstretchmenu = new ColorStretchMenuControl { Height = 1 };
            stackMenuGroup.Orientation = Orientation.Horizontal;
            stackMenu.Width = 1;

            var customCommand = new ProxyCommandForCustomControl<IRibbonButtonControl>(_thisAddIn, MiApplication.MiApp, advColorButton);
            customCommand.ProxyToCustomControl += (o, e) =>
            {
                colorstretchmenu.Focus();
                colorstretchmenu.ToggleColorStretchPopup();
            };

            // Enabled only when the active file accepts render-style changes.
            customCommand.CanExecuteValidator = CanExecuteColorStretchWidget;
            advColorButton.Command = CommandAdapters.ViewToContractAdapter(customCommand);

            colorstretchmenu.DataContext = colorMenuViewModel;
            // Insulate the WPF control outside the AppDomain.
            var contract = FrameworkElementAdapters.ViewToContractAdapter(colorstretchmenu);
            var supportedContent = new NativeHandleContractInsulator(contract);
            stackMenu.SetContent(supportedContent);
        }

        /// <summary>
        /// Built like the color table: a tiny hosted menu whose popup is toggled by a button. It
        /// has its own view model rather than the shared color one, and it reuses
        /// CanExecuteColorTable.
        /// </summary>
        private void CreateHillShading(IRibbonControlGroup tabGroup)
        {
            var stackMenuGroup = (IStackPanel)tabGroup.Controls["HillshadeContainer"];
            var stackMenu = (IRibbonCustomControl)stackMenuGroup.Controls["CustomHillShade"];
            var advColorButton = (IRibbonButtonControl)stackMenuGroup.Controls["ButtonHillShade"];

            stackMenuGroup.Orientation = Orientation.Horizontal;
            stackMenu.Width = 1;

            var hillShadeMenu = new HillShadeMenu();

            var customCommand = new ProxyCommandForCustomControl<IRibbonButtonControl>(_thisAddIn, MiApplication.MiApp, advColorButton);
            customCommand.ProxyToCustomControl += (o, e) =>
            {
                hillShadeMenu.Focus();
                hillShadeMenu.ToggleHillShadePopup();
            };


            // Sharing CanExecuteColorTable means checking this button can also refresh the shared
            // color view model when the active file has changed.
            customCommand.CanExecuteValidator = CanExecuteColorTable;
            advColorButton.Command = CommandAdapters.ViewToContractAdapter(customCommand);

            var command = new HillShadeCommand<IRibbonButtonControl>(_thisAddIn, MiApplication.MiApp, null);
            // The view model gets the active raster name delegate, the host command executor and
            // the help invoker as delegates rather than calling this class directly.
            HillShadeMenuVm viewmodel = new HillShadeMenuVm(command) { ActiveFileNameExtractor = _activefileNameExtractor, ExecuteMapBasicCommand = MiMapBasicUtility.ExecuteMapBasicCommand, HelpInvoker = _helpInvoker};

            hillShadeMenu.DataContext = viewmodel;

            // Insulate the WPF control outside AppDomain
            var contract = FrameworkElementAdapters.ViewToContractAdapter(hillShadeMenu);
            var supportedContent = new NativeHandleContractInsulator(contract);
            stackMenu.SetContent(supportedContent);
        }

        #endregion Raster Table Style Tab

        #region Helper methods

        /// <summary>
        /// This event handler is responsible to update the ColourSettings window data when the TeltaTro frontwindow changes,
        /// So developer dont need to worry about direct Viewmodel update. Look change TO layer change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_FrontWindowChangedEvent(object sender, IWindowInfo e)
        {
            // Unsubscribe
            _colorMenuViewModel.PropertyChanged -= ColorMenuViewModel_PropertyChanged;
            // Both view models are unhooked while settings for the new file load. Property changes
            // raised during loading then do not reach PropertyChangeHandler and are not saved
            // back. Removing before adding also keeps a single subscription.
            _colorMenuViewModel.RgbBandMappingVm.PropertyChanged -= ColorMenuViewModel_PropertyChanged;
            var filename = GetActiveFileName();
            _colorMenuViewModel.SetActiveRenderSettings(filename);
            // Resubscribe
            _colorMenuViewModel.PropertyChanged += ColorMenuViewModel_PropertyChanged;
            _colorMenuViewModel.RgbBandMappingVm.PropertyChanged += ColorMenuViewModel_PropertyChanged;
        }

        /// <summary>
        /// Ignores the sender, so changes raised by RgbBandMappingVm are judged against the color
        /// view model's render style.
        /// </summary>
        private void ColorMenuViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            PropertyChangeHandler(_colorMenuViewModel, e);
        }

        /// <summary>
        /// ColorMenuViewModel property change event
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="e"></param>
        private void PropertyChangeHandler(ColorViewModel viewModel, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Saves only meaningful changes. A render-style change saves as RenderStyle. A
            // pseudo-band change saves only outside Rgb mode, and red, green or blue band changes
            // only in Rgb mode. For example, RedBandInfo changing while in PseudoColor mode is
            // ignored.
            string[] singleBandPropertName = new string[]{"SelectedPseudoBandInfo"};
            string[] rgbSplitPropertyNames = new string[]{"RedBandInfo", "GreenBandInfo", "BlueBandInfo"};

            if (e.PropertyName.Equals("SelectedRenderStyleType") || (singleBandPropertName.Contains(e.PropertyName) && !viewModel.SelectedRenderStyleType.Equals(RenderStyleType.Rgb)) || (rgbSplitPropertyNames.Contains(e.PropertyName) && viewModel.SelectedRenderStyleType.Equals(RenderStyleType.Rgb)))
            {
                viewModel.SaveRenderSettings(e.PropertyName.Equals("SelectedRenderStyleType") ? ColorChangeType.RenderStyle : ColorChangeType.SettingsChanged);
            }
   
        }
        
        /// <summary>
        /// A can-execute check that also reloads the shared view model when the active file differs
        /// from the one it holds. Buttons that use this check therefore keep the color settings
        /// current.
        /// </summary>
        private bool CanExecuteColorTable()
        {
            string activefile = GetActiveFileName();
            if (_colorMenuViewModel != null && activefile != _colorMenuViewModel.ActiveFileName)
            {
                Instance_FrontWindowChangedEvent(null, null);
            }
            return ColorViewModel.CanApplyColorSetting(activefile, ColorChangeOptions.ColorTable);

        }

        /// <summary>
        /// Checks only whether the active file accepts render-style changes; no refresh is done.
        /// </summary>
        private bool CanExecuteColorStretchWidget()
        {
            return ColorViewModel.CanApplyColorSetting(GetActiveFileName(), ColorChangeOptions.RenderStyle);
        }

        /// <summary>
        /// True only when the active file is a known raster item of Image type with at least one
        /// Continuous, Classified or Color field. An empty name or an unknown file gives false.
        /// </summary>
        private bool CanExecuteRgbSplitMenuCommand()
        {
            var activefile = GetActiveFileName();
            if (string.IsNullOrEmpty(activefile)) return false;

            var raster = ViewModelBase.RasterItems.FirstOrDefault(x => x.RasterItemFullName == activefile);
            if (raster != null)
            {
                if (raster.RasterImageType.Equals(RasterItemType.Image))
                {
                    if (raster.GetRasterItemFieldTypes().Any(x => x.Value.Equals(RasterFieldType.Continuous) || x.Value.Equals(RasterFieldType.Classified) || x.Value.Equals(RasterFieldType.Color)))
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Returns "" when there is no active window or it is not in the window list. A selected
        /// layer in the active window whose table is a raster wins, checked in layer order.
        /// Otherwise the first associated raster layer is used. Layers are matched to tables by
        /// alias.
        /// </summary>
        public static string GetActiveFileName()
        {
            IMiWindow activeWnd = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
            if (activeWnd == null)
            {
                return "";
            }

            MiWindow miWindow = MiUtility.Instance.WindowList.FirstOrDefault(v => v.WindowId == activeWnd.WindowId);
            if (miWindow == null)
            {
                return "";
            }

            // SelectedLayers pairs a window id with that window's selected layer numbers; a null
            // list skips straight to the fallback.
            var selectedItem = MiUtility.Instance.SelectedLayers?.FirstOrDefault(v => v.Item1 == activeWnd.WindowId);
            if (selectedItem != null)
            {
                foreach (IMiLayer item in miWindow.AssociatedLayers.Where(v => selectedItem.Item2.Contains(v.LayerNumber)))
                {
                    IMiTable t = MiUtility.Instance.TableList.FirstOrDefault(v => v.TableAlias == item.LayerName);
                    if (t != null && t.IsRasterImage)
                    {
                        return t.ImageFileName;
                    }
                }
            }

            // Fallback when no selected layer is a raster: the first raster table among the
            // window's layers, or "" if none.
            return (from layer in miWindow.AssociatedLayers select MiUtility.Instance.TableList.FirstOrDefault(v => v.TableAlias == layer.LayerName) into cl where cl != null && cl.IsRasterImage select cl.ImageFileName).FirstOrDefault() ?? "";
        }

        /// <summary>
        /// Same lookup order as GetActiveFileName, but it accepts vector tables and returns their
        /// table file name instead of an image file name.
        /// </summary>
        public static string GetActiveVectorFileName()
        {
            IMiWindow activeWnd = MiUtility.Instance.CurrentActiveWindow as IMiWindow;
            if (activeWnd == null)
            {
                return "";
            }

            MiWindow miWindow = MiUtility.Instance.WindowList.FirstOrDefault(v => v.WindowId == activeWnd.WindowId);
            if (miWindow == null)
            {
                return "";
            }

            var selectedItem = MiUtility.Instance.SelectedLayers?.FirstOrDefault(v => v.Item1 == activeWnd.WindowId);
            if (selectedItem != null)
            {
                foreach (IMiLayer item in miWindow.AssociatedLayers.Where(v => selectedItem.Item2.Contains(v.LayerNumber)))
                {
                    IMiTable t = MiUtility.Instance.TableList.FirstOrDefault(v => v.TableAlias == item.LayerName);
                    if (t != null && t.IsVectorTable)
                    {
                        return t.TableFileName;
                    }
                }
            }

            return (from layer in miWindow.AssociatedLayers select MiUtility.Instance.TableList.FirstOrDefault(v => v.TableAlias == layer.LayerName) into cl where cl != null && cl.IsVectorTable select cl.TableFileName).FirstOrDefault() ?? "";
        }

        /// <summary>
        /// Cuts captions to 6 characters plus "...". "Classified" becomes "Classi...", while "Band
        /// 1", exactly 6 characters, is unchanged. A null caption throws.
        /// </summary>
        public string GetDisplaySplitCaption(string caption)
        {
            var sDispName = caption.Substring(0, (caption.Length < 6) ? caption.Length : 6);
            if (caption != sDispName) sDispName += "...";

            return sDispName;
        }

        /// <summary>
        /// Returns {small, large}. Mixed fields reuse the classified icons, and any value not
        /// listed gives two empty names.
        /// </summary>
        private string[] GetRasterFieldIcon(RasterFieldType fieldType)
        {
            string largeIcon = string.Empty;
            string smallIcon = string.Empty;

            switch (fieldType)
            {
                case RasterFieldType.Continuous:
                    largeIcon = "continuousField_32x32.png";
                    smallIcon = "continuousField_16x16.png";
                    break;
                case RasterFieldType.Classified:
                    largeIcon = "classifiedDisplay_32x32.png";
                    smallIcon = "classifiedDisplay_16x16.png";
                    break;
                case RasterFieldType.Color:
                    largeIcon = "rgbDisplay_32x32.png";
                    smallIcon = "rgbDisplay_16x16.png";
                    break;
                case RasterFieldType.Mixed:
                    largeIcon = "classifiedDisplay_32x32.png";
                    smallIcon = "classifiedDisplay_16x16.png";
                    break;
            }

            return new[] { smallIcon, largeIcon };
        }

        /// <summary>
        /// Same hosted-popup pattern as the other sections. The button gets no CanExecuteValidator
        /// here, and the view model receives a gridding command created without a control.
        /// </summary>
        private void CreateGridCreationSection(IRibbonControlGroup tabGroup)
        {
            var stackMenuGroup = (IStackPanel)tabGroup.Controls["GridCreationContainer"];
            var stackMenu = (IRibbonCustomControl)stackMenuGroup.Controls["CustomGridCreation"];
            var btnCreateRaster = (IRibbonButtonControl)stackMenuGroup.Controls["ButtonGridCreation"];
            stackMenuGroup.Orientation = Orientation.Horizontal;
            stackMenu.Width = 1;
            var createRasterMenu = new CreateRasterMenuControl();

            var customCommand = new ProxyCommandForCustomControl<IRibbonButtonControl>(_thisAddIn, MiApplication.MiApp, btnCreateRaster);
            customCommand.ProxyToCustomControl += (o, e) =>
            {
                createRasterMenu.Focus();
                createRasterMenu.ToggleCreateRasterPopup();
            };

            btnCreateRaster.Command = CommandAdapters.ViewToContractAdapter(customCommand);

            var command = new GriddingCommand<IRibbonButtonControl>(_thisAddIn, MiApplication.MiApp, null);

            var viewModel = new CreateRasterMenuViewModel(command);
            createRasterMenu.DataContext = viewModel;
            var supportedContent = new NativeHandleContractInsulator(FrameworkElementAdapters.ViewToContractAdapter(createRasterMenu));
            stackMenu.SetContent(supportedContent);
        }

        #endregion

        #region Create Backstage Tab

        /// <summary>
        /// Inserts the custom section at position 1 of the add-ins backstage tab. It also adds the
        /// preferences option only when the registry allows it and the host provides an option tab.
        /// </summary>
        private void CreateBackStageRasterTab()
        {
            var adTab = MiApplication.MiApp.BackStage.GetBackStageTab(BackStageTabs.AddIns);
            AddinAdvancedAboutSection = adTab.Controls.Insert(1, "AdvancedAddInSection", "BackStage Sample Addin Advanced", ControlType.Control) as IRibbonCustomControl;
            if (AddinAdvancedAboutSection != null)
            {
                AddinAdvancedAboutSection.SetContent(new NativeHandleContractInsulator(
                    FrameworkElementAdapters.ViewToContractAdapter(new BackStageAddIn.AdvancedAboutSection())));
            }

            if (IsPreferenceEnabled)
            {
                var backstagOptionTab = MiApplication.MiApp.BackStage.GetBackStageOptionTab();
                if (backstagOptionTab != null)
                {
                    _addInOptionPreferences = backstagOptionTab.AddOption("RasterPreferenceGroup", "RasterPreference", Strings.ResourceManager.GetString("BackStage_RasterPreferences"), Strings.ResourceManager.GetString("BackStage_RasterOptions"), ControlType.Button) as IRibbonButtonControl;

                    if (_addInOptionPreferences != null)
                    {
                        _addInOptionPreferences.SmallIcon = Helpers.Helper.GetImagePathUri("TeltatroRaster_16x16.png");
                        _addInOptionPreferences.LargeIcon = Helpers.Helper.GetImagePathUri("TeltatroRaster_32x32.png");
                        _addInOptionPreferences.IsLarge = false;
                        _addInOptionPreferences.ToolTip = new TeltaTroRibbonToolTip
                        {
                            ToolTipDescription = Strings.ResourceManager.GetString("BackStage_RasterPreferences_TooltipDescription"),
                            ToolTipText = Strings.ResourceManager.GetString("BackStage_RasterPreferences_TooltipText"),
                            ToolTipDisabledText = Strings.ResourceManager.GetString("BackStage_RasterPreferences_TooltipText")

                        };

                        _addInOptionPreferences.ContextHelpIdentifier = new Tuple<string, int>("RasterHelp",
                            (int)HelpTopic.HelpPreferences);


                       // The option's command opens a modal preferences dialog, then forces two
                       // collections with a finalizer wait between them.
                       _addInOptionPreferences.Command = CommandAdapters.ViewToContractAdapter(
                            new RelayCommand(x =>
                            {
                                // Create the Preferences dialog
                                Window pref = new PreferencesDialog(y => Helpers.Helper.InvokeHelp((int) y));
                                // Giving the WPF dialog the host's main window handle as owner
                                // keeps it in front of the host and centred on it.
                                var interopHelper = new WindowInteropHelper(pref);
                                interopHelper.Owner = MiApplication.MiApp.MainHwnd;
                                pref.ShowDialog();
                                // Call GC collect for unmanaged memory release
                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                                GC.Collect();

                            }));
                    }
                }
            }
        }




        /// <summary>
        /// Check are there any Raster item preference Available?
        /// </summary>
        public static bool IsPreferenceEnabled
        {
            // Read from the registry on each access. A missing key or missing value counts as
            // enabled, and only a stored 0 disables. The value must be a DWORD for the int cast to
            // succeed.
            get
            {
                var isPreferenceEnabled = true;
                var preferenceKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\TeltaTro\\TeltaTro\\Raster\\200", false);
                if (preferenceKey != null)
                {
                    isPreferenceEnabled = (int)preferenceKey.GetValue("EnablePreference", 1) != 0;
                }
                return isPreferenceEnabled;
            }
        }

        /// <summary>
        /// Passes the two-letter language code of the current dispatcher thread's culture to the
        /// raster configuration. Any exception is swallowed, leaving the previous locale in place.
        /// </summary>
        private void InitLocalizationCall()
        {
            try
            {
                RasterConfig.SetResourceLocale(System.Windows.Threading.Dispatcher.CurrentDispatcher.Thread
                    .CurrentCulture.TwoLetterISOLanguageName);
            }
            catch (Exception)
            {
                // ignored
            }
        }
        #endregion Raster preferences Button
    }
}
