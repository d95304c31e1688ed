using System;
using System.Windows.Forms;

namespace ConfigCentral
{
    // TEMPORARY: empty handlers wired by the designer; each area removes its lines as it implements them.
    public partial class Configurador
    {
        private void cb_Zonas_SelectedIndexChanged(object sender, EventArgs e) { }
        private void bt_ZonasLoad_Click(object sender, EventArgs e) { }
        private void bt_ZonasSave_Click(object sender, EventArgs e) { }
        private void bt_ZonasReset_Click(object sender, EventArgs e) { }
        private void bt_ZonasResetAll_Click(object sender, EventArgs e) { }
        private void bt_ZonasParear_Click(object sender, EventArgs e) { }
        private void bt_ZonasDesparear_Click(object sender, EventArgs e) { }
        private void bt_ParticoesLoad_Click(object sender, EventArgs e) { }
        private void bt_ParticoesSave_Click(object sender, EventArgs e) { }
        private void bt_ParticoesReset_Click(object sender, EventArgs e) { }
        private void bt_ParticoesResetAll_Click(object sender, EventArgs e) { }
        private void bt_ParticoesWalkTestOn_Click(object sender, EventArgs e) { }
        private void bt_ParticoesWalkTestOff_Click(object sender, EventArgs e) { }
        private void cb_Usuarios_SelectedIndexChanged(object sender, EventArgs e) { }
        private void bt_UsuariosLoad_Click(object sender, EventArgs e) { }
        private void bt_UsuariosSave_Click(object sender, EventArgs e) { }
        private void bt_UsuariosReset_Click(object sender, EventArgs e) { }
        private void bt_UsuariosResetAll_Click(object sender, EventArgs e) { }
        private void bt_UsuariosParear_Click(object sender, EventArgs e) { }
        private void bt_UsuariosDesparear_Click(object sender, EventArgs e) { }
        private void bt_PgmLoad_Click(object sender, EventArgs e) { }
        private void bt_PgmSave_Click(object sender, EventArgs e) { }
        private void bt_PgmDefault_Click(object sender, EventArgs e) { }
        private void bt_PgmAllDefault_Click(object sender, EventArgs e) { }
        private void b_Bell_Load_Click(object sender, EventArgs e) { }
        private void b_Bell_Save_Click(object sender, EventArgs e) { }
        private void b_Bell_Default_Click(object sender, EventArgs e) { }
        private void b_Bell_AllDefault_Click(object sender, EventArgs e) { }
        private void b_Bell_Cad_Click(object sender, EventArgs e) { }
        private void b_Bell_Descad_Click(object sender, EventArgs e) { }
        private void b_Keypad_Load_Click(object sender, EventArgs e) { }
        private void b_Keypad_Save_Click(object sender, EventArgs e) { }
        private void b_Keypad_Default_Click(object sender, EventArgs e) { }
        private void b_Keypad_AllDefault_Click(object sender, EventArgs e) { }
        private void b_Keypad_Cad_Click(object sender, EventArgs e) { }
        private void b_Keypad_Descad_Click(object sender, EventArgs e) { }
        private void bt_SistemaLoad_Click(object sender, EventArgs e) { }
        private void bt_SistemaSave_Click(object sender, EventArgs e) { }
        private void bt_SistemaDefault_Click(object sender, EventArgs e) { }
        private void bt_SistemaReadRssi_Click(object sender, EventArgs e) { }
        private void bt_SistemaCalibBell_Click(object sender, EventArgs e) { }
        private void bt_MonitoramentoLoad_Click(object sender, EventArgs e) { }
        private void bt_MonitoramentoSave_Click(object sender, EventArgs e) { }
        private void bt_MonitoramentoDefault_Click(object sender, EventArgs e) { }
        private void VincularButton_Click(object sender, EventArgs e) { }
        private void rb_Rede_Dhcp_1_CheckedChanged(object sender, EventArgs e) { }
        private void bt_RedeLoad_Click(object sender, EventArgs e) { }
        private void bt_RedeSave_Click(object sender, EventArgs e) { }
        private void bt_RedeDefault_Click(object sender, EventArgs e) { }
        private void bt_SysTimeLoad_Click(object sender, EventArgs e) { }
        private void bt_SysTimeSave_Click(object sender, EventArgs e) { }
        private void bt_SysTimeDefault_Click(object sender, EventArgs e) { }
        private void bt_SysTimeAjustar_Click(object sender, EventArgs e) { }
        private void bt_StatusLoad_Click(object sender, EventArgs e) { }
        private void bt_Bck_Gerar_Click(object sender, EventArgs e) { }
        private void bt_Res_Abrir_Click(object sender, EventArgs e) { }
        private void bt_Res_Restaurar_Click(object sender, EventArgs e) { }
        private void SelectFirmwareButton_Click(object sender, EventArgs e) { }
        private void UploadFirmwareButton_Click(object sender, EventArgs e) { }
    }
}
