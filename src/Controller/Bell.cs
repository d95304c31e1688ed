/*
 * Builds the byte commands used to read, set, pair and reset bells on a central, and writes a bell
 * parameter reply back into a Configurador. Every command uses one header: protocol byte 0x8B, a
 * command code, a length byte equal to the list count minus the seven leading bytes, four zero
 * address bytes, the bell index and three senha bytes. Utils.Comandos.MontaPacoteGetSet then
 * frames the list. Set_Bell reads the static Param values, which the caller fills first, and
 * clears its one-shot flags as it uses them. Init_Load fetches wbell.json into WBellJson and sets
 * bell and partition labels on the Configurador.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace ConfigCentral.Controller
{
    class Bell
    {
        /// <summary>
        /// Static values shared by every caller. Set_Bell reads them to build the Set payload, and
        /// it resets bellOrderChanged, bellDescadastrar and bellDeviceID as it goes.
        /// </summary>
        public class Param
        {
            public static int bellID { get; set; }
            public static bool bellEnable { get; set; }
            public static bool bellEmbeddedEnabled { get; set; }
            public static bool bellBeep { get; set; }
            public static bool bellSupervision { get; set; }
            public static bool bellOnboardPrio { get; set; }
            public static int bellDeviceID { get; set; }
            public static int bellPartition { get; set; }
            public static bool bellDescadastrar { get; set; }
            public static bool bellOrderChanged { get; set; }
            /// <summary>
            /// Eight priority values. Set_Bell packs them two per byte into four payload bytes,
            /// with the even index in the low nibble.
            /// </summary>
            public static int[] bellPriority = new int[8];
        }

        /// <summary>
        /// Filled by inicializaBell from the parsed wbell.json. It keeps its earlier value when
        /// that request fails.
        /// </summary>
        public static Newtonsoft.Json.Linq.JObject WBellJson;

        /// <summary>
        /// Builds a Get request for one bell. The length byte is fixed at 4 because after the seven
        /// header bytes come only the bell index and three senha bytes (11 bytes in total). On
        /// failure it logs, shows an error box and returns an empty array.
        /// </summary>
        public static byte[] Get_Bell(int bell, string senha)
        {
            try
            {
                // The result is discarded. The call only makes a non-numeric senha throw, so no
                // command is built and the catch returns an empty array.
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();
                byte len = 3 + 1; // sirene + 3 bytes da senha

                data.Add(0x8B); //código da identificação do protocolo
                data.Add(0x00); //código do comando (Get)
                data.Add(len);  //informa o tamanho da mensagem
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add((byte)bell); //posição do sensor no barramento (0 - 127)
                data.Add(Utils.Utils.RetornaByteSenha(1, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(2, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(3, senha)); //Senha
                return Utils.Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }

        /// <summary>
        /// Builds a Set command for one bell from the Param values. Each optional field is appended
        /// in a fixed order: enable byte, device ID, partition, priority, unregister byte. A bit is
        /// set in data[11] or data[12] for each field so the receiver knows which fields are
        /// present. For bell 0, conf.CentralParameters decides whether the embedded-bell bit is
        /// sent.
        /// </summary>
        public static byte[] Set_Bell(int bell, string senha, Configurador conf)
        {
            try
            {
                int value = 0;
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();
                data.Add(0x8B); //código da identificação do protocolo
                data.Add(0x01); //código do comando (Set)
                // Placeholder that is overwritten at the end with the final count minus seven.
                data.Add(0x00); //informa o tamanho da mensagem
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add((byte)bell); //posição do sensor no barramento (0 - 127)
                data.Add(Utils.Utils.RetornaByteSenha(1, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(2, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(3, senha)); //Senha
                // data[11] and data[12] collect one bit per field added below. In data[11], bits
                // 0x01-0x04, 0x08 and 0x10 cover parts of the enable byte, 0x20 the device ID,
                // 0x40 the partition and 0x80 the priority bytes. In data[12], bit 0x01 covers the
                // unregister byte.
                data.Add(0x00); //campos válidos
                data.Add(0x00); //campos válidos
                data.Add(0x00); //campos válidos
                data.Add(0x00); //campos válidos

                //Habilita Campo
                value = 0;
                // Bit 0x01 is enable, 0x02 beep and 0x04 supervision. For bell 0 the upper nibble
                // carries onboard priority, and bit 0x08 carries the embedded bell when the
                // central has one. Example: bell 0 with enable and onboard priority on gives 0xF1,
                // and data[11] becomes 0x17.
                if (Param.bellEnable) value |= 0x01;
                if (Param.bellBeep) value |= 0x02;
                if (Param.bellSupervision) value |= 0x04;
                if (bell == 0)
                {
                    value |= Param.bellOnboardPrio ? 0xF0 : 0x00;
                    data[11] |= 0x10;
                    if (conf.CentralParameters.EmbeddedBell) 
                    {
                        value |= Param.bellEmbeddedEnabled ? 0x08 : 0x00;
                        data[11] |= 0x08;
                    }
                }
                data.Add((byte)value);
                // The three bits for enable, beep and supervision are marked valid for every bell,
                // on top of any bell-0 bits set above.
                data[11] |= 0x07;


                //Device ID e Tipo do Dispositivo
                if (bell > 0 && Param.bellDescadastrar)
                {
                    Param.bellDeviceID = 0;
                    data.Add(0x00);
                    data.Add(0x00);
                    data.Add(0x00);
                    data[11] |= 0x20;
                }

                //Partição
                data.Add((byte)Param.bellPartition);
                data[11] |= 0x40;

                //Ordem de prioridade
                if (Param.bellOrderChanged)
                {
                    // Cleared before packing, so the next Set leaves out the priority bytes unless
                    // the order changes again.
                    Param.bellOrderChanged = false;
                    for(int i = 0; i < Param.bellPriority.Length; i += 2)
                    {
                        // Example: priority[0]=2 and priority[1]=5 give 0x52.
                        value = Param.bellPriority[i + 0] | (Param.bellPriority[i + 1]<<4);
                        data.Add((byte)value);
                    }
                    data[11] |= 0x80;
                }

                //Descadastrar
                if (bell > 0 && Param.bellDescadastrar)
                {
                    data.Add(0x00);
                    data[12] |= 0x01;
                    Param.bellDescadastrar = false;
                }

                // Example: bell 0 with a changed order has 15 header and mask bytes, 1 enable, 1
                // partition and 4 priority bytes, so 21 in total and a length of 14.
                data[2] = (byte)(data.Count() - 7);
                return Utils.Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }

        /// <summary>
        /// Builds the pairing command (code 0x02) for one bell. The header matches Get_Bell, and
        /// the computed length is 4.
        /// </summary>
        public static byte[] Parear_Bell(int bell, string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();
                data.Add(0x8B); //código da identificação do protocolo
                data.Add(0x02); //código do comando (Parear)
                data.Add(0x00); //informa o tamanho da mensagem
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add((byte)bell); //posição do sensor no barramento (0 - 127)
                data.Add(Utils.Utils.RetornaByteSenha(1, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(2, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(3, senha)); //Senha               
                data[2] = (byte)(data.Count() - 7);
                return Utils.Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }
        /// <summary>
        /// Builds the reset command 0x04 for one bell. Unlike the Get, Set and pairing builders, it
        /// returns null rather than an empty array on failure, so callers must test for null.
        /// </summary>
        public static byte[] Bell_ResetOne(int bell, string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();
                data.Add(0x8B); //código da identificação do protocolo
                data.Add(0x04); //código do comando (Reset)
                data.Add(0x00); //informa o tamanho da mensagem
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add((byte)bell); //posição do sensor sirene
                data.Add(Utils.Utils.RetornaByteSenha(1, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(2, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(3, senha)); //Senha               
                data[2] = (byte)(data.Count() - 7);
                return Utils.Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
        /// <summary>
        /// Reset command 0x05 with the bell index fixed at 0. It also returns null on failure.
        /// </summary>
        public static byte[] Bell_ResetAll(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();
                data.Add(0x8B); //código da identificação do protocolo
                data.Add(0x05); //código do comando (Reset)
                data.Add(0x00); //informa o tamanho da mensagem
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00);  //endereço de destino fixo
                data.Add(0x00); //posição do sensor sirene
                data.Add(Utils.Utils.RetornaByteSenha(1, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(2, senha)); //Senha
                data.Add(Utils.Utils.RetornaByteSenha(3, senha)); //Senha             
                data[2] = (byte)(data.Count() - 7);
                return Utils.Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Builds a Set command from a received parameter buffer, using the offsets Rec_Bell_Param
        /// decodes: data[8] enable byte, data[9..11] device ID, data[12] partition, data[13..16]
        /// priority. The device ID is copied only for bells above 0, and the priority bytes only
        /// for bell 0. An exception is only logged, and the packet is still framed from whatever
        /// was appended before it. senha is not checked for being numeric here.
        /// </summary>
        public static byte[] Set_BellBck(int bell, string senha, byte[] data)
        { 
            List<byte> buffer = new List<byte>();
            try
            {
                buffer.Add(0x8B); //código da identificação do protocolo
                buffer.Add(0x01); //código do comando (Set)
                buffer.Add(0x00); //informa o tamanho da mensagem
                buffer.Add(0x00);  //endereço de destino fixo
                buffer.Add(0x00);  //endereço de destino fixo
                buffer.Add(0x00);  //endereço de destino fixo
                buffer.Add(0x00);  //endereço de destino fixo
                buffer.Add((byte)bell); //posição do sensor no barramento (0 - 127)
                buffer.Add(Utils.Utils.RetornaByteSenha(1, senha)); //Senha
                buffer.Add(Utils.Utils.RetornaByteSenha(2, senha)); //Senha
                buffer.Add(Utils.Utils.RetornaByteSenha(3, senha)); //Senha
                buffer.Add(0x00); //campos válidos
                buffer.Add(0x00); //campos válidos
                buffer.Add(0x00); //campos válidos
                buffer.Add(0x00); //campos válidos

                //Habilita Campo
                buffer.Add(data[8]);
                // 0x17 marks enable, beep, supervision and the onboard-priority bit as valid,
                // whatever the bell index.
                buffer[11] |= 0x17;

                //Device ID e Tipo do Dispositivo
                if (bell > 0)
                {
                    buffer.Add(data[9]);
                    buffer.Add(data[10]);
                    buffer.Add(data[11]);
                    buffer[11] |= 0x20;
                }

                //Partição
                buffer.Add(data[12]);
                buffer[11] |= 0x40;

                //Ordem de prioridade
                if (bell == 0)
                {
                    buffer.Add(data[13]);
                    buffer.Add(data[14]);
                    buffer.Add(data[15]);
                    buffer.Add(data[16]);
                    buffer[11] |= 0x80;
                }
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
            }

            buffer[2] = (byte)(buffer.Count() - 7);
            return Utils.Comandos.MontaPacoteGetSet(buffer);
        }

        /// <summary>
        /// Resets the bell selection on conf and sets its labels, then fetches wbell.json over HTTP
        /// from conf.ipAddress into WBellJson. It returns true only when the body parses as a JSON
        /// object. Any failure, a non-OK status included, is swallowed and returns false.
        /// </summary>
        public static bool inicializaBell(Configurador conf)
        {
            
            conf.bellIDClear = 0;
            conf.bellIDInit = "Sirene com fio";
            // Each pass sets bellIDInit again. With BellsNumber 3 it is set to "Sirene com fio",
            // then "Sirene sem fio 1", then "Sirene sem fio 2".
            for (int i = 1; i <= conf.CentralParameters.BellsNumber -1; i++) conf.bellIDInit = "Sirene sem fio " + i;
            conf.bellID = 0;

            string uri = string.Format("http://{0}/wbell.json", conf.ipAddress);
            WebRequest httpRequest = WebRequest.Create(uri);
            try
            {
                using (WebResponse httpResponse = httpRequest.GetResponse())
                {
                    if (((HttpWebResponse)httpResponse).StatusCode != HttpStatusCode.OK)
                    {
                        throw new System.Exception("Failed HTTP request");
                    }
                    using (System.IO.Stream stream = httpResponse.GetResponseStream())
                    {
                        var webResponseReader = new System.IO.StreamReader(stream);
                        string responseText = webResponseReader.ReadToEnd();
                        WBellJson = Newtonsoft.Json.Linq.JObject.Parse(responseText);
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Sets bellPartitionInit once for each value from 0 to PartitionsNumber inclusive: "Comum"
        /// for 0, then the number as text. PartitionsNumber 2 gives "Comum", "1", "2".
        /// </summary>
        private static void inicializaParticoes(Configurador conf)
        {
            for (int i = 0; i <= conf.CentralParameters.PartitionsNumber; i++)
            {
                if (i == 0) conf.bellPartitionInit = "Comum";
                else conf.bellPartitionInit =  i.ToString();
            }
        }

        /// <summary>
        /// Runs both initialisers. The result of inicializaBell is ignored, so a failed wbell.json
        /// fetch does not stop the partition labels from being set. Any exception is only logged.
        /// </summary>
        public static void Init_Load(Configurador conf) //LIMPA MEMÓRIA PARA CAPTURAR INFORMAÇÕES NOVAS
        {
            try
            {
                inicializaBell(conf);
                inicializaParticoes(conf);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                Utils.Utils.Log("Erro ao inicializar objetos Bell!");
            }
        }

        /// <summary>
        /// Decodes a bell parameter reply into conf, branching on conf.bellID, which must already
        /// name the bell the reply is for. If byte 0 is not 0x8B it returns false with no changes.
        /// If decoding throws, for example on a reply too short for the offsets read, it shows an
        /// error and returns false, possibly after some fields were already written.
        /// </summary>
        public static bool Rec_Bell_Param(byte[] data, Configurador conf)
        {
            try
            {

                if (data[0] != 0x8B) return false;

                conf.bellEnable = (data[8] & 0x01) != 0;
                conf.bellBeep = (data[8] & 0x02) != 0;
                conf.bellSupervision = (data[8] & 0x04) != 0;
                // Hidden by default, and shown again only for bell 0 on a central with an embedded
                // bell.
                conf.bellEmbeddedVisible = false;
                if (conf.bellID == 0)
                {
                    conf.bellOnboardPrio_Enable = true;
                    // Any set bit in the upper nibble counts as onboard priority on.
                    conf.bellOnboardPrio = (data[8] & 0xF0) != 0;
                    conf.bellCadEnable = false;
                    conf.bellSupervisionEnable = false;
                    conf.bellDeviceID = 0;
                    conf.bellDeviceType = 0;
                    if (conf.CentralParameters.EmbeddedBell)
                    {                        
                        conf.bellEmbeddedVisible = true;
                        conf.bellEmbeddedEnabled = (data[8] & 0x08) != 0;                        
                    }
                }
                else
                {
                    conf.bellOnboardPrio_Enable = false;
                    conf.bellCadEnable = true;
                    conf.bellSupervisionEnable = true;
                    // A 24-bit little-endian device ID. Bytes 0x34, 0x12, 0x01 give 0x011234 =
                    // 70196.
                    conf.bellDeviceID = data[9] + (data[10] << 8) + (data[11] << 16);
                    // Replies longer than 15 bytes carry the device type at offset 15. Shorter
                    // ones get 5 when a device ID is present and 0 otherwise.
                    if (data.Length > 15)
                        conf.bellDeviceType = data[15];
                    else if (conf.bellDeviceID > 0) conf.bellDeviceType = 5; //NIE = 5 NIO = 6
                    else conf.bellDeviceType = 0;
                }
                // The partition is read at the same offset for every bell.
                conf.bellPartition = data[12];             
               
                // The list is cleared and rebuilt for each reply, then sorted once all entries are
                // added.
                conf.BellPriorityGroupClear();
                conf.BellPriorityGroupSetModel();
                // One entry per bell except bell 0, so BellsNumber 4 gives three entries. Priority
                // i is the low nibble of data[13 + i/2] for even i and the high nibble for odd i,
                // matching the packing in Set_Bell. For example, i = 3 reads data[14] >> 4.
                for (int i = 0; i < conf.CentralParameters.BellsNumber - 1; i++)
                    conf.BellPriorityGroupAdd("Sirene " + (i + 1).ToString(), i,
                    (data[13 + (i / 2)] >> (4 * (i & 1))) & 0x0F);
                conf.BellPriorityGroupSort();

                return true;
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha na resposta da solicitação!", "Falha no retorno do comando", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Makes no checks on conf and returns true.
        /// </summary>
        public static bool Consiste_Campos(Configurador conf)
        {
            try
            {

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
