using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.cydalix.client;
using com.cydalix.config;
using Xunit;

namespace com.cydalix.tests
{
    /// <summary>
    /// Drives the configuration tool's windows as a user would: each step waits for a window of the
    /// named type to be on top, then acts on it through its controls.
    /// </summary>
    internal static class Ui
    {
        public static readonly string OutFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..")) + Path.DirectorySeparatorChar;

        public static void Drive(Action show, params Tuple<string, Action<Form>>[] steps)
        {
            var queue = new Queue<Tuple<string, Action<Form>>>(steps);
            var unexpected = new List<string>();
            var idle = Stopwatch.StartNew();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                if (idle.Elapsed.TotalSeconds > 30)
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        form.Close();
                    }
                    return;
                }
                var top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                if (top != null && top.GetType().Name == "MessageBoxForm" && (queue.Count == 0 || queue.Peek().Item1 != "MessageBoxForm"))
                {
                    unexpected.Add(top.Text);
                    top.Close();
                    return;
                }
                if (queue.Count == 0 || top == null || top.GetType().Name != queue.Peek().Item1)
                {
                    return;
                }
                idle.Restart();
                // Acting after the tick lets the timer answer the windows the action opens.
                var act = queue.Dequeue().Item2;
                top.BeginInvoke(new Action(() => act(top)));
            };
            timer.Start();
            try
            {
                show();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.Empty(unexpected);
            Assert.Empty(queue.Select(step => step.Item1));
        }

        public static Tuple<string, Action<Form>> On(string formType, Action<Form> act)
        {
            return Tuple.Create(formType, act);
        }

        /// <summary>
        /// Answers a message box with the button of that text.
        /// </summary>
        public static Tuple<string, Action<Form>> Answer(string button)
        {
            return On("MessageBoxForm", form => form.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick());
        }

        /// <summary>
        /// Brings the control's tab to the front first, as a user must.
        /// </summary>
        public static T Find<T>(this Form form, string name) where T : Control
        {
            var control = (T)form.Controls.Find(name, true).Single();
            for (var parent = control.Parent; parent != null; parent = parent.Parent)
            {
                var page = parent as TabPage;
                if (page != null)
                {
                    ((TabControl)page.Parent).SelectedTab = page;
                }
            }
            return control;
        }

        public static void Press(this Form form, string name)
        {
            form.Find<Button>(name).PerformClick();
        }

        public static void Type(this Form form, string name, string text)
        {
            form.Find<Control>(name).Text = text;
        }

        /// <summary>
        /// Starts from no stored settings but the install folder, which locates the web files.
        /// </summary>
        public static void ClearStorage()
        {
            Directory.CreateDirectory(SwivelSettings.CommonDataPath);
            foreach (var file in Directory.GetFiles(SwivelSettings.CommonDataPath, "*.data"))
            {
                File.Delete(file);
            }
            var settings = SwivelSettings.SettingsFromStorage;
            settings.InstallFolder = OutFolder;
            settings.WriteSettingsToStorage();
        }

        /// <summary>
        /// A stand-in SharePoint application folder with an empty web.config.
        /// </summary>
        public static string NewSite()
        {
            var site = Path.Combine(Path.GetTempPath(), "site" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(site);
            File.WriteAllText(Path.Combine(site, "web.config"), "<configuration><appSettings /></configuration>");
            return site;
        }

        /// <summary>
        /// A new site folder, stored as the tool's one application.
        /// </summary>
        public static string NewStoredSite(bool requiresSwivel)
        {
            var site = NewSite();
            var sharePoint = new SharePointSettings();
            sharePoint.AddLocation(site, requiresSwivel);
            sharePoint.WriteToStorage();
            return site;
        }
    }
}
