/*
 * Handles the siren tab and the PGM buttons of the form. Properties map the tab's controls to
 * values, and yes/no combos read index 1 as true. LoadParamBell copies them into
 * Controller.Bell.Param and turns the row order of the priority grid into priorities. Dragging
 * rows reorders that grid and marks the order as changed, while RowComparer sorts it by the
 * priority column. The buttons follow the pattern resetCmd, flags, connectTcp: loads wait and
 * parse dataRec, while saves and resets leave the reply to the receive side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace ConfigCentral
{
    public partial class Configurador : Form
    { 
        private void datagrid_BellPrio_DragDrop(object sender, DragEventArgs e)
        {
            //rowIndexOfItemUnderMouseToDrop is all that's required here
            System.Drawing.Point clientPoint = this.datagrid_BellPrio.PointToClient(new System.Drawing.Point(e.X, e.Y));
            // HitTest gives -1 when the point is on no row, such as below the last one.
            rowIndexOfItemUnderMouseToDrop = this.datagrid_BellPrio.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

            // A drop is ignored outside the rows or back onto the row it came from.
            if ((rowIndexOfItemUnderMouseToDrop < datagrid_BellPrio.Rows.Count) &&
                (rowIndexOfItemUnderMouseToDrop != -1) &&
                (rowIndexOfItemUnderMouseToDrop != rowIndexFromMouseDown))
            {
                if (e.Effect == DragDropEffects.Move)
                {
                    DataGridViewRow rowToMove = e.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;
                    // The row is removed before it is inserted, so the target index applies to the
                    // shortened list. With rows A, B, C, dragging A onto C removes A and inserts
                    // it at 2, giving B, C, A; dragging C onto A gives C, A, B.
                    this.datagrid_BellPrio.Rows.RemoveAt(rowIndexFromMouseDown);
                    this.datagrid_BellPrio.Rows.Insert(rowIndexOfItemUnderMouseToDrop, rowToMove);
                    this.datagrid_BellPrio.Rows[rowIndexOfItemUnderMouseToDrop].Selected = true;
                    // Marks the grid order as changed, so the save sends the new order.
                    Controller.Bell.Param.bellOrderChanged = true;
                }
            }
        }

        /// <summary>
        /// The combo index is the siren number sent as param.bell, and it is -1 when nothing is
        /// selected.
        /// </summary>
        public int bellID
        {
            get { return cb_Bell.SelectedIndex; }
            set { cb_Bell.SelectedIndex = value; }
        }

        /// <summary>
        /// Write-only helpers: bellIDInit appends one item per assignment, and bellIDClear empties
        /// the list whatever value it is given.
        /// </summary>
        public string bellIDInit
        {
            set { cb_Bell.Items.Add(value); }
        }

        public int bellIDClear
        {
            set { cb_Bell.Items.Clear(); }
        }
        /// <summary>
        /// Yes/no combos: index 1 reads as true, and any other index, including -1, reads as false.
        /// </summary>
        public bool bellEnable
        {
            get
            { return (cb_Bell_Hab.SelectedIndex == 1); }
            set { cb_Bell_Hab.SelectedIndex = value ? 1 : 0; }
        }

        public bool bellEmbeddedEnabled
        {
            get
            { return (cb_Bell_Embedded.SelectedIndex == 1); }
            set { cb_Bell_Embedded.SelectedIndex = value ? 1 : 0; }
        }
        public bool bellEmbeddedVisible
        {
            set
            {
                cb_Bell_Embedded.Visible = value;
                labelEmbeddedBell.Visible = value;
            }
        }


        public bool bellBeep
        {
            get
            { return (cb_Bell_Beep.SelectedIndex == 1); }
            set { cb_Bell_Beep.SelectedIndex = value ? 1 : 0; }
        }
        public bool bellSupervision
        {
            get
            { return (cb_Bell_Supervision.SelectedIndex == 1); }
            set { cb_Bell_Supervision.SelectedIndex = value ? 1 : 0; }
        }

        public bool bellOnboardPrio
        {
            get
            { return (cb_Bell_Prio.SelectedIndex == 1); }
            set { cb_Bell_Prio.SelectedIndex = value ? 1 : 0; }
        }

        public bool bellOnboardPrio_Enable
        {
            set { cb_Bell_Prio.Enabled = value; }
        }

        public int bellPartition
        {
            get
            { return (cb_Bell_Partition.SelectedIndex); }
            set { cb_Bell_Partition.SelectedIndex = value; }
        }

        public string bellPartitionInit
        {
            set { cb_Bell_Partition.Items.Add(value); }
        }

        /// <summary>
        /// Convert.ToInt32 throws on empty or non-numeric text. LoadParamBell runs inside
        /// CarregaParametros, which turns that into the invalid-parameters message.
        /// </summary>
        public int bellDeviceID
        {
            get
            { return Convert.ToInt32(mt_Bell_ID.Text); }
            set
            { mt_Bell_ID.Text = value.ToString(); }
        }

        public int bellDeviceType
        {
            // The type number indexes TipoSensorString.
            set { mt_Bell_Type.Text = TipoSensorString[value]; }
        }

        public bool bellCadEnable
        {
            get { return (gb_Bell_Cad.Enabled); }
            set { gb_Bell_Cad.Enabled = value; }
        }

        public bool bellSupervisionEnable
        {
            set { cb_Bell_Supervision.Enabled = value; }
        }

        public bool LoadParamBell()
        {
            Controller.Bell.Param.bellID = bellID;
            Controller.Bell.Param.bellEnable = bellEnable;
            Controller.Bell.Param.bellEmbeddedEnabled = bellEmbeddedEnabled;
            Controller.Bell.Param.bellBeep = bellBeep;
            Controller.Bell.Param.bellSupervision = bellSupervision;
            Controller.Bell.Param.bellOnboardPrio = bellOnboardPrio;
            Controller.Bell.Param.bellDeviceID = bellDeviceID;
            Controller.Bell.Param.bellPartition = bellPartition;
            // Row i of the grid gives priority 8 - i to the group in its column 1; for example,
            // rows for groups 3, 0, 5 give bellPriority[3]=8, [0]=7 and [5]=6.
            for (int i = 0; i < datagrid_BellPrio.Rows.Count; i++)
                Controller.Bell.Param.bellPriority[(int)datagrid_BellPrio.Rows[i].Cells[1].Value] = 8 - i;
            return true;
        }

        public void BellPriorityGroupClear()
        {
            datagrid_BellPrio.Rows.Clear();
            datagrid_BellPrio.Refresh();
        }

        public void BellPriorityGroupAdd(string label, int index, int priority)
        {
            datagrid_BellPrio.Rows.Add(label, index, priority);
        }

        /// <summary>
        /// Orders rows by column 2 in descending order by negating CompareTo, so priority 8 comes
        /// before 5. The cast assumes that cell holds an int.
        /// </summary>
        public class RowComparer : System.Collections.IComparer
        {
            public int Compare(Object x, Object y)
            {
                DataGridViewRow r1 = (DataGridViewRow)x;
                DataGridViewRow r2 = (DataGridViewRow)y;
                return -1 * ((int)r1.Cells[2].Value).CompareTo(r2.Cells[2].Value);
            }
        }

        public void BellPriorityGroupSort()
        {
            datagrid_BellPrio.Sort(new Configurador.RowComparer());
            datagrid_BellPrio.ClearSelection();
        }

        public void BellPriorityGroupSetModel()
        {
            // The height is 23 pixels per BellsNumber plus 1; for example, 4 gives 93.
            datagrid_BellPrio.Height = 1 + CentralParameters.BellsNumber * 23;
        }

        // Drag state of the siren priority grid (datagrid_BellPrio mouse/drag handlers).
        private Rectangle dragBoxFromMouseDown;
        /// <summary>
        /// Set by the grid's mouse handlers; the drop handler removes the row at this index.
        /// </summary>
        private int rowIndexFromMouseDown;
        private int rowIndexOfItemUnderMouseToDrop;

        // Pairing timeout timer, created by bellTemporizador for each attempt.
        private System.Windows.Forms.Timer bellTimerParear;

        #region ==================== PGM / SIRENE HANDLERS ====================

        // Reads the selected PGM; the get reply lands in dataRec.
        private void bt_PgmLoad_Click(object sender, EventArgs e)
        {
            param.pgm = pgmID;
            resetCmd();
            cmdPgm = cmdGet = true;
            // dataRec is cleared before sending, so a frame left from an earlier request cannot be
            // parsed as this one.
            dataRec = null;
            connectTcp();
            if (WaitForMultipleResponse() && Controller.Pgm.Rec_Pgm_Param(dataRec, this))
                FeedbackLabelSuccess();
            else
                FeedbackLabelError();
        }

        // The set reply shows the feedback and reloads the PGM, so nothing waits here.
        private void bt_PgmSave_Click(object sender, EventArgs e)
        {
            // CarregaParametros runs first, so a non-numeric field is refused before the field
            // checks. Either refusal sends nothing.
            if (!CarregaParametros(LoadParamPgm) || !Controller.Pgm.Consiste_Campos(this)) return;
            param.pgm = pgmID;
            resetCmd();
            cmdPgm = cmdSet = true;
            connectTcp();
        }

        private void bt_PgmDefault_Click(object sender, EventArgs e)
        {
            param.pgm = pgmID;
            resetCmd();
            // Resets only the selected PGM; the all-default button sends cmdResetAll with no
            // index.
            cmdPgm = cmdResetOne = true;
            connectTcp();
        }

        private void bt_PgmAllDefault_Click(object sender, EventArgs e)
        {
            resetCmd();
            cmdPgm = cmdResetAll = true;
            connectTcp();
        }

        // Reads the selected siren; Rec_Bell_Param also rebuilds the priority grid.
        private void b_Bell_Load_Click(object sender, EventArgs e)
        {
            param.bell = bellID;
            resetCmd();
            cmdBell = cmdGet = true;
            // Same clearing as the PGM load.
            dataRec = null;
            connectTcp();
            if (WaitForMultipleResponse() && Controller.Bell.Rec_Bell_Param(dataRec, this))
                FeedbackLabelSuccess();
            else
                FeedbackLabelError();
        }

        // Sends the siren with the grid order (when it was dragged); the set reply reloads it.
        private void b_Bell_Save_Click(object sender, EventArgs e)
        {
            // Same order as the PGM save: copy first, then check.
            if (!CarregaParametros(LoadParamBell) || !Controller.Bell.Consiste_Campos(this))
            {
                // A refused save drops an unpair request too, so a later save does not carry it.
                Controller.Bell.Param.bellDescadastrar = false;
                return;
            }
            param.bell = bellID;
            resetCmd();
            cmdBell = cmdSet = true;
            connectTcp();
        }

        private void b_Bell_Default_Click(object sender, EventArgs e)
        {
            param.bell = bellID;
            resetCmd();
            cmdBell = cmdResetOne = true;
            connectTcp();
        }

        private void b_Bell_AllDefault_Click(object sender, EventArgs e)
        {
            resetCmd();
            cmdBell = cmdResetAll = true;
            connectTcp();
        }

        // Pairing: the controls stay locked until the pair reply or the timeout of bellTemporizador;
        // a paired siren is then saved by the reply handler.
        private void b_Bell_Cad_Click(object sender, EventArgs e)
        {
            // The controls are locked before the timer starts and the pair request is sent, so the
            // selected siren cannot change during the attempt.
            gb_Bell_Param.Enabled = cb_Bell.Enabled = b_Bell_Load.Enabled = b_Bell_Default.Enabled = b_Bell_AllDefault.Enabled = false;
            bellTemporizador();
            param.bell = bellID;
            resetCmd();
            cmdBell = cmdParear = true;
            connectTcp();
        }

        // Unpairing is a save that also clears the device ID.
        private void b_Bell_Descad_Click(object sender, EventArgs e)
        {
            // The flag is set before the save, and b_Bell_Save_Click clears it again only when the
            // save is refused.
            Controller.Bell.Param.bellDescadastrar = true;
            b_Bell_Save_Click(sender, e);
        }
        #endregion

    }
}
