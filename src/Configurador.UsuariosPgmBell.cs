/*
 * Lets the user read, edit, save, reset and pair a user on the connected unit, and holds the PGM,
 * bell-pairing and bell-priority pieces of the same form. Each user action copies the selected
 * user into param.usuario, calls resetCmd, raises cmdUsuario plus one action flag, and then calls
 * connectTcp. Load alone waits for the reply in place and parses dataRec through
 * Controller.Usuarios. Save first copies every control into Controller.Usuarios.Param and checks
 * it with Consiste_Campos. The many small properties let the controllers read and fill the
 * controls without touching them directly. The bell code times out pairing with a progress bar,
 * and the priority grid starts a row drag from a mouse press.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ConfigCentral
{
    public partial class Configurador : Form
    {
        #region ==================== USUARIO ====================
        // Reads the selected user; Set_Usuarios diffs against this reply, so the group and Save stay
        // usable only after a good load of the user shown.
        private void bt_UsuariosLoad_Click(object sender, EventArgs e)
        {
            // usuariosID is copied into param.usuario before the command flags are raised, so the
            // request names the user selected now.
            param.usuario = usuariosID;
            resetCmd();
            cmdUsuario = cmdGet = true;
            // Clearing dataRec makes Rec_Usuarios_Param parse only what arrives during the wait
            // below, and never a reply left over from an earlier command.
            dataRec = null;
            connectTcp();
            // The && short-circuits, so if WaitForMultipleResponse returns false the parser is not
            // called and ok stays false.
            bool ok = WaitForMultipleResponse() && Controller.Usuarios.Rec_Usuarios_Param(dataRec, this);
            // The chained assignment gives both controls the same value, so a failed wait or parse
            // leaves the group and Save locked.
            gb_Usuarios_Param.Enabled = bt_UsuariosSave.Enabled = ok;
            if (ok)
                FeedbackLabelSuccess();
            else
                FeedbackLabelError();
        }

        // Another user was chosen: the fields shown are not his until he is loaded.
        private void cb_Usuarios_SelectedIndexChanged(object sender, EventArgs e)
        {
            // bt_UsuariosLoad_Click sets both back to true after a good load.
            gb_Usuarios_Param.Enabled = bt_UsuariosSave.Enabled = false;
        }

        // The set reply shows the feedback, takes a new own password into passwd and reloads the user.
        private void bt_UsuariosSave_Click(object sender, EventArgs e)
        {
            // The form values go into Controller.Usuarios.Param before the check, so Param already
            // holds the edits even when Consiste_Campos returns false and nothing is sent.
            LoadParamUsuarios();
            if (!Controller.Usuarios.Consiste_Campos(this)) return;
            param.usuario = usuariosID;
            resetCmd();
            cmdUsuario = cmdSet = true;
            // Unlike Load, this handler does not call WaitForMultipleResponse, so it returns as
            // soon as connectTcp has been called.
            connectTcp();
        }

        /// <summary>
        /// Sends the reset for the selected user straight away, with no load, no field check and no
        /// feedback shown from here.
        /// </summary>
        private void bt_UsuariosReset_Click(object sender, EventArgs e)
        {
            param.usuario = usuariosID;
            resetCmd();
            cmdUsuario = cmdResetOne = true;
            connectTcp();
        }

        /// <summary>
        /// param.usuario is not assigned here, so it keeps whatever value an earlier command left
        /// in it.
        /// </summary>
        private void bt_UsuariosResetAll_Click(object sender, EventArgs e)
        {
            resetCmd();
            cmdUsuario = cmdResetAll = true;
            connectTcp();
        }

        // Pairing: the controls stay locked until the pair reply or the timeout of userTemporizador;
        // a paired remote is then saved by the reply handler.
        private void bt_UsuariosParear_Click(object sender, EventArgs e)
        {
            // The combo and Load are locked as well as the group, so the user shown cannot change
            // while the pairing is under way.
            gb_Usuarios_Param.Enabled = cb_Usuarios.Enabled = bt_UsuariosLoad.Enabled = false;
            userTemporizador();
            param.usuario = usuariosID;
            resetCmd();
            cmdUsuario = cmdParear = true;
            connectTcp();
        }

        // Unpairing is a save that also clears the remote type and ID.
        private void bt_UsuariosDesparear_Click(object sender, EventArgs e)
        {
            // The flag goes on Param first, and then the whole Save path runs as usual:
            // LoadParamUsuarios, Consiste_Campos and the set command.
            Controller.Usuarios.Param.usuDesparear = true;
            bt_UsuariosSave_Click(sender, e);
        }

        /// <summary>
        /// Write-only properties like this let the controller turn a control on or off without ever
        /// reading its state back.
        /// </summary>
        public bool usuPart_p8Enable { set { cb_Usu_p8.Enabled = value; } }

        /// <summary>
        /// Each permission maps to the Checked state of one radio button, and LoadParamUsuarios
        /// reads them all on Save.
        /// </summary>
        public bool usuPermArm { get { return rb_Usu_PermArm.Checked; } set { rb_Usu_PermArm.Checked = value; } }
        public bool usuPermDes { get { return rb_Usu_PermDes.Checked; } set { rb_Usu_PermDes.Checked = value; } }
        public bool usuPermPan { get { return rb_Usu_PermPan.Checked; } set { rb_Usu_PermPan.Checked = value; } }
        public bool usuPermByp { get { return rb_Usu_PermByp.Checked; } set { rb_Usu_PermByp.Checked = value; } }
        public bool usuPermPgm1 { get { return rb_Usu_PermPgm1.Checked; } set { rb_Usu_PermPgm1.Checked = value; } }
        public bool usuPermPgm2 { get { return rb_Usu_PermPgm2.Checked; } set { rb_Usu_PermPgm2.Checked = value; } }
        public bool usuPermPgm3 { get { return rb_Usu_PermPgm3.Checked; } set { rb_Usu_PermPgm3.Checked = value; } }
        public bool usuPermPgm4 { get { return rb_Usu_PermPgm4.Checked; } set { rb_Usu_PermPgm4.Checked = value; } }
        public bool usuPermDuress { get { return rb_Usu_PermDuress.Checked; } set { rb_Usu_PermDuress.Checked = value; } }

        /// <summary>
        /// SelectedIndex is -1 when no item is selected, and LoadParamUsuarios passes that -1 on as
        /// it is. Setting an index outside the item list throws ArgumentOutOfRangeException.
        /// </summary>
        public int usuPrivilegio { get { return cb_Usu_Privilegio.SelectedIndex; } set { cb_Usu_Privilegio.SelectedIndex = value; } }
        /// <summary>
        /// Each assignment appends one item to the list. Nothing in this file clears the privilege
        /// list, so repeated initialisation adds the same items again.
        /// </summary>
        public string usuPrivilegioInit { set { cb_Usu_Privilegio.Items.Add(value); } }
        public bool usuPrivilegioEnable { set { cb_Usu_Privilegio.Enabled = value; } }

        /// <summary>
        /// The value indexes TipoSensorString, so the integer must be a valid index into it or the
        /// setter throws.
        /// </summary>
        public int usuTipoRemoto { set { mt_Usu_TipoRemoto.Text = TipoSensorString[value]; } }
        public string usuRemotoID { set { mt_Usu_RemotoID.Text = value; } }
        /// <summary>
        /// The assigned number is ignored, and any assignment just moves the focus to the remote ID
        /// box.
        /// </summary>
        public int usuRemotoIDFocus { set { mt_Usu_RemotoID.Focus(); } }

        /// <summary>
        /// The password passes as raw text in both directions, and any check on it is left to
        /// Consiste_Campos.
        /// </summary>
        public string usuSenha { get { return tb_Usu_Senha.Text; } set { tb_Usu_Senha.Text = value; } }
        /// <summary>
        /// As with usuRemotoIDFocus, the value is ignored and any assignment focuses the password
        /// box.
        /// </summary>
        public int usuSenhaFocus { set { tb_Usu_Senha.Focus(); } }

        /// <summary>
        /// The Visible setters show or hide a button's whole group box. The Enable setters below
        /// keep the group shown but locked.
        /// </summary>
        public bool usuBt0Visible { set { gb_Usu_Bt0.Visible = value; } }
        public bool usuBt1Visible { set { gb_Usu_Bt1.Visible = value; } }
        public bool usuBt2Visible { set { gb_Usu_Bt2.Visible = value; } }
        public bool usuBt3Visible { set { gb_Usu_Bt3.Visible = value; } }

        public bool usuBt0Enable { set { gb_Usu_Bt0.Enabled = value; } }
        public bool usuBt1Enable { set { gb_Usu_Bt1.Enabled = value; } }
        public bool usuBt2Enable { set { gb_Usu_Bt2.Enabled = value; } }
        public bool usuBt3Enable { set { gb_Usu_Bt3.Enabled = value; } }

        public bool usuParearEnable { set { gb_Usu_Parear.Enabled = value; } }
        public bool usuPermissaoEnable { set { gb_Usu_Permissao.Enabled = value; } }
        public bool usuParticoesEnable { set { gb_Usu_Particoes.Enabled = value; } }

        /// <summary>
        /// These label setters let the controller name each of the four button groups.
        /// </summary>
        public string usuBt0Text { set { lb_Usu_Bt0.Text = value; } }
        public string usuBt1Text { set { lb_Usu_Bt1.Text = value; } }
        public string usuBt2Text { set { lb_Usu_Bt2.Text = value; } }
        public string usuBt3Text { set { lb_Usu_Bt3.Text = value; } }

        /// <summary>
        /// Button 0's function is the index of its combo, filled item by item through
        /// usuFuncBot0Init.
        /// </summary>
        public int usuFuncBot0 { get { return cb_Usu_FuncBot0.SelectedIndex; } set { cb_Usu_FuncBot0.SelectedIndex = value; } }
        public string usuFuncBot0Init { set { cb_Usu_FuncBot0.Items.Add(value); } }

        /// <summary>
        /// Eight check boxes, p1 to p8, belong to button 0. Each is read through its getter and
        /// locked through the matching Enable setter below.
        /// </summary>
        public bool usuFb0_p1 { get { return cb_Usu_Fb0_p1.Checked; } set { cb_Usu_Fb0_p1.Checked = value; } }
        public bool usuFb0_p2 { get { return cb_Usu_Fb0_p2.Checked; } set { cb_Usu_Fb0_p2.Checked = value; } }
        public bool usuFb0_p3 { get { return cb_Usu_Fb0_p3.Checked; } set { cb_Usu_Fb0_p3.Checked = value; } }
        public bool usuFb0_p4 { get { return cb_Usu_Fb0_p4.Checked; } set { cb_Usu_Fb0_p4.Checked = value; } }
        public bool usuFb0_p5 { get { return cb_Usu_Fb0_p5.Checked; } set { cb_Usu_Fb0_p5.Checked = value; } }
        public bool usuFb0_p6 { get { return cb_Usu_Fb0_p6.Checked; } set { cb_Usu_Fb0_p6.Checked = value; } }
        public bool usuFb0_p7 { get { return cb_Usu_Fb0_p7.Checked; } set { cb_Usu_Fb0_p7.Checked = value; } }
        public bool usuFb0_p8 { get { return cb_Usu_Fb0_p8.Checked; } set { cb_Usu_Fb0_p8.Checked = value; } }

        public bool usuFb0_p1Enable { set { cb_Usu_Fb0_p1.Enabled = value; } }
        public bool usuFb0_p2Enable { set { cb_Usu_Fb0_p2.Enabled = value; } }
        public bool usuFb0_p3Enable { set { cb_Usu_Fb0_p3.Enabled = value; } }
        public bool usuFb0_p4Enable { set { cb_Usu_Fb0_p4.Enabled = value; } }
        public bool usuFb0_p5Enable { set { cb_Usu_Fb0_p5.Enabled = value; } }
        public bool usuFb0_p6Enable { set { cb_Usu_Fb0_p6.Enabled = value; } }
        public bool usuFb0_p7Enable { set { cb_Usu_Fb0_p7.Enabled = value; } }
        public bool usuFb0_p8Enable { set { cb_Usu_Fb0_p8.Enabled = value; } }

        /// <summary>
        /// Button 1 repeats button 0's layout: a function combo with an Init setter, then eight p1
        /// to p8 boxes and their Enable setters.
        /// </summary>
        public int usuFuncBot1 { get { return cb_Usu_FuncBot1.SelectedIndex; } set { cb_Usu_FuncBot1.SelectedIndex = value; } }
        public string usuFuncBot1Init { set { cb_Usu_FuncBot1.Items.Add(value); } }

        public bool usuFb1_p1 { get { return cb_Usu_Fb1_p1.Checked; } set { cb_Usu_Fb1_p1.Checked = value; } }
        public bool usuFb1_p2 { get { return cb_Usu_Fb1_p2.Checked; } set { cb_Usu_Fb1_p2.Checked = value; } }
        public bool usuFb1_p3 { get { return cb_Usu_Fb1_p3.Checked; } set { cb_Usu_Fb1_p3.Checked = value; } }
        public bool usuFb1_p4 { get { return cb_Usu_Fb1_p4.Checked; } set { cb_Usu_Fb1_p4.Checked = value; } }
        public bool usuFb1_p5 { get { return cb_Usu_Fb1_p5.Checked; } set { cb_Usu_Fb1_p5.Checked = value; } }
        public bool usuFb1_p6 { get { return cb_Usu_Fb1_p6.Checked; } set { cb_Usu_Fb1_p6.Checked = value; } }
        public bool usuFb1_p7 { get { return cb_Usu_Fb1_p7.Checked; } set { cb_Usu_Fb1_p7.Checked = value; } }
        public bool usuFb1_p8 { get { return cb_Usu_Fb1_p8.Checked; } set { cb_Usu_Fb1_p8.Checked = value; } }

        public bool usuFb1_p1Enable { set { cb_Usu_Fb1_p1.Enabled = value; } }
        public bool usuFb1_p2Enable { set { cb_Usu_Fb1_p2.Enabled = value; } }
        public bool usuFb1_p3Enable { set { cb_Usu_Fb1_p3.Enabled = value; } }
        public bool usuFb1_p4Enable { set { cb_Usu_Fb1_p4.Enabled = value; } }
        public bool usuFb1_p5Enable { set { cb_Usu_Fb1_p5.Enabled = value; } }
        public bool usuFb1_p6Enable { set { cb_Usu_Fb1_p6.Enabled = value; } }
        public bool usuFb1_p7Enable { set { cb_Usu_Fb1_p7.Enabled = value; } }
        public bool usuFb1_p8Enable { set { cb_Usu_Fb1_p8.Enabled = value; } }

        /// <summary>
        /// Button 2 follows the same pattern as buttons 0 and 1.
        /// </summary>
        public int usuFuncBot2 { get { return cb_Usu_FuncBot2.SelectedIndex; } set { cb_Usu_FuncBot2.SelectedIndex = value; } }
        public string usuFuncBot2Init { set { cb_Usu_FuncBot2.Items.Add(value); } }

        public bool usuFb2_p1 { get { return cb_Usu_Fb2_p1.Checked; } set { cb_Usu_Fb2_p1.Checked = value; } }
        public bool usuFb2_p2 { get { return cb_Usu_Fb2_p2.Checked; } set { cb_Usu_Fb2_p2.Checked = value; } }
        public bool usuFb2_p3 { get { return cb_Usu_Fb2_p3.Checked; } set { cb_Usu_Fb2_p3.Checked = value; } }
        public bool usuFb2_p4 { get { return cb_Usu_Fb2_p4.Checked; } set { cb_Usu_Fb2_p4.Checked = value; } }
        public bool usuFb2_p5 { get { return cb_Usu_Fb2_p5.Checked; } set { cb_Usu_Fb2_p5.Checked = value; } }
        public bool usuFb2_p6 { get { return cb_Usu_Fb2_p6.Checked; } set { cb_Usu_Fb2_p6.Checked = value; } }
        public bool usuFb2_p7 { get { return cb_Usu_Fb2_p7.Checked; } set { cb_Usu_Fb2_p7.Checked = value; } }
        public bool usuFb2_p8 { get { return cb_Usu_Fb2_p8.Checked; } set { cb_Usu_Fb2_p8.Checked = value; } }

        public bool usuFb2_p1Enable { set { cb_Usu_Fb2_p1.Enabled = value; } }
        public bool usuFb2_p2Enable { set { cb_Usu_Fb2_p2.Enabled = value; } }
        public bool usuFb2_p3Enable { set { cb_Usu_Fb2_p3.Enabled = value; } }
        public bool usuFb2_p4Enable { set { cb_Usu_Fb2_p4.Enabled = value; } }
        public bool usuFb2_p5Enable { set { cb_Usu_Fb2_p5.Enabled = value; } }
        public bool usuFb2_p6Enable { set { cb_Usu_Fb2_p6.Enabled = value; } }
        public bool usuFb2_p7Enable { set { cb_Usu_Fb2_p7.Enabled = value; } }
        public bool usuFb2_p8Enable { set { cb_Usu_Fb2_p8.Enabled = value; } }

        /// <summary>
        /// Button 3 follows the same pattern as buttons 0 to 2.
        /// </summary>
        public int usuFuncBot3 { get { return cb_Usu_FuncBot3.SelectedIndex; } set { cb_Usu_FuncBot3.SelectedIndex = value; } }
        public string usuFuncBot3Init { set { cb_Usu_FuncBot3.Items.Add(value); } }

        public bool usuFb3_p1 { get { return cb_Usu_Fb3_p1.Checked; } set { cb_Usu_Fb3_p1.Checked = value; } }
        public bool usuFb3_p2 { get { return cb_Usu_Fb3_p2.Checked; } set { cb_Usu_Fb3_p2.Checked = value; } }
        public bool usuFb3_p3 { get { return cb_Usu_Fb3_p3.Checked; } set { cb_Usu_Fb3_p3.Checked = value; } }
        public bool usuFb3_p4 { get { return cb_Usu_Fb3_p4.Checked; } set { cb_Usu_Fb3_p4.Checked = value; } }
        public bool usuFb3_p5 { get { return cb_Usu_Fb3_p5.Checked; } set { cb_Usu_Fb3_p5.Checked = value; } }
        public bool usuFb3_p6 { get { return cb_Usu_Fb3_p6.Checked; } set { cb_Usu_Fb3_p6.Checked = value; } }
        public bool usuFb3_p7 { get { return cb_Usu_Fb3_p7.Checked; } set { cb_Usu_Fb3_p7.Checked = value; } }
        public bool usuFb3_p8 { get { return cb_Usu_Fb3_p8.Checked; } set { cb_Usu_Fb3_p8.Checked = value; } }

        public bool usuFb3_p1Enable { set { cb_Usu_Fb3_p1.Enabled = value; } }
        public bool usuFb3_p2Enable { set { cb_Usu_Fb3_p2.Enabled = value; } }
        public bool usuFb3_p3Enable { set { cb_Usu_Fb3_p3.Enabled = value; } }
        public bool usuFb3_p4Enable { set { cb_Usu_Fb3_p4.Enabled = value; } }
        public bool usuFb3_p5Enable { set { cb_Usu_Fb3_p5.Enabled = value; } }
        public bool usuFb3_p6Enable { set { cb_Usu_Fb3_p6.Enabled = value; } }
        public bool usuFb3_p7Enable { set { cb_Usu_Fb3_p7.Enabled = value; } }
        public bool usuFb3_p8Enable { set { cb_Usu_Fb3_p8.Enabled = value; } }

        public string usuNome { get { return tb_Usu_Nome.Text; } set { tb_Usu_Nome.Text = value; } }

        /// <summary>
        /// The start and stop times pass as raw text, and nothing here parses or checks their
        /// format.
        /// </summary>
        public string usuStartTime { get { return tb_UserStart.Text; } set { tb_UserStart.Text = value; } }
        public string usuStopTime { get { return tb_UserStop.Text; } set { tb_UserStop.Text = value; } }

        /// <summary>
        /// Index 0 maps to cb_UserDay_Dom and the indexes run in order to 6, which maps to
        /// cb_UserDay_Sab.
        /// </summary>
        public bool usuWeekday_0 { get { return cb_UserDay_Dom.Checked; } set { cb_UserDay_Dom.Checked = value; } }
        public bool usuWeekday_1 { get { return cb_UserDay_Seg.Checked; } set { cb_UserDay_Seg.Checked = value; } }
        public bool usuWeekday_2 { get { return cb_UserDay_Ter.Checked; } set { cb_UserDay_Ter.Checked = value; } }
        public bool usuWeekday_3 { get { return cb_UserDay_Qua.Checked; } set { cb_UserDay_Qua.Checked = value; } }
        public bool usuWeekday_4 { get { return cb_UserDay_Qui.Checked; } set { cb_UserDay_Qui.Checked = value; } }
        public bool usuWeekday_5 { get { return cb_UserDay_Sex.Checked; } set { cb_UserDay_Sex.Checked = value; } }
        public bool usuWeekday_6 { get { return cb_UserDay_Sab.Checked; } set { cb_UserDay_Sab.Checked = value; } }

        /// <summary>
        /// Despite its name, this setter shows or hides gp_UserDays instead of enabling it.
        /// </summary>
        public bool usuWeekdayTimeEnable { set { gp_UserDays.Visible = value; } }

        /// <summary>
        /// Copies each user control into Controller.Usuarios.Param through the getters above. Unset
        /// combos arrive as -1 and empty text boxes as empty strings. usuDesparear is not touched,
        /// so a value set before the call, as the Desparear handler does, survives it.
        /// </summary>
        public bool LoadParamUsuarios()
        {
            // The ID copied here is usuariosID, the same value the click handlers put into
            // param.usuario.
            Controller.Usuarios.Param.usuariosID = usuariosID;

            Controller.Usuarios.Param.usuPermArm = usuPermArm;
            Controller.Usuarios.Param.usuPermDes = usuPermDes;
            Controller.Usuarios.Param.usuPermPan = usuPermPan;
            Controller.Usuarios.Param.usuPermByp = usuPermByp;
            Controller.Usuarios.Param.usuPermPgm1 = usuPermPgm1;
            Controller.Usuarios.Param.usuPermPgm2 = usuPermPgm2;
            Controller.Usuarios.Param.usuPermPgm3 = usuPermPgm3;
            Controller.Usuarios.Param.usuPermPgm4 = usuPermPgm4;
            Controller.Usuarios.Param.usuPermDuress = usuPermDuress;

            Controller.Usuarios.Param.usuPrivilegio = usuPrivilegio;
            Controller.Usuarios.Param.usuSenha = usuSenha;

            // Each button group is copied as its function index followed by its eight p1 to p8
            // flags, in the same order for buttons 0 to 3.
            Controller.Usuarios.Param.usuFuncBot0 = usuFuncBot0;
            Controller.Usuarios.Param.usuFb0_p1 = usuFb0_p1;
            Controller.Usuarios.Param.usuFb0_p2 = usuFb0_p2;
            Controller.Usuarios.Param.usuFb0_p3 = usuFb0_p3;
            Controller.Usuarios.Param.usuFb0_p4 = usuFb0_p4;
            Controller.Usuarios.Param.usuFb0_p5 = usuFb0_p5;
            Controller.Usuarios.Param.usuFb0_p6 = usuFb0_p6;
            Controller.Usuarios.Param.usuFb0_p7 = usuFb0_p7;
            Controller.Usuarios.Param.usuFb0_p8 = usuFb0_p8;

            Controller.Usuarios.Param.usuFuncBot1 = usuFuncBot1;
            Controller.Usuarios.Param.usuFb1_p1 = usuFb1_p1;
            Controller.Usuarios.Param.usuFb1_p2 = usuFb1_p2;
            Controller.Usuarios.Param.usuFb1_p3 = usuFb1_p3;
            Controller.Usuarios.Param.usuFb1_p4 = usuFb1_p4;
            Controller.Usuarios.Param.usuFb1_p5 = usuFb1_p5;
            Controller.Usuarios.Param.usuFb1_p6 = usuFb1_p6;
            Controller.Usuarios.Param.usuFb1_p7 = usuFb1_p7;
            Controller.Usuarios.Param.usuFb1_p8 = usuFb1_p8;

            Controller.Usuarios.Param.usuFuncBot2 = usuFuncBot2;
            Controller.Usuarios.Param.usuFb2_p1 = usuFb2_p1;
            Controller.Usuarios.Param.usuFb2_p2 = usuFb2_p2;
            Controller.Usuarios.Param.usuFb2_p3 = usuFb2_p3;
            Controller.Usuarios.Param.usuFb2_p4 = usuFb2_p4;
            Controller.Usuarios.Param.usuFb2_p5 = usuFb2_p5;
            Controller.Usuarios.Param.usuFb2_p6 = usuFb2_p6;
            Controller.Usuarios.Param.usuFb2_p7 = usuFb2_p7;
            Controller.Usuarios.Param.usuFb2_p8 = usuFb2_p8;

            Controller.Usuarios.Param.usuFuncBot3 = usuFuncBot3;
            Controller.Usuarios.Param.usuFb3_p1 = usuFb3_p1;
            Controller.Usuarios.Param.usuFb3_p2 = usuFb3_p2;
            Controller.Usuarios.Param.usuFb3_p3 = usuFb3_p3;
            Controller.Usuarios.Param.usuFb3_p4 = usuFb3_p4;
            Controller.Usuarios.Param.usuFb3_p5 = usuFb3_p5;
            Controller.Usuarios.Param.usuFb3_p6 = usuFb3_p6;
            Controller.Usuarios.Param.usuFb3_p7 = usuFb3_p7;
            Controller.Usuarios.Param.usuFb3_p8 = usuFb3_p8;

            Controller.Usuarios.Param.usuNome = usuNome;

            Controller.Usuarios.Param.usuPart_p1 = usuPart_p1;
            Controller.Usuarios.Param.usuPart_p2 = usuPart_p2;
            Controller.Usuarios.Param.usuPart_p3 = usuPart_p3;
            Controller.Usuarios.Param.usuPart_p4 = usuPart_p4;
            Controller.Usuarios.Param.usuPart_p5 = usuPart_p5;
            Controller.Usuarios.Param.usuPart_p6 = usuPart_p6;
            Controller.Usuarios.Param.usuPart_p7 = usuPart_p7;
            Controller.Usuarios.Param.usuPart_p8 = usuPart_p8;

            Controller.Usuarios.Param.usuStartTime = usuStartTime;
            Controller.Usuarios.Param.usuStopTime = usuStopTime;

            Controller.Usuarios.Param.usuWeekday_0 = usuWeekday_0;
            Controller.Usuarios.Param.usuWeekday_1 = usuWeekday_1;
            Controller.Usuarios.Param.usuWeekday_2 = usuWeekday_2;
            Controller.Usuarios.Param.usuWeekday_3 = usuWeekday_3;
            Controller.Usuarios.Param.usuWeekday_4 = usuWeekday_4;
            Controller.Usuarios.Param.usuWeekday_5 = usuWeekday_5;
            Controller.Usuarios.Param.usuWeekday_6 = usuWeekday_6;

            // Always returns true, since it only copies values; whether they are acceptable is
            // decided afterwards by Consiste_Campos.
            return true;
        }
        #endregion

        #region ==================== PGM ====================

        /// <summary>
        /// The PGM getters and setters wrap combo indexes the same way the user ones do, with -1
        /// meaning nothing is selected.
        /// </summary>
        public int pgmID { get { return cb_Pgm.SelectedIndex; } set { cb_Pgm.SelectedIndex = value; } }
        public string pgmIDInit { set { cb_Pgm.Items.Add(value); } }

        public int pgmTipoContato { get { return cb_Pgm_ContactType.SelectedIndex; } set { cb_Pgm_ContactType.SelectedIndex = value; } }

        /// <summary>
        /// Convert.ToInt32 parses the box text. For example, "250" gives 250. An empty or
        /// non-numeric text throws FormatException, and a number outside the int range throws
        /// OverflowException.
        /// </summary>
        public int pgmDurPulso { get { return Convert.ToInt32(tb_Pgm_DurPulso.Text); } set { tb_Pgm_DurPulso.Text = value.ToString(); } }

        public int pgmMode { get { return cb_Pgm_Mode.SelectedIndex; } set { cb_Pgm_Mode.SelectedIndex = value; } }
        public string pgmModeInit { set { cb_Pgm_Mode.Items.Add(value); } }
        /// <summary>
        /// Clearing the items also drops the selection, so pgmMode reads -1 until the list is
        /// refilled and an item is chosen.
        /// </summary>
        public void pgmModeClear() { cb_Pgm_Mode.Items.Clear(); }

        public int pgmCodEvento { get { return cb_Pgm_CodEvento.SelectedIndex; } set { cb_Pgm_CodEvento.SelectedIndex = value; } }
        /// <summary>
        /// Every item goes into both event combos, so index n means the same entry in pgmCodEvento
        /// and pgmCodEvento2.
        /// </summary>
        public string pgmCodEventoInit { set { cb_Pgm_CodEvento.Items.Add(value); cb_Pgm_CodEvento_2.Items.Add(value); } }

        public int pgmZonaUsu { get { return cb_Pgm_ZonaUsu.SelectedIndex; } set { cb_Pgm_ZonaUsu.SelectedIndex = value; } }
        /// <summary>
        /// Zone/user items are mirrored into both combos in the same way, keeping the first and
        /// second index lists equal.
        /// </summary>
        public string pgmZonaUsuInit { set { cb_Pgm_ZonaUsu.Items.Add(value); cb_Pgm_ZonaUsu_2.Items.Add(value); } }

        public int pgmParticao { get { return cb_Pgm_Particao.SelectedIndex; } set { cb_Pgm_Particao.SelectedIndex = value; } }
        /// <summary>
        /// Partition items are mirrored too, so pgmParticao and pgmParticao2 index the same list.
        /// </summary>
        public string pgmParticaoInit { set { cb_Pgm_Particao.Items.Add(value); cb_Pgm_Particao_2.Items.Add(value); } }

        public int pgmActivMode { get { return cb_Pgm_ActivMode.SelectedIndex; } set { cb_Pgm_ActivMode.SelectedIndex = value; } }

        public int pgmCodEvento2 { get { return cb_Pgm_CodEvento_2.SelectedIndex; } set { cb_Pgm_CodEvento_2.SelectedIndex = value; } }

        public int pgmZonaUsu2 { get { return cb_Pgm_ZonaUsu_2.SelectedIndex; } set { cb_Pgm_ZonaUsu_2.SelectedIndex = value; } }

        public int pgmParticao2 { get { return cb_Pgm_Particao_2.SelectedIndex; } set { cb_Pgm_Particao_2.SelectedIndex = value; } }

        public int pgmActivMode2 { get { return cb_Pgm_ActivMode_2.SelectedIndex; } set { cb_Pgm_ActivMode_2.SelectedIndex = value; } }

        /// <summary>
        /// Turns the whole second-event group on or off as one unit.
        /// </summary>
        public bool pgmEvent2Enabled {  set { gb_Pgm_Event2.Enabled = value; } }

        public int pgmAssignedBell { get { return cb_PgmAssignedBell.SelectedIndex; } set { cb_PgmAssignedBell.SelectedIndex = value; } }

        /// <summary>
        /// The combo and its label are enabled together, so the label never looks active beside a
        /// locked combo.
        /// </summary>
        public bool pgmAssignedBellEnabled { set { cb_PgmAssignedBell.Enabled = value; labelPgmAssignedBell.Enabled = value; } }
        public string pgmAssignedBellInit { set { cb_PgmAssignedBell.Items.Add(value); } }
        public void pgmAssignedBellClear() { cb_PgmAssignedBell.Items.Clear(); }

        /// <summary>
        /// Only index 1 reads as true, and 0, -1 or any other index reads as false. Writing true
        /// selects 1 and writing false selects 0.
        /// </summary>
        public bool pgmGenEvent { get { return (cb_Pgm_GenEvent.SelectedIndex == 1); } set { cb_Pgm_GenEvent.SelectedIndex = value ? 1 : 0; } }

        /// <summary>
        /// Shows or hides the combo and its label together.
        /// </summary>
        public bool pgmGenEventVisible { set { cb_Pgm_GenEvent.Visible = value; labelGenEvent.Visible = value; } }

        /// <summary>
        /// Copies the PGM controls into Controller.Pgm.Param in the order shown. If pgmDurPulso
        /// throws on bad text, the ID and contact type are already copied and the fields after it
        /// are not.
        /// </summary>
        public bool LoadParamPgm()
        {
            Controller.Pgm.Param.pgmID = pgmID;
            Controller.Pgm.Param.pgmTipoContato = pgmTipoContato;
            Controller.Pgm.Param.pgmDurPulso = pgmDurPulso;
            Controller.Pgm.Param.pgmMode = pgmMode;

            Controller.Pgm.Param.pgmCodEvento = pgmCodEvento;
            Controller.Pgm.Param.pgmZonaUsu = pgmZonaUsu;
            Controller.Pgm.Param.pgmParticao = pgmParticao;
            Controller.Pgm.Param.pgmActivMode = pgmActivMode;

            Controller.Pgm.Param.pgmCodEvento2 = pgmCodEvento2;
            Controller.Pgm.Param.pgmZonaUsu2 = pgmZonaUsu2;
            Controller.Pgm.Param.pgmParticao2 = pgmParticao2;
            Controller.Pgm.Param.pgmActivMode2 = pgmActivMode2;

            Controller.Pgm.Param.pgmAssignedBell = pgmAssignedBell;

            Controller.Pgm.Param.pgmGenEvent = pgmGenEvent; 

            // Always returns true, because the only failure here is the exception pgmDurPulso can
            // throw.
            return true;
        }
        #endregion

        #region ==================== SIRENE CAD ====================

        /// <summary>
        /// Starts the bell pairing timeout. The bar restarts at 0 and gains 1 every 500 ms, so the
        /// wait is Maximum × 0.5 s. For example, a Maximum of 100 gives 50 s.
        /// </summary>
        private void bellTemporizador()
        {
            // A new Timer is created and bellAndamento is subscribed to it on every call, and the
            // timer is disposed when the bar fills.
            bellTimerParear = new System.Windows.Forms.Timer();
            pb_Bell_Cad.Value = 0;
            bellTimerParear.Interval = 500;
            bellTimerParear.Tick += new EventHandler(bellAndamento);
            bellTimerParear.Start();
        }
        /// <summary>
        /// Runs on each tick. Once the bar is full it ends the wait as a failure and gives the bell
        /// controls back to the user.
        /// </summary>
        private void bellAndamento(object sender, EventArgs e)
        {
            // ProgressBar.Increment clamps the value at Maximum, so the >= check is met on the
            // tick that fills the bar.
            pb_Bell_Cad.Increment(1);
            if (pb_Bell_Cad.Value >= pb_Bell_Cad.Maximum)
            {
                // The timer is stopped before it is disposed, so no further Tick reaches this
                // handler.
                bellTimerParear.Stop();
                bellTimerParear.Dispose();

                FeedbackLabelError();

                // The bar is set back to 0 so the next pairing starts from empty.
                pb_Bell_Cad.Value = 0;

                gb_Bell_Param.Enabled = true;
                cb_Bell.Enabled = true;
                b_Bell_Load.Enabled = true;
                b_Bell_Default.Enabled = true;
                b_Bell_AllDefault.Enabled = true;
            }
        }

        #endregion

        #region ==================== SIRENE PRIO ====================

        /// <summary>
        /// A drag starts only while the left button is held and the pointer has left the box set on
        /// mouse down. DoDragDrop does not return until the drag ends, and it carries the pressed
        /// row as its data.
        /// </summary>
        private void datagrid_BellPrio_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // Rectangle.Empty means the press missed every row, so no drag starts. The
                // Contains check ignores small movements inside the box.
                if (dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    datagrid_BellPrio.DoDragDrop(datagrid_BellPrio.Rows[rowIndexFromMouseDown], DragDropEffects.Move);
                }
            }
        }

        private void datagrid_BellPrio_MouseDown(object sender, MouseEventArgs e)
        {
            // HitTest gives a RowIndex of -1 when the press is not on a row, for example on a
            // header or an empty area.
            rowIndexFromMouseDown = datagrid_BellPrio.HitTest(e.X, e.Y).RowIndex;
            if (rowIndexFromMouseDown != -1)
            {
                Size dragSize = SystemInformation.DragSize;
                // The box is the system drag size centred on the press. For example, with a 4×4
                // size and a press at (100,50), the box spans x 98 to 101 and y 48 to 51, so a
                // move to (102,50) starts the drag.
                dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
            }
            else
                dragBoxFromMouseDown = Rectangle.Empty;
        }

        private void datagrid_BellPrio_DragOver(object sender, DragEventArgs e)
        {
            // Every drag over the grid is accepted as a move, without checking what is being
            // dragged.
            e.Effect = DragDropEffects.Move;
        }
        #endregion
    }
}
