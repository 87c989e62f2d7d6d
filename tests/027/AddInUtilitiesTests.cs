/*
 * Checks the static and instance helpers of TeltaTroProAddInUtilities against MapBasicHost. That
 * host answers Eval from a table keyed by the exact expression text, so each test lists the
 * queries the code should make, then reads back what was evaluated and run. The layout tests trace
 * frame and page lookups, the choice of front or first layout, and map scale. The rest check unit
 * names, unit conversion, paper-to-ground distance, rounding and style parsing, some under a
 * changed thread culture that a finally block puts back. Tests that use the static helpers call
 * Start first, which hands a new host to Initialize.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using MiProAddInHelpers;
using TeltaTro.Types;
using Xunit;

namespace Tests.AddInHelpers
{
    // The add-in API as a host hands it in: Eval answers from a table of MapBasic expressions
    // ("" for any other, as the stand-in host does); statements and windows are kept.
    class MapBasicHost : ITeltaTroPro, IDockingManager
    {
        /// <summary>
        /// Keyed by the whole expression string, so a query built with other spacing or argument
        /// order misses the entry and gets "".
        /// </summary>
        public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
        /// <summary>
        /// Holds every expression passed to EvalMapBasicCommand, in order and with repeats, so a
        /// test can count how often one was asked.
        /// </summary>
        public readonly List<string> Evaluated = new List<string>();
        /// <summary>
        /// Holds the statements passed to RunMapBasicCommand, in order; the flag is not kept.
        /// </summary>
        public readonly List<string> Run = new List<string>();
        /// <summary>
        /// Returned as Windows in list order; the tests rely on that order wherever the first
        /// matching window is taken.
        /// </summary>
        public readonly List<IWindowInfo> OpenWindows = new List<IWindowInfo>();

        public string EvalMapBasicCommand(string command)
        {
            // Recorded before the lookup, so unanswered queries are counted too.
            Evaluated.Add(command);
            string answer;
            return Answers.TryGetValue(command, out answer) ? answer : "";
        }

        public void RunMapBasicCommand(string command, bool flag) { Run.Add(command); }
        public IMapBasicApplication GetMapBasicApplication(string mbxname) { return null; }
        public IEnumerable<IWindowInfo> Windows { get { return OpenWindows; } }
        /// <summary>
        /// The host serves as its own docking manager, so both interfaces share one object.
        /// </summary>
        public IDockingManager DockingManager { get { return this; } }
        /// <summary>
        /// Settable so a test can choose which window counts as the front document; null means
        /// none.
        /// </summary>
        public IWindowInfo FrontDocumentWindow { get; set; }
        public IntPtr MainHwnd { get { return IntPtr.Zero; } }
        public void ShowNotification(NotificationObject notification) { }
        public IRibbon Ribbon { get { return null; } }
        public IBackStage BackStage { get { return null; } }
        public IBackgroundTasks BackgroundTasks { get { return null; } }
        public IWindowInfo DockUserControl(NativeHandleContractInsulator control, string caption, List<KeyValuePair<string, string>> properties) { return null; }
        public IWindowInfo ActiveWindow { get; set; }
    }

    /// <summary>
    /// A window whose type, id, document flag and control can be set; every other member returns a
    /// fixed value.
    /// </summary>
    class Window : IWindowInfo
    {
        public WindowType WindowType { get; set; }
        public int WindowId { get; set; }
        public bool IsDocumentWindow { get; set; }
        public object Control { get; set; }
        /// <summary>
        /// The layout-designer tests expect this exact object back from
        /// FindFrontOrFirstLayoutDesigner.
        /// </summary>
        public object GetDocumentControl() { return Control; }
        public string Name { get { return null; } }
        public string Caption { get { return null; } }
        public string WindowGroup { get { return null; } }
        public bool Visible { get { return true; } }
        public bool IsReparented { get { return false; } }
        public bool IsEmbedded { get { return false; } }
        public bool IsEmbeddedActivatable { get { return false; } }
        public int EmbeddedParentWindowId { get { return 0; } }
        public bool IsPrismWindow { get { return false; } }
        public DateTime CreationTime { get { return DateTime.MinValue; } }
        public DateTime ActivatedTime { get { return DateTime.MinValue; } }
        public void ActivateEmbeddedWindow() { }
        public void Clone() { }
        public void ToggleHide() { }
        public void Close(bool interactive) { }
    }

    /// <summary>
    /// An empty designer class; the tests only compare references to it.
    /// </summary>
    class LayoutDesigner : ILayoutDesigner { }

    public class AddInUtilitiesTests
    {
        // Any kind of window other than a layout.
        const WindowType Mapper = (WindowType)1;

        /// <summary>
        /// Answers SessionInfo(4) with the given paper units before calling Initialize, so the
        /// answer is in the table whenever the utilities first ask for it.
        /// </summary>
        static MapBasicHost Start(string paperUnits = "in")
        {
            var host = new MapBasicHost();
            host.Answers["SessionInfo(4)"] = paperUnits;
            TeltaTroProAddInUtilities.Initialize(host, null);
            return host;
        }

        [Fact]
        public void MapFrameInfoCollectionReadsEachMapOnceInItsOwnDistanceUnits()
        {
            var host = Start();
            // The layout reports three items. Items 1 and 3 answer "1" to the ,11 query and both
            // name window 7; item 2 answers "4" and has no window answer.
            host.Answers["LayoutInfo(3,1)"] = "3";
            host.Answers["LayoutItemInfo(3,1,11)"] = "1";
            host.Answers["LayoutItemInfo(3,2,11)"] = "4";
            host.Answers["LayoutItemInfo(3,3,11)"] = "1";
            host.Answers["LayoutItemInfo(3,1,5)"] = "7";
            host.Answers["LayoutItemInfo(3,3,5)"] = "7";
            // The map's units are km and the session's are mi; host.Run below must show km set
            // before the scale is read and mi set back afterwards.
            host.Answers["MapperInfo(7,12)"] = "km";
            host.Answers["SessionInfo(2)"] = "mi";
            host.Answers["MapperInfo(7,2)"] = "12.5";
            host.Answers["WindowInfo(7,1)"] = "Map1";

            // Assert.Single fails if item 3, which repeats window 7, adds a second entry.
            var info = Assert.Single(TeltaTroProAddInUtilities.GetMapFrameInfoCollection(3));

            Assert.Equal(7, info.MapWindowID);
            Assert.Equal("Map1", info.MapWindowName);
            Assert.Equal("km", info.MapDistanceUnits);
            Assert.Equal(12.5, info.MapScale);
            Assert.Equal(new[] { "Set Distance Units \"km\"", "Set Distance Units \"mi\"" }, host.Run);
            // The scale expression must be evaluated exactly once, so the repeated window is not
            // read twice.
            Assert.Single(host.Evaluated, "MapperInfo(7,2)");
        }

        [Fact]
        public void MapIsFoundOnTheLayoutPageAndFrameThatShowIt()
        {
            var host = Start();
            var layout = new Window { WindowType = WindowType.Layout, WindowId = 3, IsDocumentWindow = true };
            host.OpenWindows.Add(new Window { WindowType = Mapper, WindowId = 7, IsDocumentWindow = true });
            host.OpenWindows.Add(layout);
            // Two pages; the ,0,22 answers of 1 and 2 match the number of items the test then
            // gives each page.
            host.Answers["LayoutInfo(3,11)"] = "2";
            host.Answers["LayoutPageItemInfo(3,1,0,22)"] = "1";
            host.Answers["LayoutPageItemInfo(3,1,1,11)"] = "4";
            host.Answers["LayoutPageItemInfo(3,2,0,22)"] = "2";
            // On page 2, item 1 answers "1" but names window 8, so only item 2 matches window 7;
            // page 1's single item answers "4".
            host.Answers["LayoutPageItemInfo(3,2,1,11)"] = "1";
            host.Answers["LayoutPageItemInfo(3,2,1,5)"] = "8";
            host.Answers["LayoutPageItemInfo(3,2,2,11)"] = "1";
            host.Answers["LayoutPageItemInfo(3,2,2,5)"] = "7";

            int frame, page;
            // The layout is taken from OpenWindows; the Mapper window with id 7 is not what comes
            // back.
            Assert.Same(layout, TeltaTroProAddInUtilities.GetMapWindowFrameAndPageIndex(7, out frame, out page));
            Assert.Equal(2, frame);
            Assert.Equal(2, page);

            Assert.Equal(2, TeltaTroProAddInUtilities.GetMapWindowFrameAndPageIndex(layout, 7, out page));
            Assert.Equal(2, page);
            // Window 9 is on no page, so the result is null and frame is set to 0.
            Assert.Null(TeltaTroProAddInUtilities.GetMapWindowFrameAndPageIndex(9, out frame, out page));
            Assert.Equal(0, frame);

            Assert.True(TeltaTroProAddInUtilities.DoesMapExistOnLayout(layout));
            // Once both page-2 items answer something other than "1", the same layout no longer
            // reports a map.
            host.Answers["LayoutPageItemInfo(3,2,1,11)"] = "3";
            host.Answers["LayoutPageItemInfo(3,2,2,11)"] = "5";
            Assert.False(TeltaTroProAddInUtilities.DoesMapExistOnLayout(layout));
        }

        [Fact]
        public void FrontLayoutIsTakenElseTheFirstDocumentLayout()
        {
            var host = Start();
            var map = new Window { WindowType = Mapper, WindowId = 7, IsDocumentWindow = true };
            // A layout that is not a document window but still carries a designer control.
            var toolLayout = new Window { WindowType = WindowType.Layout, WindowId = 2, Control = new LayoutDesigner() };
            var designer = new LayoutDesigner();
            var layout = new Window { WindowType = WindowType.Layout, WindowId = 3, IsDocumentWindow = true, Control = designer };
            host.OpenWindows.AddRange(new[] { toolLayout, map, layout });

            // With a non-layout map in front, the first document layout in Windows is taken and
            // toolLayout is skipped.
            host.FrontDocumentWindow = map;
            Assert.Same(layout, TeltaTroProAddInUtilities.GetFrontLayoutDesignerWindowInfo());
            Assert.Same(designer, TeltaTroProAddInUtilities.FindFrontOrFirstLayoutDesigner());
            // GetFrontWindowInfo behaves differently: the test expects toolLayout, the first
            // listed window, although it is not a document window and the map is in front.
            Assert.Same(toolLayout, TeltaTroProAddInUtilities.GetFrontWindowInfo());

            // A layout in front is taken even though it is not a document window.
            host.FrontDocumentWindow = toolLayout;
            Assert.Same(toolLayout, TeltaTroProAddInUtilities.GetFrontLayoutDesignerWindowInfo());
            Assert.Same(toolLayout.Control, TeltaTroProAddInUtilities.FindFrontOrFirstLayoutDesigner());

            // With no front window and only the non-document layout left, the fallback does not
            // pick toolLayout and finds nothing.
            host.OpenWindows.Remove(layout);
            host.FrontDocumentWindow = null;
            Assert.Null(TeltaTroProAddInUtilities.FindFrontOrFirstLayoutDesigner());
        }

        [Fact]
        public void MapScaleIsReadOnlyFromMapFramesAndWindowsAreRenamed()
        {
            // Uses the instance constructor on a new host without Start, so SessionInfo(4) goes
            // unanswered.
            var host = new MapBasicHost();
            var utilities = new TeltaTroProAddInUtilities(host, null);
            host.Answers["LayoutItemInfo(3,1,11)"] = "1";
            host.Answers["LayoutItemInfo(3,1,5)"] = "7";
            host.Answers["MapperInfo(7,2)"] = "25000.5";
            host.Answers["LayoutItemInfo(3,2,11)"] = "4";

            // Item 1 answers "1" and names window 7, whose scale text parses as 25000.5; item 2
            // answers "4" and gives -1; layout id 0 gives 0.
            Assert.Equal(25000.5, utilities.GetMapScale(3, 1));
            Assert.Equal(-1, utilities.GetMapScale(3, 2));
            Assert.Equal(0, utilities.GetMapScale(0, 1));

            utilities.RenameWindow(7, "Overview");
            // Last() checks only the final statement, so any earlier entries in Run do not matter.
            Assert.Equal("Set Window 7 Title \"Overview\"", host.Run.Last());
        }

        [Fact]
        public void FramePositionAndSizeAreReadWithTheirDecimalPointInAnyCulture()
        {
            var host = Start();
            // The Y key has a space after its last comma; the table matches whole strings, so the
            // code must build exactly that text.
            host.Answers["LayoutPageItemInfo(3,1,2,1)"] = "2.5";
            host.Answers["LayoutPageItemInfo(3,1,2, 2)"] = "0.75";
            host.Answers["LayoutPageItemInfo(3,1,2,3)"] = "4.25";
            host.Answers["LayoutPageItemInfo(3,1,2,4)"] = "1.5";
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the comma is the decimal separator, so these dotted answers come back
            // right only if they are parsed independently of culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(2.5, TeltaTroProAddInUtilities.GetLayoutFrameXPosition(3, 1, 2));
                Assert.Equal(0.75, TeltaTroProAddInUtilities.GetLayoutFrameYPosition(3, 1, 2));
                Assert.Equal(4.25, TeltaTroProAddInUtilities.GetLayoutFrameWindowWidth(3, 1, 2));
                Assert.Equal(1.5, TeltaTroProAddInUtilities.GetLayoutFrameWindowHeight(3, 1, 2));
            }
            finally
            {
                // Restored so later tests on this thread keep their culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SessionUnitsAreNormalisedAndPageZoomIsAFraction()
        {
            // SystemPaperUnits reports the units Start put in SessionInfo(4).
            var host = Start("cm");
            Assert.Equal("cm", TeltaTroProAddInUtilities.SystemPaperUnits);
            // An unknown distance unit comes back as "mi" rather than failing.
            host.Answers["SessionInfo(2)"] = "furlong";
            Assert.Equal("mi", TeltaTroProAddInUtilities.GetCurrentDistanceUnits());
            // A zoom answer of 150 becomes 1.5, the percentage divided by 100.
            host.Answers["LayoutInfo(3,8)"] = "150";
            Assert.Equal(1.5, TeltaTroProAddInUtilities.GetLayoutPageZoom(3));
        }

        /// <summary>
        /// Each row gives max, segments and the expected step, with min 0. 3700 becomes 5000, 1500
        /// becomes 1000 and 300 becomes 250. 80 over 4 segments is 20 and stays 20, 0.8 rises to 1,
        /// and a zero range gives 1e-11 rather than 0.
        /// </summary>
        [Theory]
        [InlineData(3700, 1, 5000)]
        [InlineData(1500, 1, 1000)]
        [InlineData(2000, 1, 2000)]
        [InlineData(300, 1, 250)]
        [InlineData(80, 4, 20)]
        [InlineData(0.8, 1, 1)]
        [InlineData(0, 1, 0.00000000001)]
        public void OptimizedSpacingRoundsToNiceSteps(double max, double segments, double expected)
        {
            // Compared to 9 decimal places.
            Assert.Equal(expected, TeltaTroProAddInUtilities.CalculateOptimizedSpacing(0, max, segments), 9);
        }

        [Fact]
        public void RoundedScaleKeepsFourSignificantDigits()
        {
            // 24317 becomes 24320 and 123.456 becomes 123.5, four significant digits each; 0 stays
            // 0.
            Assert.Equal(24320, TeltaTroProAddInUtilities.GetRoundedScale(24317), 6);
            Assert.Equal(123.5, TeltaTroProAddInUtilities.GetRoundedScale(123.456), 6);
            Assert.Equal(0, TeltaTroProAddInUtilities.GetRoundedScale(0));
        }

        [Fact]
        public void UnitsConvertAndAnUnknownUnitIsRejected()
        {
            // Arguments run value, target unit, source unit: 1 in is 2.54 cm, 1 mi is 5280 feet, 1
            // in is 6 picas and 1 mi is 80 ch. Both "feet" and "ft" are accepted.
            Assert.Equal(2.54, TeltaTroProAddInUtilities.ConvertUnits(1, "cm", "in"), 9);
            Assert.Equal(5280, TeltaTroProAddInUtilities.ConvertUnits(1, "feet", "mi"), 9);
            Assert.Equal(1.000002, TeltaTroProAddInUtilities.ConvertUnits(1, "ft", "sft"), 6);
            Assert.Equal(6, TeltaTroProAddInUtilities.ConvertUnits(1, "picas", "in"), 9);
            Assert.Equal(80, TeltaTroProAddInUtilities.ConvertUnits(1, "ch", "mi"), 9);
            // Unlike GetCurrentDistanceUnits, an unknown unit here throws FormatException instead
            // of falling back to mi.
            Assert.Throws<FormatException>(() => TeltaTroProAddInUtilities.ConvertUnits(1, "mi", "furlong"));
        }

        [Fact]
        public void PaperAndGroundDistancesFollowTheSessionPaperUnits()
        {
            // 1 mile per session paper unit (cm): one inch of paper is 2.54 miles on the ground.
            Start("cm");
            // 1 in of paper is 2.54 cm; at 1 mi per cm that is 2.54 mi, and times 1.609344 gives
            // km. The second call reverses this back to 1 in.
            Assert.Equal(2.54 * 1.609344, TeltaTroProAddInUtilities.PaperToGroundDistance(1, "in", 1, "mi", "km"), 9);
            Assert.Equal(1, TeltaTroProAddInUtilities.GroundToPaperDistance(1, "mi", 2.54 * 1.609344, "km", "in"), 9);
        }

        [Fact]
        public void CartographicScaleIsTheGroundDistanceInPaperUnits()
        {
            Start("in");
            // A scale of 1 mile per paper inch; a mile is 63360 inches.
            var map = new LayoutMapFrameInfo { MapScale = 1, MapDistanceUnits = "mi" };
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under the invariant culture the thousands separator is a comma, which the expected
            // "1:63,360" depends on.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(63360, TeltaTroProAddInUtilities.GetCartographicScale("in", map), 6);
                Assert.Equal("1:63,360", TeltaTroProAddInUtilities.GetCartographicScaleString("in", "mi", map));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnitNamesAndAbbreviationsComeFromTheResources()
        {
            // Abbreviation lookup ignores case, since "NMI" gives "nmi". "Feet" is not matched and
            // falls back to Miles, just as "furlong" falls back to mi.
            Assert.Equal("Kilometers", TeltaTroProAddInUtilities.GetUnitsStringForDisplay("km"));
            Assert.Equal("Nautical Miles", TeltaTroProAddInUtilities.GetUnitsStringForDisplay("nautical miles"));
            Assert.Equal("Miles", TeltaTroProAddInUtilities.GetUnitsStringForDisplay("Feet"));
            Assert.Equal("nmi", TeltaTroProAddInUtilities.GetDisplayLengthAbbr("NMI"));
            Assert.Equal("mi", TeltaTroProAddInUtilities.GetDisplayLengthAbbr("furlong"));
        }

        [Fact]
        public void StyleClauseValuesAreTheFirstBracketsSplitOnCommas()
        {
            // Only the first bracketed group is read, so the Pen values after the Brush clause are
            // ignored.
            Assert.Equal(new[] { "2", "2", "16711680" }, TeltaTroProAddInUtilities.GetMbStyleClauseValues("Pen (2,2,16711680)"));
            Assert.Equal(new[] { "2", "255", "16777215" }, TeltaTroProAddInUtilities.GetMbStyleClauseValues("Brush (2,255,16777215) Pen (1,2,0)"));
        }
    }
}
