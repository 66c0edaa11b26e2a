/*
 * Demonstrates the library: it prints the size of the image file named by the first argument, then
 * the DirectX debug section for the primary screen, then opens a 500x500 window whose Paint
 * handler runs the DirectWrite text test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BFClientTools;

namespace BFDirectX.Example
{
    public static class Program
    {
        /// <summary>
        /// STAThread puts the main thread in the single-threaded apartment that Windows Forms
        /// expects.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            using (Bitmap bitmap = BFDXImages.LoadImageWithWicTHROWS(File.ReadAllBytes(args[0])))
            {
                Console.WriteLine($"{args[0]}: {bitmap.Width}x{bitmap.Height}");
            }

            Screen screen = Screen.PrimaryScreen;
            BFMonitor monitor = new BFMonitor(screen.Bounds, screen.BitsPerPixel, new BFMonitorRefreshRate(60, 1, false), true);
            BFDebugInfoSection debugInfoSection = new BFDebugInfoSection();
            monitor.BuildDebugInfoSectionDirectX(debugInfoSection);
            Console.Write(debugInfoSection);

            Form form = new Form { ClientSize = new Size(500, 500) };
            form.Paint += (sender, e) => BFDXText.DirectWriteTextTEST(form.Handle);
            Application.Run(form);
        }
    }
}
