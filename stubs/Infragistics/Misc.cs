// Stand-in for the Infragistics WinForms controls: buttons, labels and the desktop alert.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public enum MultipleWindowDisplayStyle { Default, Stacked }

    /// <summary>
    /// In this stub Appearance is only stored and nothing is drawn with it; the real UltraButton
    /// paints itself from its Appearance.
    /// </summary>
    public class UltraButton : Button
    {
        public Appearance Appearance { get; set; }
    }

    public class UltraLabel : Label
    {
        private Appearance m_appearance;

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value; TextAlign = value.TextAlign; }
        }
    }

    /// <summary>
    /// Show pops a small window with a title and a text at the bottom right of the screen for
    /// five seconds.
    /// </summary>
    public class UltraDesktopAlert : Component, ISupportInitialize
    {
        public UltraDesktopAlert(IContainer container)
        {
            container.Add(this);
        }

        public MultipleWindowDisplayStyle MultipleWindowDisplayStyle { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        public void Show(string title, string text)
        {
            Form alert = new Form()
            {
                Text = title,
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = FormStartPosition.Manual,
                Size = new Size(300, 100),
            };
            alert.Controls.Add(new Label() { Text = text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            alert.Location = new Point(area.Right - alert.Width, area.Bottom - alert.Height);
            Timer timer = new Timer() { Interval = 5000 };
            timer.Tick += (sender, e) => { timer.Dispose(); alert.Close(); };
            timer.Start();
            alert.Show();
        }
    }
}
