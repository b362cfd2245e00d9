using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VeldaRix.FlatUI.Controls;
using VeldaRix.Setup.Prerequisites;
using VeldaRix.Setup.Prerequisites.Devices;
using VeldaRix.Tests.FlatUI;

namespace VeldaRix.Tests.Pages
{
    /// <summary>
    /// A window holding one page, entered as MainWindow enters it; the dialogs it opens are answered
    /// with the pointer, in order: a button's text, "+" before it to tick "don't show again" first.
    /// </summary>
    class PageHost : IDisposable
    {
        public static readonly Device Board = Installation.SupportedDevices.OfType<RPi4_ARM64>().Single();

        public readonly Form Window = new Form { Width = 860, Height = 400 };
        public readonly Installation Installation = new Installation { Device = Board };
        public readonly List<string> Dialogs = new List<string>();
        private readonly Queue<string> answers = new Queue<string>();
        private readonly Timer timer = new Timer { Interval = 400 };

        public PageHost()
        {
            Window.Show();
            timer.Tick += Answer;
            timer.Start();
        }

        /// <summary>
        /// Hosts and initializes the page, as MainWindow does before it reads AutoSelection.
        /// </summary>
        public T Add<T>(T page) where T : UIPage
        {
            if (page.Parent == null)
            {
                page.CurrentInstallation = Installation;
                Window.Controls.Add(page);
            }
            if (!page.IsInitialized)
                page.Initialize();
            return page;
        }

        public T Enter<T>(T page, params string[] answers) where T : UIPage
        {
            Add(page).NavEnter();
            WaitWhileBusy(page, answers);
            return page;
        }

        public void Answer(params string[] answers)
        {
            foreach (string answer in answers)
                this.answers.Enqueue(answer);
        }

        /// <summary>
        /// Lets the page work until it has neither a task nor an answer left.
        /// </summary>
        public void WaitWhileBusy(UIPage page, params string[] answers)
        {
            WaitUntil(() => page.Status != UIStatus.TaskInProgress && page.Status != UIStatus.CriticalTaskInProgress, answers);
        }

        public void WaitUntil(Func<bool> done, params string[] answers)
        {
            Answer(answers);
            DateTime end = DateTime.Now.AddSeconds(30);
            do
                Pointer.Pump(100);
            while (DateTime.Now < end && (this.answers.Count > 0 || !done()));
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private void Answer(object sender, EventArgs e)
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form != Window && form.Visible && !(form is Windows.MainWindow));
            if (dialog == null)
                return;

            timer.Stop();
            string answer = answers.Count > 0 ? answers.Dequeue() : null;
            Dialogs.Add(dialog.GetType().Name + ":" + answer);
            var controls = Pointer.Descendants(dialog).Where(control => control.Visible).ToList();
            if (answer == null)
                dialog.Close();
            else
            {
                if (answer.StartsWith("+"))
                    Pointer.Click(controls.OfType<FlatCheckBox>().Single());
                Pointer.Click(controls.OfType<FlatButtonBase>().Single(control => control.Text == answer.TrimStart('+')));
            }
            timer.Start();
        }

        /// <summary>
        /// Puts a release of a repository on the stand-in server, newer than those before it: a zip
        /// holding the given files, each containing its own name.
        /// </summary>
        public static void Publish(string repository, string tag, string asset, params string[] files)
        {
            string tagPath = Path.Combine(TestEnvironment.ReleasesPath, repository, tag);
            Directory.CreateDirectory(tagPath);
            TestEnvironment.MakeZip(Path.Combine(tagPath, asset), tag + " ", files);
            Directory.SetLastWriteTimeUtc(tagPath, DateTime.UtcNow.AddMinutes(Directory.GetDirectories(Path.GetDirectoryName(tagPath)).Length));
        }

        /// <summary>
        /// Removes a repository's releases and the board's copy of them.
        /// </summary>
        public static void Unpublish(string repository, string resFolder)
        {
            string repositoryPath = Path.Combine(TestEnvironment.ReleasesPath, repository);
            string copy = Path.Combine(Constants.ResPath, resFolder, Board.DisplayShortName);
            if (Directory.Exists(repositoryPath))
                Directory.Delete(repositoryPath, true);
            if (Directory.Exists(copy))
                Directory.Delete(copy, true);
            File.Delete(copy + ".tag");
        }

        public void Dispose()
        {
            timer.Dispose();
            // Pages stay undisposed: the drivers page's drop handler, subscribed for good, reads its handle.
            Window.Controls.Clear();
            Window.Close();
            Pointer.Pump(100);
        }
    }
}
