/*
 * Exercises each job of the instrument application end to end through the host's panes: starting
 * online or offline, live channel values on gauges, loading, creating, configuring, renaming and
 * deleting panels, the instrument bar, sharing a change between two panes, and maximizing, themes
 * and keys. Each test builds panels from tuples of cutout number, gauge type and channel, feeds
 * channel values as text lines, presses menu buttons by name, and then checks both the stored
 * panel rows and the drawn gauges. NodeStatusRegister.Instance is a static singleton that outlives
 * a test, so a test that takes the node offline must set it back.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Instrument;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.Data.LocalData;
using Torrimex.Navsuite.DataCommon;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.PanelInstruments;
using Xunit;

namespace Instrument.Tests
{
    /// <summary>
    /// One test per job of the Instrument application, driven through the host's panes.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Checks the start-up choice: the shell's ChangePaneContents returns no pane while the
        /// node is offline, and when online the main pane draws the panel last recorded in
        /// PanelIDMain, else the first panel.
        /// </summary>
        [Fact]
        public void StartOfflineIsRefusedOnlineDrawsTheLastShownPanelElseTheFirst() => Ui.Run(() =>
        {
            // ChangePaneContents asks GetAppUnavailableReason first and returns null with that
            // reason before any pane, menu or dialog is built.
            NodeStatusRegister.Instance.Online = false;
            Assert.Null(new InstrumentApplication().ChangePaneContents(new ChangePaneContentsEventArgs(""), out AppUnavailableReason reason));
            Assert.Equal(AppUnavailableReason.NotOnline, reason);
            // The register is static and starts online, so leaving it offline would make every
            // later test in the same process get no pane.
            NodeStatusRegister.Instance.Online = true;

            // Dashboard 7777 with the bar flag set goes to the instrument bar, so it never
            // competes with the two main panels.
            Ui.AddPanel("First", 1, false, (1, typeof(GaugeNumeric), "Vessel.SOG"));
            string last = Ui.AddPanel("Last", 2, false, (2, typeof(GaugeNumeric), "Vessel.Depth"));
            string bar = Ui.AddPanel("Strip", 7777, true, (3, typeof(GaugeNumeric), "Vessel.STW"));
            // Recording "Last" as the main panel's choice is what makes it, and not the first
            // panel, appear at start-up.
            DataCacheHelper.UpdateRow(typeof(InstrumentSettings), "Settings", new object[] { "PanelIDMain" }, new ListDictionary { { "setValue", last } });

            var host = Ui.Host();
            Assert.Equal("MainPanel", host.Main().ApplicationMenu.CurrentPanelName);
            Assert.Equal("Vessel.Depth", host.Main().Gauge<GaugeNumeric>(2).ChannelID);
            Assert.Equal("Vessel.STW", host.Bar().Gauge<GaugeNumeric>(3).ChannelID);
            // PanelIDBar is never written in this test, so the assertion checks that drawing the
            // bar stores its panel as the bar's choice.
            Assert.Equal(bar, Ui.Settings.Settings.FindBysetName("PanelIDBar").setValue);
            host.Dispose();

            // With the settings emptied no last choice is known, so a new host falls back to the
            // first panel, "First" with SOG.
            Ui.Settings.Clear();
            Assert.Equal("Vessel.SOG", Ui.Host().Main().Gauge<GaugeNumeric>(1).ChannelID);
        });

        /// <summary>
        /// Checks that a fed channel line sets each gauge's title, units and value, and that a line
        /// without a value resets the gauge.
        /// </summary>
        [Fact]
        public void GaugesShowTitleUnitsAndValueOfTheirChannel() => Ui.Run(() =>
        {
            Ui.AddPanel("Live", 2, false, (1, typeof(GaugeNumeric), "Vessel.SOG"), (2, typeof(Gauge240), "Vessel.Depth"),
                        (3, typeof(Gauge360), "Vessel.Heading.Ground"), (4, typeof(GaugeNumeric), "Vessel.Pos"));
            var host = Ui.Host();
            var pane = host.Main();
            var sog = pane.Gauge<GaugeNumeric>(1);
            // Before any feed a numeric gauge shows LT.NoValue, "---".
            Assert.Equal("---", sog.Value);

            host.Feed("Vessel.SOG 12.4");
            host.Feed("Vessel.Depth 23.5");
            host.Feed("Vessel.Heading.Ground 123.4°T");
            host.Feed("Vessel.Pos 50°12.345'N 001°23.456'W");
            Assert.Equal(("SOG", "kn", "12.4"), (sog.Title, sog.Units, sog.Value));
            var depth = pane.Gauge<Gauge240>(2);
            Assert.Equal((23.5, 23.5, "m"), (depth.Pointer(), depth.NumericIndicators[0].Value, depth.Labels["Units"].Text));
            var course = pane.Gauge<Gauge360>(3);
            // Fed as 123.4°T, the dial's pointer is expected at 123.0, with the units shown as "°
            // T" and the title COG.
            Assert.Equal((123.0, "° T", "COG"), (course.Pointer(), course.Labels["Units"].Text, course.Labels["Title"].Text));
            var position = pane.Gauge<GaugeNumeric>(4);
            // A position has no separate units, so the whole fed text after the channel name
            // becomes the value.
            Assert.Equal(("", "50°12.345'N 001°23.456'W"), (position.Units, position.Value));

            // A channel name with no value brings the gauge back to LT.NoValue.
            host.Feed("Vessel.SOG");
            Assert.Equal("---", sog.Value);
        });

        /// <summary>
        /// Checks that the load dialog lists only main-pane panels, so "Strip" on the bar is left
        /// out, and that selecting one draws it and records it.
        /// </summary>
        [Fact]
        public void LoadPanelListsThisModesPanelsAndDrawsTheChosenOne() => Ui.Run(() =>
        {
            Ui.AddPanel("Alpha", 1, false, (1, typeof(GaugeNumeric), "Vessel.SOG"));
            string beta = Ui.AddPanel("Beta", 2, false, (2, typeof(GaugeNumeric), "Vessel.Depth"));
            Ui.AddPanel("Strip", 7777, true);
            var pane = Ui.Host().Main();

            pane.Press("btnLoadPanel");
            Assert.True(pane.HasOpenDialogs);
            Assert.Equal(new[] { "Alpha", "Beta" }, pane.PanelList());
            Ui.Find<ListBox>(pane._LoadPanelDialog).SetSelected(1, true);
            // Selecting index 1 picks "Beta"; btnSelect closes the dialog, which CloseDialog pops
            // from the open-dialog list so HasOpenDialogs turns false.
            pane._LoadPanelDialog.DialogMenu.GetButton("btnSelect").PerformClick();

            Assert.False(pane.HasOpenDialogs);
            Assert.Equal("Vessel.Depth", pane.Gauge<GaugeNumeric>(2).ChannelID);
            Assert.Equal(beta, Ui.Settings.Settings.FindBysetName("PanelIDMain").setValue);
        });

        /// <summary>
        /// Checks a new panel made from the dashboard selector: naming, placing two gauges and
        /// saving while another pane takes the same name.
        /// </summary>
        [Fact]
        public void NewPanelFromSelectorNamedConfiguredAndSaved() => Ui.Run(() =>
        {
            var host = Ui.Host();
            host.Feed("Vessel.SOG 8.5");
            host.Feed("Vessel.Depth 40");
            var pane = host.Main();
            string tall = Path.Combine(DataDirectoryHelper.ResourcesPath, "ThemeTall.xml");
            // The copy scales design units by 1.2 downwards, so a design Y of 75 is drawn by
            // ScalePoint at Round(75 × 1.2) = 90, and SetYDimensionForDefault(90) gives Round(90 /
            // 1.2) = 75 back.
            File.WriteAllText(tall, File.ReadAllText(Path.Combine(DataDirectoryHelper.ResourcesPath, "Theme.xml")).Replace("ScaleY=\"1\"", "ScaleY=\"1.2\""));
            pane.ApplyTheme(new Theme(tall));
            // Theme reads the whole file in its constructor, so the copy can be deleted once
            // applied.
            File.Delete(tall);

            pane.Press("btnAddNewPanel");
            // Each selector entry is a PanelDashboard whose Tag holds the dashboard number; three
            // are offered here.
            Assert.Equal(new[] { 1, 2, 3 }, pane._pnlInstruments.Controls.OfType<PanelDashboard>().Select(c => (int)c.Tag).OrderBy(i => i));
            // Next stays disabled until a dashboard has been picked and the panel has a name.
            Assert.False(pane.ApplicationMenu.GetButton("btnDashboardNext").Enabled);
            pane.Pick(2);
            pane.Press("btnSetNamePanel");
            pane.Type("Bridge");
            pane.Press("btnDashboardNext");

            // Dashboard 2 provides four empty cutouts, each a TransparentControl until a gauge is
            // placed.
            Assert.Equal(4, pane._pnlInstruments.Controls.OfType<TransparentControl>().Count());
            pane.Pick(1);
            pane.ChooseChannel("Vessel.SOG");
            pane.Pick(2);
            pane.ChooseChannel("Vessel.Depth");
            pane.Press("btnConfigGaugeSetGaugeType");
            Ui.AddPanel("Bridge", 1, false); // another pane saves one of that name meanwhile
            pane.Press("btnConfigGaugeFinish");

            // Two panels are now named "Bridge", so the new one is found by its dashboard instead
            // of by name.
            var panel = Ui.Panels.Panels.Rows.Cast<InstrumentFormPanel.PanelsRow>().Single(p => p.DashboardID == "2");
            Assert.Equal(("Bridge", "2"), (panel.PanelName, panel.DashboardID));
            // The saved coordinates are in design units, as under a scale of 1, although the pane
            // was drawn with ScaleY 1.2.
            Assert.Equal(new[] { "1 Torrimex.PanelInstruments.GaugeNumeric Vessel.SOG 20,75", "2 Torrimex.PanelInstruments.Gauge240 Vessel.Depth 280,75" },
                         panel.GetGaugeRows().Select(g => g.CutoutID + " " + g.GaugeType + " " + g.ChannelID + " " + g.XCoordinate + "," + g.YCoordinate).OrderBy(s => s));
            // The values fed before the panel existed are shown as soon as its gauges are drawn.
            Assert.Equal("8.5", pane.Gauge<GaugeNumeric>(1).Value);
            Assert.Equal(40, pane.Gauge<Gauge240>(2).Pointer());
            Assert.Equal("MainPanel", pane.ApplicationMenu.CurrentPanelName);
        });

        /// <summary>
        /// Checks gauge configuration: channel choice with its active-only filter, changing a
        /// gauge's type, deleting a gauge and saving the result.
        /// </summary>
        [Fact]
        public void ConfigureGaugesChannelTypeDeleteAndSave() => Ui.Run(() =>
        {
            Ui.AddPanel("Alpha", 2, false, (1, typeof(GaugeNumeric), "Vessel.SOG"), (2, typeof(GaugeNumeric), "Vessel.Pos"),
                        (3, typeof(Gauge240), "Vessel.Depth"));
            var host = Ui.Host();
            host.Feed("Vessel.SOG 3");
            var pane = host.Main();
            pane.Press("btnConfigureGauge");

            pane.Pick(4);
            pane.Press("btnConfigGaugeSelectDataChannel");
            // The channel tree at first lists only channels that have had a value, which here is
            // SOG alone.
            Assert.Equal(new[] { "Vessel.SOG" }, pane.ChannelTree());
            // btnShowActive widens the tree to every known channel, listed in sorted order.
            pane._SelectDataChannelDialog.DialogMenu.GetButton("btnShowActive").PerformClick();
            Assert.Equal(new[] { "Vessel.Depth", "Vessel.Heading.Compass", "Vessel.Heading.Ground", "Vessel.Pos", "Vessel.SOG", "Vessel.STW" },
                         pane.ChannelTree());
            pane._SelectDataChannelDialog.DialogMenu.GetButton("btnCancel").PerformClick();

            pane.Pick(2);
            // Changing the type is disabled for the position gauge on cutout 2 and allowed for SOG
            // on cutout 1.
            Assert.False(pane.ApplicationMenu.GetButton("btnConfigGaugeSetGaugeType").Enabled);
            pane.Pick(1);
            pane.Press("btnConfigGaugeSetGaugeType");
            Assert.IsType<Gauge240>(pane.Cutout(1));
            pane.Pick(3);
            pane.Press("btnDeleteInstrument");
            // A deleted gauge leaves its cutout empty again, so no gauge row remains for cutout 3
            // once the panel is saved.
            Assert.IsType<TransparentControl>(pane.Cutout(3));
            pane.Press("btnConfigGaugeFinish");

            Assert.Equal(new[] { "1 Torrimex.PanelInstruments.Gauge240", "2 Torrimex.PanelInstruments.GaugeNumeric" },
                         Ui.Panels.Gauge.Rows.Cast<InstrumentFormPanel.GaugeRow>().Select(g => g.CutoutID + " " + g.GaugeType).OrderBy(s => s));
        });

        /// <summary>
        /// Checks the dial's scale and range settings as edited through the menus and typed values.
        /// </summary>
        [Fact]
        public void DialScaleAndRangesAreConfigured() => Ui.Run(() =>
        {
            Ui.AddPanel("Dial", 1, false, (1, typeof(Gauge240), "Vessel.SOG"));
            var pane = Ui.Host().Main();
            pane.Press("btnConfigureGauge");
            pane.Pick(1);
            pane.Press("btnConfigGaugeConfigAnalogGauge");
            pane.Press("btnConfigDialGaugeScale");
            // The scale buttons show the current value under their caption; 30 is the maximum
            // before editing.
            Assert.Equal("Maximum\n30", pane.ApplicationMenu.GetButton("btnConfigDialGaugeScaleMaximum").Text);
            pane.Press("btnConfigDialGaugeScaleMinimum");
            pane.Type("5");
            pane.Press("btnConfigDialGaugeScaleMaximum");
            pane.Type("50");
            pane.Press("btnConfigDialGaugeScaleStep");
            pane.Type("10");
            pane.Press("btnConfigDialGaugeScaleReturn");

            pane.Press("btnConfigDialGaugeRange1");
            // Range 1 is on by default here, so the OnOff press turns it off, as the later check
            // of false confirms.
            Assert.Equal("Range\nOn", pane.ApplicationMenu.GetButton("btnConfigDialGaugeRangeOnOff").Text);
            pane.Press("btnConfigDialGaugeRangeOnOff");
            pane.Press("btnConfigDialGaugeRangeMinimum");
            pane.Type("10");
            pane.Press("btnConfigDialGaugeRangeMaximum");
            pane.Type("20");
            pane.Press("btnConfigDialGaugeRangeColor");

            var dial = pane.Gauge<Gauge240>(1);
            Assert.Equal((5.0, 50.0, 10.0), (dial.DundasScaleMin, dial.DundasScaleMax, dial.DundasScaleStep));
            Assert.Equal((false, 10.0, 20.0, Color.Green), (dial.DundasRange1Enabled, dial.DundasRange1Min, dial.DundasRange1Max, dial.DundasRange1Color));
            // Picking the range colour leaves no edit box open, and Finish stays enabled on the
            // ConfigGauge menu.
            Assert.False(pane.EditOpen());
            Assert.True(pane.ApplicationMenu.GetButton("ConfigGauge", "btnConfigGaugeFinish").Enabled);
        });

        /// <summary>
        /// Checks that dial settings are saved as name and text attribute rows and applied again
        /// when a new pane draws the gauge.
        /// </summary>
        [Fact]
        public void PersistedGaugeSettingsAreSavedAndAppliedWhenDrawn() => Ui.Run(() =>
        {
            Ui.AddPanel("Dial", 1, false, (1, typeof(Gauge240), "Vessel.Depth"));
            var pane = Ui.Host().Main();
            pane.Press("btnConfigureGauge");
            pane.Pick(1);
            pane.Press("btnConfigGaugeConfigAnalogGauge");
            pane.Press("btnConfigDialGaugeRange2");
            pane.Press("btnConfigDialGaugeRangeOnOff");
            pane.Press("btnConfigDialGaugeRangeColor");
            pane.Press("btnConfigDialGaugeRangeMaximum");
            pane.Type("7.5");
            pane.Press("btnConfigDialGaugeRangeReturn");
            pane.Press("btnConfigDialGaugeReturn");
            pane.Press("btnConfigGaugeFinish");

            var saved = Ui.Panels.GaugeAttributes.Rows.Cast<InstrumentFormPanel.GaugeAttributesRow>().ToDictionary(a => a.AttributeName, a => a.AttributeValue);
            // Every attribute value is stored as text, including the untouched scale maximum of
            // 100.
            Assert.Equal(("False", "Green", "7.5", "100"), (saved["DundasRange2Enabled"], saved["DundasRange2Color"], saved["DundasRange2Max"], saved["DundasScaleMax"]));

            // A fresh pane reads the saved attributes back, so the values come from the stored
            // rows and not from the gauge that was edited.
            var dial = Ui.Host().Main().Gauge<Gauge240>(1);
            Assert.Equal((false, Color.Green, 7.5, 100.0), (dial.DundasRange2Enabled, dial.DundasRange2Color, dial.DundasRange2Max, dial.DundasScaleMax));
        });

        /// <summary>
        /// Checks that a rename is stored at once and that another pane's list shows it.
        /// </summary>
        [Fact]
        public void RenamedPanelIsStoredAndRelistedInTheOtherPane() => Ui.Run(() =>
        {
            string alpha = Ui.AddPanel("Alpha", 1, false);
            var other = Ui.Host().Main();
            var pane = Ui.Host().Main();

            pane.Press("btnRenamePanel");
            pane.Type("Chart");

            Assert.False(pane.EditOpen());
            Assert.Equal("Chart", Ui.Panels.Panels.FindByPanelID(alpha).PanelName);
            Assert.Equal(new[] { "Chart" }, other.PanelList());
        });

        /// <summary>
        /// Checks that deleting a panel removes its gauges and their attributes and then shows the
        /// next remaining panel.
        /// </summary>
        [Fact]
        public void DeletedPanelLosesItsGaugesAndTheNextPanelIsShown() => Ui.Run(() =>
        {
            string alpha = Ui.AddPanel("Alpha", 1, false, (1, typeof(Gauge240), "Vessel.SOG"));
            Ui.AddPanel("Beta", 2, false, (2, typeof(GaugeNumeric), "Vessel.Depth"));
            var pane = Ui.Host().Main();
            pane.Press("btnConfigureGauge");
            pane.Pick(1);
            pane.Press("btnConfigGaugeConfigAnalogGauge");
            pane.Press("btnConfigDialGaugeRange3");
            pane.Press("btnConfigDialGaugeRangeOnOff");
            pane.Press("btnConfigDialGaugeRangeReturn");
            pane.Press("btnConfigDialGaugeReturn");
            pane.Press("btnConfigGaugeFinish");
            Assert.NotEmpty(Ui.Panels.GaugeAttributes.Rows);

            pane.Press("btnDeletePanel");
            // Delete asks through ShowMessageOkCancel; OK is its first button, so the callback is
            // told the choice was confirmed.
            pane.Answer("OK");

            Assert.Null(Ui.Panels.Panels.FindByPanelID(alpha));
            Assert.Equal(new[] { "Vessel.Depth" }, Ui.Panels.Gauge.Rows.Cast<InstrumentFormPanel.GaugeRow>().Select(g => g.ChannelID));
            Assert.Empty(Ui.Panels.GaugeAttributes.Rows);
            Assert.Equal("Vessel.Depth", pane.Gauge<GaugeNumeric>(2).ChannelID);
            Assert.Equal(new[] { "Beta" }, pane.PanelList());
        });

        /// <summary>
        /// Checks that the instrument bar asks for a name straight away, offers no dashboard
        /// selector, and keeps its numeric gauges inside the bar's height.
        /// </summary>
        [Fact]
        public void InstrumentBarNamesStraightAwayAndKeepsDigitalGaugesAtItsHeight() => Ui.Run(() =>
        {
            Ui.AddPanel("Main", 1, false);
            var host = Ui.Host();
            host.Feed("Vessel.SOG 6");
            var bar = host.Bar();

            bar.Press("btnAddNewPanel");
            Assert.True(bar.EditOpen());
            Assert.Empty(bar._pnlInstruments.Controls.OfType<PanelDashboard>());
            bar.Type("Strip");
            bar.Press("btnDashboardNext");
            // The bar's dashboard gives five cutouts.
            Assert.Equal(5, bar._pnlInstruments.Controls.OfType<TransparentControl>().Count());
            bar.Pick(1);
            bar.ChooseChannel("Vessel.SOG");
            // On the bar the gauge type cannot be changed, so its gauges stay numeric.
            Assert.False(bar.ApplicationMenu.GetButton("btnConfigGaugeSetGaugeType").Enabled);
            bar.Press("btnConfigGaugeFinish");

            Assert.True(Ui.Panels.Panels.Rows.Cast<InstrumentFormPanel.PanelsRow>().Single(p => p.PanelName == "Strip").InstrumentsBar);
            var gauge = bar.Gauge<GaugeNumeric>(1);
            // The gauge is expected to be 8 less than the bar's height and shown.
            Assert.Equal((true, bar.Height - 8), (gauge.Visible, gauge.Height));
            Rectangle shown = bar._pnlInstruments.RectangleToScreen(bar._pnlInstruments.ClientRectangle);
            // The gauge lies inside the bar's visible instrument area, and that area lies inside
            // the host window.
            Assert.True(shown.Contains(gauge.RectangleToScreen(gauge.ClientRectangle)) && host.RectangleToScreen(host.ClientRectangle).Contains(shown));
            Assert.Equal(new[] { "Main" }, host.Main().PanelList());
        });

        /// <summary>
        /// Checks that saving a change in one pane redraws the same panel in another pane showing
        /// it.
        /// </summary>
        [Fact]
        public void PanelChangedInOnePaneIsRedrawnInTheOther() => Ui.Run(() =>
        {
            Ui.AddPanel("Alpha", 1, false, (1, typeof(GaugeNumeric), "Vessel.SOG"), (2, typeof(GaugeNumeric), "Vessel.Depth"));
            var other = Ui.Host().Main();
            var pane = Ui.Host().Main();

            pane.Press("btnConfigureGauge");
            pane.Pick(1);
            pane.Press("btnConfigGaugeSetGaugeType");
            pane.Press("btnConfigGaugeFinish");

            Assert.IsType<Gauge240>(other.Cutout(1));
            Assert.IsType<GaugeNumeric>(other.Cutout(2));
        });

        /// <summary>
        /// Checks maximizing for configuration, hiding cutouts that do not fit, key focus moves,
        /// and that applying a theme rebuilds the cutouts.
        /// </summary>
        [Fact]
        public void PaneMaximizesHidesWhatDoesNotFitRedrawsOnThemeAndMovesFocusWithKeys() => Ui.Run(() =>
        {
            Ui.AddPanel("Four", 2, false, (2, typeof(GaugeNumeric), "Vessel.SOG"), (3, typeof(GaugeNumeric), "Vessel.Depth"), (4, typeof(GaugeNumeric), "Vessel.Depth"));
            var host = Ui.Host();
            var pane = host.Main();
            host.ClientSize = new Size(800, 500);
            // At 800 by 500 the fourth cutout does not fit and is hidden, while the third is still
            // shown.
            Assert.Equal((true, false), (pane.Cutout(3).Visible, pane.Cutout(4).Visible));

            pane.Press("btnConfigureGauge");
            // Configuring maximizes the pane and hides the bar, which gives the fourth cutout room
            // to be shown.
            Assert.Equal((true, false, true), (pane.PaneIsMaximized, host.BarPane.Visible, pane.Cutout(4).Visible));

            // With no dialog or message open, HandleShellKey sends arrows to the pane's focus
            // manager and Enter as the tick key.
            pane.Key(Keys.Right);
            Assert.True(((IFocusable)pane.Cutout(2)).ShowFocus);
            pane.Key(Keys.Enter);
            Assert.True(((ICutout)pane.Cutout(2)).Selected);
            Assert.True(pane.ApplicationMenu.GetButton("btnDeleteInstrument").Enabled);
            pane.Key(Keys.Up);
            // Tab only toggles between menu and pane-content modes, so the focus stays on cutout
            // 2.
            pane.Key(Keys.Tab);
            Assert.True(((IFocusable)pane.Cutout(2)).ShowFocus);
            pane.Key(Keys.Left);
            pane.Key(Keys.Enter);
            Bitmap painted = new Bitmap(8, 8);
            pane.Cutout(1).DrawToBitmap(painted, new Rectangle(0, 0, 8, 8));
            pane.Cutout(1).DrawToBitmap(painted, new Rectangle(0, 0, 8, 8));
            // The pixel at (1, 1) of cutout 1 must be red once Left and Enter have moved the focus
            // to it.
            Assert.Equal((true, Color.Red.ToArgb()), (((IFocusable)pane.Cutout(1)).ShowFocus, painted.GetPixel(1, 1).ToArgb()));
            pane.Key(Keys.Tab);
            pane.Key(Keys.Tab);
            Assert.Equal((true, false), (((IFocusable)pane.Cutout(1)).ShowFocus, ((IFocusable)pane.Cutout(2)).ShowFocus));

            pane.Press("btnCancel");
            // Cancel undoes the maximizing: the bar returns and the fourth cutout is hidden again.
            Assert.Equal((false, true, false), (pane.PaneIsMaximized, host.BarPane.Visible, pane.Cutout(4).Visible));
            Control before = pane.Cutout(2);
            // ApplyTheme calls RefreshTheme, and the check asserts that this draws a new cutout
            // control.
            pane.ApplyTheme(Theme.Default);
            Assert.NotSame(before, pane.Cutout(2));
        });
    }
}
