/*
 * Builds the byte commands that read, write, walk-test and reset the partitions of the device
 * reached through Configurador, and moves partition settings between a reply, the Configurador
 * form state and a static parameter holder. Values to be written sit in ParamParticoes.
 * Consiste_Campos checks the same ParamParticoes strings that Set_Particoes converts into a fixed
 * field order. Rec_Particoes_Param reads that field order back out of a reply starting at data[8]
 * and writes it into Configurador, and Set_ParticoesBck copies the same reply bytes straight into
 * a write command. Every builder hands its byte list to Comandos.MontaPacoteGetSet, and Init_Load
 * prepares the form, fetching partition names over HTTP through inicializaParticoes.
 */
using ConfigCentral.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace ConfigCentral.Controller
{
    /// <summary>
    /// All members are static, so the class keeps no instance state; the only shared state is
    /// ParamParticoes and the Configurador passed into each call.
    /// </summary>
    class Particoes
    {
        #region Classes
        /// <summary>
        /// Static properties give one process-wide copy of the partition values being written; in
        /// this class only Set_Particoes and Consiste_Campos read them. Time fields hold digit
        /// strings, and the HH:MM fields are read by position, two digits at index 0 and two at
        /// index 3.
        /// </summary>
        public class ParamParticoes
        {          
            public static int partParticaoID { get; set; }
            public static bool partHabilitada { get; set; }

            public static String partConta { get; set; }

            public static string partTempoEntrada1 { get; set; }
            public static string partTempoEntrada2 { get; set; }
            public static string partTempoSaida { get; set; }
            public static string partTempoIntelizona { get; set; }
            public static string partHorAutoArme { get; set; }
            public static string partInicioAutoArme { get; set; }
            public static string partTerminoAutoArme { get; set; }
            public static string partPeriodoInatAutoArme { get; set; }
            public static int partAutoBypassAlarms { get; set; }

            /// <summary>
            /// Index into the seven-entry arme table in Set_Particoes, 0 to 6, in the order of the
            /// labels InicializaModoAutoArmHor assigns; an index outside that range throws and
            /// Set_Particoes returns an empty array.
            /// </summary>
            public static int partModoAutoArmeHor { get; set; }
            public static int partModoAutoArmeInat { get; set; }

            public static String partNome { get; set; }
            /// <summary>
            /// Sent as a single raw byte, so only values 0 to 255 survive the cast unchanged.
            /// </summary>
            public static int partModoVinc { get; set; }

            /// <summary>
            /// p1 to p8 become bits 0 to 7 of one byte in Set_Particoes.
            /// </summary>
            public static bool partPart_p1 { get; set; }
            public static bool partPart_p2 { get; set; }
            public static bool partPart_p3 { get; set; }
            public static bool partPart_p4 { get; set; }
            public static bool partPart_p5 { get; set; }
            public static bool partPart_p6 { get; set; }
            public static bool partPart_p7 { get; set; }
            public static bool partPart_p8 { get; set; }

            /// <summary>
            /// Day_0 to Day_6 become bits 0 to 6 of one byte, here and in the idle and disarm
            /// groups below; bit 7 is never set.
            /// </summary>
            public static bool partTimeDay_0 { get; set; }
            public static bool partTimeDay_1 { get; set; }
            public static bool partTimeDay_2 { get; set; }
            public static bool partTimeDay_3 { get; set; }
            public static bool partTimeDay_4 { get; set; }
            public static bool partTimeDay_5 { get; set; }
            public static bool partTimeDay_6 { get; set; }

            public static bool partIdleDay_0 { get; set; }
            public static bool partIdleDay_1 { get; set; }
            public static bool partIdleDay_2 { get; set; }
            public static bool partIdleDay_3 { get; set; }
            public static bool partIdleDay_4 { get; set; }
            public static bool partIdleDay_5 { get; set; }
            public static bool partIdleDay_6 { get; set; }

            /// <summary>
            /// Read by position like the other HH:MM fields, so it needs at least five characters.
            /// </summary>
            public static string partHorAutoDesarme { get; set; }

            public static bool partDisarmDay_0 { get; set; }
            public static bool partDisarmDay_1 { get; set; }
            public static bool partDisarmDay_2 { get; set; }
            public static bool partDisarmDay_3 { get; set; }
            public static bool partDisarmDay_4 { get; set; }
            public static bool partDisarmDay_5 { get; set; }
            public static bool partDisarmDay_6 { get; set; }
        }
        #endregion
        #region Get_Partições
        /// <summary>
        /// Builds the read request for one partition: seven header bytes, the partition number and
        /// three password bytes, wrapped by MontaPacoteGetSet. Convert.ToInt32 only tests that the
        /// password is an integer string; a non-numeric or overflowing password throws, is logged
        /// and shown, and the caller gets an empty array rather than null.
        /// </summary>
        public static byte[] Get_Particoes(int particao, string senha)
        {
            try {
                //valida senha
                Convert.ToInt32(senha);

                //Monta o pacote
                List<Byte> _getCom = new List<Byte>();
                // The three password bytes (a 4-digit password is padded with F) plus the
                // partition byte: 4.
                byte size = 3 + 1;     //Tamanho do pacote 
                // Header layout shared by every builder here: byte 0 is 0x81, byte 1 varies per
                // command (0x00 here, 0x01 in both set builders, 0x03 walk test, 0x04 and 0x05
                // resets), byte 2 is the payload length counted after the seven header bytes, and
                // bytes 3 to 6 are zero.
                _getCom.Add(0x81); _getCom.Add(0x00); _getCom.Add(size); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00);
                // The cast keeps only the low eight bits of particao, so 256 would go out as 0.
                _getCom.Add((Byte)particao); //Particao

                //Senha de 6 dígitos
                _getCom.Add(Utils.Utils.RetornaByteSenha(1, senha));
                _getCom.Add(Utils.Utils.RetornaByteSenha(2, senha));
                _getCom.Add(Utils.Utils.RetornaByteSenha(3, senha));

                //Retorna os dados a serem enviados
                return Comandos.MontaPacoteGetSet(_getCom);
            } catch (Exception e) {
                Utils.Utils.Log(" Exception: " + e.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return new byte[0];
            }
        }
        #endregion
        #region WalkTest
        //Envia pacote WalkTest
        public static byte[] WalkTest(int particao, string senha, bool enable)
        {
            // Same header and password layout as Get_Particoes with one more payload byte, 1 to
            // enable or 0 to disable, so the length in byte 2 is fixed at 5: partition, three
            // password bytes and the flag.
            try {
                //Monta o pacote
                List<Byte> _getCom = new List<Byte>();
                _getCom.Add(0x81); _getCom.Add(0x03); _getCom.Add(0x05); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00);
                _getCom.Add((Byte)particao); //Particao

                //Senha de 6 dígitos
                _getCom.Add(Utils.Utils.RetornaByteSenha(1, senha));
                _getCom.Add(Utils.Utils.RetornaByteSenha(2, senha));
                _getCom.Add(Utils.Utils.RetornaByteSenha(3, senha));

                //1-habilita - 0-desabilita
                _getCom.Add((Byte)(enable ? 1 : 0));

                //Retorna os dados a serem enviados
                return Comandos.MontaPacoteGetSet(_getCom);
            }
            catch (Exception e) {
                Utils.Utils.Log(" Exception: " + e.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // A failure gives an empty array, the same as Get_Particoes.
                return new byte[0];
            }
        }
        #endregion
        #region Set_Partições
        /// <summary>
        /// Encodes every ParamParticoes field into one write command for a partition, in the order
        /// Rec_Particoes_Param reads them back from data[8] on. Any failed conversion, short
        /// substring or out-of-range table index throws, and the method logs, shows a message and
        /// returns an empty array, so no partial command is returned. With a four-character account
        /// and a name of at most 16 bytes the payload is 54 bytes.
        /// </summary>
        public static byte[] Set_Particoes(int particao, string senha)
        {
            try {
                //valida senha
                Convert.ToInt32(senha);

                //Monta o pacote
                List<Byte> _setCom = new List<Byte>();

                // Byte 2 starts at zero and is overwritten with Count - 7 once every field has
                // been appended.
                _setCom.Add(0x81); _setCom.Add(0x01); _setCom.Add(0x00); _setCom.Add(0x00); _setCom.Add(0x00);
                _setCom.Add(0x00);  //tamanho (definido depois da montagem do pacote)
                _setCom.Add(0x00);
                // The partition sits at index 7, right after the seven header bytes.
                _setCom.Add((Byte)particao);

                //Senha de 6 dígitos
                _setCom.Add(Utils.Utils.RetornaByteSenha(1, senha));
                // Indexes 8 to 10 take the password, then indexes 11 to 14 take the constant bytes
                // FF FF 0F 00, the same positions that Set_ParticoesBck fills bit by bit.
                _setCom.Add(Utils.Utils.RetornaByteSenha(2, senha));
                _setCom.Add(Utils.Utils.RetornaByteSenha(3, senha));

                //Campos de Habilitaçoa dos parametros 1
                _setCom.Add(0xFF);
                _setCom.Add(0xFF);
                _setCom.Add(0x0F);
                _setCom.Add(0x00);
                Int32 _x = 0;
                // The enabled flag goes out as 1 or 0 at index 15.
                if (ParamParticoes.partHabilitada) _x = 1;
                _setCom.Add((Byte)_x);

                //Conta CID com 4 dígitos
                _setCom.AddRange(Encoding.ASCII.GetBytes(ParamParticoes.partConta.ToUpper()));

                //Tempos Entrada-Saida
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTempoEntrada1) >> 0) & 0xFF));
                // Each time is sent low byte first in two bytes; 300 becomes 0x2C then 0x01.
                // Consiste_Campos caps entry at 1800, exit at 3600 and intelizona at 60, all well
                // inside 16 bits.
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTempoEntrada1) >> 8) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTempoEntrada2) >> 0) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTempoEntrada2) >> 8) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTempoSaida) >> 0) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTempoSaida) >> 8) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTempoIntelizona) >> 0) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTempoIntelizona) >> 8) & 0xFF));

                // HH:MM strings are cut by position with Substring(0, 2) and Substring(3, 2), so
                // "07:30" gives bytes 7 and 30; a string shorter than five characters throws.
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partHorAutoArme.Substring(0, 2)) >> 0) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partHorAutoArme.Substring(3, 2)) >> 0) & 0xFF));

                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partInicioAutoArme.Substring(0, 2)) >> 0) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partInicioAutoArme.Substring(3, 2)) >> 0) & 0xFF));

                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTerminoAutoArme.Substring(0, 2)) >> 0) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partTerminoAutoArme.Substring(3, 2)) >> 0) & 0xFF));

                // Minutes up to 120 are sent as they are; above 120 each byte step is 30 minutes,
                // with integer division. 4170 gives 120 + 4050 / 30 = 255, the largest byte and
                // the limit Consiste_Campos enforces; 150 gives 121, and 130 gives 120, dropping
                // the extra 10 minutes.
                int _vInatividade = Convert.ToInt32(ParamParticoes.partPeriodoInatAutoArme);
                if (_vInatividade > 120) _vInatividade = 120 + (_vInatividade - 120) / (30);
                _setCom.Add((Byte)((_vInatividade >> 0) & 0xFF));

                // Maps the combo index 0 to 6 to the byte sent; Rec_Particoes_Param uses the same
                // table with Array.IndexOf to go back. Index 3 sends 7.
                int[] _vAutoArme = { 0, 1, 3, 7, 9, 11, 15 };

                _setCom.Add((Byte)((_vAutoArme[ParamParticoes.partModoAutoArmeHor]) & 0xFF));
                _setCom.Add((Byte)((_vAutoArme[ParamParticoes.partModoAutoArmeInat]) & 0xFF));
                // The link mode is sent as a raw byte.
                _setCom.Add((Byte)(ParamParticoes.partModoVinc));

                // Partition checkboxes p1 to p8 become bits 0 to 7, so p1 and p3 checked give
                // 0x05.
                _x = 0;
                if (ParamParticoes.partPart_p1) _x |= 1;
                if (ParamParticoes.partPart_p2) _x |= 2;
                if (ParamParticoes.partPart_p3) _x |= 4;
                if (ParamParticoes.partPart_p4) _x |= 8;
                if (ParamParticoes.partPart_p5) _x |= 0x10;
                if (ParamParticoes.partPart_p6) _x |= 0x20;
                if (ParamParticoes.partPart_p7) _x |= 0x40;
                if (ParamParticoes.partPart_p8) _x |= 0x80;
                _setCom.Add((Byte)_x);

                // The name is written as ASCII and zero-padded to 16 bytes when shorter;
                // Rec_Particoes_Param strips the zeros again. Encoding.ASCII turns any non-ASCII
                // character into '?'.
                byte[] nome = Encoding.ASCII.GetBytes(ParamParticoes.partNome);
                _setCom.AddRange(nome);
                if (nome.Length < 16) {
                    _setCom.AddRange(new byte[16 - nome.Length]);
                }
                // número de disparos para auto anular zonas
                _setCom.Add((Byte)(ParamParticoes.partAutoBypassAlarms));
                // Day flags 0 to 6 map to bits 0 to 6; days 0 and 6 give 0x41.
                _x = 0;
                if (ParamParticoes.partTimeDay_0) _x |= 1;
                if (ParamParticoes.partTimeDay_1) _x |= 2;
                if (ParamParticoes.partTimeDay_2) _x |= 4;
                if (ParamParticoes.partTimeDay_3) _x |= 8;
                if (ParamParticoes.partTimeDay_4) _x |= 0x10;
                if (ParamParticoes.partTimeDay_5) _x |= 0x20;
                if (ParamParticoes.partTimeDay_6) _x |= 0x40;
                _setCom.Add((Byte)_x);
                // Idle days use the same bit order as the time days above.
                _x = 0;
                if (ParamParticoes.partIdleDay_0) _x |= 1;
                if (ParamParticoes.partIdleDay_1) _x |= 2;
                if (ParamParticoes.partIdleDay_2) _x |= 4;
                if (ParamParticoes.partIdleDay_3) _x |= 8;
                if (ParamParticoes.partIdleDay_4) _x |= 0x10;
                if (ParamParticoes.partIdleDay_5) _x |= 0x20;
                if (ParamParticoes.partIdleDay_6) _x |= 0x40;
                _setCom.Add((Byte)_x);

                // The disarm time is cut by position exactly like the arme times.
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partHorAutoDesarme.Substring(0, 2)) >> 0) & 0xFF));
                _setCom.Add((Byte)((Convert.ToInt32(ParamParticoes.partHorAutoDesarme.Substring(3, 2)) >> 0) & 0xFF));

                // Disarm days use the same bit order; this byte ends the payload.
                _x = 0;
                if (ParamParticoes.partDisarmDay_0) _x |= 1;
                if (ParamParticoes.partDisarmDay_1) _x |= 2;
                if (ParamParticoes.partDisarmDay_2) _x |= 4;
                if (ParamParticoes.partDisarmDay_3) _x |= 8;
                if (ParamParticoes.partDisarmDay_4) _x |= 0x10;
                if (ParamParticoes.partDisarmDay_5) _x |= 0x20;
                if (ParamParticoes.partDisarmDay_6) _x |= 0x40;
                _setCom.Add((Byte)_x);

                //Calcula o size do pacote (total - 7)
                _setCom[2] = (byte)((_setCom.Count()) - 7);

                //Retorna os dados a serem enviados
                return Comandos.MontaPacoteGetSet(_setCom);
            } catch (Exception e) {
                // Any exception while building ends here, so nothing partial is handed to
                // MontaPacoteGetSet.
                Utils.Utils.Log(" Exception: " + e.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return new byte[0];
            }
        }
        #endregion
        #region Reset_Partições
        //Envia pacote Reset partição
        public static byte[] Particoes_ResetOne(int particao, string senha)
        {
            // Reset request for one partition: header with byte 1 = 0x04, the partition and the
            // password. Byte 2 is computed as 11 - 7 = 4. On failure this builder returns null,
            // not an empty array, so callers have to handle both results.
            try {
                //valida senha
                Convert.ToInt32(senha);

                //Monta o pacote
                List<Byte> _getCom = new List<Byte>();
                _getCom.Add(0x81); _getCom.Add(0x04); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00);
                _getCom.Add((Byte)particao); //Particao

                //Senha de 6 dígitos
                _getCom.Add(Utils.Utils.RetornaByteSenha(1, senha));
                _getCom.Add(Utils.Utils.RetornaByteSenha(2, senha));
                _getCom.Add(Utils.Utils.RetornaByteSenha(3, senha));

                //Calcula o size do pacote (total - 7)
                _getCom[2] = (byte)((_getCom.Count()) - 7);

                //Retorna os dados a serem enviados
                return Comandos.MontaPacoteGetSet(_getCom);
            } catch (Exception e) {
                Utils.Utils.Log(" Exception: " + e.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }
        }
        #endregion
        #region Reset_Partições
        //Envia pacote Reset partição
        public static byte[] Particoes_ResetAll(string senha)
        {
            // Same layout as Particoes_ResetOne with byte 1 = 0x05 and the partition byte fixed at
            // 0; it also returns null on failure.
            try {
                //valida senha
                Convert.ToInt32(senha);

                //Monta o pacote
                List<Byte> _getCom = new List<Byte>();
                _getCom.Add(0x81); _getCom.Add(0x05); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00); _getCom.Add(0x00);
                _getCom.Add(0x00); //Particao

                //Senha de 6 dígitos
                _getCom.Add(Utils.Utils.RetornaByteSenha(1, senha));
                _getCom.Add(Utils.Utils.RetornaByteSenha(2, senha));
                _getCom.Add(Utils.Utils.RetornaByteSenha(3, senha));

                //Calcula o size do pacote (total - 7)
                _getCom[2] = (byte)((_getCom.Count()) - 7);

                //Retorna os dados a serem enviados
                return Comandos.MontaPacoteGetSet(_getCom);
            } catch (Exception e) {
                Utils.Utils.Log(" Exception: " + e.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }
        }

        #endregion
        #region Set_Partições_Backup
        /// <summary>
        /// Rebuilds a write command from a stored reply instead of from ParamParticoes: data[8] to
        /// data[50] are copied in the order Rec_Particoes_Param reads them, and after each copy the
        /// next bit of the mask bytes at indexes 11 to 13 is set.
        /// </summary>
        public static byte[] Set_ParticoesBck(Configurador conf, int particao, string senha, Byte[] data)
        {
            // Declared outside the try so that the catch and the code after it can still use what
            // was built.
            List<Byte> _setCom = new List<Byte>();

            try {
               
                //Monta o pacote
                
                _setCom.Add(0x81); _setCom.Add(0x01); _setCom.Add(0x00); _setCom.Add(0x00); _setCom.Add(0x00);
                _setCom.Add(0x00);  //tamanho (definido depois da montagem do pacote)
                _setCom.Add(0x00);
                _setCom.Add((Byte)particao);

                //Senha de 6 dígitos
                _setCom.Add(Utils.Utils.RetornaByteSenha(1, senha));
                _setCom.Add(Utils.Utils.RetornaByteSenha(2, senha));
                _setCom.Add(Utils.Utils.RetornaByteSenha(3, senha));

                //Campos de Habilitaçoa dos parametros 1
                _setCom.Add(0x00);
                // Four zero mask bytes at indexes 11 to 14; the |= lines below turn their bits on.
                _setCom.Add(0x00);
                _setCom.Add(0x00);
                _setCom.Add(0x00);

                _setCom.Add((data[8]));
                // Bits are OR-ed in as fields are appended, so a data array that ends early throws
                // at the first absent index and the mask holds bits only for the steps that ran.
                // With a full array, byte 11 ends at 0xFF, byte 12 at 0xFF and byte 13 at 0x03.
                _setCom[11] |= (0x01);

                _setCom.Add(data[9]); //Conta CID com 4 dígitos
                _setCom.Add(data[10]);
                _setCom.Add(data[11]);
                _setCom.Add(data[12]);

                _setCom[11] |= (0x02);
                _setCom.Add(data[13]); //Tempos Entrada-Saida
                _setCom.Add(data[14]);

                _setCom[11] |= (0x04);
                _setCom.Add(data[15]);
                _setCom.Add(data[16]);

                _setCom[11] |= (0x08);
                _setCom.Add(data[17]);
                _setCom.Add(data[18]);

                _setCom[11] |= (0x10);
                _setCom.Add(data[19]);
                _setCom.Add(data[20]);

                _setCom[11] |= (0x20);
                _setCom.Add(data[21]);
                _setCom.Add(data[22]);

                _setCom[11] |= (0x40);
                _setCom.Add(data[23]);
                _setCom.Add(data[24]);

                _setCom[11] |= (0x80);
                _setCom.Add(data[25]);
                _setCom.Add(data[26]);

                _setCom[12] |= (0x01);
                _setCom.Add(data[27]);

                _setCom[12] |= (0x02);
                _setCom.Add(data[28]);

                _setCom[12] |= (0x04);
                _setCom.Add(data[29]);

                _setCom[12] |= (0x08);
                _setCom.Add(data[30]);

                _setCom[12] |= (0x10);
                _setCom.Add(data[31]);

                _setCom[12] |= (0x20);
                // The 16 name bytes are copied as received, zero padding included.
                for (int i = 0; i < 16; i++) {
                    _setCom.Add(data[32 + i]);
                }

                _setCom[12] |= (0x40);
                _setCom.Add(data[48]);

                _setCom[12] |= (0x80);
                _setCom.Add(data[49]);
                _setCom[13] |= (0x01);
                _setCom.Add(data[50]);
                _setCom[13] |= (0x02);

            } catch (Exception e) {
                // When at least 12 bytes were built, a failure does not stop the command: the list
                // built so far is sized and wrapped below. Fewer than 12 bytes gives an empty
                // array.
                Utils.Utils.Log(" Exception: " + e.Message);
                if (_setCom.Count() < 12)
                    return new byte[0];
            }

            //Calcula o size do pacote (total - 7)
            _setCom[2] = (byte)((_setCom.Count()) - 7);

            //Retorna os dados a serem enviados
            return Comandos.MontaPacoteGetSet(_setCom);
        }
        #endregion
        #region Inicializa combos
        //Chamada para iniciar os combos do form config partição
        public static bool inicializaParticoes(Configurador conf, bool resetIndex)
        {
            // Fetches part.json from conf.ipAddress, wraps the body as {"particoes": body} so a
            // top-level JSON array can be parsed as a JObject, then assigns one label per
            // partition. Any network, status or parse failure is logged, shown in a message box
            // and returns false.
            Utils.Utils.Log("Buscando json das partições");
            // Saved so the selection can be put back when resetIndex is false.
            int xSalvaIndex = conf.particoesID;
            try {
                string _url = String.Format("http://{0}/part.json", conf.ipAddress);
                WebRequest _wr = WebRequest.Create(_url);

                JObject jsondt;
                using (WebResponse _resp = _wr.GetResponse()) {
                    // Any status other than 200 is turned into an exception so the catch below
                    // reports it.
                    if (((HttpWebResponse)_resp).StatusCode != HttpStatusCode.OK) {
                        throw new Exception("Failed HTTP request");
                    }
                    using (Stream _str = _resp.GetResponseStream()) {
                        StreamReader _sr = new StreamReader(_str);
                        string _part = "{" + String.Format("\"particoes\":{0}", _sr.ReadToEnd()) + "}";
                        jsondt = JObject.Parse(_part);
                    }
                }

                string desc;
                // particoesIDClear is assigned once, then particoesIDInit once per partition in
                // order from partition 1, with nothing else assigned in between.
                conf.particoesIDClear = 0;
                // For x = 0 the entry whose "n" is 1 is looked up, giving a label such as " 1:
                // name" with the number padded to two characters. The scan is linear for each
                // partition, and the first matching entry wins.
                for (int x = 0; x < conf.CentralParameters.PartitionsNumber; x++) {
                    desc = "";
                    for (int y = 0; y < jsondt["particoes"].Count(); y++) {
                        // An entry with no "n" converts to 0 and so matches no partition.
                        if (x + 1 == Convert.ToInt32(jsondt["particoes"][y]["n"])) {
                            desc = String.Format("{0}: {1}", (x + 1).ToString().PadLeft(2, ' '), jsondt["particoes"][y]["name"]);
                            break;
                        }
                    }

                    // Partitions absent from the JSON still get a label holding just the number,
                    // so there is one assignment per partition either way.
                    if (desc.Length == 0)
                        conf.particoesIDInit = String.Format("{0}: ", (x + 1).ToString().PadLeft(2, ' '));
                    else
                        conf.particoesIDInit = desc;
                }

                // resetIndex true selects the first item; otherwise the index saved at entry is
                // restored.
                if (resetIndex)
                    conf.particoesID = 0;
                else
                    conf.particoesID = xSalvaIndex;

                return true;

            } catch (Exception e) {
                // The selection is only written on success, so on failure particoesID keeps its
                // value from before the call.
                Utils.Utils.Log(" Exception: " + e.Message);
                MessageBox.Show("Falha ao inicializar as partições!", "Retorno dos Parâmetros", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        //Inicializa o combo modo de AutoArme Horário
        private static void InicializaModoAutoArmHor(Configurador conf)
        {
            // Seven labels in the index order used by the arme tables of Set_Particoes and
            // Rec_Particoes_Param: index 0 sends 0x00, index 3 sends 0x07, index 6 sends 0x0F.
            conf.partModoAutoArmeHorInit = "Desativado";
            conf.partModoAutoArmeHorInit = "Arme stay";
            conf.partModoAutoArmeHorInit = "Arme sleep";
            conf.partModoAutoArmeHorInit = "Arme total";
            conf.partModoAutoArmeHorInit = "Arme stay forçado";
            conf.partModoAutoArmeHorInit = "Arme sleep forçado";
            conf.partModoAutoArmeHorInit = "Arme total forçado";
        }
        //Inicializa o combo modo de AutoArme Inatividade
        private static void InicializaModoAutoArmInat(Configurador conf)
        {
            // Same labels and order as the horário combo, for the same table.
            conf.partModoAutoArmeInatInit = "Desativado";
            conf.partModoAutoArmeInatInit = "Arme stay";
            conf.partModoAutoArmeInatInit = "Arme sleep";
            conf.partModoAutoArmeInatInit = "Arme total";
            conf.partModoAutoArmeInatInit = "Arme stay forçado";
            conf.partModoAutoArmeInatInit = "Arme sleep forçado";
            conf.partModoAutoArmeInatInit = "Arme total forçado";
        }

        //chamada para escrever no objeto 
        public static void partPartChecked(Int32 part, bool est, Configurador conf)
        {
            // Maps index 0 to 7 onto p1 to p8; any other index changes nothing.
            switch (part)
            {
                case 0:
                    conf.partPart_p1 = est;
                    break;

                case 1:
                    conf.partPart_p2 = est;
                    break;

                case 2:
                    conf.partPart_p3 = est;
                    break;

                case 3:
                    conf.partPart_p4 = est;
                    break;

                case 4:
                    conf.partPart_p5 = est;
                    break;

                case 5:
                    conf.partPart_p6 = est;
                    break;

                case 6:
                    conf.partPart_p7 = est;
                    break;

                case 7:
                    conf.partPart_p8 = est;
                    break;
            }

        }
        //chamada para escrever no objeto 
        public static void partPartEnable(Int32 part, bool est, Configurador conf)
        {
            // Same index mapping as partPartChecked, for the enabled state; indexes outside 0 to 7
            // change nothing.
            switch (part) {
                case 0:
                    conf.partPart_p1Enable = est;
                    break;

                case 1:
                    conf.partPart_p2Enable = est;
                    break;

                case 2:
                    conf.partPart_p3Enable = est;
                    break;

                case 3:
                    conf.partPart_p4Enable = est;
                    break;

                case 4:
                    conf.partPart_p5Enable = est;
                    break;

                case 5:
                    conf.partPart_p6Enable = est;
                    break;

                case 6:
                    conf.partPart_p7Enable = est;
                    break;

                case 7:
                    conf.partPart_p8Enable = est;
                    break;
            }

        }

        //Chamada do form config particaoes
        public static void Init_Load(Configurador conf)
        {
            // Prepares the partition form: checkboxes for existing partitions are enabled and
            // cleared, the rest disabled; partModoVincGroup is true unless the device has exactly
            // two partitions; names are fetched with the selection reset to the first item; then
            // both arme combos are filled. Any exception is logged only, with no message box.
            try {


                conf.partModoVincGroup = true;
                // Only eight checkboxes exist; with PartitionsNumber 4, indexes 0 to 3 are enabled
                // and cleared and 4 to 7 disabled. Disabled ones keep their checked state.
                for (int x = 0; x < 8; x++) {
                    if (x < conf.CentralParameters.PartitionsNumber) {
                        partPartEnable(x, true, conf);
                        partPartChecked(x, false, conf);
                    }
                    else {
                        partPartEnable(x, false, conf);
                    }
                }
               

                if (conf.CentralParameters.PartitionsNumber == 2) {
                    conf.partModoVincGroup = false;
                }

                //Busca as partições no json
                inicializaParticoes(conf, true);

                //Inicializa os combos
                InicializaModoAutoArmHor(conf);
                // The combos are filled even when the name fetch failed, since inicializaParticoes
                // reports its own error and its result is not checked here.
                InicializaModoAutoArmInat(conf);
            } catch (Exception e) {
                Utils.Utils.Log(" Exception: " + e.Message);
                Utils.Utils.Log("Erro ao inicializar objetos Partições! ");
            }
        }
        #endregion
        #region Rec_Particoes_Param
        /// <summary>
        /// Decodes a partition reply into Configurador. A zero in data[0] returns false before conf
        /// is touched. Fields follow the Set_Particoes order from data[8]; fields from data[49] on
        /// are read only when the array is long enough. Any index or conversion error is logged and
        /// returns false, with the fields decoded before it already written to conf.
        /// </summary>
        public static Boolean Rec_Particoes_Param(Byte[] data, Configurador conf)
        {
            try {
                // Read before any property is set and written back at the end.
                int xIndexSave = conf.particoesID;
                if (data[0] == 0) return false;

                //Desabilita os checkbox
                for (int x = 0; x < 8; x++) {
                    // Every partition below PartitionsNumber except the selected one is enabled
                    // and cleared; the selected one and indexes past PartitionsNumber are
                    // disabled. With 4 partitions and index 1 selected, checkboxes 0, 2 and 3 are
                    // enabled.
                    if (x < conf.CentralParameters.PartitionsNumber && x != xIndexSave) {
                        partPartEnable(x, true, conf);
                        partPartChecked(x, false, conf);
                    }
                    else
                        partPartEnable(x, false, conf);
                }

                conf.partHabilitada = (data[8] == 0) ? false : true;

                // Four bytes from data[9], decoded as ASCII.
                conf.partConta = System.Text.Encoding.ASCII.GetString(data, 9, 4);

                // Little-endian pairs: 0x2C then 0x01 gives 300.
                conf.partTempoEntrada1 = ((data[13] << 0) + (data[14] << 8)).ToString();
                conf.partTempoEntrada2 = ((data[15] << 0) + (data[16] << 8)).ToString();
                conf.partTempoSaida = ((data[17] << 0) + (data[18] << 8)).ToString();
                conf.partTempoIntelizona = ((data[19] << 0) + (data[20] << 8)).ToString();

                // Hours and minutes are joined with two digits each and no separator: 7 and 30
                // give "0730".
                conf.partHorAutoArme = data[21].ToString("D2") + data[22].ToString("D2");
                conf.partInicioAutoArme = data[23].ToString("D2") + data[24].ToString("D2");
                conf.partTerminoAutoArme = data[25].ToString("D2") + data[26].ToString("D2");

                Int32 x_PeriodoInativo = data[27];
                // Reverses the Set_Particoes compression: 121 gives 150 and 255 gives 4170, while
                // 0 to 120 stay unchanged.
                if (x_PeriodoInativo > 120) {
                    x_PeriodoInativo = 120 + (x_PeriodoInativo - 120) * 30;
                }
                conf.partPeriodoInatAutoArme = x_PeriodoInativo.ToString();

                int[] _vAutoArme = { 0x00, 0x01, 0x03, 0x07, 0x09, 0x0B, 0x0F };
                // IndexOf gives the combo position; a byte not in the table, such as 0x02, gives
                // -1.
                conf.partModoAutoArmeHor = Array.IndexOf(_vAutoArme, data[28]);
                conf.partModoAutoArmeInat = Array.IndexOf(_vAutoArme, data[29]);

                conf.partModoVinc = data[30];

                // Bit x of data[31] sets the check of partition x + 1; this runs for all eight
                // indexes, disabled checkboxes included.
                for (int x = 0; x < 8; x++) {
                    partPartChecked(x, (data[31] & (1 << x)) != 0, conf);
                }

                // 16 name bytes from data[32]; every NUL is removed, not only the trailing
                // padding.
                conf.partNome = System.Text.Encoding.ASCII.GetString(data, 32, 16).Replace("\0", "");

                // Auto bypass
                conf.partAutoBypassAlarms = data[48];
                // Time-day and idle-day masks are read only when data[50] exists; with a shorter
                // array these flags keep their previous values in conf.
                if (data.Length > 50) {
                    Int32 _x = data[49];
                    conf.partTimeDay_0 = false;
                    conf.partTimeDay_1 = false;
                    conf.partTimeDay_2 = false;
                    conf.partTimeDay_3 = false;
                    conf.partTimeDay_4 = false;
                    conf.partTimeDay_5 = false;
                    conf.partTimeDay_6 = false;
                    if ((_x & 1) != 0) conf.partTimeDay_0 = true;
                    if ((_x & 2) != 0) conf.partTimeDay_1 = true;
                    if ((_x & 4) != 0) conf.partTimeDay_2 = true;
                    if ((_x & 8) != 0) conf.partTimeDay_3 = true;
                    if ((_x & 16) != 0) conf.partTimeDay_4 = true;
                    if ((_x & 32) != 0) conf.partTimeDay_5 = true;
                    if ((_x & 64) != 0) conf.partTimeDay_6 = true;
                    _x = data[50];
                    conf.partIdleDay_0 = false;
                    conf.partIdleDay_1 = false;
                    conf.partIdleDay_2 = false;
                    conf.partIdleDay_3 = false;
                    conf.partIdleDay_4 = false;
                    conf.partIdleDay_5 = false;
                    conf.partIdleDay_6 = false;
                    if ((_x & 1) != 0) conf.partIdleDay_0 = true;
                    if ((_x & 2) != 0) conf.partIdleDay_1 = true;
                    if ((_x & 4) != 0) conf.partIdleDay_2 = true;
                    if ((_x & 8) != 0) conf.partIdleDay_3 = true;
                    if ((_x & 16) != 0) conf.partIdleDay_4 = true;
                    if ((_x & 32) != 0) conf.partIdleDay_5 = true;
                    if ((_x & 64) != 0) conf.partIdleDay_6 = true;
                }

                // Disarm days are cleared first, so a reply of 53 bytes or fewer leaves them all
                // false while partHorAutoDesarme keeps its old value.
                conf.partDisarmDay_0 = false;
                conf.partDisarmDay_1 = false;
                conf.partDisarmDay_2 = false;
                conf.partDisarmDay_3 = false;
                conf.partDisarmDay_4 = false;
                conf.partDisarmDay_5 = false;
                conf.partDisarmDay_6 = false;
                if (data.Length > 53) {
                    conf.partHorAutoDesarme = data[51].ToString("D2") + data[52].ToString("D2");
                    Int32 _x = data[53];
                    if ((_x & 1) != 0) conf.partDisarmDay_0 = true;
                    if ((_x & 2) != 0) conf.partDisarmDay_1 = true;
                    if ((_x & 4) != 0) conf.partDisarmDay_2 = true;
                    if ((_x & 8) != 0) conf.partDisarmDay_3 = true;
                    if ((_x & 16) != 0) conf.partDisarmDay_4 = true;
                    if ((_x & 32) != 0) conf.partDisarmDay_5 = true;
                    if ((_x & 64) != 0) conf.partDisarmDay_6 = true;
                }

                // Restores the selection read at entry.
                conf.particoesID = xIndexSave;
            } catch (Exception e) {
                Utils.Utils.Log(" Exception: " + e.Message);
                // A decode that threw part-way is reported to the caller as a failure.
                return false;
            }
            return true;
        }
        #endregion
        #region Consiste Campos
        //Consiste campos
        public static bool Consiste_Campos(Configurador conf)
        {
            // Checks ParamParticoes in a fixed order and stops at the first failure, setting that
            // field's Focus property on conf to 0 and returning false. A non-numeric value or a
            // null string throws and is reported by the catch with a general message.
            try {
                //Valida o campo conta
                if (Particoes.ParamParticoes.partConta.Length != 4) {
                    // Only the length is tested here, so any four characters pass, and
                    // Set_Particoes upper-cases them.
                    MessageBox.Show("O campo 'Conta' deve conter 4 digitos numéricos.", "Falha nos parâmetros", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    conf.partContaFocus = 0;
                    return false;
                }

                // For the four HH:MM fields this method shows no message of its own; it only sets
                // the focus.
                if (!Utils.Utils.ValidaStrHHMM(Particoes.ParamParticoes.partHorAutoArme)) {
                    conf.partHorAutoArmeFocus = 0;
                    return false;
                }

                if (!Utils.Utils.ValidaStrHHMM(Particoes.ParamParticoes.partInicioAutoArme)) {
                    conf.partInicioAutoArmeFocus = 0;
                    return false;
                }

                if (!Utils.Utils.ValidaStrHHMM(Particoes.ParamParticoes.partTerminoAutoArme)) {
                    conf.partTerminoAutoArmeFocus = 0;
                    return false;
                }

                if (!Utils.Utils.ValidaStrHHMM(Particoes.ParamParticoes.partHorAutoDesarme)) {
                    conf.partHorAutoDesarmeFocus = 0;
                    return false;
                }

                // Entry and exit times have only an upper bound here, 1800 and 3600 seconds.
                if (Convert.ToInt32(Particoes.ParamParticoes.partTempoEntrada1) > 1800) {
                    MessageBox.Show("Valores válidos de tempo de entrada de 0 a 1800 segundos!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    conf.partTempoEntrada1Focus = 0;
                    return false;
                }

                if (Convert.ToInt32(Particoes.ParamParticoes.partTempoEntrada2) > 1800) {
                    MessageBox.Show("Valores válidos de tempo de entrada de 0 a 1800 segundos!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    conf.partTempoEntrada2Focus = 0;
                    return false;
                }

                if (Convert.ToInt32(Particoes.ParamParticoes.partTempoSaida) > 3600) {
                    MessageBox.Show("Valores válidos de tempo de saída de 0 a 3600 segundos!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    conf.partTempoSaidaFocus = 0;
                    return false;
                }

                if (Convert.ToInt32(Particoes.ParamParticoes.partTempoIntelizona) < 5 || Convert.ToInt32(Particoes.ParamParticoes.partTempoIntelizona) > 60) {
                    MessageBox.Show("Valores válidos de intelizona de 5 a 60 segundos!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    conf.partTempoIntelizonaFocus = 0;
                    return false;
                }

                // 4170 is the largest value the Set_Particoes compression fits in one byte: 120 +
                // (4170 - 120) / 30 = 255.
                if (Convert.ToInt32(Particoes.ParamParticoes.partPeriodoInatAutoArme) > 4170) {
                    MessageBox.Show("Valores válidos para intervalo de inatividade de 0 a 4170 min!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    conf.partPeriodoInatAutoArmeFocus = 0;
                    return false;
                }
                // The bypass count is an int property, so this test cannot throw; no focus
                // property is set for this failure.
                if ((Particoes.ParamParticoes.partAutoBypassAlarms < 3) || (Particoes.ParamParticoes.partAutoBypassAlarms > 15)) {
                    MessageBox.Show("Valores válidos para número de disparos para auto-anular zonas de 3 a 15!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
            } catch (Exception e) {
                Utils.Utils.Log(" Exception: " + e.Message);
                MessageBox.Show("Parâmetros inválidos, verifique e submeta novamente!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // Reached only when every check has passed.
            return true;
        }
        #endregion
    }
}
