using System;
using System.Windows.Forms;

namespace TrayAlert
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Form1 keeps itself hidden, and a hidden main form stops Mono's timers, so the loop
            // runs without one: showing the form creates its window, and closing it ends the loop.
            Form1 form = new Form1();
            form.FormClosed += delegate { Application.ExitThread(); };
            form.Visible = true;
            Application.Run();
        }
    }
}
