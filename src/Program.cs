/*
 * Shows a splash window while a background thread starts DrainPlan.exe beside the launcher and
 * waits until it is idle for input, then closes the splash, which ends Application.Run and the
 * launcher.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DrainPlanLauncher
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var splash = new SplashForm();
            // UpdateProgress and UpdateStatus use BeginInvoke, which needs the window handle, so
            // the work starts once the splash is shown.
            splash.Shown += (s, e) => new Thread(() =>
            {
                splash.UpdateStatus("Starting DrainPlan...");
                var drainPlan = Process.Start(Path.Combine(Application.StartupPath, "DrainPlan.exe"));
                splash.UpdateProgress(50);
                // Blocks only the worker thread until DrainPlan's window is ready for input, so
                // the splash keeps painting meanwhile.
                drainPlan.WaitForInputIdle();
                splash.UpdateProgress(100);
                splash.BeginInvoke(new MethodInvoker(splash.Close));
            }) { IsBackground = true }.Start();
            Application.Run(splash);
        }
    }
}
