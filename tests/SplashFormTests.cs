/*
 * Tests a splash form and the launcher executable. A helper pumps the message loop so that the
 * fade-in and label updates can run within a test. Controls are read by index: 0 is the logo, 2
 * the percent label and 3 the status label.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DrainPlanLauncher.Tests
{
    public class SplashFormTests
    {
        /// <summary>
        /// Pumps messages every 10 ms until done returns true or 5 seconds pass; a timeout is
        /// caught by the assertion that follows.
        /// </summary>
        static void PumpUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void OpensWithTheLogoFittedCentredAndFadesIn()
        {
            // The form is built while a temporary folder holding logo.png is current; the old
            // directory is restored before the folder is deleted.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string previous = Environment.CurrentDirectory;
            try
            {
                using (var logo = new Bitmap(260, 130))
                    logo.Save(Path.Combine(folder, "logo.png"), ImageFormat.Png);
                Environment.CurrentDirectory = folder;
                using (var splash = new SplashForm())
                {
                    var picture = splash.Controls[0];
                    // A 260 by 130 logo is expected at half size, so across the 320-wide form x =
                    // (320 - 130) / 2 = 95.
                    Assert.Equal(new Size(130, 65), picture.Size);
                    Assert.Equal(new Point(95, 25), picture.Location);
                    // The form is expected centred in the working area of the screen under the
                    // cursor.
                    var area = Screen.FromPoint(Cursor.Position).WorkingArea;
                    Assert.Equal(new Point(area.Left + (area.Width - 320) / 2,
                        area.Top + (area.Height - 300) / 2), splash.Location);

                    splash.Show();
                    PumpUntil(() => splash.Opacity >= 1);
                    Assert.Equal(1, splash.Opacity);
                }
            }
            finally
            {
                Environment.CurrentDirectory = previous;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UpdateProgressShowsAboveHundredAsHundred()
        {
            using (var splash = new SplashForm())
            {
                // Values above 100 show as 100%.
                splash.UpdateProgress(150);
                Assert.Equal("100%", splash.Controls[2].Text);
                splash.UpdateProgress(42);
                Assert.Equal("42%", splash.Controls[2].Text);
            }
        }

        [Fact]
        public void UpdatesFromAnotherThreadReachTheLabels()
        {
            using (var splash = new SplashForm())
            {
                splash.Show();
                var worker = new Thread(() =>
                {
                    splash.UpdateProgress(70);
                    splash.UpdateStatus("Starting DrainPlan...");
                });
                worker.Start();
                // Messages are pumped only after the join, so the worker's updates must not wait
                // on the UI thread.
                worker.Join();
                PumpUntil(() => splash.Controls[3].Text == "Starting DrainPlan...");
                Assert.Equal("70%", splash.Controls[2].Text);
                Assert.Equal("Starting DrainPlan...", splash.Controls[3].Text);
            }
        }

        [Fact]
        public void LauncherStartsDrainPlanAndEndsWithZero()
        {
            // Runs the built launcher under mono from the test output folder, allowing 30 seconds.
            var start = new ProcessStartInfo("mono", "DrainPlanLauncher.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false
            };
            using (var launcher = Process.Start(start))
            {
                Assert.True(launcher.WaitForExit(30000));
                Assert.Equal(0, launcher.ExitCode);
            }
        }
    }
}
