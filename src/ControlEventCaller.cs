/*
 * Raises a control's own double-click handlers as a user's double-click does, by calling the
 * protected On* methods that fire the events. The plug-in needs this where the client opens a
 * window only on a double-click: the product name editor and the product selector's grid.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace QuasaLor
{
    static class ControlEventCaller
    {
        private static void CallProtected(Control Target, string MethodName, EventArgs Args)
        {
            var method = Target.GetType().GetMethod(MethodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { Args.GetType() }, null);
            method.Invoke(Target, new object[] { Args });
        }

        /// <summary>
        /// Called on the UI thread; raises MouseDoubleClick with the left button at the control's
        /// top-left corner.
        /// </summary>
        public static void ExecuteControlMouseDoubleClickEventOpe(Control Target)
        {
            CallProtected(Target, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
        }

        /// <summary>
        /// Called on the UI thread; raises DoubleClick.
        /// </summary>
        public static void ExecuteControlDoubleClickEventOpe(Control Target)
        {
            CallProtected(Target, "OnDoubleClick", EventArgs.Empty);
        }

        /// <summary>
        /// Called from a worker thread, so CellDoubleClick is raised on the grid's own thread and
        /// the call returns when the handlers have run.
        /// </summary>
        public static void ExecuteDataGridViewCellDoubleClickEvent(DataGridView Grid, int RowIndex, int ColumnIndex)
        {
            MethodInvoker raise = () => CallProtected(Grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(ColumnIndex, RowIndex));
            if (Grid.InvokeRequired)
            {
                Grid.Invoke(raise);
            }
            else
            {
                raise();
            }
        }
    }
}
