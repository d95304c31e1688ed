/*
 * Builds command frames for user records on the central and loads the reply back into the
 * configuration screen. Most builders assemble a byte list with the command, subcommand, a length
 * byte, four zeros, the user number and three password bytes, then any payload, and pass it to
 * Utils.Comandos.MontaPacoteGetSet. Rec_Usuarios_Param stores the raw GET reply in
 * Param.usuRespGet and copies its fields into the Configurador. Set_Usuarios then compares the
 * Param values against that stored reply and sends only the fields that changed, each marked by a
 * bit in the flag bytes at indexes 11 to 13, so a GET reply must be handled before a SET is built.
 * inicializaUsuarios fetches the user name list over HTTP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Windows.Forms;
using ConfigCentral.Utils;


namespace ConfigCentral.Controller
{
    /// <summary>
    /// Every member is static: frame builders that return byte arrays, helpers that set check,
    /// enable and text fields on a Configurador, and the nested Param store that Set_Usuarios and
    /// usuFuncBtState read.
    /// </summary>
    class Usuarios
    {
        #region Usuarios comando 130 GET Comand

        /// <summary>
        /// 
        /// Para executar o comando a central deve estar conectada e autenticada
        /// este comando retorna dos parâmetros gerais de um usuário pode ser: 
        /// User ID de acordo com o número de usuários disponíveis, 
        /// Status do usuário,
        /// Tipo do usuário,
        /// Tag do usuário, 
        /// Nome do usuário com até 16 caracteres.
        /// 
        /// 0:       byte 0x82(130) = 10000010            
        /// 1:       byte 0x00
        /// 2:       byte 0x02
        /// 3-6:     byte 0x00
        /// 7-10:    byte 0x00 0x00 0x00 0x00
        /// 11:      byte Senha 1 último dig. + 0x30(48)
        /// 12:      byte Senha 1 penúltimo dig. + 0x30(48)
        /// 13:      byte Senha 1 antepenúltimo dig. + 0x30(48)
        /// 14:      byte json.UserID  (Não é usado quando o privilegio é Instalador!)
        /// </summary>
        /// <returns>retorna um frame para geração no formato CCU</returns>
        public static byte[] Get_Usuarios(int usuario, string senha)
        {
            try
            {
                // The parsed value is discarded; the call only rejects a password that is not an
                // integer, such as "12a4" or one too long for an int. The FormatException or
                // OverflowException lands in the catch, so the caller gets an empty frame.
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                // The length covers the three password bytes (a 4-digit password is padded with
                // F) plus the one user-ID byte: 4.
                byte lenSenha = 3 + 1;

                // Built layout by list index: 0 command, 1 subcommand (0x00 here), 2 data length,
                // 3 to 6 zero, 7 user number, 8 to 10 password bytes. The length counts everything
                // after index 6: 11 - 7 = 4, which is the fixed lenSenha.
                comando.Add(0x82);
                comando.Add(0x00);
                comando.Add(lenSenha);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                // The cast keeps only the low 8 bits, so user 256 would be sent as 0.
                comando.Add((byte)usuario);
                // Each call returns one password byte, selected by the index 1, 2 or 3. The three
                // calls must stay in this order, because the receiver reads them by position.
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                // The bare command list is handed to MontaPacoteGetSet, and its array is what the
                // caller sends.
                return Utils.Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                // Any failure is logged, shown to the user, and turned into a zero-length array.
                // Callers must check Length before sending.
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }
        #endregion 130 GET Comand



        #region Usuarios comando 136 GET Check Parms

        /// <summary>
        /// 
        /// Para executar o comando a central deve estar conectada e autenticada
        /// este comando retorna dos parâmetros gerais de um usuário pode ser: 
        /// User ID de acordo com o número de usuários disponíveis, 
        /// Status do usuário,
        /// Tipo do usuário,
        /// Tag do usuário, 
        /// Nome do usuário com até 16 caracteres.
        /// 
        /// 0:       byte 0x88(136) = 10001000            
        /// 1:       byte 0x00
        /// 2:       byte 0x02
        /// 3-6:     byte 0x00
        /// 7-10:    byte 0x00 0x00 0x00 0x00
        /// 11:      byte Senha 1 último dig. + 0x30(48)
        /// 12:      byte Senha 1 penúltimo dig. + 0x30(48)
        /// 13:      byte Senha 1 antepenúltimo dig. + 0x30(48)
        /// </summary>
        /// <returns>retorna um frame para geração no formato CCU</returns>
        public static byte[] Get_UsuariosCheck(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                // This frame has no user byte, so only the three password bytes count: 3.
                byte lenSenha = 3;

                // This frame has no user number, so the password bytes start at index 7 and the
                // total list is 10 bytes long.
                comando.Add(0x88);
                comando.Add(0x00);
                comando.Add(lenSenha);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                // With no user byte, lenSenha (3) again equals the list count minus the 7 prefix
                // bytes.
                return Utils.Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }
        #endregion 136 GET Check Parms

        #region Usuarios comando 130 SET Comand

        /// <summary>
        /// 
        /// Para executar o comando a central deve estar conectada e autenticada
        /// este comando Grava os parâmetros de um usuário especifico 
        /// Exceto os parâmetros: 
        /// User ID de acordo com o número de usuários disponíveis, 
        /// Tag do usuário, 
        /// Nome do usuário com até 16 caractere.
        /// 
        /// 0:       byte 0x82(130) = 10000010
        /// 1:       byte 0x01
        /// 2:       byte 0x19(25)
        /// 3-6:     byte 0x00 0x00 0x00 0x00
        /// 7-10:    byte 0x00 0x00 0x00 0x00
        /// 11:      Parametros a serem executados no usuário(escrita) depende do próximo byte
        /// 12:      Indica a forma de manipula os próximos bytes
        /// 11:      byte Senha 1 último dig. + 0x30(48)
        /// 12:      byte Senha 1 penúltimo dig. + 0x30(48)
        /// 13:      byte Senha 1 antepenúltimo dig. + 0x30(48)
        /// 
        /// </summary>
        /// <returns>retorna um frame para geração no formato CCU</returns>
        public static byte[] Set_Usuarios(int usuario, string senha)
        {
            try
            {
                // Scratch values reused per block. tmp usually holds the value being written. tmp2
                // to tmp8 hold old values from the stored GET reply, or the nibble pieces of the
                // new value. diff holds a changed-bits mask.
                int tmp = 0;
                int tmp2 = 0;
                int tmp3 = 0;
                int tmp4 = 0;
                int tmp5 = 0;
                int tmp6 = 0;
                int tmp7 = 0;
                int tmp8 = 0;
                int diff = 0;

                // Used only to read the old 16-byte name out of Param.usuRespGet for comparison.
                ASCIIEncoding encodASCII = new ASCIIEncoding();

                // Rejects a non-numeric login password before anything is built. The same happens
                // when Param.usuRespGet is null, because the first index into it throws into the
                // catch. A GET reply must have been received first.
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                // Subcommand 0x01 marks a write. The length byte at index 2 starts at zero and is
                // patched at the end once the variable payload is known.
                comando.Add(0x82);
                comando.Add(0x01);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add((byte)usuario);
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));
                // Indexes 11 to 14 are flag bytes. Each changed field ORs its bit into them and
                // appends its bytes in flag order. The receiver can only tell which bytes follow
                // from these bits, so the append order below must match the bit order. Index 14 is
                // never set here.
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);

                //PARTICOES - USER F0 F1 F2 F3 F4
                //Atribui o valor das partições a serem escritas 
                tmp = 0;

                // Partition n sets bit n-1. For example, partitions 1 and 3 checked give 0x05.
                if (Param.usuPart_p1) tmp |= 0x01;
                if (Param.usuPart_p2) tmp |= 0x02;
                if (Param.usuPart_p3) tmp |= 0x04;
                if (Param.usuPart_p4) tmp |= 0x08;
                if (Param.usuPart_p5) tmp |= 0x10;
                if (Param.usuPart_p6) tmp |= 0x20;
                if (Param.usuPart_p7) tmp |= 0x40;
                if (Param.usuPart_p8) tmp |= 0x80;

                // Byte 8 of the stored reply is the partition byte that Rec_Usuarios_Param
                // decoded. If it is unchanged, nothing is appended and flag bit 0x01 stays clear.
                if (Param.usuRespGet[8] == tmp)
                {
                    comando[11] |= 0x00;
                }
                else
                {
                    comando[11] |= 0x01;
                    // 0xFF is placed ahead of the value, in the same slot where the button-group
                    // blocks below put their changed-bit mask, so all eight partition bits are
                    // covered.
                    comando.Add(0xFF);
                    comando.Add((byte)tmp);
                }
                //PERMISSOES - USER F6 F7
                //Atribui o valor das Premissões a serem escritas 
                tmp = 0;

                // The bit order matches usuPermChecked indexes 0 to 7 and the decode of byte 9 in
                // Rec_Usuarios_Param. Unlike partitions, permissions are sent as a single byte
                // with no leading mask.
                if (Param.usuPermArm) tmp |= 0x01;
                if (Param.usuPermDes) tmp |= 0x02;
                if (Param.usuPermPan) tmp |= 0x04;
                if (Param.usuPermByp) tmp |= 0x08;
                if (Param.usuPermPgm1) tmp |= 0x10;
                if (Param.usuPermPgm2) tmp |= 0x20;
                if (Param.usuPermPgm3) tmp |= 0x40;
                if (Param.usuPermPgm4) tmp |= 0x80;

                if (Param.usuRespGet[9] == tmp)
                {
                    comando[11] |= 0x00;
                }
                else
                {
                    comando[11] |= 0x02;
                    comando.Add((byte)tmp);
                }
                //PRIVILEGES - USER F8
                //Atribui o valor dos privilegios e 3 bits menos significativos do usuRemoto a serem escritos 
                tmp = 0;
                tmp2 = 0;

                // Only the low 3 bits of stored byte 10 are compared with the new privilege. The
                // high nibble of that byte is the remote type. For example, 0x21 gives tmp2 = 1,
                // so privilege 1 counts as unchanged.
                tmp = Param.usuPrivilegio;

                for (int i = 0; i < 3; i++)
                    if ((Param.usuRespGet[10] & (1 << i)) != 0)
                        tmp2 |= (1 << i);

                if (tmp2 == tmp)
                {
                    comando[11] |= 0x00;
                    // When the privilege is unchanged, tmp is zeroed. If only an unpair is
                    // requested, the byte appended below is 0.
                    tmp = 0;
                }
                else
                    comando[11] |= 0x04;


                // An unpair request sets flag 0x08, and that flag also forces the privilege byte
                // slot to be present.
                if (Param.usuDesparear)
                    comando[11] |= 0x08;

                // Flags 0x04 and 0x08 share one appended byte, so it is written once when either
                // flag is set.
                if ((comando[11] & 0x04) != 0 || (comando[11] & 0x08) != 0)
                    comando.Add((byte)tmp);

                //Comunicador - Indica a necessidade de desparear o usuRemoto - Debaixo de tmp
                if (Param.usuDesparear)
                {
                    // Three zero bytes occupy the 24-bit remote ID slot, under flag 0x10. The
                    // request flag is cleared here, so the unpair is sent in this one frame only;
                    // a later call will not repeat it unless usuDesparear is set again.
                    comando.Add(0x00);
                    comando.Add(0x00);
                    comando.Add(0x00);
                    comando[11] |= 0x10;
                    Param.usuDesparear = false;
                }

                // A new password is sent only when it has 4 to 6 characters. An empty or
                // out-of-range entry is skipped silently and leaves the stored password unchanged.
                // A null usuSenha throws and lands in the catch.
                if (Param.usuSenha.Length >= 4 && Param.usuSenha.Length <= 6)
                {
                    string strPass = Param.usuSenha;
                    comando.Add(Utils.Utils.RetornaByteSenha(1, strPass));
                    comando.Add(Utils.Utils.RetornaByteSenha(2, strPass));
                    comando.Add(Utils.Utils.RetornaByteSenha(3, strPass));
                    comando[11] |= 0x20;
                }

                //FuncButton0
                tmp = 0;

                // Byte 17 packs two 4-bit function codes: button 0 in the low nibble and button 1
                // in the high nibble. tmp4 ends as the new low nibble. It keeps its initial 0 when
                // usuFuncBot0 has no low bits set.
                for (int i = 0; i < 4; i++)
                {
                    if ((Param.usuFuncBot0 & (1 << i)) != 0)
                    {
                        tmp |= (1 << i);
                        tmp4 = tmp;
                    }
                }
                tmp3 = 0;

                // Shifting usuFuncBot1 left by 4 and testing bits 4 to 7 keeps the new high nibble
                // in place in tmp3, not shifted down. Bits of usuFuncBot1 above its low nibble are
                // dropped.
                for (int i = 4; i < 8; i++)
                {
                    if (((Param.usuFuncBot1 << 4) & (1 << i)) != 0)
                    {
                        tmp |= (1 << i);
                        tmp3 |= (1 << i);
                    }
                }

                // The stored byte 17 is split the same way: tmp5 gets the low nibble, and tmp2
                // gets the high nibble left in place, so each compares directly with tmp4 and
                // tmp3.
                tmp5 = 0;
                for (int i = 0; i < 4; i++)
                    if ((Param.usuRespGet[17] & (1 << i)) != 0)
                        tmp5 |= (1 << i);

                tmp2 = 0;
                for (int i = 4; i < 8; i++)
                    if ((Param.usuRespGet[17] & (1 << i)) != 0)
                        tmp2 |= (1 << i);

                // Example: usuFuncBot0 = 3 and usuFuncBot1 = 5 give tmp = 0x53. With a stored
                // 0x13, the low nibbles match (3 = 3) but 0x50 differs from 0x10, so only flag
                // 0x80 is set.
                if (tmp5 != tmp4)
                    comando[11] |= 0x40;

                if (tmp2 != tmp3)
                    comando[11] |= 0x80;

                // Even if only one nibble changed, the whole new byte is appended once, carrying
                // both codes.
                if ((comando[11] & 0x40) != 0 || (comando[11] & 0x80) != 0)
                {
                    comando.Add((byte)tmp);
                }

                //FuncButton1
                tmp = 0;
                tmp2 = 0;
                tmp3 = 0;
                tmp4 = 0;

                for (int i = 0; i < 4; i++)
                {
                    if ((Param.usuFuncBot2 & (1 << i)) != 0)
                        tmp |= (1 << i);

                    // This assignment runs on every pass, so after the loop tmp4 equals the new
                    // low nibble of byte 18.
                    tmp4 = tmp;
                }
                for (int i = 4; i < 8; i++)
                {
                    if (((Param.usuFuncBot3 << 4) & (1 << i)) != 0)
                    {
                        tmp |= (1 << i);
                        tmp3 |= (1 << i);
                    }
                }

                tmp5 = 0;
                for (int i = 0; i < 4; i++)
                    if ((Param.usuRespGet[18] & (1 << i)) != 0)
                        tmp5 |= (1 << i);

                tmp2 = 0;
                for (int i = 4; i < 8; i++)
                    if ((Param.usuRespGet[18] & (1 << i)) != 0)
                        tmp2 |= (1 << i);

                // The same nibble comparison as for byte 17, but against stored byte 18, with the
                // flags placed in the second flag byte (0x01 low, 0x02 high).
                if (tmp5 != tmp4)
                    comando[12] |= 0x01;

                if (tmp2 != tmp3)
                    comando[12] |= 0x02;

                if ((comando[12] & 0x01) != 0 || (comando[12] & 0x02) != 0)
                    comando.Add((byte)tmp);


                //Button Groups
                tmp = 0;
                tmp2 = 0;
                tmp3 = 0;
                tmp4 = 0;
                tmp5 = 0;
                tmp6 = 0;
                tmp7 = 0;
                tmp8 = 0;
                // Each button has an 8-bit partition group: bit i is partition i+1, read back from
                // the Param fields through usuFuncBtState. tmp to tmp4 are the new groups for Bt0
                // to Bt3.
                for (int i = 0; i < 8; i++)
                {
                    if (usuFuncBtState("Bt0", i)) tmp |= (byte)(1 << i);
                    if (usuFuncBtState("Bt1", i)) tmp2 |= (byte)(1 << i);
                    if (usuFuncBtState("Bt2", i)) tmp3 |= (byte)(1 << i);
                    if (usuFuncBtState("Bt3", i)) tmp4 |= (byte)(1 << i);
                }
                // tmp5 to tmp8 copy the stored group bytes 19 to 22, one for each button in the
                // same order.
                for (int i = 0; i < 8; i++)
                {
                    if ((Param.usuRespGet[19] & (1 << i)) != 0) tmp5 |= (1 << i);
                    if ((Param.usuRespGet[20] & (1 << i)) != 0) tmp6 |= (1 << i);
                    if ((Param.usuRespGet[21] & (1 << i)) != 0) tmp7 |= (1 << i);
                    if ((Param.usuRespGet[22] & (1 << i)) != 0) tmp8 |= (1 << i);
                }
                // A changed group appends two bytes: the mask of bits that differ, then the full
                // new value. Example: stored 0x05 and new 0x07 give mask 0x02 and value 0x07, with
                // flag 0x04.
                if ((byte)(tmp5 & 0xFF) != (byte)(0xFF & tmp))
                {
                    diff = 0;
                    for (int i = 0; i < 8; i++)
                        if (((byte)tmp5 & (1 << i)) != 0 != (((byte)tmp & (1 << i)) != 0))
                            diff |= (byte)(1 << i);

                    comando.Add((byte)diff);
                    comando.Add((byte)tmp);
                    comando[12] |= 0x04;
                }

                // Button 1 group, compared with stored byte 20; flag 0x08.
                if ((byte)(tmp6 & 0xFF) != (byte)(0xFF & tmp2))
                {
                    diff = 0;
                    for (int i = 0; i < 8; i++)
                        if (((byte)tmp6 & (1 << i)) != 0 != (((byte)tmp2 & (1 << i)) != 0))
                            diff |= (byte)(1 << i);

                    comando.Add((byte)diff);
                    comando.Add((byte)tmp2);
                    comando[12] |= 0x08;
                }

                // Button 2 group, compared with stored byte 21; flag 0x10.
                if ((byte)(tmp7 & 0xFF) != (byte)(0xFF & tmp3))
                {
                    diff = 0;
                    for (int i = 0; i < 8; i++)
                        if (((byte)tmp7 & (1 << i)) != 0 != (((byte)tmp3 & (1 << i)) != 0))
                            diff |= (byte)(1 << i);

                    comando.Add((byte)diff);
                    comando.Add((byte)tmp3);
                    comando[12] |= 0x10;
                }

                // Button 3 group, compared with stored byte 22; flag 0x20.
                if ((byte)(tmp8 & 0xFF) != (byte)(0xFF & tmp4))
                {
                    diff = 0;
                    for (int i = 0; i < 8; i++)
                        if (((byte)tmp8 & (1 << i)) != 0 != (((byte)tmp4 & (1 << i)) != 0))
                            diff |= (byte)(1 << i);

                    comando.Add((byte)diff);
                    comando.Add((byte)tmp4);
                    comando[12] |= 0x20;
                }

                //Nome usuRemoto
                string s = encodASCII.GetString(Param.usuRespGet, 23, 16).Replace("\0", "");
                // The stored name is taken from bytes 23 to 38 with NUL padding removed, so "ANA"
                // padded with zeros equals the text "ANA" and nothing is sent.
                if (s != Param.usuNome)
                {
                    byte[] usuNm = System.Text.Encoding.ASCII.GetBytes(Param.usuNome);
                    comando.AddRange(usuNm);
                    // A name shorter than 16 ASCII bytes is zero-filled to exactly 16. A name of
                    // 16 bytes or more gets no padding.
                    if (usuNm.Length < 16)
                    {
                        comando.AddRange(new byte[16 - usuNm.Length]);
                    }

                    comando[12] |= 0x40;
                }

                // Restrições de horário FE11 - 41 42
                if (Param.usuRespGet.Length > 39)
                {
                    byte[] data2 = new byte[2];

                    // The hour is read from characters 0 to 1 and the minute from characters 3 to
                    // 4. For example, "08:30" gives bytes 8 and 30. A shorter string throws into
                    // the catch. The start time is compared with stored bytes 39 and 40 under flag
                    // 0x80.
                    data2[0] = (byte)(Convert.ToInt32(Param.usuStartTime.Substring(0, 2)) & 0xFF);
                    data2[1] = (byte)(Convert.ToInt32(Param.usuStartTime.Substring(3, 2)) & 0xFF);
                    if ((Param.usuRespGet[39] != data2[0]) || (Param.usuRespGet[40] != data2[1]))
                    {
                        comando.Add(data2[0]);
                        comando.Add(data2[1]);
                        comando[12] |= 0x80;
                    }
                    // The stop time goes through the same parse, is compared with stored bytes 41
                    // and 42, and is flagged in the third flag byte (0x01).
                    data2[0] = (byte)(Convert.ToInt32(Param.usuStopTime.Substring(0, 2)) & 0xFF);
                    data2[1] = (byte)(Convert.ToInt32(Param.usuStopTime.Substring(3, 2)) & 0xFF);
                    if ((Param.usuRespGet[41] != data2[0]) || (Param.usuRespGet[42] != data2[1]))
                    {
                        comando.Add(data2[0]);
                        comando.Add(data2[1]);
                        comando[13] |= 0x01;
                    }

                    // Weekdays 0 to 6 map to bits 0 to 6. Bit 7 is never set, and the result is
                    // compared with stored byte 43 under flag 0x02.
                    tmp = 0;
                    if (Param.usuWeekday_0) tmp |= 0x01;
                    if (Param.usuWeekday_1) tmp |= 0x02;
                    if (Param.usuWeekday_2) tmp |= 0x04;
                    if (Param.usuWeekday_3) tmp |= 0x08;
                    if (Param.usuWeekday_4) tmp |= 0x10;
                    if (Param.usuWeekday_5) tmp |= 0x20;
                    if (Param.usuWeekday_6) tmp |= 0x40;

                    if ((Param.usuRespGet[43]) != tmp)
                    {
                        comando.Add((byte)tmp);
                        comando[13] |= 0x02;
                    }
                }
                // Permissao modo coerção
                if (usuario != 1 && Param.usuRespGet.Length > 44)
                {
                    tmp = 0;
                    if (Param.usuPermDuress) tmp |= 0x01;
                    if (tmp != Param.usuRespGet[44])
                    {
                        comando[13] |= 0x04;
                        comando.Add((byte)tmp);
                    }
                }

                // The length is the number of bytes after the 7-byte prefix. With no changes the
                // list has 15 bytes, so the length is 8: the user byte, three password bytes and
                // four flag bytes.
                comando[2] = (byte)(comando.Count() - 7);//nDatabytes

                return Utils.Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                // Any exception, including one from a missing stored reply or a badly formed time
                // string, yields an empty frame after logging and a message box.
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }
        #endregion 130 SET Comand

        #region Usuarios comando 137 SET Pairing

        /// <summary>
        /// 
        /// Para executar o comando a central deve estar conectada e autenticada
        /// este comando manda a central entrar no modo pareamento o usuario  
        /// 
        /// 0:       byte 0x82(130) = 10000010            
        /// 1:       byte 0x02
        /// 2:       byte 0x02
        /// 3-6:     byte 0x00 0x00 0x00 0x00
        /// 7-10:    byte 0x00 0x00 0x00 0x00
        /// 11:      byte Senha 1 último dig. + 0x30(48)
        /// 12:      byte Senha 1 penúltimo dig. + 0x30(48)
        /// 13:      byte Senha 1 antepenúltimo dig. + 0x30(48)
        /// 14:      byte json.UserID  -  
        /// </summary>
        /// <returns>retorna um frame para geração no formato CCU</returns>


        public static byte[] Parear_Usuarios(int usuario, string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                // Subcommand 0x02 with the usual user and password bytes and no payload. The
                // computed length is 11 - 7 = 4.
                comando.Add(0x82);
                comando.Add(0x02);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add((byte)usuario);
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                comando[2] = (byte)(comando.Count() - 7);//nDatabytes

                return Utils.Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }
        #endregion 137 SET Pairing

        #region Usuarios comando 138 SET resetar Usuario em particular

        /// <summary>
        /// 
        /// Para executar o comando a central deve estar conectada e autenticada
        /// este comando Reseta o Uusário selecionado 1-8
        /// 
        /// 0:       byte 0x82(130) = 10000010            
        /// 1:       byte 0x04
        /// 2:       byte 0x02
        /// 3-6:     byte 0x00 0x00 0x00 0x00
        /// 7-10:    byte 0x00 0x00 0x00 0x00
        /// 11:      byte Senha 1 último dig. + 0x30(48)
        /// 12:      byte Senha 1 penúltimo dig. + 0x30(48)
        /// 13:      byte Senha 1 antepenúltimo dig. + 0x30(48)
        /// 14:      byte json.UserID  -  
        /// </summary>
        /// <returns>retorna um frame para geração no formato CCU</returns>
        public static byte[] Usuarios_ResetOne(int usuario, string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                comando.Add(0x82);
                // Subcommand 0x04 targets the single user in index 7. This builder returns null on
                // failure, unlike the GET and SET builders, which return an empty array.
                comando.Add(0x04);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add((byte)usuario);
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                comando[2] = (byte)(comando.Count() - 7);//nDatabytes

                return Utils.Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
        #endregion 138 SET resetar Usuario em particular

        #region Usuarios comando 139 SET resetAll Usuarios

        /// <summary>
        /// 
        /// Para executar o comando a central deve estar conectada e autenticada
        /// este comando Reseta todos os Uusários
        /// 
        /// 0:       byte 0x82(130) = 10000010            
        /// 1:       byte 0x05
        /// 2:       byte 0x02
        /// 3-6:     byte 0x00 0x00 0x00 0x00
        /// 7-10:    byte 0x00 0x00 0x00 0x00
        /// 11:      byte Senha 1 último dig. + 0x30(48)
        /// 12:      byte Senha 1 penúltimo dig. + 0x30(48)
        /// 13:      byte Senha 1 antepenúltimo dig. + 0x30(48)
        /// 
        /// </summary>
        /// <returns>retorna um frame para geração no formato CCU</returns>
        public static byte[] Usuarios_ResetAll(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> comando = new List<byte>();

                comando.Add(0x82);
                // Subcommand 0x05 sends user number 0. On failure it also returns null rather than
                // an empty array.
                comando.Add(0x05);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));

                comando[2] = (byte)(comando.Count() - 7);//nDatabytes

                return Utils.Comandos.MontaPacoteGetSet(comando);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
        #endregion 139 SET resetAll Usuarios

        #region ---> Codigos referente ao comando 130 utilizado pelo backup 

        //Usado pelo backup
        public static byte[] Set_UsuariosBck(Configurador conf, int usuario, string senha, byte[] data, string usuprivilege, bool elemesmo)
        {
            // The list is declared outside the try so that the catch and the code after it can
            // still use what was built before a failure.
            List<byte> comando = new List<byte>();
            try
            {
                // Same write header as Set_Usuarios. Here the payload is copied from data, a
                // record laid out like the GET reply, instead of being compared field by field.
                comando.Add(0x82);
                comando.Add(0x01);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add((byte)usuario);
                comando.Add(Utils.Utils.RetornaByteSenha(1, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(2, senha));
                comando.Add(Utils.Utils.RetornaByteSenha(3, senha));
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00);

                #region privilegio manipulacao
                // Only the "Mestre" privilege text restores partitions, permissions, privilege and
                // remote ID. For any other text, only the password and name below are written.
                if (usuprivilege == "Mestre")
                {
                    // The partition byte data[8] is sent with a leading 0xFF, matching the layout
                    // that Set_Usuarios uses under flag 0x01.
                    comando.Add(0xFF);
                    comando.Add(data[8]);//particoes
                    comando[11] |= 0x01;

                    comando.Add(data[9]);//perm
                    comando[11] |= 0x02;

                    comando.Add(data[10]);//privilegio
                    // Flag 0x04 is set only when elemesmo is false. Flag 0x08 is always set, which
                    // keeps the data[10] byte slot present either way.
                    if (elemesmo == false)
                    { comando[11] |= 0x04; }
                    comando[11] |= 0x08;

                    // The three remote ID bytes 11 to 13 are copied verbatim under flag 0x10.
                    comando.Add(data[11]);
                    comando.Add(data[12]);
                    comando.Add(data[13]);//remote id
                    comando[11] |= 0x10;//rem id
                }
                #endregion


                // The stored password bytes 14 to 16 are always written, whatever the privilege.
                comando.Add(data[14]);
                comando.Add(data[15]);
                comando.Add(data[16]);
                comando[11] |= 0x20;//senha bclear to 0

                #region Funcbutton manipulacao
                if (usuprivilege == "Mestre")
                {
                    // Function bytes 17 and 18 are sent whole. Both nibble flags are set for each,
                    // so the receiver applies both codes.
                    comando.Add(data[17]);//funcbt
                    comando[11] |= 0x40;
                    comando[11] |= 0x80;

                    comando.Add(data[18]);//funcbt
                    comando[12] |= 0x01;
                    comando[12] |= 0x02;
                    
                    // Each button group is sent as a 0xFF mask followed by the stored byte, so all
                    // eight partition bits are replaced.
                    comando.Add(0xFF);//btx
                    comando.Add(data[19]);
                    comando[12] |= 0x04;

                    comando.Add(0xFF);//btx
                    comando.Add(data[20]);
                    comando[12] |= 0x08;

                    comando.Add(0xFF);//btx
                    comando.Add(data[21]);
                    comando[12] |= 0x10;

                    comando.Add(0xFF);//btx
                    comando.Add(data[22]);
                    comando[12] |= 0x20;

                }
                #endregion

                // All 16 name bytes are copied verbatim, including any NUL padding, and flag 0x40
                // is always set.
                for (int i = 0; i < 16; i++)
                {
                    comando.Add(data[23 + i]);
                }
                comando[12] |= 0x40;

                if (usuprivilege == "Mestre")
                {

                    // The start time, stop time and weekday bytes 39 to 43 are copied for "Mestre"
                    // only. Unlike Set_Usuarios, no duress byte is written.
                    comando.Add(data[39]);
                    comando.Add(data[40]);
                    comando[12] |= 0x80;
                    comando.Add(data[41]);
                    comando.Add(data[42]);
                    comando[13] |= 0x01;

                    comando.Add(data[43]);
                    comando[13] |= 0x02;

                }

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Only a failure before index 11 exists returns an empty frame. A later failure,
                // such as a data array shorter than 44 bytes, falls through, and the bytes and
                // flags built so far are still packed and sent.
                if (comando.Count() < 12) return new byte[0];
            }

            // The length is set after the try, from whatever was appended, using the same
            // count-minus-7 rule.
            comando[2] = (byte)(comando.Count() - 7);
            return Utils.Comandos.MontaPacoteGetSet(comando);
        }

        #endregion


        #region Funcoes Usuarios

        #region Inicializa Usuarios
        public static void inicializaUsuarios(Configurador conf, bool resetIndex)
        {
            #region --> comando web 
            // User settings userGETCommand
            Utils.Utils.Log("Buscando json dos usuários");

            //Salva o ultimo ID do usuário para restabelecer após a atualização!
            int usuarioSelecionado = conf.usuariosID;

            // Each page holds 32 names, and the division truncates. For example, 64 users give 2
            // pages, while 40 users give 1 page, so users 33 to 40 are not listed.
            int pagesCount = conf.CentralParameters.UsersNumber / 32;
            JObject[] jsonUsuArray = new JObject[pagesCount];

            for (int i = 0; i < pagesCount; i++)
            {
                // One HTTP GET per page. A request failure or a non-OK status throws out of this
                // method to the caller, and Init_Load catches it there.
                string urlStatus = string.Format("http://{0}/user.json?page={1}", conf.ipAddress, i);
                WebRequest request = WebRequest.Create(urlStatus);
                using (WebResponse response = request.GetResponse())
                {
                    if (((HttpWebResponse)response).StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception("Failed HTTP request");
                    }

                    using (Stream stream = response.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        try
                        {
                            string content = reader.ReadToEnd();
                            // For the listed model with firmware below 519, the body is wrapped as
                            // {"names": ...}, so that every page can be read through the same
                            // "names" key below.
                            if (conf.geralFwVersion < 519 && conf.geralModelo == "CWR-32")
                            {
                                content = "{" + string.Format("\"names\":{0}", content) + "}";
                            }
                            jsonUsuArray[i] = JObject.Parse(content);
                        }
                        catch (Exception)
                        {
                            // A parse failure stops the whole refresh before the list is cleared,
                            // so the previous entries and selection stay as they were.
                            MessageBox.Show("Falha ao processar resposta da central", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }
            }

            // The list is cleared only after all pages have parsed, so a failed page never leaves
            // a half-filled list.
            conf.usuariosIDClear = 0;
            for (int i = 0; i < 32 * pagesCount; i++)
            {
                // User i+1 is read from page i / 32 at position i % 32, with its number
                // right-aligned to width 3. For example, i = 40 reads page 1, entry 8, labelled "
                // 41: ...".
                conf.usuariosIDInit = string.Format("{0}: {1}", (i + 1).ToString().PadLeft(3, ' '), jsonUsuArray[i / 32]["names"][i % 32]);
            }
            #endregion

            // When the login privilege is chkPrivilegeArr[2], the selection is forced to the
            // logged-in user ID and locked, so a different record cannot be chosen.
            if (conf.usuChkPrivilege == Configurador.chkPrivilegeArr[2])
            {
                //Sugere o mesmo usuário reduzido por ser instalador!
                conf.usuariosIDSelectedIndex = conf.usuChkUserID;
                //Desabilita portanto não mudará o conteúdo do usuário!
                conf.usuariosIDEnable = false;
            }
            else
            {
                // Otherwise resetIndex chooses between the first entry and the ID captured before
                // the list was rebuilt.
                if (resetIndex)
                    conf.usuariosID = 0;
                else
                    conf.usuariosID = usuarioSelecionado;

                //Habilita portanto mudará o conteúdo do usuário!
                conf.usuariosIDEnable = true;
            }
        }
        #endregion
        #region Metodos de inicializacao combobox
        /// <summary>
        /// Hands four privilege identifiers to conf.usuPrivilegioInit in a fixed order.
        /// </summary>
        private static void inicializaPrivilegio(Configurador conf)
        {
            conf.usuPrivilegioInit = "PRIVILEGE_NONE";
            conf.usuPrivilegioInit = "PRIVILEGE_MASTER";
            conf.usuPrivilegioInit = "PRIVILEGE_INSTALLER";
            conf.usuPrivilegioInit = "PRIVILEGE_MAINTENANCE";
        }

        private static void InicializaPrivilegio(Configurador conf)
        {
            // Two entries are always offered. The third is added only when the login privilege is
            // chkPrivilegeArr[2], so the list index for a choice depends on its position here.
            conf.usuPrivilegioInit = "Sem privilégios";
            conf.usuPrivilegioInit = "Usuário mestre";
            if (conf.usuChkPrivilege == Configurador.chkPrivilegeArr[2])
                conf.usuPrivilegioInit = "Usuário instalador";
        }

        private static void InicializaFuncaoBotoes(Configurador conf)
        {
            // 16 labels, which matches the 0 to 15 range of the 4-bit function codes that
            // Rec_Usuarios_Param reads from bytes 17 and 18.
            string[] text = new string[16];
            int i = 0;
            text[i++] = "Desativado";
            text[i++] = "Arme";
            text[i++] = "Arme Forçado";
            text[i++] = "Arme/Desarme";
            text[i++] = "Arme/Desarme com coação";
            text[i++] = "Desarme";
            text[i++] = "Desarme com coação";
            text[i++] = "Arme Stay";
            text[i++] = "Arme Sleep";
            text[i++] = "Pânico";
            text[i++] = "Alarme médico";
            text[i++] = "PGM 1";
            text[i++] = "PGM 2";
            text[i++] = "PGM 3";
            text[i++] = "PGM 4";
            text[i++] = "Pânico audível";

            for (int j = 0; j < i; j++)
            {
                // Each label is handed to all four button function setters in the same order, so a
                // code means the same label for every button.
                conf.usuFuncBot0Init = text[j];
                conf.usuFuncBot1Init = text[j];
                conf.usuFuncBot2Init = text[j];
                conf.usuFuncBot3Init = text[j];
            }
        }
        #endregion

        #region Usuarios Permissões e Bypass e PGM
        /// <summary>
        /// Index 0 to 7 follows the bit order of permission byte 9. Index 8 is the duress
        /// permission from byte 44. Any other index is ignored.
        /// </summary>
        public static void usuPermChecked(int perm, bool est, Configurador conf)
        {
            switch (perm)
            {
                case 0:
                    conf.usuPermArm = est;
                    break;
                case 1:
                    conf.usuPermDes = est;
                    break;
                case 2:
                    conf.usuPermPan = est;
                    break;
                case 3:
                    conf.usuPermByp = est;
                    break;
                case 4:
                    conf.usuPermPgm1 = est;
                    break;
                case 5:
                    conf.usuPermPgm2 = est;
                    break;
                case 6:
                    conf.usuPermPgm3 = est;
                    break;
                case 7:
                    conf.usuPermPgm4 = est;
                    break;
                case 8:
                    conf.usuPermDuress = est;
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Funções Usuarios de Inicialização
        /// <summary>
        /// Index 0 to 7 maps to partitions 1 to 8, which is bit i of partition byte 8. Other
        /// indexes are ignored.
        /// </summary>
        public static void usuPartChecked(int part, bool est, Configurador conf)
        {
            switch (part)
            {
                case 0:
                    conf.usuPart_p1 = est;
                    break;
                case 1:
                    conf.usuPart_p2 = est;
                    break;
                case 2:
                    conf.usuPart_p3 = est;
                    break;
                case 3:
                    conf.usuPart_p4 = est;
                    break;
                case 4:
                    conf.usuPart_p5 = est;
                    break;
                case 5:
                    conf.usuPart_p6 = est;
                    break;
                case 6:
                    conf.usuPart_p7 = est;
                    break;
                case 7:
                    conf.usuPart_p8 = est;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the enabled state of one partition checkbox. The same index mapping as
        /// usuPartChecked applies.
        /// </summary>
        public static void usuPartEnable(int part, bool est, Configurador conf)
        {
            switch (part)
            {
                case 0:
                    conf.usuPart_p1Enable = est;
                    break;
                case 1:
                    conf.usuPart_p2Enable = est;
                    break;
                case 2:
                    conf.usuPart_p3Enable = est;
                    break;
                case 3:
                    conf.usuPart_p4Enable = est;
                    break;
                case 4:
                    conf.usuPart_p5Enable = est;
                    break;
                case 5:
                    conf.usuPart_p6Enable = est;
                    break;
                case 6:
                    conf.usuPart_p7Enable = est;
                    break;
                case 7:
                    conf.usuPart_p8Enable = est;
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Sets one checkbox for partition part+1 in the group of button "Bt0" to "Bt3". An unknown
        /// button name or an index outside 0 to 7 changes nothing.
        /// </summary>
        public static void usuFuncBtChecked(string but, int part, bool est, Configurador conf)
        {
            switch (part)
            {
                case 0:
                    if (but == "Bt0")
                        conf.usuFb0_p1 = est;
                    if (but == "Bt1")
                        conf.usuFb1_p1 = est;
                    if (but == "Bt2")
                        conf.usuFb2_p1 = est;
                    if (but == "Bt3")
                        conf.usuFb3_p1 = est;
                    break;
                case 1:
                    if (but == "Bt0")
                        conf.usuFb0_p2 = est;
                    if (but == "Bt1")
                        conf.usuFb1_p2 = est;
                    if (but == "Bt2")
                        conf.usuFb2_p2 = est;
                    if (but == "Bt3")
                        conf.usuFb3_p2 = est;
                    break;
                case 2:
                    if (but == "Bt0")
                        conf.usuFb0_p3 = est;
                    if (but == "Bt1")
                        conf.usuFb1_p3 = est;
                    if (but == "Bt2")
                        conf.usuFb2_p3 = est;
                    if (but == "Bt3")
                        conf.usuFb3_p3 = est;
                    break;
                case 3:
                    if (but == "Bt0")
                        conf.usuFb0_p4 = est;
                    if (but == "Bt1")
                        conf.usuFb1_p4 = est;
                    if (but == "Bt2")
                        conf.usuFb2_p4 = est;
                    if (but == "Bt3")
                        conf.usuFb3_p4 = est;
                    break;
                case 4:
                    if (but == "Bt0")
                        conf.usuFb0_p5 = est;
                    if (but == "Bt1")
                        conf.usuFb1_p5 = est;
                    if (but == "Bt2")
                        conf.usuFb2_p5 = est;
                    if (but == "Bt3")
                        conf.usuFb3_p5 = est;
                    break;
                case 5:
                    if (but == "Bt0")
                        conf.usuFb0_p6 = est;
                    if (but == "Bt1")
                        conf.usuFb1_p6 = est;
                    if (but == "Bt2")
                        conf.usuFb2_p6 = est;
                    if (but == "Bt3")
                        conf.usuFb3_p6 = est;
                    break;
                case 6:
                    if (but == "Bt0")
                        conf.usuFb0_p7 = est;
                    if (but == "Bt1")
                        conf.usuFb1_p7 = est;
                    if (but == "Bt2")
                        conf.usuFb2_p7 = est;
                    if (but == "Bt3")
                        conf.usuFb3_p7 = est;
                    break;
                case 7:
                    if (but == "Bt0")
                        conf.usuFb0_p8 = est;
                    if (but == "Bt1")
                        conf.usuFb1_p8 = est;
                    if (but == "Bt2")
                        conf.usuFb2_p8 = est;
                    if (but == "Bt3")
                        conf.usuFb3_p8 = est;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads from Param, not from the Configurador. Set_Usuarios uses it to rebuild the four
        /// group bytes.
        /// </summary>
        public static bool usuFuncBtState(string but, int part)
        {
            switch (part)
            {
                case 0:
                    if (but == "Bt0")
                        return Param.usuFb0_p1;
                    if (but == "Bt1")
                        return Param.usuFb1_p1;
                    if (but == "Bt2")
                        return Param.usuFb2_p1;
                    if (but == "Bt3")
                        return Param.usuFb3_p1;
                    break;
                case 1:
                    if (but == "Bt0")
                        return Param.usuFb0_p2;
                    if (but == "Bt1")
                        return Param.usuFb1_p2;
                    if (but == "Bt2")
                        return Param.usuFb2_p2;
                    if (but == "Bt3")
                        return Param.usuFb3_p2;
                    break;
                case 2:
                    if (but == "Bt0")
                        return Param.usuFb0_p3;
                    if (but == "Bt1")
                        return Param.usuFb1_p3;
                    if (but == "Bt2")
                        return Param.usuFb2_p3;
                    if (but == "Bt3")
                        return Param.usuFb3_p3;
                    break;
                case 3:
                    if (but == "Bt0")
                        return Param.usuFb0_p4;
                    if (but == "Bt1")
                        return Param.usuFb1_p4;
                    if (but == "Bt2")
                        return Param.usuFb2_p4;
                    if (but == "Bt3")
                        return Param.usuFb3_p4;
                    break;
                case 4:
                    if (but == "Bt0")
                        return Param.usuFb0_p5;
                    if (but == "Bt1")
                        return Param.usuFb1_p5;
                    if (but == "Bt2")
                        return Param.usuFb2_p5;
                    if (but == "Bt3")
                        return Param.usuFb3_p5;
                    break;
                case 5:
                    if (but == "Bt0")
                        return Param.usuFb0_p6;
                    if (but == "Bt1")
                        return Param.usuFb1_p6;
                    if (but == "Bt2")
                        return Param.usuFb2_p6;
                    if (but == "Bt3")
                        return Param.usuFb3_p6;
                    break;
                case 6:
                    if (but == "Bt0")
                        return Param.usuFb0_p7;
                    if (but == "Bt1")
                        return Param.usuFb1_p7;
                    if (but == "Bt2")
                        return Param.usuFb2_p7;
                    if (but == "Bt3")
                        return Param.usuFb3_p7;
                    break;
                case 7:
                    if (but == "Bt0")
                        return Param.usuFb0_p8;
                    if (but == "Bt1")
                        return Param.usuFb1_p8;
                    if (but == "Bt2")
                        return Param.usuFb2_p8;
                    if (but == "Bt3")
                        return Param.usuFb3_p8;
                    break;
                default:
                    break;
            }
            // An unknown button name or an index outside 0 to 7 reads as unchecked.
            return false;
        }

        /// <summary>
        /// Enables or disables column part for all four buttons at once, so group columns follow
        /// the same partition count as the partition checkboxes.
        /// </summary>
        public static void usuFuncBtEnable(int part, bool est, Configurador conf)
        {
            switch (part)
            {
                case 0:
                    conf.usuFb0_p1Enable = est;
                    conf.usuFb1_p1Enable = est;
                    conf.usuFb2_p1Enable = est;
                    conf.usuFb3_p1Enable = est;
                    break;
                case 1:
                    conf.usuFb0_p2Enable = est;
                    conf.usuFb1_p2Enable = est;
                    conf.usuFb2_p2Enable = est;
                    conf.usuFb3_p2Enable = est;
                    break;
                case 2:
                    conf.usuFb0_p3Enable = est;
                    conf.usuFb1_p3Enable = est;
                    conf.usuFb2_p3Enable = est;
                    conf.usuFb3_p3Enable = est;
                    break;
                case 3:
                    conf.usuFb0_p4Enable = est;
                    conf.usuFb1_p4Enable = est;
                    conf.usuFb2_p4Enable = est;
                    conf.usuFb3_p4Enable = est;
                    break;
                case 4:
                    conf.usuFb0_p5Enable = est;
                    conf.usuFb1_p5Enable = est;
                    conf.usuFb2_p5Enable = est;
                    conf.usuFb3_p5Enable = est;
                    break;
                case 5:
                    conf.usuFb0_p6Enable = est;
                    conf.usuFb1_p6Enable = est;
                    conf.usuFb2_p6Enable = est;
                    conf.usuFb3_p6Enable = est;
                    break;
                case 6:
                    conf.usuFb0_p7Enable = est;
                    conf.usuFb1_p7Enable = est;
                    conf.usuFb2_p7Enable = est;
                    conf.usuFb3_p7Enable = est;
                    break;
                case 7:
                    conf.usuFb0_p8Enable = est;
                    conf.usuFb1_p8Enable = est;
                    conf.usuFb2_p8Enable = est;
                    conf.usuFb3_p8Enable = est;
                    break;
                default:
                    break;
            }
        }


        #endregion

        #region Funcao Usuarios comando 130

        /// <summary>
        /// Inicializa parâmetros dos usuários
        /// </summary>
        /// <param name="conf"></param>
        public static void Init_Load(Configurador conf)
        {
            //Inicialmente nenhuma partição é habilitada.
            try
            {
                //Inicializa os conteúdos das partições sem nada habilitado
                for (int x = 0; x < 8; x++)
                {
                    // Partitions below PartitionsNumber are enabled and cleared. Higher ones are
                    // only disabled, so their checked state is left as it was.
                    if (x < conf.CentralParameters.PartitionsNumber)
                    {
                        usuPartEnable(x, true, conf);
                        usuPartChecked(x, false, conf);
                        usuFuncBtEnable(x, true, conf);
                        usuFuncBtChecked("Bt0", x, false, conf);
                        usuFuncBtChecked("Bt1", x, false, conf);
                        usuFuncBtChecked("Bt2", x, false, conf);
                        usuFuncBtChecked("Bt3", x, false, conf);
                    }
                    else
                    {
                        usuPartEnable(x, false, conf);
                        usuFuncBtEnable(x, false, conf);
                    }
                }

                // Nine indexes, so the duress permission (index 8) is cleared along with the eight
                // bit-mapped permissions.
                for (int i = 0; i < 9; i++)
                {
                    usuPermChecked(i, false, conf);
                }

                //Inicializa o dropdownlist dos id de usuario
                //Inicializa a senha do usuário.
                //Inicializa os combobox dos botões acessórios.
                //Inicializa o frame das funcbt 0-3
                inicializaUsuarios(conf, true);

                // Runs after inicializaUsuarios, so the privilege list can depend on the login
                // privilege already set on conf. If the HTTP fetch throws, the lists after it are
                // not filled.
                InicializaPrivilegio(conf);

                InicializaFuncaoBotoes(conf);

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                Utils.Utils.Log("Erro ao inicializar objetos Partições! ");
            }
        }

        //recebe a resposta do comando 130 e preenche os arrays

        public static bool Rec_Usuarios_Param(byte[] data, Configurador conf)
        {
            // Decodes a GET reply into the Configurador. It returns false for an empty status
            // (0x00), an error status (0xFF) or an exception, and true once all fields are copied.
            try
            {
                // The current selection is captured on entry and written back at the end, so the
                // selection ends where it was before the reply was decoded.
                int usuarioSelecionado = conf.usuariosID;
                // The reply is stored before its status byte is checked. Set_Usuarios compares
                // against it by byte index, so even a rejected reply becomes the baseline.
                Param.usuRespGet = data;

                //necessário para verificar se usuário instalador se alterou logo após o desselecionar!
                int idUsuarioLogado = conf.usuChkUserID;

                // A zero status returns false without any message.
                if (data[0] == 0x00) return false;
                if (data[0] == 0xFF)
                {
                    MessageBox.Show("Falha no retorno da resposta da solicitação!, Tente novamente.", "Falha no retorno do comando", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }


                //Inicialmente nenhuma partição é habilitada.
                for (int x = 0; x < 8; x++)
                {
                    // Every partition and group checkbox is cleared before the reply's bits are
                    // applied, so no bits from a previously shown user remain.
                    if (x < conf.CentralParameters.PartitionsNumber)
                    {
                        usuPartEnable(x, true, conf);
                        usuPartChecked(x, false, conf);
                        usuFuncBtEnable(x, true, conf);
                        usuFuncBtChecked("Bt0", x, false, conf);
                        usuFuncBtChecked("Bt1", x, false, conf);
                        usuFuncBtChecked("Bt2", x, false, conf);
                        usuFuncBtChecked("Bt3", x, false, conf);
                    }
                    else
                    {
                        usuPartEnable(x, false, conf);
                        usuFuncBtEnable(x, false, conf);
                    }
                }

                // Bit x of byte 8 gives partition x+1. All eight are applied, including ones
                // disabled because they lie beyond PartitionsNumber.
                for (int x = 0; x < 8; x++)
                {
                    usuPartChecked(x, ((data[8] & (1 << (x))) != 0), conf);
                }

                for (int x = 0; x < 8; x++)
                {
                    // Only the eight bit-mapped permissions come from byte 9; duress is set later
                    // from byte 44.
                    usuPermChecked(x, ((data[9] & (1 << (x))) != 0), conf);
                }

                int chk = 0;

                // Byte 10 holds two fields. Example: 0x21 gives privilege 1 (low nibble) and
                // remote type 2 (high nibble).
                conf.usuPrivilegio = (data[10] & 0x0F);
                chk = (data[10] & 0xF0) >> 4;
                conf.usuTipoRemoto = chk;

                // Type 0 hides the four button rows. Types 2 and 7 get named-key labels, type 4
                // gets numbered labels, and any other type leaves visibility and labels as they
                // were.
                if (chk == 0x00)
                {
                    conf.usuBt0Visible = false;
                    conf.usuBt1Visible = false;
                    conf.usuBt2Visible = false;
                    conf.usuBt3Visible = false;
                }
                else if (chk == 0x02 || chk == 0x07)
                {
                    conf.usuBt0Visible = true;
                    conf.usuBt1Visible = true;
                    conf.usuBt2Visible = true;
                    conf.usuBt3Visible = true;
                    conf.usuBt0Text = "Função do botão SLEEP:";
                    conf.usuBt1Text = "Função do botão DESARME:";
                    conf.usuBt2Text = "Função do botão PÂNICO:";
                    conf.usuBt3Text = "Função do botão ARME:";
                }
                else if (chk == 0x04)
                {
                    conf.usuBt0Visible = true;
                    conf.usuBt1Visible = true;
                    conf.usuBt2Visible = true;
                    conf.usuBt3Visible = true;
                    conf.usuBt0Text = "Função do botão 1:";
                    conf.usuBt1Text = "Função do botão 2:";
                    conf.usuBt2Text = "Função do botão 3:";
                    conf.usuBt3Text = "Função do botão 4:";
                }

                // Bytes 11 to 13 form a 24-bit little-endian number. For example, 0x39 0x30 0x00
                // gives 0x3039, which is "12345".
                conf.usuRemotoID = (data[11] | (data[12] << 8) | (data[13] << 16)).ToString();

                // The password field is always emptied, because bytes 14 to 16 of the reply are
                // not shown back.
                conf.usuSenha = "";

                //usuFuncButton0
                chk = (data[17] & 0x0F);
                // Each 4-bit function code, 0 to 15, selects one of the 16 labels from
                // InicializaFuncaoBotoes.
                conf.usuFuncBot0 = chk;

                //usuFuncButton1
                chk = ((data[17] & 0xF0) >> 4);
                conf.usuFuncBot1 = chk;

                //usuFuncButton2
                chk = (data[18] & 0x0F);
                conf.usuFuncBot2 = chk;

                //usuFuncButton3
                chk = ((data[18] & 0xF0) >> 4);
                conf.usuFuncBot3 = chk;

                // Bytes 19 to 22 are the partition groups of buttons 0 to 3; bit i is partition
                // i+1.
                for (int i = 0; i < 8; i++)
                {
                    usuFuncBtChecked("Bt0", i, (data[19] & (1 << (i))) != 0, conf);
                    usuFuncBtChecked("Bt1", i, (data[20] & (1 << (i))) != 0, conf);
                    usuFuncBtChecked("Bt2", i, (data[21] & (1 << (i))) != 0, conf);
                    usuFuncBtChecked("Bt3", i, (data[22] & (1 << (i))) != 0, conf);
                }

                //Deve ser 16 o tamanho dele!
                //Name +  time +weekday
                // permissão de coerção ... 0x2c (usuario nao pode ser o master!)
                conf.usuNome = System.Text.Encoding.ASCII.GetString(data, 23, 16).Replace("\0", "");

                // Hour and minute are joined as two-digit numbers without a separator. For
                // example, 8 and 30 give "0830".
                if (data.Length > 39)
                {
                    conf.usuStartTime = data[39].ToString("D2") + data[40].ToString("D2");

                    conf.usuStopTime = data[41].ToString("D2") + data[42].ToString("D2");

                    // All weekdays are cleared first, then bits 0 to 6 of byte 43 turn days back
                    // on. Bit 7 is ignored.
                    chk = data[43];
                    conf.usuWeekday_0 = false;
                    conf.usuWeekday_1 = false;
                    conf.usuWeekday_2 = false;
                    conf.usuWeekday_3 = false;
                    conf.usuWeekday_4 = false;
                    conf.usuWeekday_5 = false;
                    conf.usuWeekday_6 = false;
                    if ((chk & 0x01) != 0) conf.usuWeekday_0 = true;
                    if ((chk & 0x02) != 0) conf.usuWeekday_1 = true;
                    if ((chk & 0x04) != 0) conf.usuWeekday_2 = true;
                    if ((chk & 0x08) != 0) conf.usuWeekday_3 = true;
                    if ((chk & 0x10) != 0) conf.usuWeekday_4 = true;
                    if ((chk & 0x20) != 0) conf.usuWeekday_5 = true;
                    if ((chk & 0x40) != 0) conf.usuWeekday_6 = true;
                }

                // Duress is updated only when the reply reaches byte 44. A shorter reply leaves
                // the value that was there before.
                if (data.Length > 44)
                {
                    usuPermChecked(8, (data[44] & 0x01) != 0, conf);
                }

                //Foi adicionada esta condição pois o sistema estava permitindo que
                //o usuário instalador poderia alterar os privilégios ( Mestre e Instalador).
                //Foram bloqueados o combobox e os radiobuttons.
                // Estava correto deixou o mestre alterar !!25/02/19 
                if ((conf.usuChkPrivilege == Configurador.chkPrivilegeArr[1]) && (idUsuarioLogado == conf.usuariosID))
                {
                    // The logged-in user viewing their own record under chkPrivilegeArr[1] loses
                    // only the privilege selector. The other controls keep their previous enabled
                    // state.
                    conf.usuPrivilegioEnable = false;
                }
                else if ((conf.usuChkPrivilege == Configurador.chkPrivilegeArr[2]) && (idUsuarioLogado == conf.usuariosID))
                {
                    // Under chkPrivilegeArr[2], viewing the logged-in user's own record locks
                    // privilege, buttons, permissions, partitions, pairing and schedule.
                    conf.usuPrivilegioEnable = false;
                    conf.usuBt0Enable = false;
                    conf.usuBt1Enable = false;
                    conf.usuBt2Enable = false;
                    conf.usuBt3Enable = false;
                    conf.usuPermissaoEnable = false;
                    conf.usuParticoesEnable = false;
                    conf.usuParearEnable = false;
                    conf.usuWeekdayTimeEnable = false;
                }
                else
                {
                    // Any other combination, including another user's record, re-enables every
                    // control that the two branches above can disable.
                    conf.usuPrivilegioEnable = true;
                    conf.usuBt0Enable = true;
                    conf.usuBt1Enable = true;
                    conf.usuBt2Enable = true;
                    conf.usuBt3Enable = true;
                    conf.usuPermissaoEnable = true;
                    conf.usuParticoesEnable = true;
                    conf.usuParearEnable = true;
                    conf.usuWeekdayTimeEnable = true;
                }

                // The selection captured on entry is restored after all the field updates above.
                conf.usuariosID = usuarioSelecionado;
                return true;
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha na resposta da solicitação!", "Falha no retorno do comando", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }


        #region Funcoes Usuarios comando 130 Consiste Campos
        /// <summary>
        /// Checks only the remote ID. It returns false after showing a message and setting
        /// usuRemotoIDFocus to 0, and true when the value fits.
        /// </summary>
        public static bool Consiste_Campos(Configurador conf)
        {
            try
            {
                //usuRemotoID
                try
                {
                    // 16777215 is the largest value three bytes can hold (2^24 - 1), matching the
                    // 24-bit remote ID field at bytes 11 to 13. Text that does not parse as an int
                    // goes to the inner catch and gets the same message.
                    if ((Convert.ToInt32(Param.usuRemotoID) < 0) || (Convert.ToInt32(Param.usuRemotoID) > 16777215))
                    {
                        MessageBox.Show("Valores válidos 0-16777215 !", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        conf.usuRemotoIDFocus = 0;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Utils.Utils.Log(" Exception: " + ex.Message);
                    MessageBox.Show("Valores válidos 0-16777215 !", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    conf.usuRemotoIDFocus = 0;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Parâmetros inválidos, verifique e submeta novamente!", "Falha na informação",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        #endregion

        #endregion


        #region Parametros do sistema
        /// <summary>
        /// Static state shared across the whole process: one record being edited at a time, read by
        /// Set_Usuarios and usuFuncBtState.
        /// </summary>
        public class Param
        {
            /// <summary>
            /// The last GET reply, set by Rec_Usuarios_Param. Set_Usuarios uses it as the
            /// byte-indexed baseline for deciding which fields changed.
            /// </summary>
            public static byte[] usuRespGet { get; set; }
            public static int usuariosID { get; set; }
            public static bool usuPermArm { get; set; }
            public static bool usuPermDes { get; set; }
            public static bool usuPermPan { get; set; }
            public static bool usuPermByp { get; set; }
            public static bool usuPermPgm1 { get; set; }
            public static bool usuPermPgm2 { get; set; }
            public static bool usuPermPgm3 { get; set; }
            public static bool usuPermPgm4 { get; set; }
            public static bool usuPermDuress { get; set; }
            /// <summary>
            /// Only its low 3 bits are compared with the stored reply in Set_Usuarios.
            /// </summary>
            public static int usuPrivilegio { get; set; }
            public static int usuTipoRemoto { get; set; }
            public static string usuRemotoID { get; set; }

            /// <summary>
            /// Set_Usuarios sends it only when it has 4 to 6 characters.
            /// </summary>
            public static string usuSenha { get; set; }

            /// <summary>
            /// A 4-bit function code. Set_Usuarios uses only its low nibble, packed into byte 17
            /// with usuFuncBot1.
            /// </summary>
            public static int usuFuncBot0 { get; set; }
            public static bool usuFb0_p1 { get; set; }
            public static bool usuFb0_p2 { get; set; }
            public static bool usuFb0_p3 { get; set; }
            public static bool usuFb0_p4 { get; set; }
            public static bool usuFb0_p5 { get; set; }
            public static bool usuFb0_p6 { get; set; }
            public static bool usuFb0_p7 { get; set; }
            public static bool usuFb0_p8 { get; set; }
            
            public static int usuFuncBot1 { get; set; }
            public static bool usuFb1_p1 { get; set; }
            public static bool usuFb1_p2 { get; set; }
            public static bool usuFb1_p3 { get; set; }
            public static bool usuFb1_p4 { get; set; }
            public static bool usuFb1_p5 { get; set; }
            public static bool usuFb1_p6 { get; set; }
            public static bool usuFb1_p7 { get; set; }
            public static bool usuFb1_p8 { get; set; }

            public static int usuFuncBot2 { get; set; }
            public static bool usuFb2_p1 { get; set; }
            public static bool usuFb2_p2 { get; set; }
            public static bool usuFb2_p3 { get; set; }
            public static bool usuFb2_p4 { get; set; }
            public static bool usuFb2_p5 { get; set; }
            public static bool usuFb2_p6 { get; set; }
            public static bool usuFb2_p7 { get; set; }
            public static bool usuFb2_p8 { get; set; }

            public static int usuFuncBot3 { get; set; }
            public static bool usuFb3_p1 { get; set; }
            public static bool usuFb3_p2 { get; set; }
            public static bool usuFb3_p3 { get; set; }
            public static bool usuFb3_p4 { get; set; }
            public static bool usuFb3_p5 { get; set; }
            public static bool usuFb3_p6 { get; set; }
            public static bool usuFb3_p7 { get; set; }
            public static bool usuFb3_p8 { get; set; }

            /// <summary>
            /// Compared with the NUL-stripped 16-byte name from the reply. Sent as ASCII,
            /// zero-filled to 16 bytes.
            /// </summary>
            public static string usuNome { get; set; }

            public static bool usuPart_p1 { get; set; }
            public static bool usuPart_p2 { get; set; }
            public static bool usuPart_p3 { get; set; }
            public static bool usuPart_p4 { get; set; }
            public static bool usuPart_p5 { get; set; }
            public static bool usuPart_p6 { get; set; }
            public static bool usuPart_p7 { get; set; }
            public static bool usuPart_p8 { get; set; }

            /// <summary>
            /// Expected with the hour at characters 0 to 1 and the minute at characters 3 to 4, for
            /// example "08:30".
            /// </summary>
            public static string usuStartTime { get; set; }
            public static string usuStopTime { get; set; }

            public static bool usuWeekday_0 { get; set; }
            public static bool usuWeekday_1 { get; set; }
            public static bool usuWeekday_2 { get; set; }
            public static bool usuWeekday_3 { get; set; }
            public static bool usuWeekday_4 { get; set; }
            public static bool usuWeekday_5 { get; set; }
            public static bool usuWeekday_6 { get; set; }

            /// <summary>
            /// One-shot request: Set_Usuarios adds the unpair bytes and then sets this back to
            /// false.
            /// </summary>
            public static bool usuDesparear { get; set; }
        }
        #endregion
    }
}
