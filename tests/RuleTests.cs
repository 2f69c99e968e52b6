/*
 * Each fact runs inside Ui.Run: it writes panels and gauges into the cache, opens a HostForm and
 * drives its main pane as a user would, by pressing menu buttons, picking cutouts, typing into
 * edit dialogs and answering messages. It then asserts on the exact message text, given as title,
 * blank line and body, and on gauge properties and cached rows. OpenDialMenu and Refused hold the
 * steps shared by the scale and range tests.
 */
using System.Collections;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Instrument;
using Torrimex.Navsuite.Applications.Instrument.DataCacheAccessors;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.PanelInstruments;
using Xunit;

namespace Instrument.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// One Gauge240 at cutout 1; each Press asserts its button is enabled on the current menu,
        /// so the steps must run in this order to reach the named submenu.
        /// </summary>
        private static InstrumentPaneForm OpenDialMenu(string prMenu)
        {
            Ui.AddPanel("Dial", 1, false, (1, typeof(Gauge240), "Vessel.SOG"));
            var pane = Ui.Host().Main();
            pane.Press("btnConfigureGauge");
            pane.Pick(1);
            pane.Press("btnConfigGaugeConfigAnalogGauge");
            pane.Press(prMenu);
            return pane;
        }

        /// <summary>
        /// After Return dismisses the message the edit dialog is still open, so callers can send
        /// several refused entries in a row and the next Type goes into the same dialog.
        /// </summary>
        private static void Refused(InstrumentPaneForm prPane, string prEntry)
        {
            prPane.Type(prEntry);
            Assert.Equal("Invalid Value\n\n" + prEntry + " is not a valid value for this setting.", prPane.Message());
            prPane.Answer("Return");
            Assert.True(prPane.EditOpen());
        }

        [Fact]
        public void DuplicatePanelNameIsRefusedWithAMessage() => Ui.Run(() =>
        {
            // The ID is kept so the name can be checked as unchanged after the refusal.
            string alpha = Ui.AddPanel("Alpha", 1, false);
            Ui.AddPanel("Beta", 1, false);
            var pane = Ui.Host().Main();

            pane.Press("btnRenamePanel");
            // "bETA" differs from "Beta" only in case, yet it is refused, so the name comparison
            // ignores case.
            pane.Type("bETA");

            Assert.Equal("Invalid Name\n\nA panel with this name already exists: bETA", pane.Message());
            pane.Answer("Return");
            Assert.True(pane.EditOpen());
            // The refused rename leaves the stored name as it was.
            Assert.Equal("Alpha", Ui.Panels.Panels.FindByPanelID(alpha).PanelName);
        });

        [Fact]
        public void ScaleEntriesOutOfOrderTooLongOrNotNumbersAreRefused() => Ui.Run(() =>
        {
            var pane = OpenDialMenu("btnConfigDialGaugeScale");
            pane.Press("btnConfigDialGaugeScaleMinimum");
            // With the default 0 to 30 scale, a minimum of 30 equals the maximum; "abc" is not a
            // number and "123456789." is too long.
            Refused(pane, "30");
            Refused(pane, "abc");
            Refused(pane, "123456789.");
            // Escape leaves the edit dialog before the next setting is chosen.
            pane.Key(Keys.Escape);
            pane.Press("btnConfigDialGaugeScaleMaximum");
            // A maximum of 0 is not above the minimum of 0.
            Refused(pane, "0");
            pane.Key(Keys.Escape);
            pane.Press("btnConfigDialGaugeScaleStep");
            // A step of 30, the whole 0 to 30 range, is refused as an entry.
            Refused(pane, "30");

            var dial = pane.Gauge<Gauge240>(1);
            // After all refusals the dial keeps its default scale of 0 to 30 with step 5.
            Assert.Equal((0.0, 30.0, 5.0), (dial.DundasScaleMin, dial.DundasScaleMax, dial.DundasScaleStep));
            // The button is read from the "ConfigGauge" menu by name, not from the menu now shown.
            Assert.False(pane.ApplicationMenu.GetButton("ConfigGauge", "btnConfigGaugeFinish").Enabled);
        });

        [Fact]
        public void ScaleStepIsCappedAtTheRangeAndRaisedToThreePercentOfIt() => Ui.Run(() =>
        {
            var pane = OpenDialMenu("btnConfigDialGaugeScale");
            var dial = pane.Gauge<Gauge240>(1);
            pane.Press("btnConfigDialGaugeScaleMaximum");
            pane.Type("4");
            // With a range of 0 to 4, the default step of 5 is lowered to 4, the whole range.
            Assert.Equal(4, dial.DundasScaleStep);
            pane.Press("btnConfigDialGaugeScaleStep");
            pane.Type("0.01");
            // 0.01 is raised to 0.12, which is 3 percent of the range of 4.
            Assert.Equal(0.12, dial.DundasScaleStep, 6);
            pane.Press("btnConfigDialGaugeScaleMaximum");
            pane.Type("100");
            // Widening the range to 100 raises the step of 0.12 to 3, which is 3 percent of 100,
            // and the button caption shows the new step.
            Assert.Equal(3, dial.DundasScaleStep);
            Assert.Equal("Step\n3", pane.ApplicationMenu.GetButton("btnConfigDialGaugeScaleStep").Text);
        });

        [Fact]
        public void RangeMaximumAboveTheScaleIsRefused() => Ui.Run(() =>
        {
            var pane = OpenDialMenu("btnConfigDialGaugeRange1");
            pane.Press("btnConfigDialGaugeRangeMaximum");
            // 31 lies above the scale maximum of 30; 30 itself is accepted and closes the dialog.
            Refused(pane, "31");
            pane.Type("30");
            Assert.False(pane.EditOpen());
            Assert.Equal(30, pane.Gauge<Gauge240>(1).DundasRange1Max);
        });

        [Fact]
        public void StoredAttributeOfAMissingPropertyIsSkippedAndTheOthersApplied() => Ui.Run(() =>
        {
            Ui.AddPanel("Dial", 1, false, (1, typeof(Gauge240), "Vessel.SOG"));
            string gaugeID = Ui.Panels.Gauge.Rows.Cast<InstrumentFormPanel.GaugeRow>().Single().GaugeID;
            // Attributes are stored as name and value string pairs before the window opens, so
            // they are applied when the gauge is created; the first name matches no property.
            DataCache.Instance.AccessDataCache(new AddAttributeForInstrument(gaugeID, new ArrayList
            {
                new[] { "NoLongerAProperty", "1" }, new[] { "DundasScaleMax", "60" }, new[] { "DundasRange1Color", "Blue" }
            }));

            var dial = Ui.Host().Main().Gauge<Gauge240>(1);

            // The colour name "Blue" comes back as Color.Blue.
            Assert.Equal((60.0, System.Drawing.Color.Blue), (dial.DundasScaleMax, dial.DundasRange1Color));
        });

        [Fact]
        public void GaugeOnAChannelWithoutAttributesShowsItsValueButIsOfferedNoTypeAndNoTreeEntry() => Ui.Run(() =>
        {
            Ui.AddPanel("Temp", 1, false, (1, typeof(Gauge240), "Environment.WaterTemp"));
            var host = Ui.Host();
            // A feed line is the channel ID, a space and the value.
            host.Feed("Environment.WaterTemp 14.5");
            var pane = host.Main();
            pane.Press("btnConfigureGauge");
            pane.Pick(1);

            Assert.Equal(14.5, pane.Gauge<Gauge240>(1).Pointer());
            Assert.False(pane.ApplicationMenu.GetButton("btnConfigGaugeSetGaugeType").Enabled);
            pane.Press("btnConfigGaugeSelectDataChannel");
            // Show Active is pressed before the tree is read, and the channel is still absent.
            pane._SelectDataChannelDialog.DialogMenu.GetButton("btnShowActive").PerformClick();
            Assert.DoesNotContain("Environment.WaterTemp", pane.ChannelTree());
        });

        [Fact]
        public void UnparsableValueHidesThePointerAndZeroesTheIndicator() => Ui.Run(() =>
        {
            Ui.AddPanel("Dial", 1, false, (1, typeof(Gauge240), "Vessel.Depth"));
            var host = Ui.Host();
            var dial = host.Main().Gauge<Gauge240>(1);
            host.Feed("Vessel.Depth 12");
            Assert.True(dial.CircularGauges["Default"].Pointers["Default"].Visible);

            // "n/a" cannot be read as a number.
            host.Feed("Vessel.Depth n/a");

            Assert.False(dial.CircularGauges["Default"].Pointers["Default"].Visible);
            Assert.Equal(0, dial.NumericIndicators[0].Value);
        });

        [Fact]
        public void DampedChannelUpdatesTheGaugeOnlyOnItsTimer() => Ui.Run(() =>
        {
            Ui.AddPanel("Water", 1, false, (1, typeof(GaugeNumeric), "Vessel.STW"));
            var host = Ui.Host();
            var gauge = host.Main().Gauge<GaugeNumeric>(1);

            host.Feed("Vessel.STW 4.2");
            // The fed value is not shown at once; the gauge still shows its "---" placeholder.
            Assert.Equal("---", gauge.Value);
            // Polls for up to 40 times 50 ms, about two seconds, pumping messages so UI-thread
            // work queued in the meantime runs, and stops as soon as the value appears.
            for (int wait = 0; wait < 40 && gauge.Value != "4.2"; wait++)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }
            Assert.Equal("4.2", gauge.Value);
        });

        [Fact]
        public void CancelAsksToSaveOnlyWhenThePanelChanged() => Ui.Run(() =>
        {
            Ui.AddPanel("Alpha", 1, false, (1, typeof(GaugeNumeric), "Vessel.SOG"));
            var pane = Ui.Host().Main();
            pane.Press("btnConfigureGauge");
            // Cancelling with nothing changed asks nothing and returns to the main menu.
            pane.Press("btnCancel");
            Assert.Null(pane.Message());
            Assert.Equal("MainPanel", pane.ApplicationMenu.CurrentPanelName);

            pane.Press("btnConfigureGauge");
            pane.Pick(1);
            pane.Press("btnDeleteInstrument");
            pane.Press("btnCancel");
            Assert.Equal("Confirm Cancel\n\nThe panel has been changed. Save the changes?", pane.Message());
            // Cancel in the message keeps the gauge, both as a cache row and as the control in
            // cutout 1.
            pane.Answer("Cancel");
            Assert.Single(Ui.Panels.Gauge.Rows);
            Assert.IsType<GaugeNumeric>(pane.Cutout(1));

            pane.Press("btnConfigureGauge");
            pane.Pick(1);
            pane.Press("btnDeleteInstrument");
            pane.Press("btnCancel");
            // OK saves the deletion, leaving no gauge rows, and the pane is no longer maximized.
            pane.Answer("OK");
            Assert.Empty(Ui.Panels.Gauge.Rows);
            Assert.False(pane.PaneIsMaximized);
        });

        [Fact]
        public void DeletingTheLastPanelLeavesAnEmptyPane() => Ui.Run(() =>
        {
            Ui.AddPanel("Only", 1, false, (1, typeof(GaugeNumeric), "Vessel.SOG"));
            var pane = Ui.Host().Main();

            pane.Press("btnDeletePanel");
            Assert.Equal("Warning\n\nDelete the current instrument panel and all its instruments?", pane.Message());
            // After OK no panel rows remain, the pane has no instrument controls and the Load
            // Panel list is empty.
            pane.Answer("OK");

            Assert.Empty(Ui.Panels.Panels.Rows);
            Assert.Empty(pane._pnlInstruments.Controls);
            Assert.Empty(pane.PanelList());
        });
    }
}
