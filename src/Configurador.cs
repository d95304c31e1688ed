/*
 * Binds the form's zone, partition and user controls to typed properties and sends their commands
 * to the central. Most boolean properties read a two-item combo box as index 1 = true, but the
 * reed, terminal and NA fields use index 0 = true. Each button handler follows one pattern: pick
 * the target from the selected combo index, call resetCmd, raise a command flag pair, then
 * connectTcp. Load handlers wait for the reply and parse dataRec through the Controller. Save
 * handlers first copy every property into the Controller's shared ParamZonas or ParamParticoes
 * with LoadParamZonas/LoadParamParticoes, and Consiste_Campos then checks that copy. Pairing
 * starts a 500 ms timer that fills a progress bar and, on reaching its maximum, reports an error
 * and unlocks the controls.
 */
using System;           // Convert, Object, EventArgs
using System.Windows.Forms;

namespace ConfigCentral
{
    public partial class Configurador
    {
        #region GERAL

        /// <summary>
        /// Exposes the centralModel field as it stands; nothing in this class writes it, so it
        /// reflects whatever the rest of the class last stored.
        /// </summary>
        public String geralModelo    // somente leitura
        {
            get { return centralModel; }
        }

        /// <summary>
        /// Returns the centralFw field unchanged, with no formatting or conversion to a version
        /// string.
        /// </summary>
        public int geralFwVersion    // somente leitura
        {
            get { return centralFw; }
        }

        /// <summary>
        /// Returns the centralHw field unchanged, the same way geralFwVersion returns centralFw.
        /// </summary>
        public int geralHwVersion    // somente leitura
        {
            get { return centralHw; }
        }

        #endregion GERAL


        // TEMPORIZADOR ZONAS
        private void zonasTemporizador()
        {
            // A new Timer is built on every pairing attempt and stored in the shared field, so
            // zonasAndamento always stops and disposes the instance most recently started.
            zonasTimerParear = new Timer();
            // The bar restarts at zero, so each attempt gets the full timeout no matter where an
            // earlier attempt left off.
            pb_ZonasParear.Value = 0;
            // Each tick adds 1 to the bar, so the timeout is Maximum × 0.5 s; with a Maximum of
            // 60, for example, the attempt gives up after 60 ticks, which is 30 seconds.
            zonasTimerParear.Interval = 500;
            // A Windows Forms Timer raises Tick on the UI thread, so zonasAndamento can change
            // controls directly without Invoke.
            zonasTimerParear.Tick += new EventHandler(zonasAndamento);
            zonasTimerParear.Start();
        }

        private void zonasAndamento(Object sender, EventArgs e)
        {
            // Increment clamps at Maximum, so the >= test below still fires on the tick that
            // reaches the limit.
            pb_ZonasParear.Increment(1);
            if (pb_ZonasParear.Value >= pb_ZonasParear.Maximum)
            {
                // Stop comes before Dispose so that no further Tick reaches this handler once the
                // timeout path has started.
                zonasTimerParear.Stop();
                zonasTimerParear.Dispose();
                // Reaching the limit means the pairing reply did not end the wait in time, so it
                // is reported as an error.
                FeedbackLabelError();
                pb_ZonasParear.Value = 0;
                // Re-enables the same three controls that bt_ZonasParear_Click disabled, returning
                // the zone tab to its idle state.
                gb_Zonas_Param.Enabled = true;
                cb_Zonas.Enabled = true;
                bt_ZonasLoad.Enabled = true;
            }
        }

        // BOTÕES ZONAS
        // Save and pairing write what Rec_Zonas_Param kept of the loaded zone (sensor type,
        // options), so they stay off from a new selection until that zone is loaded.
        private void cb_Zonas_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The chained assignment sets all three buttons to false in one statement; only a
            // successful load in bt_ZonasLoad_Click turns them back on.
            bt_ZonasSave.Enabled = bt_ZonasParear.Enabled = bt_ZonasDesparear.Enabled = false;
        }

        private void bt_ZonasLoad_Click(object sender, EventArgs e)
        {
            // The zone target comes from the combo box index, so it is zero-based and is -1 when
            // no zone is selected.
            param.zona = zonasID;
            resetCmd();
            // Flags are raised after resetCmd, so whatever resetCmd clears cannot undo them;
            // cmdZona picks the zone tab and cmdGet picks a read.
            cmdZona = cmdGet = true;
            connectTcp();
            // The && short-circuits: if WaitForMultipleResponse reports no reply, Rec_Zonas_Param
            // is never called and dataRec is not parsed into the form.
            bool ok = WaitForMultipleResponse() && Controller.Zonas.Rec_Zonas_Param(dataRec, this);
            // Save, pair and unpair are enabled only when both the reply arrived and the parse
            // succeeded, so they stay off after a failed load.
            bt_ZonasSave.Enabled = bt_ZonasParear.Enabled = bt_ZonasDesparear.Enabled = ok;
            if (ok)
                FeedbackLabelSuccess();
            else
                FeedbackLabelError();
        }

        // Set, pairing and reset replies give the feedback and reload the zone themselves
        // (MonitoringMsgReceived), so these handlers send without waiting.
        private void bt_ZonasSave_Click(object sender, EventArgs e)
        {
            // LoadParamZonas runs before the check because Consiste_Campos reads the ParamZonas
            // copy and not the controls.
            LoadParamZonas();
            // If the fields fail the check, the handler returns before any command flag is set or
            // connection is made, so nothing is sent.
            if (!Controller.Zonas.Consiste_Campos(this))
                return;
            param.zona = zonasID;
            resetCmd();
            // cmdSet selects a write; the values travel from ParamZonas as filled by
            // LoadParamZonas just above.
            cmdZona = cmdSet = true;
            connectTcp();
        }

        private void bt_ZonasDesparear_Click(object sender, EventArgs e)
        {
            // The unpair request is a flag on the shared ParamZonas that LoadParamZonas does not
            // overwrite, so it survives into the save path reused on the next line.
            Controller.Zonas.ParamZonas.zonasDesparear = true;
            // Unpairing reuses the whole save path, including validation, so an unpair goes out
            // only if the current fields pass Consiste_Campos.
            bt_ZonasSave_Click(sender, e);
        }

        private void bt_ZonasParear_Click(object sender, EventArgs e)
        {
            param.zona = zonasID;
            // Locks the parameter group, the zone selector and the load button so the target zone
            // cannot change while pairing runs; zonasAndamento unlocks them on timeout.
            gb_Zonas_Param.Enabled = cb_Zonas.Enabled = bt_ZonasLoad.Enabled = false;
            // The timer starts before the command is sent, so the progress bar already runs while
            // connectTcp is working.
            zonasTemporizador();
            resetCmd();
            // cmdParear selects the pairing request for the zone in param.zona.
            cmdZona = cmdParear = true;
            connectTcp();
        }

        private void bt_ZonasReset_Click(object sender, EventArgs e)
        {
            // Resets only the zone currently selected in cb_Zonas.
            param.zona = zonasID;
            resetCmd();
            cmdZona = cmdResetOne = true;
            connectTcp();
        }

        private void bt_ZonasResetAll_Click(object sender, EventArgs e)
        {
            // param.zona is not set here because cmdResetAll addresses every zone, whatever zone
            // is selected.
            resetCmd();
            cmdZona = cmdResetAll = true;
            connectTcp();
        }

        // BOTÕES PARTIÇÕES
        private void bt_ParticoesLoad_Click(object sender, EventArgs e)
        {
            // Partitions use their own target field, param.particao, taken from the cb_Particoes
            // index.
            param.particao = particoesID;
            resetCmd();
            cmdParticao = cmdGet = true;
            connectTcp();
            // Unlike the zone load, this path changes no button state; it only reports success or
            // failure of the wait and the parse together.
            if (WaitForMultipleResponse() && Controller.Particoes.Rec_Particoes_Param(dataRec, this))
                FeedbackLabelSuccess();
            else
                FeedbackLabelError();
        }

        private void bt_ParticoesSave_Click(object sender, EventArgs e)
        {
            // Consiste_Campos checks the ParamParticoes copy, so LoadParamParticoes comes first.
            LoadParamParticoes();
            // A false result aborts before resetCmd, so earlier command flags are left as they
            // were and nothing is sent.
            if (!Controller.Particoes.Consiste_Campos(this))
                return;
            param.particao = particoesID;
            resetCmd();
            // cmdParticao with cmdSet sends the ParamParticoes values just copied from the form.
            cmdParticao = cmdSet = true;
            connectTcp();
        }

        private void bt_ParticoesReset_Click(object sender, EventArgs e)
        {
            param.particao = particoesID;
            resetCmd();
            // Resets only the partition selected in cb_Particoes.
            cmdParticao = cmdResetOne = true;
            connectTcp();
        }

        private void bt_ParticoesResetAll_Click(object sender, EventArgs e)
        {
            // param.particao is left untouched because cmdResetAll covers every partition.
            resetCmd();
            cmdParticao = cmdResetAll = true;
            connectTcp();
        }

        // The walk test reply shows its own message, so the request is not waited for.
        private void bt_ParticoesWalkTestOn_Click(object sender, EventArgs e)
        {
            // Shares particoesWalkTest with the off button; only the boolean argument differs.
            particoesWalkTest(true);
        }

        private void bt_ParticoesWalkTestOff_Click(object sender, EventArgs e)
        {
            particoesWalkTest(false);
        }

        /// <summary>
        /// Raises exactly one of the two walk-test flags, so a call never sends both enable and
        /// disable, and cmdGet/cmdSet are not raised here.
        /// </summary>
        private void particoesWalkTest(bool ligar)
        {
            // The walk test applies to the partition selected in cb_Particoes at the time of the
            // click.
            param.particao = particoesID;
            resetCmd();
            cmdParticao = true;
            // ligar true gives enable=true and disable=false; false gives the reverse.
            cmdWalktestEnable = ligar;
            cmdWalktestDisable = !ligar;
            connectTcp();
        }

        #region ZONAS
        public int zonasID  // leitura e escrita
        {
            // Returns -1 when no zone is selected, as ComboBox.SelectedIndex does.
            get { return (cb_Zonas.SelectedIndex); }
            // Setting an index outside the item list throws ArgumentOutOfRangeException, so items
            // must be added through zonasIDInit first.
            set { cb_Zonas.SelectedIndex = value; }
        }

        public String zonasIDInit     // somente escrita
        {
            // Each assignment appends one item; nothing removes duplicates, so callers clear with
            // zonasIDClear before refilling.
            set { cb_Zonas.Items.Add(value); }
        }

        public int zonasIDClear        // somente escrita
        {
            // The assigned value is ignored; any assignment clears all zone entries.
            set { cb_Zonas.Items.Clear(); }
        }

        public int zonasTipo    // leitura e escrita
        {
            // The index is the sensor type code as placed in the list by zonasTipoInit, so the
            // item order must match the codes.
            get { return cb_Zonas_Tipo.SelectedIndex; }
            set { cb_Zonas_Tipo.SelectedIndex = value; }
        }

        public String zonasTipoInit     // somente escrita
        {
            set { cb_Zonas_Tipo.Items.Add(value); }
        }

        public Boolean zonasAnulavel // leitura e escrita
        {
            // Index 1 reads as true; index 0 and -1 (no selection) both read as false.
            get { return cb_Zonas_Anulavel.SelectedIndex == 1; }
            // Writes index 1 or 0, so the combo box must hold at least two items before this is
            // set.
            set { cb_Zonas_Anulavel.SelectedIndex = value ? 1 : 0; }
        }

        public Boolean zonasIntelizona   // leitura e escrita
        {
            // Same two-item mapping as zonasAnulavel: index 1 is true.
            get { return cb_Zonas_Intelizona.SelectedIndex == 1; }
            set { cb_Zonas_Intelizona.SelectedIndex = value ? 1 : 0; }
        }

        public Boolean zonasIntelizona_Visible // somente escrita
        {
            // Shows or hides the combo box and its label together, so they never get out of step.
            set { cb_Zonas_Intelizona.Visible = value;
                  label_Zonas_Intelizona.Visible = value;
            }
        }

        public Boolean zonasForcavel  // leitura e escrita
        {
            // Index 1 reads as true, like the other yes/no combo boxes.
            get { return cb_Zonas_Forcavel.SelectedIndex == 1; }
            set { cb_Zonas_Forcavel.SelectedIndex = value ? 1 : 0; }
        }

        public int zonasPorFio      // leitura e escrita
        {
            // The wire-mode choice is passed on as a raw index, not as a boolean.
            get { return cb_Zonas_PorFio.SelectedIndex; }
            set { cb_Zonas_PorFio.SelectedIndex = value; }
        }

        public Boolean zonasPorFioEnable    // somente escrita
        {
            // Only Enabled changes; the selected index is kept and is still read by
            // LoadParamZonas.
            set { cb_Zonas_PorFio.Enabled = value; }
        }

        public Boolean zonasAutoBypass    // leitura e escrita
        {
            // Index 1 is true, as with the other yes/no combo boxes.
            get { return cb_Zonas_AutoBypass.SelectedIndex == 1; }
            set { cb_Zonas_AutoBypass.SelectedIndex = value ? 1 : 0; }
        }

        public int zonasModoAlarme    // leitura e escrita
        {
            // The alarm mode is the raw combo index, so the list order defines the values that are
            // sent.
            get { return cb_Modo_Alarme.SelectedIndex; }
            set { cb_Modo_Alarme.SelectedIndex = value; }
        }

        public Boolean zonasHabTamper    // leitura e escrita
        {
            // Index 1 is true; the _Visible setter below only hides the control, and its value is
            // still copied by LoadParamZonas.
            get { return cb_Zonas_Tamper.SelectedIndex == 1; }
            set { cb_Zonas_Tamper.SelectedIndex = value ? 1 : 0; }
        }

        public Boolean zonasHabTamper_Visible // somente escrita
        {
            // Changes the tamper combo box and its label together.
            set { cb_Zonas_Tamper.Visible = value;
                  label_Zonas_Tamper.Visible = value;
            }
        }

        public Boolean zonasMagBox    // somente escrita
        {
            // Write-only: the MAG group's visibility cannot be read back here, while the PIR
            // group's can through zonasPirBox.
            set { gb_SensorMag.Visible = value; }
        }

        public Boolean zonasPirBox    // leitura e escrita
        {
            // Reads the group's Visible property, which is false while the form itself is hidden,
            // whatever was last assigned.
            get { return gb_SensorPir.Visible; }
            set { gb_SensorPir.Visible = value; }
        }

        public Boolean zonasMagReed // leitura e escrita
        {
            // Polarity is reversed here: index 0 means true and index 1 false, unlike the
            // index-1-true combo boxes above.
            get { return cb_Zonas_Reed.SelectedIndex == 0; }
            set { cb_Zonas_Reed.SelectedIndex = value ? 0 : 1; }
        }

        public Boolean zonasMagBorne // leitura e escrita
        {
            get { return cb_Zonas_Borne.SelectedIndex == 0; }
            // Uses the same index-0-is-true mapping as zonasMagReed.
            set { cb_Zonas_Borne.SelectedIndex = value ? 0 : 1; }
        }

        public Boolean zonasMagBorne_NA  // leitura e escrita
        {
            get { return cb_Zonas_Borne_NA.SelectedIndex == 0; }
            // Also index 0 = true; a combo box with no selection (-1) reads as false.
            set { cb_Zonas_Borne_NA.SelectedIndex = value ? 0 : 1; }
        }

        public int zonasPIRSensibilidade   // leitura e escrita
        {
            // PIR sensitivity is sent as the raw list index, so the index order is the value
            // scale.
            get { return cb_Zonas_PIR_Sensibilidade.SelectedIndex; }
            set { cb_Zonas_PIR_Sensibilidade.SelectedIndex = value; }
        }

        public int zonasPIRDisparos   // leitura e escrita
        {
            // The PIR and MAG pulse counts live in separate combo boxes, so each sensor type keeps
            // its own setting.
            get { return cb_Zonas_PIR_Disparos.SelectedIndex; }
            set { cb_Zonas_PIR_Disparos.SelectedIndex = value; }
        }

        public int zonasMAGDisparos   // leitura e escrita
        {
            get { return cb_Zonas_MAG_Disparos.SelectedIndex; }
            set { cb_Zonas_MAG_Disparos.SelectedIndex = value; }
        }

        public int zonasPIRJanela   // leitura e escrita
        {
            // Raw index of the PIR window list.
            get { return cb_Zonas_PIR_Janela.SelectedIndex; }
            set { cb_Zonas_PIR_Janela.SelectedIndex = value; }
        }

        public int zonasMAGJanela   // leitura e escrita
        {
            // Raw index of the MAG window list, kept apart from the PIR one.
            get { return cb_Zonas_MAG_Janela.SelectedIndex; }
            set { cb_Zonas_MAG_Janela.SelectedIndex = value; }
        }

        public int zonasPIRInatividade   // leitura e escrita
        {
            // Raw index of the PIR inactivity list.
            get { return cb_Zonas_PIR_Inatividade.SelectedIndex; }
            set { cb_Zonas_PIR_Inatividade.SelectedIndex = value; }
        }

        public int zonasMAGInatividade   // leitura e escrita
        {
            // Raw index of the MAG inactivity list.
            get { return cb_Zonas_MAG_Inatividade.SelectedIndex; }
            set { cb_Zonas_MAG_Inatividade.SelectedIndex = value; }
        }

        public Boolean zonasPIRSmart // leitura e escrita
        {
            // Index 1 is true, like the other yes/no combo boxes.
            get { return cb_Zonas_Smart.SelectedIndex == 1; }
            set { cb_Zonas_Smart.SelectedIndex = value ? 1 : 0; }
        }

        public Boolean zonasSempreArmado // leitura e escrita
        {
            // A combo-based flag, separate from the MAG check box in zonasMAGSempreArmado;
            // LoadParamZonas copies both.
            get { return cb_Zonas_SempreArmado.SelectedIndex == 1; }
            set { cb_Zonas_SempreArmado.SelectedIndex = value ? 1 : 0; }
        }

        public Boolean zonasMAGSempreArmado // leitura e escrita
        {
            // Backed by a CheckBox, so it reads Checked directly with no index mapping.
            get { return cb_MAG_SempreArmado.Checked; }
            set { cb_MAG_SempreArmado.Checked = value; }
        }

        public Boolean zonasPIRNeverSleep // leitura e escrita
        {
            // CheckBox-backed, like zonasMAGSempreArmado.
            get { return cb_PIR_NeverSleep.Checked; }
            set { cb_PIR_NeverSleep.Checked = value; }
        }

        public Boolean zonasMAGNeverSleep // leitura e escrita
        {
            // CheckBox-backed, separate from the PIR one.
            get { return cb_MAG_NeverSleep.Checked; }
            set { cb_MAG_NeverSleep.Checked = value; }
        }


        public int zonasParticao   // leitura e escrita
        {
            // The partition is the zero-based combo index, not the text of the item.
            get { return cb_Zonas_Particao.SelectedIndex; }
            set { cb_Zonas_Particao.SelectedIndex = value; }
        }

        public int zonasParticaoInit  // somente escrita
        {
            // Adds the int as a boxed item, so the combo box shows its ToString value.
            set { cb_Zonas_Particao.Items.Add(value); }
        }

        public Boolean zonasTipoSensorEnable     // somente escrita
        {
            // Only enables or disables the masked box; its text is set through zonasTipoSensor.
            set { mt_Zonas_TipoSensor.Enabled = value; }
        }

        public int zonasTipoSensor               // somente escrita
        {
            // value indexes TipoSensorString, so it must be within its bounds or the indexer
            // throws.
            set { mt_Zonas_TipoSensor.Text = TipoSensorString[value]; }
        }

        public Boolean zonasSensorIDEnable     // somente escrita
        {
            // Enable state only; the ID text is written through zonasSensorID.
            set { mt_Zonas_SensorID.Enabled = value; }
        }

        public String zonasSensorID            // somente escrita
        {
            // Write-only: LoadParamZonas copies neither the sensor ID nor the sensor type into
            // ParamZonas.
            set { mt_Zonas_SensorID.Text = value; }
        }

        public int zonasSensorIDFocus // somente escrita
        {
            // The assigned number is ignored; any assignment moves focus to the sensor ID box.
            set { mt_Zonas_SensorID.Focus(); }
        }

        public String zonasNome            // leitura / escrita
        {
            // Free text with no trimming or length limit here; limits, if any, come from the
            // control or Consiste_Campos.
            get { return tb_Zonas_Nome.Text; }
            set { tb_Zonas_Nome.Text = value; }
        }


        public int zonasBind     // leitura / escrita
        {
            // Returns -1 with no selection, which LoadParamZonas passes on unchanged.
            get { return cb_Zonas_Bind.SelectedIndex; }
            set { cb_Zonas_Bind.SelectedIndex = value; }
        }

        public String zonasBindInit     // somente escrita
        {
            // Appends one item per assignment, so the list order decides which index means which
            // link.
            set { cb_Zonas_Bind.Items.Add(value); }
        }

        public Boolean zonasBind_Visible // somente escrita
        {
            set
            {
                // The combo box and its label change together.
                cb_Zonas_Bind.Visible = value;
                label_Zonas_Bind.Visible = value;
            }
        }

        public int zonasBateriaPB      // somente escrita
        {
            // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so
            // the caller must keep the level in range.
            set { pb_Zonas_Bateria.Value = value; }
        }

        public String zonasBateriaNivel      // somente escrita
        {
            // Text shown next to the battery bar; it is set apart from the bar value.
            set { lb_Zonas_Bateria.Text = value; }
        }

        public String zonasRssiRx      // somente escrita
        {
            // Display only; nothing here reads the RSSI labels back.
            set { lb_Zonas_RssiRx.Text = value; }
        }

        public String zonasRssiTx      // somente escrita
        {
            set { lb_Zonas_RssiTx.Text = value; }
        }
        #endregion ZONAS

        // TEMPORIZADOR USUARIOS
        private void userTemporizador() 
        {
            // Same pattern as zonasTemporizador: a fresh 500 ms timer per attempt, stored in its
            // own field so the two tabs don't share one.
            userTimerParear = new Timer();
            pb_UsuariosParear.Value = 0;
            userTimerParear.Interval = 500;
            userTimerParear.Tick += new EventHandler(userAndamento);
            userTimerParear.Start();
        }

        /// <summary>
        /// Each tick adds 1, so the timeout is Maximum × 0.5 s of the users progress bar.
        /// </summary>
        private void userAndamento(Object sender, EventArgs e)
        {
            pb_UsuariosParear.Increment(1);
            if (pb_UsuariosParear.Value >= pb_UsuariosParear.Maximum)
            {
                // Stop, then Dispose, so no tick runs after the timeout handling.
                userTimerParear.Stop();
                userTimerParear.Dispose();
                // Hitting the maximum is reported as a failed pairing.
                FeedbackLabelError();
                pb_UsuariosParear.Value = 0;
                // Unlocks the user parameter group, the user selector and the load button.
                gb_Usuarios_Param.Enabled = true;
                gb_Usuarios_Param.Enabled = true;
                cb_Usuarios.Enabled = true;
                bt_UsuariosLoad.Enabled = true;
            }
        }

        #region PARAMETROS
        #region ZONAS

        /// <summary>
        /// Copies each readable zone property into the shared ParamZonas and always returns true;
        /// write-only and visibility properties are not copied.
        /// </summary>
        public Boolean LoadParamZonas()
        {
            // zona is taken from the combo index, so it is -1 when no zone is selected.
            ConfigCentral.Controller.Zonas.ParamZonas.zona = this.zonasID;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasTipo = this.zonasTipo;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasAnulavel = this.zonasAnulavel;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasIntelizona = this.zonasIntelizona;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasForcavel = this.zonasForcavel;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasPorFio = this.zonasPorFio;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasAutoBypass = this.zonasAutoBypass;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasModoAlarme = this.zonasModoAlarme;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasHabTamper = this.zonasHabTamper;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasMagReed = this.zonasMagReed;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasMagBorne = this.zonasMagBorne;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasMagBorne_NA = this.zonasMagBorne_NA;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasPIRSensibilidade = this.zonasPIRSensibilidade;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasPIRDisparos = this.zonasPIRDisparos;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasMAGDisparos = this.zonasMAGDisparos;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasPIRJanela = this.zonasPIRJanela;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasMAGJanela = this.zonasMAGJanela;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasPIRInatividade = this.zonasPIRInatividade;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasMAGInatividade = this.zonasMAGInatividade;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasPIRSmart = this.zonasPIRSmart;
            // Both the combo-based and the CheckBox-based always-armed values are copied, as
            // separate fields.
            ConfigCentral.Controller.Zonas.ParamZonas.zonasSempreArmado = this.zonasSempreArmado;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasMAGSempreArmado = this.zonasMAGSempreArmado;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasPIRNeverSleep = this.zonasPIRNeverSleep;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasMAGNeverSleep = this.zonasMAGNeverSleep;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasParticao = this.zonasParticao;
            // The name is copied as typed; checks on its content are left to Consiste_Campos.
            ConfigCentral.Controller.Zonas.ParamZonas.zonasNome = this.zonasNome;
            ConfigCentral.Controller.Zonas.ParamZonas.zonasBind = this.zonasBind;

            // No path returns false, so callers in this class ignore the result.
            return true;
        }
        #endregion ZONAS
        #region PARTICOES
        public int particoesID  // leitura e escrita
        {
            // -1 when no partition is selected.
            get { return cb_Particoes.SelectedIndex; }
            set { cb_Particoes.SelectedIndex = value; }
        }

        public String particoesIDInit     // somente escrita
        {
            // Appends one entry per assignment without de-duplicating.
            set { cb_Particoes.Items.Add(value); }
        }

        public int particoesIDClear        // somente escrita
        {
            // The value is ignored; any assignment clears the partition list.
            set { cb_Particoes.Items.Clear(); }
        }

        public Boolean partHabilitada // leitura e escrita
        {
            // Index 1 is true, as with the zone yes/no combo boxes.
            get { return cb_Part_Habilitada.SelectedIndex == 1; }
            set { cb_Part_Habilitada.SelectedIndex = value ? 1 : 0; }
        }

        public String partConta // leitura e escrita
        {
            // Kept as text; no numeric parsing happens here, so validation is left to
            // Consiste_Campos.
            get { return tb_Part_Conta.Text; }
            set { tb_Part_Conta.Text = value; }
        }

        public int partContaFocus // somente escrita
        {
            // The assigned value is ignored; the setter only moves focus, for example to point at
            // a field that failed validation.
            set { tb_Part_Conta.Focus(); }
        }

        public String partTempoEntrada1 // leitura e escrita
        {
            // Entry time 1 stays a string here; parsing and range checks happen elsewhere.
            get { return tb_Part_TempoEntrada1.Text; }
            set { tb_Part_TempoEntrada1.Text = value; }
        }

        public int partTempoEntrada1Focus  // somente escrita
        {
            set { tb_Part_TempoEntrada1.Focus(); }
        }

        public String partTempoEntrada2 // leitura e escrita
        {
            // Entry time 2, kept as text like entry time 1.
            get { return tb_Part_TempoEntrada2.Text; }
            set { tb_Part_TempoEntrada2.Text = value; }
        }

        public int partTempoEntrada2Focus  // somente escrita
        {
            set { tb_Part_TempoEntrada2.Focus(); }
        }

        public String partTempoSaida // leitura e escrita
        {
            // Exit time, returned as the raw text of the box.
            get { return tb_Part_TempoSaida.Text; }
            set { tb_Part_TempoSaida.Text = value; }
        }

        public int partTempoSaidaFocus  // somente escrita
        {
            set { tb_Part_TempoSaida.Focus(); }
        }

        public String partTempoIntelizona // leitura e escrita
        {
            // Stays as text, like the other time fields.
            get { return tb_Part_TempoIntelizona.Text; }
            set { tb_Part_TempoIntelizona.Text = value; }
        }

        public int partTempoIntelizonaFocus  // somente escrita
        {
            set { tb_Part_TempoIntelizona.Focus(); }
        }

        public String partHorAutoArme // leitura e escrita
        {
            // Masked box text; Text includes the literal characters of the mask as the control is
            // set up.
            get { return mt_Part_HorAutoArme.Text; }
            set { mt_Part_HorAutoArme.Text = value; }
        }

        public int partHorAutoArmeFocus //   somente escrita
        {
            // Any assignment focuses the auto-arm time box.
            set { mt_Part_HorAutoArme.Focus(); }
        }

        public String partInicioAutoArme // leitura e escrita
        {
            get { return mt_Part_InicioAutoArme.Text; }
            // Returned as the masked box text, mask literals included.
            set { mt_Part_InicioAutoArme.Text = value; }
        }

        public int partInicioAutoArmeFocus //   somente escrita
        {
            set { mt_Part_InicioAutoArme.Focus(); }
        }

        public String partTerminoAutoArme // leitura e escrita
        {
            // End time of auto-arm, as masked text.
            get { return mt_Part_TerminoAutoArme.Text; }
            set { mt_Part_TerminoAutoArme.Text = value; }
        }

        public int partTerminoAutoArmeFocus //   somente escrita
        {
            set { mt_Part_TerminoAutoArme.Focus(); }
        }

        public String partPeriodoInatAutoArme // leitura e escrita
        {
            // Inactivity period as plain text, not a masked box.
            get { return tb_Part_PeriodoInatAutoArme.Text; }
            set { tb_Part_PeriodoInatAutoArme.Text = value; }
        }

        public int partPeriodoInatAutoArmeFocus // somente escrita
        {
            set { tb_Part_PeriodoInatAutoArme.Focus(); }
        }

        public int partAutoBypassAlarms // leitura e escrita
        {
            // The control's Value is read through an int cast, and the setter writes the int back.
            get { return (int)tb_Part_AutoBypassAlarms.Value; }
            set { tb_Part_AutoBypassAlarms.Value = value; }
        }

        public int partModoAutoArmeHor // leitura e escrita
        {
            // The mode is the raw combo index; the meaning of each index comes from the order of
            // partModoAutoArmeHorInit calls.
            get { return cb_Part_ModoAutoArmeHor.SelectedIndex; }
            set { cb_Part_ModoAutoArmeHor.SelectedIndex = value; }
        }

        public String partModoAutoArmeHorInit     // somente escrita
        {
            // One item per assignment, in the order the indices will carry.
            set { cb_Part_ModoAutoArmeHor.Items.Add(value); }
        }

        public int partModoAutoArmeInat // leitura e escrita
        {
            // Raw index of the inactivity auto-arm mode list.
            get { return cb_Part_ModoAutoArmeInat.SelectedIndex; }
            set { cb_Part_ModoAutoArmeInat.SelectedIndex = value; }
        }

        public String partModoAutoArmeInatInit     // somente escrita
        {
            // Appends one mode entry per assignment.
            set { cb_Part_ModoAutoArmeInat.Items.Add(value); }
        }

        public String partNome // leitura e escrita
        {
            // Partition name, copied as typed.
            get { return tb_Part_Nome.Text; }
            set { tb_Part_Nome.Text = value; }
        }

        public int partModoVinc // leitura e escrita
        {
            // Raw combo index of the link mode; -1 when nothing is selected.
            get { return cb_Part_ModoVinc.SelectedIndex; }
            set { cb_Part_ModoVinc.SelectedIndex = value; }
        }

        public Boolean partPart_p1 // leitura e escrita
        {
            // Each p1..p8 box is a plain CheckBox; LoadParamParticoes copies all eight as separate
            // flags.
            get { return cb_Part_p1.Checked; }
            set { cb_Part_p1.Checked = value; }
        }

        public Boolean partPart_p2 // leitura e escrita
        {
            get { return cb_Part_p2.Checked; }
            set { cb_Part_p2.Checked = value; }
        }

        public Boolean partPart_p3 // leitura e escrita
        {
            get { return cb_Part_p3.Checked; }
            set { cb_Part_p3.Checked = value; }
        }

        public Boolean partPart_p4 // leitura e escrita
        {
            get { return cb_Part_p4.Checked; }
            set { cb_Part_p4.Checked = value; }
        }

        public Boolean partPart_p5 // leitura e escrita
        {
            get { return cb_Part_p5.Checked; }
            set { cb_Part_p5.Checked = value; }
        }

        public Boolean partPart_p6 // leitura e escrita
        {
            get { return cb_Part_p6.Checked; }
            set { cb_Part_p6.Checked = value; }
        }

        public Boolean partPart_p7 // leitura e escrita
        {
            get { return cb_Part_p7.Checked; }
            set { cb_Part_p7.Checked = value; }
        }

        public Boolean partPart_p8 // leitura e escrita
        {
            get { return cb_Part_p8.Checked; }
            set { cb_Part_p8.Checked = value; }
        }

        public Boolean partTimeDay_0 // leitura e escrita
        {
            // Index 0 maps to the _Dom control and 6 to _Sab, in the order Dom, Seg, Ter, Qua,
            // Qui, Sex, Sab.
            get { return cb_Part_Auto_Time_Dom.Checked; }
            set { cb_Part_Auto_Time_Dom.Checked = value; }
        }
        public Boolean partTimeDay_1 // leitura e escrita
        {
            get { return cb_Part_Auto_Time_Seg.Checked; }
            set { cb_Part_Auto_Time_Seg.Checked = value; }
        }

        public Boolean partTimeDay_2 // leitura e escrita
        {
            get { return cb_Part_Auto_Time_Ter.Checked; }
            set { cb_Part_Auto_Time_Ter.Checked = value; }
        }

        public Boolean partTimeDay_3 // leitura e escrita
        {
            get { return cb_Part_Auto_Time_Qua.Checked; }
            set { cb_Part_Auto_Time_Qua.Checked = value; }
        }

        public Boolean partTimeDay_4 // leitura e escrita
        {
            get { return cb_Part_Auto_Time_Qui.Checked; }
            set { cb_Part_Auto_Time_Qui.Checked = value; }
        }

        public Boolean partTimeDay_5 // leitura e escrita
        {
            get { return cb_Part_Auto_Time_Sex.Checked; }
            set { cb_Part_Auto_Time_Sex.Checked = value; }
        }

        public Boolean partTimeDay_6 // leitura e escrita
        {
            get { return cb_Part_Auto_Time_Sab.Checked; }
            set { cb_Part_Auto_Time_Sab.Checked = value; }
        }

        public Boolean partIdleDay_0 // leitura e escrita
        {
            // The idle-day set keeps the same 0..6 mapping as partTimeDay, on its own check boxes.
            get { return cb_Part_Auto_Idle_Dom.Checked; }
            set { cb_Part_Auto_Idle_Dom.Checked = value; }
        }
        public Boolean partIdleDay_1 // leitura e escrita
        {
            get { return cb_Part_Auto_Idle_Seg.Checked; }
            set { cb_Part_Auto_Idle_Seg.Checked = value; }
        }

        public Boolean partIdleDay_2 // leitura e escrita
        {
            get { return cb_Part_Auto_Idle_Ter.Checked; }
            set { cb_Part_Auto_Idle_Ter.Checked = value; }
        }

        public Boolean partIdleDay_3 // leitura e escrita
        {
            get { return cb_Part_Auto_Idle_Qua.Checked; }
            set { cb_Part_Auto_Idle_Qua.Checked = value; }
        }

        public Boolean partIdleDay_4 // leitura e escrita
        {
            get { return cb_Part_Auto_Idle_Qui.Checked; }
            set { cb_Part_Auto_Idle_Qui.Checked = value; }
        }

        public Boolean partIdleDay_5 // leitura e escrita
        {
            get { return cb_Part_Auto_Idle_Sex.Checked; }
            set { cb_Part_Auto_Idle_Sex.Checked = value; }
        }

        public Boolean partIdleDay_6 // leitura e escrita
        {
            get { return cb_Part_Auto_Idle_Sab.Checked; }
            set { cb_Part_Auto_Idle_Sab.Checked = value; }
        }

        public Boolean partPart_p1Enable     // somente escrita
        {
            // Enable state only; the Checked value of a disabled box is still read and copied by
            // LoadParamParticoes.
            set { cb_Part_p1.Enabled = value; }
        }

        public Boolean partPart_p2Enable     // somente escrita
        {
            set { cb_Part_p2.Enabled = value; }
        }

        public Boolean partPart_p3Enable     // somente escrita
        {
            set { cb_Part_p3.Enabled = value; }
        }

        public Boolean partPart_p4Enable     // somente escrita
        {
            set { cb_Part_p4.Enabled = value; }
        }

        public Boolean partPart_p5Enable     // somente escrita
        {
            set { cb_Part_p5.Enabled = value; }
        }

        public Boolean partPart_p6Enable     // somente escrita
        {
            set { cb_Part_p6.Enabled = value; }
        }

        public Boolean partPart_p7Enable     // somente escrita
        {
            set { cb_Part_p7.Enabled = value; }
        }

        public Boolean partPart_p8Enable     // somente escrita
        {
            set { cb_Part_p8.Enabled = value; }
        }

        public Boolean partModoVincGroup // somente escrita
        {
            // Enables or disables the link-mode combo box; LoadParamParticoes still copies its
            // index.
            set { cb_Part_ModoVinc.Enabled = value; }
        }

        public String partHorAutoDesarme // leitura e escrita
        {
            // Masked text of the auto-disarm time, mask literals included.
            get { return mt_Part_HorAutoDesarme.Text; }
            set { mt_Part_HorAutoDesarme.Text = value; }
        }

        public int partHorAutoDesarmeFocus //   somente escrita
        {
            // The value is ignored; any assignment focuses the auto-disarm box.
            set { mt_Part_HorAutoDesarme.Focus(); }
        }

        public Boolean partDisarmDay_0 // leitura e escrita
        {
            // Disarm days use the same 0 = _Dom to 6 = _Sab order as the arm and idle days.
            get { return cb_Part_AutoDisarm_Time_Dom.Checked; }
            set { cb_Part_AutoDisarm_Time_Dom.Checked = value; }
        }
        public Boolean partDisarmDay_1 // leitura e escrita
        {
            get { return cb_Part_AutoDisarm_Time_Seg.Checked; }
            set { cb_Part_AutoDisarm_Time_Seg.Checked = value; }
        }

        public Boolean partDisarmDay_2 // leitura e escrita
        {
            get { return cb_Part_AutoDisarm_Time_Ter.Checked; }
            set { cb_Part_AutoDisarm_Time_Ter.Checked = value; }
        }

        public Boolean partDisarmDay_3 // leitura e escrita
        {
            get { return cb_Part_AutoDisarm_Time_Qua.Checked; }
            set { cb_Part_AutoDisarm_Time_Qua.Checked = value; }
        }

        public Boolean partDisarmDay_4 // leitura e escrita
        {
            get { return cb_Part_AutoDisarm_Time_Qui.Checked; }
            set { cb_Part_AutoDisarm_Time_Qui.Checked = value; }
        }

        public Boolean partDisarmDay_5 // leitura e escrita
        {
            get { return cb_Part_AutoDisarm_Time_Sex.Checked; }
            set { cb_Part_AutoDisarm_Time_Sex.Checked = value; }
        }

        public Boolean partDisarmDay_6 // leitura e escrita
        {
            get { return cb_Part_AutoDisarm_Time_Sab.Checked; }
            set { cb_Part_AutoDisarm_Time_Sab.Checked = value; }
        }

        /// <summary>
        /// Copies each readable partition property into ParamParticoes and always returns true;
        /// enable and focus setters are not part of the copy.
        /// </summary>
        public Boolean LoadParamParticoes()
        {
            // The partition ID comes from the combo index, so it is -1 with no selection.
            ConfigCentral.Controller.Particoes.ParamParticoes.partParticaoID = particoesID;
            ConfigCentral.Controller.Particoes.ParamParticoes.partHabilitada = partHabilitada;
            ConfigCentral.Controller.Particoes.ParamParticoes.partConta = partConta;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTempoEntrada1 = partTempoEntrada1;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTempoEntrada2 = partTempoEntrada2;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTempoSaida = partTempoSaida;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTempoIntelizona = partTempoIntelizona;
            ConfigCentral.Controller.Particoes.ParamParticoes.partHorAutoArme = partHorAutoArme;
            ConfigCentral.Controller.Particoes.ParamParticoes.partInicioAutoArme = partInicioAutoArme;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTerminoAutoArme = partTerminoAutoArme;
            ConfigCentral.Controller.Particoes.ParamParticoes.partPeriodoInatAutoArme = partPeriodoInatAutoArme;
            // Copies the int value read from the bypass-count control.
            ConfigCentral.Controller.Particoes.ParamParticoes.partAutoBypassAlarms = partAutoBypassAlarms;
            ConfigCentral.Controller.Particoes.ParamParticoes.partModoAutoArmeHor = partModoAutoArmeHor;
            ConfigCentral.Controller.Particoes.ParamParticoes.partModoAutoArmeInat = partModoAutoArmeInat;
            ConfigCentral.Controller.Particoes.ParamParticoes.partNome = partNome;
            ConfigCentral.Controller.Particoes.ParamParticoes.partModoVinc = partModoVinc;
            ConfigCentral.Controller.Particoes.ParamParticoes.partPart_p1 = partPart_p1;
            ConfigCentral.Controller.Particoes.ParamParticoes.partPart_p2 = partPart_p2;
            ConfigCentral.Controller.Particoes.ParamParticoes.partPart_p3 = partPart_p3;
            ConfigCentral.Controller.Particoes.ParamParticoes.partPart_p4 = partPart_p4;
            ConfigCentral.Controller.Particoes.ParamParticoes.partPart_p5 = partPart_p5;
            ConfigCentral.Controller.Particoes.ParamParticoes.partPart_p6 = partPart_p6;
            ConfigCentral.Controller.Particoes.ParamParticoes.partPart_p7 = partPart_p7;
            ConfigCentral.Controller.Particoes.ParamParticoes.partPart_p8 = partPart_p8;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTimeDay_0 = partTimeDay_0;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTimeDay_1 = partTimeDay_1;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTimeDay_2 = partTimeDay_2;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTimeDay_3 = partTimeDay_3;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTimeDay_4 = partTimeDay_4;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTimeDay_5 = partTimeDay_5;
            ConfigCentral.Controller.Particoes.ParamParticoes.partTimeDay_6 = partTimeDay_6;
            ConfigCentral.Controller.Particoes.ParamParticoes.partIdleDay_0 = partIdleDay_0;
            ConfigCentral.Controller.Particoes.ParamParticoes.partIdleDay_1 = partIdleDay_1;
            ConfigCentral.Controller.Particoes.ParamParticoes.partIdleDay_2 = partIdleDay_2;
            ConfigCentral.Controller.Particoes.ParamParticoes.partIdleDay_3 = partIdleDay_3;
            ConfigCentral.Controller.Particoes.ParamParticoes.partIdleDay_4 = partIdleDay_4;
            ConfigCentral.Controller.Particoes.ParamParticoes.partIdleDay_5 = partIdleDay_5;
            ConfigCentral.Controller.Particoes.ParamParticoes.partIdleDay_6 = partIdleDay_6;
            // The auto-disarm time is copied in the same pass, so Consiste_Campos sees arm and
            // disarm settings together.
            ConfigCentral.Controller.Particoes.ParamParticoes.partHorAutoDesarme = partHorAutoDesarme;
            ConfigCentral.Controller.Particoes.ParamParticoes.partDisarmDay_0 = partDisarmDay_0;
            ConfigCentral.Controller.Particoes.ParamParticoes.partDisarmDay_1 = partDisarmDay_1;
            ConfigCentral.Controller.Particoes.ParamParticoes.partDisarmDay_2 = partDisarmDay_2;
            ConfigCentral.Controller.Particoes.ParamParticoes.partDisarmDay_3 = partDisarmDay_3;
            ConfigCentral.Controller.Particoes.ParamParticoes.partDisarmDay_4 = partDisarmDay_4;
            ConfigCentral.Controller.Particoes.ParamParticoes.partDisarmDay_5 = partDisarmDay_5;
            ConfigCentral.Controller.Particoes.ParamParticoes.partDisarmDay_6 = partDisarmDay_6;

            // There is no failure path; validation is left to Consiste_Campos.
            return true;
        }
        #endregion PARTICOES

        #region USUARIOS

        public int usuariosID  // leitura e escrita
        {
            // -1 when no user is selected.
            get { return (cb_Usuarios.SelectedIndex); }
            set { cb_Usuarios.SelectedIndex = value; }
        }

        public String usuariosIDInit     // somente escrita
        {
            // One item appended per assignment.
            set { cb_Usuarios.Items.Add(value); }
        }

        public int usuariosIDSelectedIndex     // somente escrita
        {
            // Same effect as the usuariosID setter, offered as a separate write-only member.
            set { cb_Usuarios.SelectedIndex = value; }
        }

        public Boolean usuariosIDEnable     // somente escrita
        {
            // Enable state of the user selector only.
            set { cb_Usuarios.Enabled = value; }
        }

        public int usuariosIDClear        // somente escrita
        {
            // The value is ignored; any assignment clears the user list.
            set { cb_Usuarios.Items.Clear(); }
        }

        public String usuChkPrivilege      // leitura e escrita
        {
            get { return tb_ChkPrivilege.Text; }
            set { tb_ChkPrivilege.Text = value; }
        }

        public int usuChkUserID      // somente leitura
        {
            // The box holds a one-based number and this returns it zero-based, so "5" gives 4;
            // text that is not a valid integer makes Convert.ToInt32 throw FormatException.
            get { return Convert.ToInt32(tb_ChkUserID.Text) - 1; }
        }

        public Boolean usuPart_p1 // leitura e escrita
        {
            // Each usuPart box is a plain CheckBox; the getter returns Checked directly.
            get { return cb_Usu_p1.Checked; }
            set { cb_Usu_p1.Checked = value; }
        }

        public Boolean usuPart_p2 // leitura e escrita
        {
            get { return cb_Usu_p2.Checked; }
            set { cb_Usu_p2.Checked = value; }
        }

        public Boolean usuPart_p3 // leitura e escrita
        {
            get { return cb_Usu_p3.Checked; }
            set { cb_Usu_p3.Checked = value; }
        }

        public Boolean usuPart_p4 // leitura e escrita
        {
            get { return cb_Usu_p4.Checked; }
            set { cb_Usu_p4.Checked = value; }
        }

        public Boolean usuPart_p5 // leitura e escrita
        {
            get { return cb_Usu_p5.Checked; }
            set { cb_Usu_p5.Checked = value; }
        }

        public Boolean usuPart_p6 // leitura e escrita
        {
            get { return cb_Usu_p6.Checked; }
            set { cb_Usu_p6.Checked = value; }
        }

        public Boolean usuPart_p7 // leitura e escrita
        {
            get { return cb_Usu_p7.Checked; }
            set { cb_Usu_p7.Checked = value; }
        }

        public Boolean usuPart_p8 // leitura e escrita
        {
            get { return cb_Usu_p8.Checked; }
            set { cb_Usu_p8.Checked = value; }
        }

        public Boolean usuPart_p1Enable     // somente escrita
        {
            // Changes Enabled only; Checked is kept and can still be read.
            set { cb_Usu_p1.Enabled = value; }
        }

        public Boolean usuPart_p2Enable     // somente escrita
        {
            set { cb_Usu_p2.Enabled = value; }
        }

        public Boolean usuPart_p3Enable     // somente escrita
        {
            set { cb_Usu_p3.Enabled = value; }
        }

        public Boolean usuPart_p4Enable     // somente escrita
        {
            set { cb_Usu_p4.Enabled = value; }
        }

        public Boolean usuPart_p5Enable     // somente escrita
        {
            set { cb_Usu_p5.Enabled = value; }
        }

        public Boolean usuPart_p6Enable     // somente escrita
        {
            set { cb_Usu_p6.Enabled = value; }
        }

        public Boolean usuPart_p7Enable     // somente escrita
        {
            set { cb_Usu_p7.Enabled = value; }
        }


        #endregion USUARIOS
        #endregion PARAMETROS

        // Pairing timers; zonasTemporizador / userTemporizador create a new one on each attempt.
        private System.Windows.Forms.Timer zonasTimerParear;
        /// <summary>
        /// Separate from zonasTimerParear so zone and user pairing timeouts run on their own timers
        /// and bars.
        /// </summary>
        private System.Windows.Forms.Timer userTimerParear;

        /// <summary>
        /// Shows or hides the PIR options (sensitivity, pulses, window, inactivity, never sleep);
        /// they sit on one panel inside gb_SensorPir.
        /// </summary>
        public void PIROptionsSetVisible(Boolean visible)
        {
            // Only the inner panel changes; the visibility of gb_SensorPir itself is set through
            // zonasPirBox.
            pn_Zonas_PIROptions.Visible = visible;
        }

        /// <summary>
        /// Shows or hides the MAG options (pulses, window, inactivity, never sleep, always armed);
        /// they sit on one panel inside gb_SensorMag.
        /// </summary>
        public void MAGOptionsSetVisible(Boolean visible)
        {
            // Only the inner MAG panel changes; gb_SensorMag itself is shown or hidden through
            // zonasMagBox.
            pn_Zonas_MAGOptions.Visible = visible;
        }

    }
}
