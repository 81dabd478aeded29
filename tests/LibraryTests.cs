/*
 * Checks the shared controls one at a time: ProgressControl, ChartItem and CustomChart, and
 * fenbeMex's TabCollection and DateTimePicker. Each test builds its control directly, with no form
 * around it. Results are read through public members, designer property descriptors, DrawToBitmap,
 * or reflection over non-public members. The ProgressValue and Chart helpers build the fixtures
 * that the progress and chart tests share.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuameRen.Controls.ChartControl;
using QuameRen.Controls.ProgressControl;
using Xunit;

namespace TaskVision.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Binds a one-column table to a new ProgressControl and returns its private m_Value by
        /// reflection. If that field is renamed, the test fails with a NullReferenceException
        /// rather than a clear assertion. The column is typed object so that a string can sit among
        /// the numbers.
        /// </summary>
        private static int ProgressValue(params object[] values)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Progress", typeof(object));
            foreach (object value in values)
                table.Rows.Add(value);
            ProgressControl progress = new ProgressControl();
            progress.DataTable = table;
            progress.DataMember = "Progress";
            return (int)typeof(ProgressControl).GetField("m_Value", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(progress);
        }

        [Fact]
        public void ProgressControlAveragesTheBoundColumn()
        {
            // 40 and 61 sum to 101, and the expected 50 is that sum halved with the fraction
            // dropped. No rows gives 0 instead of a division by zero, and a single non-numeric
            // value turns the whole result to 0.
            Assert.Equal(50, ProgressValue(40, 61));
            Assert.Equal(0, ProgressValue());
            Assert.Equal(0, ProgressValue(40, "abc"));
        }

        [Fact]
        public void ProgressControlNarrowerThanTwoBordersPaintsOnlyItsBackColor()
        {
            ProgressControl progress = new ProgressControl();
            // All 20 × 112 pixels are checked, so any bar, border or text drawn at this width
            // fails the test.
            progress.Size = new Size(20, 112);
            progress.BackColor = Color.White;
            using (Bitmap bitmap = new Bitmap(20, 112))
            {
                progress.DrawToBitmap(bitmap, new Rectangle(0, 0, 20, 112));
                for (int x = 0; x < 20; x++)
                    for (int y = 0; y < 112; y++)
                        Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(x, y).ToArgb());
            }
        }

        [Fact]
        public void ProgressControlKeepsPercentOffFromTheDesigner()
        {
            ProgressControl progress = new ProgressControl();
            progress.ShowPercent = false;
            // ShouldSerializeValue is true because false differs from the property's default, so
            // the designer writes ShowPercent = false into generated code.
            Assert.True(System.ComponentModel.TypeDescriptor.GetProperties(progress)["ShowPercent"].ShouldSerializeValue(progress));
        }

        [Fact]
        public void ProgressControlPaintsASmallAverageOnAShortBar()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Progress", typeof(int));
            table.Rows.Add(4);
            ProgressControl progress = new ProgressControl();
            progress.Size = new Size(112, 30);
            progress.DataTable = table;
            progress.DataMember = "Progress";
            // This test has no assertion: it passes as long as painting the value 4 on a
            // 30-pixel-high bar does not throw.
            using (Bitmap bitmap = new Bitmap(112, 30))
                progress.DrawToBitmap(bitmap, new Rectangle(0, 0, 112, 30));
        }

        [Fact]
        public void ChartItemHighlightBrightensAndCaps()
        {
            ChartItem item = new ChartItem("a", 1, Color.FromArgb(10, 100, 200, 3));
            // The expected colour fits each channel multiplied by 1.5, truncated and capped at
            // 255, with alpha made opaque: 100 → 150, 200 → 300 → 255, 3 → 4.5 → 4, and alpha 10 →
            // 255.
            Assert.Equal(Color.FromArgb(255, 150, 255, 4), item.HighlightColor);
        }

        private static CustomChart Chart()
        {
            // A 120x220 chart lays its items out in the 100x200 area inside the expand margin.
            CustomChart chart = new CustomChart();
            chart.Size = new Size(120, 220);
            chart.List.Add(new ChartItem("a", 25, Color.Red));
            chart.List.Add(new ChartItem("b", 75, Color.Blue));
            return chart;
        }

        [Fact]
        public void BarDrawingStacksItemsByTheirShare()
        {
            CustomChart chart = Chart();
            Assert.Equal(100, chart.TotalValue);
            // The shares 25 and 75 total 100. Point (60, 190) is (50, 180) once the 10-pixel
            // margin is taken off, which falls inside item a's band at the bottom.
            Assert.Equal(0, chart.ItemAt(new Point(60, 190)));
            ChartItem a = chart.List[0], b = chart.List[1];
            // Items are measured along the 200-pixel height: a takes 25/100 × 200 = 50 starting at
            // 0, and b takes 75/100 × 200 = 150 starting at 50.
            Assert.Equal(new[] { 0f, 50f, 50f, 150f }, new[] { a.StartPos, a.SweepSize, b.StartPos, b.SweepSize });
            // Centres sit at x = 100 / 2, with y counted up from the bottom: a at 200 − 25 = 175
            // and b at 200 − (50 + 75) = 75, so a is stacked lowest.
            Assert.Equal(new Point(50, 175), a.CenterPoint);
            Assert.Equal(new Point(50, 75), b.CenterPoint);
            Assert.Equal(new Point(10, 0), a.ExpandOffset);
        }

        [Fact]
        public void ClickOnChartRaisesTheItemIndex()
        {
            CustomChart chart = Chart();
            int clicked = -1;
            chart.ItemClick += (s, e) => clicked = e.SelectedItem;
            // OnMouseClick is protected on Control, so it is invoked by reflection to feed a click
            // straight to the chart without a shown window or a real mouse.
            MethodInfo click = typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance);
            // (60, 50) less the 10-pixel margin is (50, 40), which lies in b's band, 0 to 150 from
            // the top, so index 1 is raised.
            click.Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 60, 50, 0) });
            Assert.Equal(1, clicked);
            clicked = -1;
            chart.List[0].IsExpanded = true;
            // (115, 190) maps to (105, 180), past the 100-pixel width. It still hits a, because
            // expanding a moves it 10 pixels right, so it spans 10 to 110.
            click.Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 115, 190, 0) });
            Assert.Equal(0, clicked);
        }

        [Fact]
        public void TabCollectionRaisesAddedAndRemoved()
        {
            fenbeMex.TabCollection tabs = new fenbeMex.TabCollection(new TabControl());
            fenbeMex.Tab tab = new fenbeMex.Tab();
            string said = "";
            // Each handler records Count at the moment it runs, showing that Added fires once the
            // tab is in and Removed once it is out.
            tabs.eTabAdded += (s, e) => said += "+" + tabs.Count + (e.Control == tab);
            tabs.eTabRemoved += (s, e) => said += "-" + tabs.Count + (e.Control == tab);
            tabs.Add(tab);
            // With only one tab, index 1 throws and raises no event, so nothing extra appears in
            // the record.
            Assert.Throws<ArgumentOutOfRangeException>(() => tabs.RemoveAt(1));
            tabs.RemoveAt(0);
            Assert.Equal("+1True-0True", said);
        }

        [Fact]
        public void DateTimePickerStartsMirrored()
        {
            fenbeMex.DateTimePicker picker = new fenbeMex.DateTimePicker();
            // DateTimePicker starts with Mirrored true, which makes false the non-default value
            // that the designer must serialize.
            Assert.True(picker.Mirrored);
            picker.Mirrored = false;
            Assert.True(System.ComponentModel.TypeDescriptor.GetProperties(picker)["Mirrored"].ShouldSerializeValue(picker));
        }
    }
}
