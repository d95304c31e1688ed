/*
 * Builds the byte commands that read, write and reset the panel's PGM outputs, and turns a read
 * reply back into form values. Set_Pgm takes its values from the static Param class, which the
 * caller fills. It converts event list positions to codes through CodEvento, and it adds the
 * optional second-set and bell fields only when their values are not negative, flagging each one
 * in the mask bytes. Rec_Pgm_Param does the reverse on a reply, writing into the Configurador, and
 * Set_PgmBck replays a stored reply's bytes as a write. Init_Load fills the configurator's option
 * lists, with fewer choices for a CWR-32 at firmware 778 or lower.
 */
using ConfigCentral.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ConfigCentral.Controller
{
    class Pgm
    {
        /// <summary>
        /// Event codes sent to the panel, indexed by the position the user picks. CaptionEvent
        /// holds the matching text at the same 43 positions, so both arrays must change together.
        /// Set_Pgm turns a position into a code here, and Rec_Pgm_Param turns a received code back
        /// with Array.IndexOf, which yields -1 for a code not in the list.
        /// </summary>
        static int[] CodEvento = {
            0, //0 "Desativado"
            100, //1 "Alarme médico"
            110, //2 "Alarme incêndio"
            120, //3 "Alarme 24h pânico"
            121, //4 "Desarme com coação"
            126, //5 "Alarme 24h hold-up",
            130, //6 "Alarme disparo",
            133, //7 "Alarme 24h furto",
            151, //8 "Alarme 24h gás",
            152, //9 "Alarme 24h resfriamento",
            153, //10 "Alarme 24h aquecimento",
            154, //11 "Alarme 24h água",
            301, //12 "Falha na alimentação",
            302, //13 "Bateria baixa",
            305, //14 "Reset do sistema",
            306, //15 "Menu de configuração",
            309, //16 "Falha na bateria",
            311, //17 "Bateria ausente",
            312, //18 "Sobrecarga saída auxiliar",
            313, //19 "Reset de fábrica",
            321, //20 "Sirene em curto",
            322, //21 "Sirene aberta",
            338, //22 "Bateria baixa - Módulo",
            340, //23 "Falha de bateria - Módulo",
            342, //24 "Falha de AC - Módulo",
            361, //25 "Falha de internet",
            370, //26 "Zona em curto",
            381, //27 "Supervisão de zona",
            383, //28 "Tamper de zona",
            384, //29 "Bateria baixa sensor",
            401, //30 "Arme partição",
            403, //31 "Auto-arme de partição",
            409, //32 "Evento keyswitch",
            410, //33 "Configuração remota",
            422, //34 "PGM acionada por usuário",
            455, //35 "Falha no auto-arme",
            456, //36 "Arme parcial",
            570, //37 "Bypass de zona",
            602, //38 "Teste periódico central",
            607, //39 "Modo de teste dos sensores",
            622, //40 "Buffer de eventos 50% cheio",
            623, //41 "Buffer de eventos 90% cheio",
            624  //42 "Buffer de eventos cheio"
        };

        /// <summary>
        /// Display texts for the event list, passed to the configurator in this order by
        /// InicializaCodEvento, so a list position is also a CodEvento index.
        /// </summary>
        static string[] CaptionEvent = {
            "Desativado", //0             #  Não ativa nenhum evento quando a PGM for acionada.
            "Alarme médico", //1
            "Alarme incêndio", //2
            "Alarme 24h pânico", //3
            "Desarme com coação", //4
            "Alarme 24h hold-up", //5
            "Alarme disparo", //6
            "Alarme 24h furto", //7
            "Alarme 24h gás", //8
            "Alarme 24h resfriamento", //9
            "Alarme 24h aquecimento", //10
            "Alarme 24h água", //11
            "Falha na alimentação", //12
            "Bateria baixa", //13
            "Reset do sistema", //14
            "Menu de configuração", //15
            "Falha na bateria", //16
            "Bateria ausente", //17
            "Sobrecarga saída auxiliar", //18
            "Reset de fábrica", //19
            "Sirene em curto", //20
            "Sirene aberta", //21
            "Bateria baixa - Módulo", //22
            "Falha de bateria - Módulo", //23
            "Falha de AC - Módulo", //24
            "Falha de internet", //25
            "Zona em curto", //26
            "Supervisão de zona", //27
            "Tamper de zona", //28
            "Bateria baixa sensor", //29
            "Arme partição", //30
            "Auto-arme de partição", //31
            "Evento keyswitch", //32
            "Configuração remota", //33
            "PGM acionada por usuário", //34
            "Falha no auto-arme", //35
            "Arme parcial", //36
            "Bypass de zona", //37
            "Teste periódico central", //38
            "Modo de teste dos sensores", //39
            "Buffer de eventos 50% cheio", //40
            "Buffer de eventos 90% cheio", //41
            "Buffer de eventos cheio"  //42
        };

        /// <summary>
        /// Values for the next Set_Pgm call, held in static properties and so shared by every
        /// caller; the caller must set them first. The event fields hold positions in CodEvento,
        /// not codes. The second-set fields and the bell are sent only when zero or above, so -1
        /// leaves them out.
        /// </summary>
        public class Param
        {
            public static int pgmID { get; set; }
            public static int pgmTipoContato { get; set; }
            /// <summary>
            /// Pulse duration, sent as two bytes with the low byte first. Consiste_Campos rejects
            /// values above 64800, which still fit in 16 bits: 64800 is 0xFD20, sent as 0x20 then
            /// 0xFD.
            /// </summary>
            public static int pgmDurPulso { get; set; }
            /// <summary>
            /// Rec_Pgm_Param reads the mode back from the low two bits of its byte, and Set_Pgm
            /// places pgmGenEvent in bit 0x04 of that same byte.
            /// </summary>
            public static int pgmMode { get; set; }
            public static int pgmCodEvento { get; set; }
            public static int pgmZonaUsu { get; set; }
            public static int pgmParticao { get; set; }
            public static int pgmActivMode { get; set; }
            public static int pgmCodEvento2 { get; set; }
            public static int pgmZonaUsu2 { get; set; }
            public static int pgmParticao2 { get; set; }
            public static int pgmActivMode2 { get; set; }
            public static int pgmAssignedBell { get; set; }
            public static bool pgmGenEvent { get; set; }
        }
        /// <summary>
        /// Builds a read request for one PGM: the header, the PGM number and the three password
        /// bytes. When any step throws, such as on a non-numeric password, it logs the error, shows
        /// a message and returns an empty array.
        /// </summary>
        public static byte[] Get_Pgm(int pgm, string senha)
        {
            try
            {
                // The result is discarded; the call only makes a non-numeric password throw
                // (FormatException, or OverflowException past int range), so no command is built.
                Convert.ToInt32(senha);
                List<byte> msg = new List<byte>();
                // The PGM byte plus the three password bytes (a 4-digit password is padded with
                // F): 4, as the other builders count the bytes after the seven-byte header.
                byte len = 3 + 1;

                // Every builder in this class starts with 131. The second byte differs per
                // builder: 0 here, 1 in Set_Pgm and Set_PgmBck, 3 in Pgm_ResetOne and 4 in
                // Pgm_ResetAll.
                msg.Add(131);
                msg.Add(0);
                msg.Add(len); //Tamanho pacote
                msg.Add(0); //Flags
                msg.Add(0); //ID
                msg.Add(0); //Mask
                msg.Add(0); //OA
                // The cast keeps only the low 8 bits of pgm, so 257 becomes 1.
                msg.Add((byte)pgm);
                msg.Add(Utils.Utils.RetornaByteSenha(1, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(2, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(3, senha));

                return Comandos.MontaPacoteGetSet(msg);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }

        /// <summary>
        /// Builds a write of all base fields of one PGM from Param, followed by whichever optional
        /// fields are not negative. The length byte is patched at the end from the final count:
        /// with no optional fields the list holds 25 bytes, giving 18; with all five it holds 32,
        /// giving 25. An exception, such as a pgmCodEvento outside 0 to 42 indexing CodEvento, ends
        /// in the catch and returns an empty array.
        /// </summary>
        public static byte[] Set_Pgm(int pgm, string senha)
        {
            try
            {
                int valor = 0;
                Convert.ToInt32(senha);
                List<byte> msg = new List<byte>();

                msg.Add(131);
                msg.Add(1);
                msg.Add(0); //Tamanho pacote
                msg.Add(0); //Flags
                msg.Add(0); //ID
                msg.Add(0); //Mask
                msg.Add(0); //OA
                msg.Add((byte)pgm);
                msg.Add(Utils.Utils.RetornaByteSenha(1, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(2, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(3, senha));

                // The first mask byte marks all seven base fields as present; its bit 0x80 and the
                // next byte, msg[12], collect bits for the optional fields appended below.
                msg.Add(0x7F); //Indica que todos os campo estão habilitados
                // The other three mask bytes; only msg[12] receives bits below, and the last two
                // stay zero.
                msg.Add(0);
                msg.Add(0);
                msg.Add(0);

                msg.Add((byte)Param.pgmTipoContato);
                // Pulse duration, low byte then high byte.
                msg.Add((byte)(Param.pgmDurPulso & 0xFF));
                msg.Add((byte)((Param.pgmDurPulso >> 8) & 0xFF));
                // pgmCodEvento is a list position: 42 gives code 624 = 0x0270, sent as 0x70 then
                // 0x02.
                valor = CodEvento[Param.pgmCodEvento];
                msg.Add((byte)(valor & 0xFF));
                msg.Add((byte)((valor >> 8) & 0xFF));
                msg.Add((byte)((Param.pgmZonaUsu & 0xFF)));
                msg.Add((byte)((Param.pgmZonaUsu >> 8) & 0xFF));
                msg.Add((byte)Param.pgmParticao);
                msg.Add((byte)Param.pgmActivMode);
                //Mode
                valor = Param.pgmMode;
                // Bit 0x04 carries the generate-event option next to the mode. Mode 2 with
                // pgmGenEvent gives 0x06, which Rec_Pgm_Param splits back into mode 2 and true.
                if (Param.pgmGenEvent)
                    valor |= 0x04;
                msg.Add((byte)valor);

                //Event2
                if (Param.pgmCodEvento2 >= 0)
                {
                    // Each optional field sets its own bit, as in Set_PgmBck: the second event bit
                    // 0x80 of msg[11], the others bits 0x01 to 0x08 of msg[12] in append order.
                    // The panel reads these fields in that order, so these blocks must keep their
                    // sequence.
                    valor = CodEvento[Param.pgmCodEvento2];
                    msg.Add((byte)(valor & 0xFF));
                    msg.Add((byte)((valor >> 8) & 0xFF));
                    msg[11] |= 0x80;
                }
                //Zon/Part/OA 2
                if (Param.pgmZonaUsu2 >= 0)
                {
                    msg.Add((byte)((Param.pgmZonaUsu2 & 0xFF)));
                    msg.Add((byte)((Param.pgmZonaUsu2 >> 8) & 0xFF));
                    msg[12] |= 0x01;

                }
                if (Param.pgmParticao2 >= 0)
                {
                    msg.Add((byte)Param.pgmParticao2);
                    msg[12] |= 0x02;
                }
                if (Param.pgmActivMode2 >= 0)
                {
                    msg.Add((byte)Param.pgmActivMode2);
                    msg[12] |= 0x04;
                }
                //Bell
                if (Param.pgmAssignedBell >= 0)
                {
                    msg.Add((byte)Param.pgmAssignedBell);
                    msg[12] |= 0x08;
                }

                // The length counts every byte after the seven-byte header: PGM number, password,
                // mask bytes and fields. It must run after the last Add, or the optional fields
                // would not be counted.
                msg[2] = (byte)(msg.Count() - 7); //Tamanho pacote
                return Comandos.MontaPacoteGetSet(msg);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }

        /// <summary>
        /// Builds a reset request for one PGM. Its length works out to 4, which is 11 bytes minus
        /// the 7-byte header. Unlike Get_Pgm and Set_Pgm it returns null on failure, so callers
        /// must check for null rather than for an empty array.
        /// </summary>
        public static byte[] Pgm_ResetOne(int pgm, string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> msg = new List<byte>();

                msg.Add(131);
                msg.Add(3);
                msg.Add(0); //Tamanho pacote
                msg.Add(0); //Flags
                msg.Add(0); //ID
                msg.Add(0); //Mask
                msg.Add(0); //OA
                msg.Add((byte)pgm);
                msg.Add(Utils.Utils.RetornaByteSenha(1, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(2, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(3, senha));

                msg[2] = (byte)(msg.Count() - 7); //Tamanho pacote
                return Comandos.MontaPacoteGetSet(msg);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
        /// <summary>
        /// Same layout as Pgm_ResetOne, with operation byte 4 and 0 in the PGM slot. It also
        /// returns null on failure.
        /// </summary>
        public static byte[] Pgm_ResetAll(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> msg = new List<byte>();

                msg.Add(131);
                msg.Add(4);
                msg.Add(0); //Tamanho pacote
                msg.Add(0); //Flags
                msg.Add(0); //ID
                msg.Add(0); //Mask
                msg.Add(0); //OA
                msg.Add(0); //ALL
                msg.Add(Utils.Utils.RetornaByteSenha(1, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(2, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(3, senha));

                msg[2] = (byte)(msg.Count() - 7); //Tamanho pacote
                return Comandos.MontaPacoteGetSet(msg);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Rebuilds a write from a stored reply. data must follow the layout that Rec_Pgm_Param
        /// reads, with fields at data[8] to data[24]. These are copied as raw bytes, with no
        /// list-to-code translation. Every mask bit is set, so msg[11] ends as 0xFF and msg[12] as
        /// 0x0F, and the length comes to 25 (32 bytes minus 7).
        /// </summary>
        public static byte[] Set_PgmBck(int pgm, string senha, byte[] data)
        {
            List<byte> msg = new List<byte>();

            try
            {
                msg.Add(131);
                msg.Add(1);
                msg.Add(0); //Tamanho pacote
                msg.Add(0); //Flags
                msg.Add(0); //ID
                msg.Add(0); //Mask
                msg.Add(0); //OA
                msg.Add((byte)pgm);
                msg.Add(Utils.Utils.RetornaByteSenha(1, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(2, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(3, senha));

                // The mask bytes start cleared here, unlike Set_Pgm's 0x7F, and each copied field
                // sets its own bit as it is added.
                msg.Add(0);
                msg.Add(0);
                msg.Add(0);
                msg.Add(0);

                msg.Add(data[8]); //pgmTipoContato
                msg[11] |= 0x01;
                msg.Add(data[9]); //pgmDurPulso
                msg.Add(data[10]);
                msg[11] |= 0x02;
                msg.Add(data[11]); //pgmCodEvento
                msg.Add(data[12]);
                msg[11] |= 0x04;
                msg.Add(data[13]); //pgmZonaUsu
                msg.Add(data[14]);
                msg[11] |= 0x08;
                msg.Add(data[15]); //pgmParticao
                msg[11] |= 0x10;
                msg.Add(data[16]); //pgmActivMode
                msg[11] |= 0x20;
                msg.Add(data[17]); //pgmMode
                msg[11] |= 0x40;

                // The second event, zone, partition, activation mode and bell bytes are always
                // sent here, whereas Set_Pgm sends them only when they are not negative.
                msg.Add(data[18]); //pgmCodEvento2
                msg.Add(data[19]);
                msg[11] |= 0x80;
                msg.Add(data[20]); //pgmZonaUsu2
                msg.Add(data[21]);
                msg[12] |= 0x01;
                msg.Add(data[22]); //pgmParticao2
                msg[12] |= 0x02;
                msg.Add(data[23]); //pgmActivMode2
                msg[12] |= 0x04;
                msg.Add(data[24]); //pgmAssignedBell
                msg[12] |= 0x08;

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
            }

            msg[2] = (byte)(msg.Count() - 7); //Tamanho pacote
            return Comandos.MontaPacoteGetSet(msg);

        }

        /// <summary>
        /// Passes each caption to conf.pgmCodEventoInit in array order, which keeps list positions
        /// equal to CodEvento indices.
        /// </summary>
        private static void InicializaCodEvento(Configurador conf)
        {
            foreach (string s in CaptionEvent)
            {
                conf.pgmCodEventoInit = s;
            }
        }

        /// <summary>
        /// Offers PGM 1, and also PGMs 2 to 4 unless the unit is a CWR-32 with firmware 778 or
        /// lower; for that unit it instead disables the bell and second-event controls. The same
        /// 778 limit chooses the short mode list in Init_Load.
        /// </summary>
        private static void inicializaPgm(Configurador conf)
        {
            //prod100 CWR 32 idf 1.3.5.0 compilação acima de 777 tem 4 PGMs caso acime até 1024 CWR 32 possui 2 PGMs
            //prod180 CWR 128 idf 1.4.1.0 compilação acima de 767 possui 4 PGMs

            conf.pgmIDInit = "1";

            // A CWR-32 at firmware 778 takes the else branch and gets one PGM; at 779, or any
            // other model at any version, it gets four.
            if ((conf.geralFwVersion > 778) || (conf.geralModelo != "CWR-32"))
            {
                for (int i = 2; i <= 4; i++)
                {
                    conf.pgmIDInit = i.ToString();
                }
            }
            else
            {
                conf.pgmAssignedBellEnabled = false;//esconde componente
                conf.pgmEvent2Enabled = false;//esconde componente
            }
            conf.pgmID = 0;
        }
        /// <summary>
        /// Offers "Todas" followed by 1 to ZonesNumber, so the list holds ZonesNumber + 1 entries
        /// (33 for 32 zones).
        /// </summary>
        private static void inicializaZonaUsu(Configurador conf)
        {
            for (int x = 0; x <= conf.CentralParameters.ZonesNumber; x++)
            {
                if (x == 0)
                    conf.pgmZonaUsuInit = "Todas";
                else
                    conf.pgmZonaUsuInit = x.ToString();
            }
        }

        /// <summary>
        /// Same pattern for partitions: "Todas", then 1 to PartitionsNumber.
        /// </summary>
        private static void inicializaParticoes(Configurador conf)
        {
            for (int x = 0; x <= conf.CentralParameters.PartitionsNumber; x++)
            {
                if (x == 0)
                    conf.pgmParticaoInit = "Todas";
                else
                    conf.pgmParticaoInit = x.ToString();
            }
        }

        /// <summary>
        /// Clears and refills the mode list, then fills the PGM, event, zone and partition lists in
        /// that order. Any exception is logged and the remaining steps are skipped.
        /// </summary>
        public static void Init_Load(Configurador conf)
        {
            try
            {
                conf.pgmModeClear();

                // A CWR-32 at firmware 778 or lower gets only two modes and no "Desativado" entry,
                // so the same list position names a different mode there than on other units.
                if ((conf.geralModelo == "CWR-32") && (conf.geralFwVersion <= 778))
                {
                    conf.pgmModeInit = "Eventos/Comandos";
                    conf.pgmModeInit = "Seguir sirene";
                }
                else
                {
                    conf.pgmModeInit = "Desativado";
                    conf.pgmModeInit = "Eventos/Comandos";
                    conf.pgmModeInit = "Seguir sirene";
                    conf.pgmModeInit = "Indicar armado/desarmado";
                }

                inicializaPgm(conf);
                Pgm.InicializaCodEvento(conf);
                Pgm.inicializaZonaUsu(conf);
                Pgm.inicializaParticoes(conf);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                Utils.Utils.Log("Erro ao inicializar objetos Zonas! ");
            }
        }
        /// <summary>
        /// Reads a PGM reply into conf, with multi-byte values taken low byte first. It returns
        /// false without touching conf when data[0] is 0. A code missing from CodEvento becomes -1
        /// through Array.IndexOf, which Set_Pgm treats as an absent second event.
        /// </summary>
        public static bool Rec_Pgm_Param(byte[] data, Configurador conf)
        {
            try
            {
                int codigo = 0;
                if (data[0] == 0)
                    return false;

                conf.pgmTipoContato = data[8];
                // Bytes 0x20 and 0xFD give 0x20 | 0xFD00 = 64800.
                conf.pgmDurPulso = data[9] | (data[10] << 8);
                codigo = data[11] | (data[12] << 8);
                conf.pgmCodEvento = Array.IndexOf(Pgm.CodEvento, codigo);

                conf.pgmZonaUsu = data[13] | (data[14] << 8);
                conf.pgmParticao = data[15];
                conf.pgmActivMode = data[16];
                // The low two bits are the mode; bit 2 is read separately below as pgmGenEvent,
                // matching how Set_Pgm packs the byte.
                conf.pgmMode = data[17] & 0x03;

                // The option is hidden for a CWR-32 up to firmware 1024 and a CWR-128 up to 768.
                // Its value is still read from the reply either way.
                if (((conf.geralModelo == "CWR-32") && (conf.geralFwVersion <= 1024)) || ((conf.geralModelo == "CWR-128") && (conf.geralFwVersion <= 768)))
                    conf.pgmGenEventVisible = false;
                else
                    conf.pgmGenEventVisible = true;

                conf.pgmGenEvent = ((data[17] >> 2) & 0x01) != 0;

                codigo = data[18] | (data[19] << 8);
                conf.pgmCodEvento2 = Array.IndexOf(Pgm.CodEvento, codigo);

                conf.pgmZonaUsu2 = data[20] | (data[21] << 8);
                conf.pgmParticao2 = data[22];
                conf.pgmActivMode2 = data[23];
                conf.pgmAssignedBell = data[24];

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
            }
            return true;

        }

        /// <summary>
        /// Checks the values in Param, not in conf, so Param must already be filled. Only the pulse
        /// duration is tested, against the upper limit of 64800 seconds.
        /// </summary>
        public static bool Consiste_Campos(Configurador conf)
        {
            try
            {
                if (Param.pgmDurPulso > 64800)
                {
                    MessageBox.Show("Valores válidos de 0 a 64800 segundos (máx 18 horas)!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                return true;

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Parâmetros inválidos, verifique e submeta novamente!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }

    }
}
