using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Zaltarix.SAE_J1939_Controls.DordeRel;
using Zaltarix.SAE_J1939_Controls.ZaltarixComponents;

namespace LanveNix {
    /// <summary>
    /// Provides a graphical user interface for the <see cref="Zaltarix_Graph"/> control.
    /// The user has information about data updates (PGNs and SPNs), such as how many times
    /// each PGN and SPN is transmitted. It pops up the user control inside a form window.
    /// </summary>
    public partial class FormZaltarixGraph : Form {
        /// <summary>
        /// It's used when we need to close the form while a task is running in the <see cref="Zaltarix_Graph"/> control.
        /// It's corresponds to a bug that was identified when we close the form without first terminating the running task.
        /// </summary>
        bool taskFinished = false;
        
        /// <summary>
        /// Construction forms.
        /// </summary>
        public FormZaltarixGraph() {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the collection (model) of the <see cref="Zaltarix_Graph"/> control.
        /// </summary>
        /// <param name="player_Virtual">The <see cref="Zaltarix_PGN_Player_Virtual"/>object, which stores the J1939 data.</param>
        public void SetCollection(Zaltarix_PGN_Player_Virtual player_Virtual) {
            zaltarix_Graph1.SetCollection(player_Virtual);
        }
        
        /// <summary>
        /// Closes the form when a task is running.
        /// </summary>
        /// <returns></returns>
        private async Task MyCloseAsync() {
            // Waiting on a pool thread keeps the UI responsive. The await resumes on the UI
            // thread, so Close runs there.
            await Task.Run(new Action(WaitForTaskEnd));
            Close();
        }

        /// <summary>
        /// Event handler. Called when the <see cref="Form"/> is closing.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="FormClosingEventArgs"/> that contains the event data.</param>
        private void form1_FormClosing(object sender, FormClosingEventArgs e) {
            // The first close attempt during a task cancels it, cancels the close and waits in the
            // background. When that wait ends, Close runs again and passes because taskFinished is
            // true.
            if (zaltarix_Graph1.TaskIsRunning) {
                if (zaltarix_Graph1.CurrentToken != null) {
                    zaltarix_Graph1.CurrentToken.Cancel();
                }
                zaltarix_Graph1.IsClosing = true;
                if (!taskFinished) {
                    // The handler cannot await, so the task is discarded.
                    _ = MyCloseAsync();
                    e.Cancel = true;
                }
            }
            // Reset so that a later close during a new task waits again.
            taskFinished = false;
        }
        
        /// <summary>
        /// Forces the close of the form when a task is running.
        /// </summary>
        private void WaitForTaskEnd() {
            // Spins without sleeping until the control reports no running task.
            while (zaltarix_Graph1.TaskIsRunning) {

            }
            taskFinished = true;
        }

        /// <summary>
        /// Sets the collection (model) of the <see cref="Zaltarix_Graph"/> control.
        /// </summary>
        /// <param name="tracer_Virtual">The <see cref="Zaltarix_PGN_Tracer_Virtual"/>object, which stores the J1939 data.</param>
        public void SetCollection(Zaltarix_PGN_Tracer_Virtual tracer_Virtual) {
            zaltarix_Graph1.SetCollection(tracer_Virtual);
        }
    }
}
