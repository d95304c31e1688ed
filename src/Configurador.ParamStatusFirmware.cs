/*
 * This part of the main configuration form holds process-wide user and privilege state, a
 * parameter container, fixed label arrays, and the handlers for reloading status and uploading
 * firmware. Status reload loads zones, bells and keypads in turn and reports one combined result.
 * Firmware upload takes two steps: choosing a file enables the upload button, and the upload then
 * runs on a worker thread, sending progress back to the form.
 */
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ConfigCentral
{
    public partial class Configurador : Form
    {
        /// <summary>
        /// The properties are static, so every caller reads and writes one shared privilege and one
        /// shared user id.
        /// </summary>
        public class UsuarioChk
        {
            public static int privilege { get; set; }
            public static int usuarioID { get; set; }
        }

        public class UsuarioBckChk
        {
            public static int privilege { get; set; }
            public static int usuarioID { get; set; }
            /// <summary>
            /// Shared static state with no per-instance copy. The privilege here is an int, while
            /// the one in UsuarioBckLogado is a string.
            /// </summary>
            public static string senhaVerif { get; set; }
        }
        public class UsuarioBckLogado
        {
            public static string privilege { get; set; }
            public static int usuarioID { get; set; }
        }
        /// <summary>
        /// Unlike the holders above, these properties are per instance, so each Param carries its
        /// own values.
        /// </summary>
        public class Param
        {
            public int zona { get; set; }
            public int particao { get; set; }
            public int usuario { get; set; }
            public int pgm { get; set; }
            public int bell { get; set; }
            public int keypad { get; set; }
            public byte[] bckData { get; set; }
            public string usuprivilege { get; set; }
            public string bckSenha { get; set; }
            public string restSenha { get; set; }
        }


        private static string MonitoringEmail = string.Empty;
        private static string MonitoringPassword = string.Empty;

        #region Strings

        // Privilege string
        public static string[] chkPrivilegeArr = new string[4] { "Sem privilégio", "Mestre", "Instalador", "Manutenção" };

        /// <summary>
        /// Holds the five names CentralModelParameters recognises, plus MODIP, IPCDB and
        /// ModGPRS-CID, which it maps to the all-zero profile.
        /// </summary>
        public static string[] ModelArray = new string[8] { "CWR-128", "MODIP", "CWR-32", "IPCDB", "CHR-128", "CWR-32i", "ModGPRS-CID", "CWR-128i" };

        #region Strings de sensores sem fio (COM MANUTENÇÃO)

        private static string[] TipoSensorString = new string[11] { "Desativado", "MAG915", "CR915 Radioenge", "PIR915", "CR 433MHz", "Sirene sem fio", "Teclado sem fio", "CR433 Radioenge", "MAG433", "PIR433", "Repetidor" };


        #endregion

        #endregion

        /// <summary>
        /// Refreshes the three status grids from the panel's JSON pages (HTTP only, no TCP command).
        /// </summary>
        private void bt_StatusLoad_Click(object sender, EventArgs e)
        {
            // The && short-circuits, so the zone grid is filled only when zone initialisation
            // succeeds. The bell and keypad checks below still run if this step fails, so one
            // failing section does not stop the others.
            bool ok = Controller.Zonas.inicializaZonas(this, false) && Controller.Status.AlimentaTabZoneStatus(Controller.Zonas.ZoneJson0,
                Controller.Zonas.ZoneJson1, Controller.Zonas.ZoneJson2, Controller.Zonas.ZoneJson3, dgv_StatusZonas, this);
            if (!Controller.Bell.inicializaBell(this) || !Controller.Status.AlimentaTabBellStatus(Controller.Bell.WBellJson, dgv_StatusSirenes))
                ok = false;
            if (!Controller.Keypad.inicializaKeypad(this) || !Controller.Status.AlimentaTabKeypadStatus(Controller.Keypad.WKeypadJson, dgv_StatusTeclados))
                ok = false;
            if (ok) FeedbackLabelSuccess();
            else FeedbackLabelError();
        }

        //Botão Selecionar arquivo .rad
        private void SelectFirmwareButton_Click(object sender, EventArgs e)
        {
            string nome = Controller.FirmwareUpdate.OpenFile();
            // An empty name returns early and leaves the label and the upload button's state as
            // they were.
            if (nome == string.Empty) return;
            UpdateTextLabel.Text = "Arquivo selecionado: " + nome;
            UploadFirmwareButton.Enabled = true;
        }

        //Botão Atualizar firmware: the upload runs off the UI thread, the progress bar follows each accepted packet.
        private async void UploadFirmwareButton_Click(object sender, EventArgs e)
        {
            // Both buttons are disabled first so that a second upload or a new file choice cannot
            // start while LoadFirmware runs.
            UploadFirmwareButton.Enabled = false;
            SelectFirmwareButton.Enabled = false;
            FirmwareProgressBar.Value = 0;
            // The progress callback runs on the worker thread, so it goes through Invoke. Maximum
            // is set before Value on each call so that the bar's range follows the total reported
            // with each packet.
            int resultado = await Task.Run(() => Controller.FirmwareUpdate.LoadFirmware(ipAddress, (enviados, total) =>
                FirmwareProgressBar.Invoke(new MethodInvoker(() => { FirmwareProgressBar.Maximum = total; FirmwareProgressBar.Value = enviados; })), passwd));
            SelectFirmwareButton.Enabled = true;
            UploadFirmwareButton.Enabled = true;
            // Only a result of 1 counts as success; any other value shows the error box.
            if (resultado == 1)
                MessageBox.Show("Firmware enviado com sucesso.", "Atualização de firmware", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("Falha ao atualizar o firmware da central.", "Atualização de firmware", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
