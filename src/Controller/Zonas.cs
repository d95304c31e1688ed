/*
 * Builds the byte commands that read, write, pair and reset alarm-panel zones, and decodes a zone
 * read reply into the Configurador's zone fields. Each builder lays out a header, a byte-count
 * slot, four zero bytes, a zone byte and three password bytes, sets the count of bytes from the
 * zone byte onward, and returns what Comandos.MontaPacoteGetSet makes of the list. Set_Zonas
 * encodes the static ParamZonas values, while Set_ZonasBck copies the fields of a stored reply.
 * Init_Load fills the pick lists and calls inicializaZonas, which loads the zone.json pages over
 * HTTP into the static ZoneJson objects. Rec_Zonas_Param later reads battery and RSSI for the
 * selected zone from those objects, so the pages must be loaded first.
 */
using ConfigCentral.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Net;

namespace ConfigCentral.Controller
{
    /// <summary>
    /// Every member is static, so the ZoneJson pages and the ParamZonas values are a single copy
    /// shared by the whole program rather than one per Configurador.
    /// </summary>
    public class Zonas
    {
        /// <summary>
        /// Holds the values Set_Zonas encodes for the zone being written. Rec_Zonas_Param sets only
        /// zonasDesparear, zonasSensorTipo and zonasIsCompatiblePIROptions here and writes
        /// everything else it decodes to conf.
        /// </summary>
        public class ParamZonas
        {
            public static int zona { get; set; }
            /// <summary>
            /// Sensor code taken from reply byte 11. Set_Zonas treats 3 as the PIR case and 1 as
            /// the MAG case when it picks the always-armed flag and the options byte.
            /// </summary>
            public static int zonasTipo { get; set; }
            public static int zonasSensorTipo { get; set; }
            public static bool zonasAnulavel { get; set; }
            public static bool zonasIntelizona { get; set; }
            public static bool zonasForcavel { get; set; }
            /// <summary>
            /// 0 means not wired, and any positive value sets bit 3 of the first flag byte. Only 2
            /// also sets bit 0 of the third flag byte, and only when the central has wired zones;
            /// Rec_Zonas_Param decodes those same bits back to 0, 1 or 2.
            /// </summary>
            public static int zonasPorFio { get; set; }
            public static bool zonasAutoBypass { get; set; }
            /// <summary>
            /// Only the low two bits are sent, in bits 4–5 of the first flag byte, so a value of 5
            /// goes out as 1.
            /// </summary>
            public static int zonasModoAlarme { get; set; }
            public static bool zonasHabTamper { get; set; }
            public static bool zonasMagReed { get; set; }
            public static bool zonasMagBorne { get; set; }
            public static bool zonasMagBorne_NA { get; set; }
            public static int zonasPIRSensibilidade { get; set; }
            public static int zonasPIRDisparos { get; set; }
            public static int zonasMAGDisparos { get; set; }
            public static int zonasPIRJanela { get; set; }
            public static int zonasMAGJanela { get; set; }
            /// <summary>
            /// Sent as value + 1 in the low two bits of the options byte, which leaves 0 to mean
            /// never-sleep. Decoding subtracts 1 and yields 0 to 2.
            /// </summary>
            public static int zonasPIRInatividade { get; set; }
            public static int zonasMAGInatividade { get; set; }
            public static bool zonasPIRSmart { get; set; }
            public static bool zonasSempreArmado { get; set; }
            public static bool zonasMAGSempreArmado { get; set; }
            public static bool zonasPIRNeverSleep { get; set; }
            public static bool zonasMAGNeverSleep { get; set; }
            public static int zonasParticao { get; set; }
            public static string zonasNome { get; set; }
            /// <summary>
            /// Acts as a one-shot request. Set_Zonas clears it after every build, on success or
            /// failure, and Rec_Zonas_Param clears it on every reply.
            /// </summary>
            public static bool zonasDesparear { get; set; }
            public static int zonasBind { get; set; }
            /// <summary>
            /// Set only by Rec_Zonas_Param, when the reply carried a usable options byte for a
            /// sensor of code 1 or 3. While it is true, Set_Zonas appends the trailing options
            /// byte.
            /// </summary>
            public static bool zonasIsCompatiblePIROptions { get; set; }
        }

        /// <summary>
        /// Page 0 of zone.json covers zones 1–32, and ZoneJson1, ZoneJson2 and ZoneJson3 cover
        /// 33–64, 65–96 and 97–128. inicializaZonas reads their names arrays, and
        /// AlimentaInfoBatRssi reads their battery, rssi_rx and rssi_tx arrays.
        /// </summary>
        public static JObject ZoneJson0;
        public static JObject ZoneJson1;
        public static JObject ZoneJson2;
        public static JObject ZoneJson3;

        /// <summary>
        /// Read request for one zone, 11 bytes in all. Four of them, the zone byte and the three
        /// password bytes, follow the seven-byte header.
        /// </summary>
        public static byte[] Get_Zonas(int zona, string senha)
        {
            try
            {
                // The result is discarded. The call only makes a password that isn't a decimal
                // integer throw, so the catch reports it before any byte is added.
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();
                // The zone byte plus the three password bytes (a 4-digit password is padded with
                // F): 4, the same value the other builders get from Count - 7.
                byte DataCount = 3 + 1;
                comando.Add(0x80);         // Command Header
                comando.Add(0x00);         // MsgType
                comando.Add(DataCount);    // Byte count
                comando.Add(0x00);         // None
                comando.Add(0x00);         // None
                comando.Add(0x00);         // None
                comando.Add(0x00);         // None
                comando.Add((byte)zona);   // NumZone
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                return Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A failure gives an empty array here and in Set_Zonas and Parear_Zonas, but null
                // in Zonas_ResetOne and Zonas_ResetAll, so callers must test each builder
                // differently.
                return new byte[] { };
            }
        }

        /// <summary>
        /// Write request built from ParamZonas. Bytes 11–14 are marker bytes; later steps OR bits
        /// into bytes 12, 13 and 14 as optional fields are added. The zone type goes at 15, the
        /// first flag byte at 16 and the partition at 17, followed by four zero bytes when
        /// unpairing and then the name, the magnetic flags, the bind, a third flag byte and an
        /// optional options byte.
        /// </summary>
        public static byte[] Set_Zonas(Configurador conf, int zona, string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                comando.Add(0x80);                                                  // Command Header
                comando.Add(0x01);                                                  // MsgType

                // Placeholder. It is overwritten once every byte is in place, as Count minus the
                // seven header bytes.
                comando.Add(0x00);                                                  // Byte count
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None

                comando.Add((byte)zona);                                            // NumZone
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                comando.Add(0xFF);                                                  // Command Value 1192

                // Marker at index 12: a CWR-32 with firmware below 518 gets 0x7C, and every other
                // model or version gets 0xF9.
                if (conf.geralModelo == "CWR-32" && conf.geralFwVersion < 518)
                    comando.Add(0x7C);                                              // 0x7C -> Define que o registro é o MAIS NOVO COM 4 BPs e 4 BIs (leva smart sensor && taxa do pet)
                                                                                    // 0x7C = 8 bytes acima
                else
                    comando.Add(0xF9);                                              // 0xF9 -> Define que o registro é o MAIS NOVO 1192-NEW-NEW | 0xF9 = 8 bytes acima (dos parametros principais)
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None

                comando.Add((byte)ParamZonas.zonasTipo);                            // Zone type

                // Example: anulável, wired, alarm mode 2 and auto-bypass give 0x01 | 0x08 | 0x20 |
                // 0x80 = 0xA9.
                int flags = 0;
                if (ParamZonas.zonasAnulavel)
                    flags |= (1 << 0);
                if (ParamZonas.zonasIntelizona)
                    flags |= (1 << 1);
                if (ParamZonas.zonasForcavel)
                    flags |= (1 << 2);

                if (ParamZonas.zonasPorFio > 0)
                    flags |= (1 << 3);
                flags |= ((ParamZonas.zonasModoAlarme & 0x03) << 4);

                if (ParamZonas.zonasHabTamper)
                    flags |= (1 << 6);

                if (ParamZonas.zonasAutoBypass)
                    flags |= (1 << 7);

                comando.Add((byte)flags);
                comando.Add((byte)ParamZonas.zonasParticao);
                // When unpairing, four zero bytes go between the partition and the name, so every
                // later field moves four bytes down the command.
                if (ParamZonas.zonasDesparear)
                {
                    comando.Add(0x00);                                              // None
                    comando.Add(0x00);                                              // None
                    comando.Add(0x00);                                              // None
                    comando.Add(0x00);                                              // None
                    // Index 12 holds the marker written above, so 0xF9 becomes 0xFF and 0x7C
                    // becomes 0x7F.
                    comando[12] |= 0x0F;                                            // Desparear zona
                }

                // Characters outside ASCII are encoded as '?', and a null name throws into the
                // catch. A name shorter than 16 bytes is zero-filled to 16, the width
                // Rec_Zonas_Param reads at offset 15; a longer name adds every one of its bytes.
                byte[] nome = Encoding.ASCII.GetBytes(ParamZonas.zonasNome);
                comando.AddRange(nome);
                if (nome.Length < 16)
                {
                    comando.AddRange(new byte[16 - nome.Length]);
                }

                // Magnetic-sensor contact flags, in the same bit order Rec_Zonas_Param reads from
                // data[31]: borne in bit 0, reed in bit 1, borne NA in bit 2.
                flags = 0;
                if (ParamZonas.zonasMagBorne)
                    flags |= (1 << 0);
                if (ParamZonas.zonasMagReed)
                    flags |= (1 << 1);
                if (ParamZonas.zonasMagBorne_NA)
                    flags |= (1 << 2);
                comando.Add((byte)flags);
                // Bind target zone number. 0 is what Rec_Zonas_Param stores when the zone has no
                // bind or the bind isn't shown.
                comando.Add((byte)ParamZonas.zonasBind);

                // Third flag byte, which Rec_Zonas_Param reads from data[33]: bit 0 is the second
                // wired mode, bit 1 is smart PIR and bit 2 is always armed.
                flags = 0;
                if(conf.CentralParameters.WireZonesNumber > 0)
                {
                    if (ParamZonas.zonasPorFio == 2)
                        flags |= (1 << 0);
                }
                if (ParamZonas.zonasPIRSmart)
                    flags |= (1 << 1);
                // The PIR always-armed value counts only for sensor code 3 and the MAG value only
                // for code 1, so for any other sensor bit 2 stays clear.
                if ((ParamZonas.zonasSempreArmado && ParamZonas.zonasSensorTipo == 3) || (ParamZonas.zonasMAGSempreArmado && ParamZonas.zonasSensorTipo == 1))
                    flags |= (1 << 2);
                comando.Add((byte)flags);
                // Index 13 was 0x00, so it is 0x07 here, and it becomes 0xC7 if the options byte
                // follows.
                comando[13] |= 0x07;

                // The options byte exists only when the last reply for this zone had one. Without
                // it the command ends at the third flag byte.
                if (ParamZonas.zonasIsCompatiblePIROptions)
                {
                    if (ParamZonas.zonasSensorTipo == 3)
                    {
                        // Example: sensitivity 2, triggers 1, window 3 and inactivity 0 with sleep
                        // allowed give 0x80 | 0x10 | 0x0C | 0x01 = 0x9D. Rec_Zonas_Param decodes
                        // this back to 2, 1, 3 and 0.
                        flags = (ParamZonas.zonasPIRSensibilidade << 6);
                        flags |= (ParamZonas.zonasPIRDisparos << 4);
                        flags |= (ParamZonas.zonasPIRJanela << 2);
                        if(!ParamZonas.zonasPIRNeverSleep)
                            flags |= (ParamZonas.zonasPIRInatividade + 1); //Tempo real da inatividade (0 = 0 seg | 1 = 15 seg | etc). 
                    }
                    else
                    {
                        // A MAG sensor has no sensitivity, so bits 6–7 stay 0.
                        flags = (ParamZonas.zonasMAGDisparos << 4);
                        flags |= (ParamZonas.zonasMAGJanela << 2);
                        if (!ParamZonas.zonasMAGNeverSleep)
                            flags |= (ParamZonas.zonasMAGInatividade + 1); //Tempo real da inatividade (0 = 0 seg | 1 = 15 seg | etc).
                    }
                    comando.Add((byte)flags);
                    comando[13] |= 0xC0;    // Habilita o número de disparos e a janela para o processamento após a OR na central.
                    // Index 14 goes from 0x00 to 0x03, and only when the options byte is present.
                    comando[14] |= 0x03;    // Diz para central que o novo registro existe.
                }

                // Example: with no unpairing and no options byte the list holds 37 bytes, so the
                // count is 30. The options byte makes it 31, and unpairing adds 4 more.
                comando[2] = (byte)(comando.Count() - 7);
                ParamZonas.zonasDesparear = false;

                return Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ParamZonas.zonasDesparear = false;
                return new byte[] { };
            }
        }

        /// <summary>
        /// Pairing request with MsgType 0x02. It has the same 11-byte layout as Get_Zonas, so the
        /// count works out to 4.
        /// </summary>
        public static byte[] Parear_Zonas(int zona, string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                comando.Add(0x80);                                                  // Command Header
                comando.Add(0x02);                                                  // MsgType

                comando.Add(0x00);                                                  // Byte count
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None

                comando.Add((byte)zona);                                               // NumZone
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                comando[2] = (byte)(comando.Count() - 7);

                return Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[] { };
            }
        }

        /// <summary>
        /// Resets one zone with MsgType 0x04. The layout and count match Parear_Zonas, but a
        /// failure returns null.
        /// </summary>
        public static byte[] Zonas_ResetOne(int zona, string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                comando.Add(0x80);                                                  // Command Header
                comando.Add(0x04);                                                  // MsgType

                comando.Add(0x00);                                                  // Byte count
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None

                comando.Add((byte)zona);                                            // NumZone
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                comando[2] = (byte)(comando.Count() - 7);

                return Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Resets all zones with MsgType 0x05. It takes no zone number, and a failure returns null.
        /// </summary>
        public static byte[] Zonas_ResetAll(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                comando.Add(0x80);                                                  // Command Header
                comando.Add(0x05);                                                  // MsgType

                comando.Add(0x00);                                                  // Byte count
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                // The zone slot stays 0, so the password bytes still sit at indexes 8–10 and the
                // count is 4.
                comando.Add(0x00);

                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                comando[2] = (byte)(comando.Count() - 7);

                return Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Rebuilds a write command from a stored zone reply (data) rather than from ParamZonas.
        /// Each copied field sets further bits in bytes 11 and 12, and a zone whose bind points at
        /// another zone only gets its bind byte on a later call.
        /// </summary>
        public static byte[] Set_ZonasBck(Configurador conf, int zona, string senha, byte[] data)
        {
            // Declared outside the try, so when data is too short the bytes added before the
            // exception are still counted and packed below.
            List<byte> comando = new List<byte>();
            try
            {
                Convert.ToInt32(senha);

                comando.Add(0x80);                                                  // Command Header
                comando.Add(0x01);                                                  // MsgType

                comando.Add(0x00);                                                  // Byte count
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None

                comando.Add((byte)zona);                                            // NumZone
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                comando.Add(0x00);                                                  // Command Value 1192

                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None
                comando.Add(0x00);                                                  // None

                // data follows the layout Rec_Zonas_Param reads: type at 8, flags at 9, partition
                // at 10, sensor code at 11, sensor ID at 12–14, name at 15–30, magnetic flags at
                // 31 and bind at 32.
                comando.Add(data[8]);

                comando[11] |= 0x01;

                comando.Add(data[9]);

                // Byte 11 ends as 0x01 | 0xFE = 0xFF, the same value Set_Zonas writes there.
                comando[11] |= 0xFE;

                comando.Add(data[10]);
                comando[12] |= 0x01;

                comando.Add(data[11]);
                comando[12] |= 0x02;

                comando.Add(data[12]);
                comando.Add(data[13]);
                comando.Add(data[14]);

                comando[12] |= 0x04;

                for(int i = 0; i < 16; i++)
                {
                    comando.Add(data[15 + i]);
                }
                comando[12] |= 0x08;

                comando.Add(data[31]);

                // Byte 12 has now collected 0x01, 0x02, 0x04, 0x08 and 0x70, which makes 0x7F. The
                // 0x80 bit is added only when a bind byte follows, giving 0xFF.
                comando[12] |= 0x70;

                // A bind to another zone is held back. On the first call the zone is recorded in
                // BindZonesBackupList and no bind byte is sent. Later calls send it only once
                // BindZonesListDone is true. A bind of 0, or to the zone itself, is sent as 0
                // straight away.
                if (data[32] != 0x00 && (data[32] != zona))
                {
                    int index = conf.BindZonesBackupList.IndexOf(zona);
                    if (index < 0)
                        conf.BindZonesBackupList.Add(zona);
                    else if(conf.BindZonesListDone)
                    {
                        comando.Add(data[32]);
                        comando[12] |= 0x80;
                    }                     
                }
                else
                {
                    comando.Add(0x00);
                    comando[12] |= 0x80;
                }
            }
            catch (Exception)
            {
            }

            // Example: with all fields copied and a bind byte the list holds 40 bytes, so the
            // count is 33, or 32 without the bind byte.
            comando[2] = (byte)(comando.Count() - 7);

            return Comandos.MontaPacoteGetSet(comando);
        }

        /// <summary>
        /// Hands the 24 zone-type labels to conf.zonasTipoInit one at a time, always in this fixed
        /// order.
        /// </summary>
        private static void InicializaTipoZonas(Configurador conf)
        {
            conf.zonasTipoInit = "Desativada";
            conf.zonasTipoInit = "Temporizada 1 - Externa";
            conf.zonasTipoInit = "Temporizada 1 - Interna";
            conf.zonasTipoInit = "Temporizada 1 - Sleep";
            conf.zonasTipoInit = "Temporizada 2 - Externa";
            conf.zonasTipoInit = "Temporizada 2 - Interna";
            conf.zonasTipoInit = "Temporizada 2 - Sleep";
            conf.zonasTipoInit = "Seguidora - Externa";
            conf.zonasTipoInit = "Seguidora - Interna";
            conf.zonasTipoInit = "Seguidora - Sleep";
            conf.zonasTipoInit = "Imediata - Externa";
            conf.zonasTipoInit = "Imediata - Interna";
            conf.zonasTipoInit = "Imediata - Sleep";
            conf.zonasTipoInit = "24H Incêndio";
            conf.zonasTipoInit = "24H Médica";
            conf.zonasTipoInit = "24H Furto";
            conf.zonasTipoInit = "24H Hold-up";
            conf.zonasTipoInit = "24H Gás";
            conf.zonasTipoInit = "24H Aquecimento";
            conf.zonasTipoInit = "24H Água";
            conf.zonasTipoInit = "24H Resfriamento";
            conf.zonasTipoInit = "24H Pânico";
            conf.zonasTipoInit = "Keyswitch retenção";
            conf.zonasTipoInit = "Keyswitch pulso";
        }

        public static bool inicializaZonas(Configurador conf, bool resetIndex)
        {
            Utils.Utils.Log("Buscando json das zonas");

            // Saved before the refresh so that, when resetIndex is false, the user's current zone
            // can be selected again at the end.
            int zonaSelecionada = conf.zonasID;

            try
            {
                // Integer division: 128 zones give 4 pages and 64 give 2, while 40 give 1, so
                // zones past the last full page of 32 are never fetched or listed.
                int num_paginas = conf.CentralParameters.ZonesNumber / 32;

                
                for (int i = 0; i < num_paginas; i++)
                {
                    // The page index goes in the query string and the central's address comes from
                    // conf.ipAddress.
                    string uri = $"http://{conf.ipAddress}/zone.json?page={i}";
                    WebRequest request = WebRequest.Create(uri);
                    using (WebResponse response = request.GetResponse())
                    {
                        if (((HttpWebResponse)response).StatusCode != HttpStatusCode.OK)
                        {
                            throw new Exception("Failed HTTP request");
                        }

                        using (System.IO.Stream stream = response.GetResponseStream())
                        {
                            var sr = new System.IO.StreamReader(stream);
                            var json = sr.ReadToEnd();

                            // Pages 0–2 each have their own object, and any higher page index goes
                            // to ZoneJson3, so a fifth page would overwrite the fourth.
                            if (i == 0)
                                ZoneJson0 = JObject.Parse(json);
                            else if (i == 1)
                                ZoneJson1 = JObject.Parse(json);
                            else if (i == 2)
                                ZoneJson2 = JObject.Parse(json);
                            else
                                ZoneJson3 = JObject.Parse(json);
                                
                        }
                    }
                }

                // Clears the zone pick list before it is refilled, so repeated calls don't stack
                // entries.
                conf.zonasIDClear = 0;

                // Each entry is the 1-based zone number padded to three characters, then the name
                // from the matching page at i modulo 32. Zone index 6 named Sala becomes "  7:
                // Sala".
                for (int i = 0; i < 32 * num_paginas; i++)
                {
                    if(i < 32)
                        conf.zonasIDInit = string.Format("{0}: {1}", (i + 1).ToString().PadLeft(3, ' '), ZoneJson0["names"][i]);
                    else if(i >= 32 && i < 64)
                        conf.zonasIDInit = string.Format("{0}: {1}", (i + 1).ToString().PadLeft(3, ' '), ZoneJson1["names"][i - 32]);
                    else if (i >= 64 && i < 96)
                        conf.zonasIDInit = string.Format("{0}: {1}", (i + 1).ToString().PadLeft(3, ' '), ZoneJson2["names"][i - 64]);
                    else
                        conf.zonasIDInit = string.Format("{0}: {1}", (i + 1).ToString().PadLeft(3, ' '), ZoneJson3["names"][i - 96]);
                }

                // Passing true always moves the selection back to the first zone, whatever was
                // selected before.
                if (resetIndex)
                    conf.zonasID = 0;
                else
                    conf.zonasID = zonaSelecionada;

                return true;
            }
            catch (Exception ex)
            {
                // Any failure in the HTTP request, the stream read or the JSON parsing ends up
                // here and returns false. A failure in the names loop comes after the pick list
                // was already cleared.
                Utils.Utils.Log(" Exception: " + ex.Message);
                Utils.Utils.Log("Falha ao receber dados de inicialização!");
                return false;
            }
        }

        /// <summary>
        /// Passes the partition numbers 1 to PartitionsNumber, so a central reporting 0 partitions
        /// passes none.
        /// </summary>
        private static void inicializaParticoes(Configurador conf)
        {
            for (int i = 1; i <= conf.CentralParameters.PartitionsNumber; i++)
            {
                conf.zonasParticaoInit = i;
            }
        }

        /// <summary>
        /// Fills the pick lists in a set order: zone types, partitions, bind targets, and finally
        /// the zone names from the central with the selection reset to the first zone.
        /// </summary>
        public static void Init_Load(Configurador conf)
        {
            try
            {
                InicializaTipoZonas(conf);
                inicializaParticoes(conf);

                // The "-" entry goes before the numbers 1 to ZonesNumber. A bind of 0 is what
                // Rec_Zonas_Param stores for a zone with no bind.
                conf.zonasBindInit = "-";
                for (int i = 1; i <= conf.CentralParameters.ZonesNumber; i++)
                {
                    conf.zonasBindInit = i.ToString();
                }

                if (!inicializaZonas(conf, true))
                    return;

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                Utils.Utils.Log("Erro ao inicializar objetos Zonas! ");
                return;
            }
        }

        /// <summary>
        /// Decodes one zone read reply into conf, then loads battery and RSSI for the selected
        /// zone. It returns false for an empty reply, for any exception, or when
        /// AlimentaInfoBatRssi fails. Fields past data[30] are read only when the reply is long
        /// enough, so a shorter reply keeps earlier values for those fields.
        /// </summary>
        public static bool Rec_Zonas_Param(byte[] data, Configurador conf)
        {
            try
            {
                int zonaSelecionada = conf.zonasID;
                ParamZonas.zonasDesparear = false;

                // A reply whose first byte is 0 is rejected before any conf field changes. Only
                // zonasDesparear has been cleared by then.
                if (data[0] == 0)
                    return false;

                conf.zonasTipo = data[8];
                conf.zonasAnulavel = ((data[9] & 1) != 0 ? true : false);
                conf.zonasIntelizona = ((data[9] & 2) != 0 ? true : false);
                conf.zonasForcavel = ((data[9] & 4) != 0 ? true : false);
                // Without wired zones the mode is forced to 0. With them, bit 3 of data[9] marks a
                // wired zone and bit 0 of data[33] picks mode 2 over mode 1.
                if (conf.CentralParameters.WireZonesNumber > 0)
                {
                    if ((data[9] & 8) == 0)
                        conf.zonasPorFio = 0;
                    else if (data.Length > 33 && (data[33] & 1) != 0)
                        conf.zonasPorFio = 2;
                    else
                        conf.zonasPorFio = 1;
                }
                else
                    conf.zonasPorFio = 0;
                // Example: with 8 wired zones, only zone indexes 0–7 can be switched to wired.
                conf.zonasPorFioEnable = (zonaSelecionada < conf.CentralParameters.WireZonesNumber);
                conf.zonasAutoBypass = ((data[9] & (1 << 7)) != 0 ? true : false);
                // The alarm mode comes from bits 4–5, which are the same bits Set_Zonas writes.
                conf.zonasModoAlarme = (data[9] >> 4) & 0x03;
                // For sensor codes 0x01 and 0x08 the tamper option is forced on and hidden along
                // with Intelizona, whatever bit 6 of data[9] holds.
                if (data[11] == 0x01 || data[11] == 0x08) // SENSOR MAG && saída autonoma
                {
                    conf.zonasHabTamper = true;
                    conf.zonasHabTamper_Visible = false;
                    conf.zonasIntelizona_Visible = false;
                }
                else
                {
                    conf.zonasHabTamper = ((data[9] & (1 << 6)) != 0 ? true : false);
                    conf.zonasHabTamper_Visible = true;
                    conf.zonasIntelizona_Visible = true;
                }
                conf.zonasParticao = data[10];

                conf.zonasTipoSensor = data[11];
                ParamZonas.zonasSensorTipo = data[11];
                // Little-endian 24-bit ID. Bytes 0x39, 0x30, 0x00 give 12345.
                conf.zonasSensorID = (data[12] | (data[13] << 8) | (data[14] << 16)).ToString();
                // The name field is a fixed 16 bytes at offset 15, and the zero padding Set_Zonas
                // adds is stripped here.
                conf.zonasNome = Encoding.ASCII.GetString(data, 15, 16).Replace("\0", "");

                if (data.Length > 31)
                {
                    conf.zonasMagBorne = ((data[31] & (1 << 0)) != 0 ? true : false);
                    conf.zonasMagReed = ((data[31] & (1 << 1)) != 0 ? true : false);
                    conf.zonasMagBorne_NA = ((data[31] & (1 << 2)) != 0 ? true : false);
                    conf.zonasMagBox = (data[11] == 0x01 || data[11] == 0x08);
                    // The PIR box needs sensor code 0x03. A CWR-32 also needs firmware above 792
                    // and a CWR-128 above 512, while any other model passes on the sensor code
                    // alone.
                    conf.zonasPirBox = (data[11] == 0x03 && (conf.geralModelo != "CWR-32" || conf.geralFwVersion > 792) && (conf.geralModelo != "CWR-128" || conf.geralFwVersion > 512));
                }

                if (data.Length > 32)
                {
                    conf.zonasBind = data[32];
                    // The bind is kept and shown only for sensor codes 0x03 or 0x09 or for a wired
                    // zone. Otherwise it is hidden and reset to 0.
                    if ((data[11] == 0x03 || conf.zonasPorFio > 0) || data[11] == 0x09)
                    {
                        conf.zonasBind_Visible = true;
                    }
                    else
                    {
                        conf.zonasBind_Visible = false;
                        conf.zonasBind = 0;
                    }
                }
                else
                {
                    conf.zonasBind_Visible = false;
                    conf.zonasBind               = 0;
                }

                if (data.Length > 33)
                {
                    conf.zonasPIRSmart = ((data[33] & (1 << 1)) != 0 ? true : false);
                    conf.zonasSempreArmado = ((data[33] & (1 << 2)) != 0 ? true : false);
                }

                // Both option panels are hidden first, so at most one is shown again below, and
                // neither when there is no options byte.
                conf.PIROptionsSetVisible(false);
                conf.MAGOptionsSetVisible(false);
                // An options byte of 255, or a reply too short to hold one, means the zone has no
                // options. Then Set_Zonas won't append the byte.
                if (data.Length > 34 && data[34] != 255)
                {
                    if (data[11] == 0x01)
                    {
                        ParamZonas.zonasIsCompatiblePIROptions = true;
                        conf.zonasMAGDisparos = (data[34] >> 4) & 0x03;
                        conf.zonasMAGJanela   = (data[34] >> 2) & 0x03;
                        // Low bits 0 mean never-sleep. Otherwise inactivity is the low bits minus
                        // 1, so 0x9D yields inactivity 0.
                        conf.zonasMAGNeverSleep = ((data[34] & 0x03) == 0);
                        // The MAG always-armed value uses the same data[33] bit 2 as
                        // zonasSempreArmado, and Set_Zonas picks between the two by sensor code.
                        conf.zonasMAGSempreArmado = ((data[33] & (1 << 2)) != 0 ? true : false);

                        if (!conf.zonasMAGNeverSleep)
                        {
                            conf.zonasMAGInatividade = ((data[34] & 0x03) - 1); 
                        }
                        else
                            conf.zonasMAGInatividade = 0;
                        
                        conf.MAGOptionsSetVisible (true);
                    }
                    else if (data[11] == 0x03)
                    {
                        ParamZonas.zonasIsCompatiblePIROptions = true;
                        conf.zonasPIRSensibilidade = (data[34] >> 6) & 0x03;
                        conf.zonasPIRDisparos = (data[34] >> 4) & 0x03;
                        conf.zonasPIRJanela = (data[34] >> 2) & 0x03;
                        conf.zonasPIRNeverSleep = ((data[34] & 0x03) == 0);

                        if (!conf.zonasPIRNeverSleep)
                        {
                            conf.zonasPIRInatividade = ((data[34] & 0x03) - 1); //Tempo real da inatividade (0 = 0 seg | 1 = 15 seg | etc).
                        }
                        else
                            conf.zonasPIRInatividade = 0;

                        conf.PIROptionsSetVisible(true);
                    }
                    else
                        ParamZonas.zonasIsCompatiblePIROptions = false;
                }
                else
                {
                    ParamZonas.zonasIsCompatiblePIROptions = false;
                }

                

                // The zone captured at entry is restored, and it is also the index used for the
                // battery and RSSI lookup.
                conf.zonasID = zonaSelecionada;
                if (!AlimentaInfoBatRssi(zonaSelecionada, conf))
                    return false;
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
        /// Picks the ZoneJson page from the zone index and sets the battery and both RSSI readings.
        /// An index outside 0–127 changes nothing and still returns true.
        /// </summary>
        private static bool AlimentaInfoBatRssi(int ZonasID, Configurador conf)
        {
            try
            {
                int rssi;
                if (ZonasID >= 0 && ZonasID < 32)
                {
                    conf.zonasBateriaPB = Convert.ToInt32(ZoneJson0["battery"][ZonasID]);
                    conf.zonasBateriaNivel = string.Format("{0} %", ZoneJson0["battery"][ZonasID]);

                    rssi = Convert.ToInt32(ZoneJson0["rssi_rx"][ZonasID]);
                    // A positive reading of 75 shows as "-75 dBm". Zero or a negative reading
                    // shows as "- dBm".
                    conf.zonasRssiRx = string.Format("-{0} dBm", rssi > 0 ? rssi.ToString() : "");

                    rssi = Convert.ToInt32(ZoneJson0["rssi_tx"][ZonasID]);
                    conf.zonasRssiTx = string.Format("-{0} dBm", rssi > 0 ? rssi.ToString() : "");
                }
                else if (ZonasID >= 32 && ZonasID < 64)
                {
                    conf.zonasBateriaPB = Convert.ToInt32(ZoneJson1["battery"][ZonasID - 32]);
                    conf.zonasBateriaNivel = string.Format("{0} %", ZoneJson1["battery"][ZonasID - 32]);

                    rssi = Convert.ToInt32(ZoneJson1["rssi_rx"][ZonasID - 32]);
                    conf.zonasRssiRx = string.Format("-{0} dBm", rssi > 0 ? rssi.ToString() : "");

                    rssi = Convert.ToInt32(ZoneJson1["rssi_tx"][ZonasID - 32]);
                    conf.zonasRssiTx = string.Format("-{0} dBm", rssi > 0 ? rssi.ToString() : "");
                }
                else if (ZonasID >= 64 && ZonasID < 96)
                {
                    conf.zonasBateriaPB = Convert.ToInt32(ZoneJson2["battery"][ZonasID - 64]);
                    conf.zonasBateriaNivel = string.Format("{0} %", ZoneJson2["battery"][ZonasID - 64]);

                    rssi = Convert.ToInt32(ZoneJson2["rssi_rx"][ZonasID - 64]);
                    conf.zonasRssiRx = string.Format("-{0} dBm", rssi > 0 ? rssi.ToString() : "");

                    rssi = Convert.ToInt32(ZoneJson2["rssi_tx"][ZonasID - 64]);
                    conf.zonasRssiTx = string.Format("-{0} dBm", rssi > 0 ? rssi.ToString() : "");
                }
                else if (ZonasID >= 96 && ZonasID < 128)
                {
                    conf.zonasBateriaPB = Convert.ToInt32(ZoneJson3["battery"][ZonasID - 96]);
                    conf.zonasBateriaNivel = string.Format("{0} %", ZoneJson3["battery"][ZonasID - 96]);

                    rssi = Convert.ToInt32(ZoneJson3["rssi_rx"][ZonasID - 96]);
                    conf.zonasRssiRx = string.Format("-{0} dBm", rssi > 0 ? rssi.ToString() : "");

                    rssi = Convert.ToInt32(ZoneJson3["rssi_tx"][ZonasID - 96]);
                    conf.zonasRssiTx = string.Format("-{0} dBm", rssi > 0 ? rssi.ToString() : "");
                }
                return true;
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha das informações recebidas da central ", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Always reports success, for any conf, without reading a single field.
        /// </summary>
        public static bool Consiste_Campos(Configurador conf)
        {
            return true;
        }
    }
}
