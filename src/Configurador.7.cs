using System.Windows.Forms;

namespace ConfigCentral
{
    public partial class Configurador : Form
    {
        /// <summary>
        /// Each checkbox selects one group of data to include in the restore. The matching _Enable
        /// setter only locks or unlocks the checkbox and leaves its checked state as it is.
        /// </summary>
        public bool bckRes_zonas
        {
            get
            { return (cb_Res_zonas.Checked == true); }
            set { cb_Res_zonas.Checked = value; }
        }

        public bool bckRes_zonas_Enable
        {
            set { cb_Res_zonas.Enabled = value; }
        }

        public bool bckRes_particoes
        {
            get
            { return (cb_Res_particoes.Checked == true); }
            set { cb_Res_particoes.Checked = value; }
        }

        public bool bckRes_particoes_Enable
        {
            set { cb_Res_particoes.Enabled = value; }
        }

        public bool bckRes_usuarios
        {
            get
            { return (cb_Res_usuarios.Checked == true); }
            set { cb_Res_usuarios.Checked = value; }
        }

        public bool bckRes_usuarios_Enable
        {
            set { cb_Res_usuarios.Enabled = value; }
        }
        public bool bckRes_pgm
        {
            get
            { return (cb_Res_pgm.Checked == true); }
            set { cb_Res_pgm.Checked = value; }
        }

        /// <summary>
        /// Progress of backup and restore. Invoke runs the update on the form's thread from any
        /// thread; Update repaints while the caller keeps the form's thread busy.
        /// </summary>
        public void InitializeBackupProgressBar(int max)
        {
            pb_Bck_Andamento.Invoke(new MethodInvoker(() => { pb_Bck_Andamento.Maximum = max; pb_Bck_Andamento.Value = 0; }));
        }

        public void IncrementBackupProgressBar()
        {
            pb_Bck_Andamento.Invoke(new MethodInvoker(() => { pb_Bck_Andamento.Increment(1); pb_Bck_Andamento.Update(); }));
        }

        public void InitializeRestauroProgressBar(int max)
        {
            pb_Res_Andamento.Invoke(new MethodInvoker(() => { pb_Res_Andamento.Maximum = max; pb_Res_Andamento.Value = 0; }));
        }

        public void IncrementRestauroProgressBar()
        {
            pb_Res_Andamento.Invoke(new MethodInvoker(() => { pb_Res_Andamento.Increment(1); pb_Res_Andamento.Update(); }));
        }

    }
}
