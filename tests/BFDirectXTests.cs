/*
 * xUnit tests of image loading, display-mode listing, the debug section and text drawing, run
 * against the real primary screen. Parallel runs are disabled; otherwise one test's swap of
 * Console.Error could capture another test's log output.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BFClientTools;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BFDirectX.Tests
{
    public class BFDirectXTests
    {
        private static readonly Rectangle primary = Screen.PrimaryScreen.Bounds;

        /// <summary>
        /// Builds the expected text; for example, Modes("60", "75") on a 1920x1080 screen gives
        /// "1920x1080 32bpp 60hz, 1920x1080 32bpp 75hz".
        /// </summary>
        private static string Modes(params string[] rates) => string.Join(", ", rates.Select(rate => $"{primary.Width}x{primary.Height} 32bpp {rate}hz"));

        [Fact]
        public void LoadImageWithWicTHROWSDecodesAPicture()
        {
            byte[] bmp;
            using (Bitmap source = new Bitmap(3, 2))
            using (MemoryStream stream = new MemoryStream())
            {
                // One coloured pixel in the far corner checks that pixel data survives decoding,
                // not only the size.
                source.SetPixel(2, 1, Color.FromArgb(255, 10, 200, 30));
                source.Save(stream, ImageFormat.Bmp);
                bmp = stream.ToArray();
            }

            using (Bitmap bitmap = BFDXImages.LoadImageWithWicTHROWS(bmp))
            {
                Assert.Equal(new Size(3, 2), bitmap.Size);
                Assert.Equal(Color.FromArgb(255, 10, 200, 30), bitmap.GetPixel(2, 1));
            }
        }

        [Fact]
        public void LoadImageWithWicTHROWSThrowsOnEmptyInputAndOnBytesThatAreNoImage()
        {
            // Console.Error is redirected so the logged text can be asserted, and the finally
            // block restores it even when an assertion fails.
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                Assert.ThrowsAny<Exception>(() => BFDXImages.LoadImageWithWicTHROWS(new byte[0]));
                Assert.Contains("DataIn is NULL.", log.ToString());
                Assert.ThrowsAny<Exception>(() => BFDXImages.LoadImageWithWicTHROWS(new byte[] { 1, 2, 3, 4 }));
            }
            finally
            {
                Console.SetError(error);
            }
        }

        [Fact]
        public void GetDisplayModesDirectXListsEveryModeSortedWithTheCurrentOne()
        {
            BFMonitor monitor = new BFMonitor(primary, 32, new BFMonitorRefreshRate(75, 1, false), true);

            // The test expects the monitor's own 75 Hz mode to join the listed modes, with all of
            // them sorted by CompareTo, so 29.97i comes before 60 and 75 comes last.
            Assert.Equal(Modes("29.97i", "29.97i", "60", "60", "75"), string.Join(", ", monitor.GetDisplayModesDirectX()));
        }

        [Fact]
        public void GetDisplayModesDirectXGivesNullForADetachedOrUnmatchedMonitor()
        {
            BFMonitorRefreshRate refreshRate = new BFMonitorRefreshRate(60, 1, false);

            Assert.Null(new BFMonitor(primary, 32, refreshRate, false).GetDisplayModesDirectX());
            // Bounds that start at the primary screen's right edge are expected to match no
            // output, which gives null just as a detached monitor does.
            Assert.Null(new BFMonitor(new Rectangle(primary.Right, 0, 640, 480), 32, refreshRate, true).GetDisplayModesDirectX());
        }

        [Fact]
        public void BuildDebugInfoSectionDirectXWritesTheModesOrNull()
        {
            BFMonitorRefreshRate refreshRate = new BFMonitorRefreshRate(60, 1, false);
            BFDebugInfoSection attached = new BFDebugInfoSection(), detached = new BFDebugInfoSection();

            new BFMonitor(primary, 32, refreshRate, true).BuildDebugInfoSectionDirectX(attached);
            new BFMonitor(primary, 32, refreshRate, false).BuildDebugInfoSectionDirectX(detached);

            // The current 60 Hz mode is already in the list, so the expected text has no extra
            // entry; a detached monitor writes NULL.
            Assert.Equal($"Modes (DX): {Modes("29.97i", "29.97i", "60", "60")}{Environment.NewLine}", attached.ToString());
            Assert.Equal($"Modes (DX): NULL{Environment.NewLine}", detached.ToString());
        }

        [Fact]
        public void DirectWriteTextTESTDrawsRedTextInTheCentre()
        {
            using (Form form = new Form { ClientSize = new Size(500, 500), BackColor = Color.White })
            using (Bitmap shot = new Bitmap(500, 500))
            using (Graphics graphics = Graphics.FromImage(shot))
            {
                form.Show();
                // DoEvents lets the form process its pending show and paint messages before the
                // text is drawn over it.
                Application.DoEvents();
                BFDXText.DirectWriteTextTEST(form.Handle);
                // Real screen pixels are copied, so any window covering the form would spoil the
                // check.
                graphics.CopyFromScreen(form.PointToScreen(Point.Empty), Point.Empty, shot.Size);

                // Scans all 250,000 pixels for strongly red ones; on the white background, only
                // the drawn text should match.
                Point[] red = Enumerable.Range(0, 500 * 500).Select(i => new Point(i % 500, i / 500))
                    .Where(point => shot.GetPixel(point.X, point.Y) is Color colour && colour.R > 150 && colour.G < 100 && colour.B < 100).ToArray();
                Assert.NotEmpty(red);
                // Every red pixel must lie within 40 pixels horizontally and 20 pixels vertically
                // of (250, 250), which checks centring on both axes.
                Assert.All(red, point => Assert.True(Math.Abs(point.X - 250) < 40 && Math.Abs(point.Y - 250) < 20, point.ToString()));
            }
        }
    }
}
