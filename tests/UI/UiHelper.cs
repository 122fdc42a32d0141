// Helpers of the UI tests (tests/UI): find controls, drop files, answer the program's alerts, pump the UI loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Office365Export.Tests.UI
{
    /// <summary>
    /// DisableParallelization makes the UI collection run alone, never beside another test
    /// collection; tests within one collection already run one after another.
    /// </summary>
    [CollectionDefinition("UI", DisableParallelization = true)]
    public class UiCollection
    {
    }

    internal static class UiHelper
    {
        /// <summary>
        /// The same account the reader tests sign in with.
        /// </summary>
        public const string SAMPLE_USER = "user@prinovex-demo.onmicrosoft.com";
        public const string SAMPLE_PASSWORD = "User#2026";

        /// <summary>Points the EWS stand-in at the sample store and gives the test thread a Windows Forms context.</summary>
        public static void Prepare()
        {
            // Only fills the variable when it is unset or empty, so a store chosen earlier in the
            // process is kept.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("O365_STUB_STORE")))
            {
                string strDir = AppDomain.CurrentDomain.BaseDirectory;
                // Climbs from the base directory up to six parent levels looking for
                // stubs/mailbox; if none is found, the last directory reached is used anyway.
                for (int i = 0; i < 6 && !System.IO.Directory.Exists(System.IO.Path.Combine(strDir, "stubs", "mailbox")); i++)
                    strDir = System.IO.Path.GetDirectoryName(strDir.TrimEnd('/', '\\'));
                Environment.SetEnvironmentVariable("O365_STUB_STORE", System.IO.Path.Combine(strDir, "stubs", "mailbox"));
            }
            Office365Export.View.SplashScreen.m_iShowMilliseconds = 100;
            // Gives the calling thread a Windows Forms context, so work posted to
            // SynchronizationContext.Current runs through the message loop that WaitFor pumps.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        /// <summary>
        /// Depth-first: each child's subtree is searched before its next sibling. Returns the first
        /// control of type T whose Text or Name equals p_strText, any T when p_strText is null, and
        /// null when nothing matches.
        /// </summary>
        public static T Find<T>(Control p_objParent, string p_strText) where T : Control
        {
            foreach (Control objChild in p_objParent.Controls)
            {
                if (objChild is T && (p_strText == null || objChild.Text == p_strText || objChild.Name == p_strText))
                    return (T)objChild;
                T objFound = Find<T>(objChild, p_strText);
                if (objFound != null)
                    return objFound;
            }
            return null;
        }

        /// <summary>
        /// Reads an instance field of any visibility by reflection; private fields declared on a
        /// base type are not found, and a missing field makes GetValue throw on null.
        /// </summary>
        public static object Field(object p_obj, string p_strName)
        {
            return p_obj.GetType().GetField(p_strName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(p_obj);
        }

        public static void Drop(Control p_objTarget, params string[] p_arrPaths)
        {
            // FileDrop data holding the path array, as a file drop from the shell carries.
            DataObject objData = new DataObject(DataFormats.FileDrop, p_arrPaths);
            DragEventArgs objArgs = new DragEventArgs(objData, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            // OnDragDrop is protected, so it is invoked by reflection; this raises the control's
            // DragDrop event directly, without DragEnter or an AllowDrop check.
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p_objTarget, new object[] { objArgs });
        }

        public static void After(int p_iMilliseconds, Action p_objAction)
        {
            // A Windows Forms timer ticks on the UI thread only while messages are pumped, as
            // WaitFor or a modal dialog does.
            System.Windows.Forms.Timer objTimer = new System.Windows.Forms.Timer();
            objTimer.Interval = p_iMilliseconds;
            // Stopped and disposed before the action runs, so the action runs once even if it
            // takes longer than the interval or pumps messages itself.
            objTimer.Tick += delegate { objTimer.Stop(); objTimer.Dispose(); p_objAction(); };
            objTimer.Start();
        }

        /// <summary>Pumps the UI loop until the condition holds (or the time is up).</summary>
        public static bool WaitFor(Func<bool> p_objCondition, int p_iMilliseconds = 20000)
        {
            Stopwatch objWatch = Stopwatch.StartNew();
            // The condition is checked before any pumping, so one that already holds returns at
            // once; otherwise pending messages and timers run every 20 ms until the limit passes.
            while (!p_objCondition())
            {
                if (objWatch.ElapsedMilliseconds > p_iMilliseconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }

    /// <summary>
    /// Answers the program's alerts (Office365Export.View.AlertMessage) while it is active: records each message
    /// and presses the button named by the next answer (btnOK when none is left).
    /// </summary>
    internal sealed class AlertAnswerer : IDisposable
    {
        /// <summary>
        /// Alert texts in the order they were answered.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        private readonly Queue<string> m_queAnswers;
        private readonly System.Windows.Forms.Timer m_objTimer;

        public AlertAnswerer(params string[] p_arrAnswers)
        {
            m_queAnswers = new Queue<string>(p_arrAnswers);
            m_objTimer = new System.Windows.Forms.Timer();
            // Polls for open alerts every 100 ms while messages are pumped.
            m_objTimer.Interval = 100;
            m_objTimer.Tick += OnTick;
            m_objTimer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Copied first because clicking a button can close a form and change
            // Application.OpenForms during the loop.
            foreach (Form objForm in new List<Form>(EnumerateForms()))
            {
                if (objForm is Office365Export.View.AlertMessage && objForm.Visible && objForm.Tag == null)
                {
                    // The Tag marks the alert as answered, so a form still visible on the next
                    // tick is not clicked twice.
                    objForm.Tag = "answered";
                    Messages.Add(((Office365Export.View.AlertMessage)objForm).lblMessage.Text);
                    string strButton = m_queAnswers.Count > 0 ? m_queAnswers.Dequeue() : "btnOK";
                    // If the form has no button of that name, Find returns null and PerformClick
                    // throws.
                    UiHelper.Find<Button>(objForm, strButton).PerformClick();
                }
            }
        }

        private static IEnumerable<Form> EnumerateForms()
        {
            // Application.OpenForms is a non-generic collection; the iterator gives the copy its
            // Form type.
            foreach (Form objForm in Application.OpenForms)
                yield return objForm;
        }

        public void Dispose()
        {
            m_objTimer.Stop();
            m_objTimer.Dispose();
        }
    }
}
