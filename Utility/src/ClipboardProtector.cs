/*
 * Creates an invisible native window that Windows notifies with WM_CLIPBOARDUPDATE when the
 * clipboard changes, and on each notice decides whether to clear the clipboard. That decision
 * reads two lists, which SetProtectedProcess and SetLockedProcesses replace with copies of their
 * arguments at any time after construction; until they are set, nothing counts as protected.
 * IsProtected serves both the check of the clipboard's owner and the scan of running processes.
 * Failures from the constructor and from each notice go through LogFailureOnce.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Utility
{
    /// <summary>
    /// Keeps clipboard content from leaving protected processes: when the clipboard changes and
    /// its owner is a locked process, or one whose name matches a protected pattern, the clipboard
    /// is cleared; with blocksPrint, images (screen captures) are cleared too while such a process
    /// runs. Finding the clipboard's owner needs user32; where that fails it is logged once.
    /// </summary>
    public class ClipboardProtector : NativeWindow
    {
        private const int WM_CLIPBOARDUPDATE = 0x031D;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetClipboardOwner();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        private List<string> m_protectedPatterns = new List<string>();
        private bool m_blocksPrint;
        private List<uint> m_lockedProcesses = new List<uint>();
        private bool m_failureLogged;

        public ClipboardProtector()
        {
            try
            {
                CreateHandle(new CreateParams() { Caption = "ClipboardProtector" });
                // Registers the handle just created, so that WndProc starts receiving
                // WM_CLIPBOARDUPDATE.
                AddClipboardFormatListener(Handle);
            }
            catch (Exception ex)
            {
                // A failure here still leaves a usable object; it simply receives no clipboard
                // notices.
                LogFailureOnce(ex);
            }
        }

        public void SetProtectedProcess(List<string> programNamePatterns, bool blocksPrint)
        {
            BSSLog.Info(string.Format("Protected programs: {0}; blocks print: {1}", string.Join(", ", programNamePatterns), blocksPrint));
            m_protectedPatterns = new List<string>(programNamePatterns);
            m_blocksPrint = blocksPrint;
        }

        public void SetLockedProcesses(List<uint> pids)
        {
            m_lockedProcesses = new List<uint>(pids);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CLIPBOARDUPDATE)
                OnClipboardChanged();
            // Every message, this one included, still goes on to the default handling.
            base.WndProc(ref m);
        }

        private void OnClipboardChanged()
        {
            try
            {
                uint ownerPid;
                GetWindowThreadProcessId(GetClipboardOwner(), out ownerPid);
                if (IsProtected(ownerPid))
                {
                    BSSLog.Info("Clearing the clipboard of protected process " + ownerPid);
                    Clipboard.Clear();
                }
                else if (m_blocksPrint && Clipboard.ContainsImage() && Process.GetProcesses().Any(p => IsProtected((uint)p.Id)))
                {
                    BSSLog.Info("Clearing an image from the clipboard while a protected process runs");
                    Clipboard.Clear();
                }
            }
            catch (Exception ex)
            {
                LogFailureOnce(ex);
            }
        }

        private bool IsProtected(uint pid)
        {
            if (m_lockedProcesses.Contains(pid))
                return true;
            string name;
            try
            {
                // ProcessName has no extension, so ".exe" is added: a process named WINWORD
                // becomes "WINWORD.exe", which the pattern "*word.exe" matches with case ignored.
                name = Process.GetProcessById((int)pid).ProcessName + ".exe";
            }
            catch (ArgumentException)
            {
                // When no process has this id, for instance because it has exited, the id counts
                // as unprotected.
                return false;
            }
            return m_protectedPatterns.Any(pattern => new Wildcard(pattern, RegexOptions.IgnoreCase).Check(name));
        }

        private void LogFailureOnce(Exception ex)
        {
            // Only the first failure is logged, so repeated clipboard notices can't flood the log.
            if (m_failureLogged)
                return;
            m_failureLogged = true;
            BSSLog.Error("Clipboard protection is not available here");
            BSSLog.Error(ex);
        }
    }
}
