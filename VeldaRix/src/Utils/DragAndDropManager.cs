using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VeldaRix.Utils
{
    /// <summary>
    /// Files dropped on a window that accepts them, and the handle of that window.
    /// </summary>
    class DragAndDropArgs : EventArgs
    {
        public IntPtr WindowHandle { get; }
        public List<string> Files { get; }

        public DragAndDropArgs(IntPtr windowHandle, List<string> files)
        {
            WindowHandle = windowHandle;
            Files = files;
        }
    }

    /// <summary>
    /// Lets windows accept files dragged from the desktop or a file manager, and reports every drop
    /// through one event, so a page can tell its own drops by the window handle.
    /// </summary>
    class DragAndDropManager
    {
        public static DragAndDropManager Instance { get; } = new DragAndDropManager();

        public event EventHandler<DragAndDropArgs> DragAndDropEvent;

        /// <summary>
        /// The window each accepting control belongs to.
        /// </summary>
        private readonly Dictionary<Control, IntPtr> DropTargets = new Dictionary<Control, IntPtr>();

        /// <summary>
        /// Drops are accepted on the window and on every control inside it, and are all reported
        /// with the window's handle.
        /// </summary>
        public void EnableDragAndDrop(IntPtr windowHandle, bool enable)
        {
            Control window = Control.FromHandle(windowHandle);
            if (window != null)
                SetDropTarget(window, windowHandle, enable);
        }

        private void SetDropTarget(Control control, IntPtr windowHandle, bool enable)
        {
            control.AllowDrop = enable;
            control.DragEnter -= OnDragEnter;
            control.DragDrop -= OnDragDrop;
            DropTargets.Remove(control);
            if (enable)
            {
                control.DragEnter += OnDragEnter;
                control.DragDrop += OnDragDrop;
                DropTargets[control] = windowHandle;
            }

            foreach (Control child in control.Controls)
                SetDropTarget(child, windowHandle, enable);
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void OnDragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
                DragAndDropEvent?.Invoke(this, new DragAndDropArgs(DropTargets[(Control)sender], files.ToList()));
        }
    }
}
