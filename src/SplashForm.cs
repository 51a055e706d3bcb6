/*
 * A borderless, always-on-top, rounded splash window with a drop shadow, showing a scaled logo, a
 * loading caption, a percentage and a status line, and fading in on a timer. The constructor
 * builds the whole window and starts the fade. Other code then reports progress through
 * UpdateProgress and UpdateStatus, which can be called from any thread. If logo.png cannot be
 * loaded, the process shows an error and exits with code 1.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DrainPlanLauncher
{
    public class SplashForm : Form
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds the drop-shadow class style so the borderless window still casts a shadow.
                cp.ClassStyle |= 0x00020000; // CS_DROPSHADOW
                return cp;
            }
        }

        /// <summary>
        /// Holds the resized logo copy made in the constructor and shown by the PictureBox.
        /// </summary>
        private Bitmap logoImage;

        // UI Controls
        private Label loadingLabel;
        private Label percentLabel;
        private Label statusLabel;

        // Animation vars
        private float currentOpacity = 0;
        /// <summary>
        /// Drives the fade-in and stops itself once opacity reaches full.
        /// </summary>
        private Timer fadeInTimer;

        // Win32/GDI interop for rounded window corners
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn(
            int nLeftRect, int nTopRect, int nRightRect, int nBottomRect,
            int nWidthEllipse, int nHeightEllipse);

        public SplashForm()
        {
            // Window setup
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            ShowInTaskbar = false;

            this.DoubleBuffered = true;
            this.BackColor = Color.White;

            int width = 320;
            int height = 300;
            this.Size = new Size(width, height);
            // Clips the window to a rounded rectangle with 20-pixel corner ellipses, sized to the
            // fixed 320x300 size; the region is not rebuilt if the size changes.
            this.Region = Region.FromHrgn(CreateRoundRectRgn(0, 0, width, height, 20, 20));

            // Logo
            try
            {
                // The relative path resolves against the process's current working directory.
                var rawLogo = new Bitmap("logo.png");

                int maxSize = 130;
                // Fits the longer side to 130 pixels, keeping the aspect ratio, e.g. 260x130 gives
                // scale 0.5 and 130x65; smaller images are scaled up, e.g. 65x65 becomes 130x130.
                float scale = Math.Min((float)maxSize / rawLogo.Width, (float)maxSize / rawLogo.Height);

                int newWidth = (int)(rawLogo.Width * scale);
                int newHeight = (int)(rawLogo.Height * scale);

                logoImage = new Bitmap(rawLogo, newWidth, newHeight);
                // The resized bitmap is a separate image, so the original can be released here.
                rawLogo.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not load logo.png\n\n" + ex.Message,
                                "Launcher Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                // Exiting here means logoImage is never null in the layout code below.
                Environment.Exit(1);
            }

            // Center on screen
            var screen = Screen.FromPoint(Cursor.Position).WorkingArea;
            // Centres on the working area of the screen under the cursor, so the splash follows
            // the active monitor.
            Location = new Point(
                screen.Left + (screen.Width - Width) / 2,
                screen.Top + (screen.Height - Height) / 2
            );

            // ---- UI Elements ----

            // Logo PictureBox
            var pictureBox = new PictureBox
            {
                Image = logoImage,
                Size = logoImage.Size,
                Location = new Point((width - logoImage.Width) / 2, 25),
                BackColor = Color.White
            };
            // Each label is placed from the Bottom of the control above it, so they must be
            // created in this order; a 130-pixel-high logo puts loadingLabel at y=170.
            Controls.Add(pictureBox);

            // Loading label
            loadingLabel = new Label
            {
                Text = "Loading DrainPlan...",
                Font = new Font("Segoe UI", 11, FontStyle.Regular),
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Size = new Size(width, 30),
                Location = new Point(0, pictureBox.Bottom + 15),
                ForeColor = Color.FromArgb(50, 50, 50),
                BackColor = Color.White
            };
            Controls.Add(loadingLabel);

            // Percentage
            percentLabel = new Label
            {
                Text = "0%",
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Size = new Size(width, 25),
                Location = new Point(0, loadingLabel.Bottom + 2),
                ForeColor = Color.FromArgb(30, 30, 30),
                BackColor = Color.White
            };
            Controls.Add(percentLabel);

            // Status message
            statusLabel = new Label
            {
                Text = "Getting things ready...",
                Font = new Font("Segoe UI", 9, FontStyle.Italic),
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Size = new Size(width, 20),
                Location = new Point(0, percentLabel.Bottom + 5),
                ForeColor = Color.Gray,
                BackColor = Color.White
            };
            Controls.Add(statusLabel);

            // Fade-in effect
            Opacity = 0;
            // Opacity starts at 0 so the window first appears invisible and the timer brings it
            // up.
            StartFadeIn();
        }

        // Update loading percentage
        public void UpdateProgress(int percent)
        {
            // Only values above 100 are capped; negative values are shown as given.
            if (percent > 100) percent = 100;

            // BeginInvoke queues the update on the UI thread and returns without waiting, so the
            // label may change after this call returns.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    percentLabel.Text = $"{percent}%";
                }));
            }
            else
            {
                percentLabel.Text = $"{percent}%";
            }
        }

        // Update status text
        public void UpdateStatus(string message)
        {
            // Same thread marshalling as UpdateProgress; the message is captured by the lambda.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    statusLabel.Text = message;
                }));
            }
            else
            {
                statusLabel.Text = message;
            }
        }

        private void StartFadeIn()
        {
            fadeInTimer = new Timer();
            fadeInTimer.Interval = 30;
            fadeInTimer.Tick += (s, e) =>
            {
                if (currentOpacity < 1)
                {
                    // At 0.05 per 30 ms tick, full opacity takes about 20 ticks, roughly 600 ms.
                    currentOpacity += 0.05f;
                    Opacity = currentOpacity;
                }
                else
                {
                    fadeInTimer.Stop();
                }
            };
            fadeInTimer.Start();
        }
    }
}
