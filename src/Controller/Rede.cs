/*
 * Builds the byte commands that read, write and reset the panel's network settings, and loads a
 * read reply into the Configurador. Set_Rede takes its values from the static Param class, which
 * the caller fills. It sends the address fields only when DHCP is off and marks each field it
 * includes in the mask byte msg[10]. Addresses are sent with their four bytes reversed, and
 * Rec_Rede_Param reverses them back, so a round trip keeps their order. Set_RedeBck replays stored
 * reply bytes as a write, and Consiste_Campos checks the four address fields on the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ConfigCentral.Utils;

namespace ConfigCentral.Controller
{
    class Rede
    {
        /// <summary>
        /// Values for the next Set_Rede call, shared through static properties. When DHCP is off,
        /// each address array must hold at least four bytes, since Set_Rede indexes 0 to 3.
        /// </summary>
        public class Param
        {
            public static bool redeDhcp_0 { get; set; }
            public static bool redeDhcp_1 { get; set; }
            public static byte[] redeIP { get; set; }
            public static byte[] redeMask { get; set; }
            public static byte[] redeGateway { get; set; }
            public static byte[] redeDns { get; set; }
            public static int tcp_KA { get; set; }
            public static bool redeTCPGrupo { get; set; }
            public static bool redeHabilitada { get; set; }
        }
        /// <summary>
        /// Read request: the header with operation byte 0, then the password. There is no item
        /// number, unlike the PGM commands, so the password starts at msg[7]. It returns an empty
        /// array on failure.
        /// </summary>
        public static byte[] Get_Rede(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> msg = new List<byte>();
                byte len = 3; // os 3 bytes da senha

                // Every builder in this class starts with 132. The second byte is 0 here, 1 in
                // Set_Rede and Set_RedeBck, and 2 in Rede_Reset.
                msg.Add(132);
                msg.Add(0);
                msg.Add(len); //Tamanho pacote
                msg.Add(0); //Flags
                msg.Add(0); //ID
                msg.Add(0); //Mask
                msg.Add(0); //OA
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
        /// Builds a write. The mask bytes are msg[10] to msg[13], since there is no item number,
        /// and only msg[10] receives bits. With DHCP on and redeTCPGrupo off the list holds 16
        /// bytes, giving length 9; with DHCP off and redeTCPGrupo on it holds 33, giving 26.
        /// </summary>
        public static byte[] Set_Rede(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> msg = new List<byte>();

                msg.Add(132);
                msg.Add(1);
                msg.Add(0); //Tamanho pacote
                msg.Add(0); //Flags
                msg.Add(0); //ID
                msg.Add(0); //Mask
                msg.Add(0); //OA
                msg.Add(Utils.Utils.RetornaByteSenha(1, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(2, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(3, senha));
                msg.Add(0);
                msg.Add(0);
                msg.Add(0);
                msg.Add(0);


                // Only redeDhcp_1 decides here. With DHCP on, just the flag byte 1 goes out, and
                // mask bits 0x02 to 0x10 stay clear.
                if (Param.redeDhcp_1)
                {
                    msg.Add(1);
                    msg[10] |= 0x01;
                }
                else
                {
                    byte[] ip;
                    msg.Add(0);
                    msg[10] |= 0x01;
                    ip = Param.redeIP;
                    // Bytes go out last to first: an array {a, b, c, d} is sent as d, c, b, a.
                    msg.Add(ip[3]);
                    msg.Add(ip[2]);
                    msg.Add(ip[1]);
                    msg.Add(ip[0]);
                    msg[10] |= 0x02;
                    ip = Param.redeMask;
                    msg.Add(ip[3]);
                    msg.Add(ip[2]);
                    msg.Add(ip[1]);
                    msg.Add(ip[0]);
                    msg[10] |= 0x04;
                    ip = Param.redeGateway;
                    msg.Add(ip[3]);
                    msg.Add(ip[2]);
                    msg.Add(ip[1]);
                    msg.Add(ip[0]);
                    msg[10] |= 0x08;
                    ip = Param.redeDns;
                    msg.Add(ip[3]);
                    msg.Add(ip[2]);
                    msg.Add(ip[1]);
                    msg.Add(ip[0]);
                    msg[10] |= 0x10;
                }

                // The keep-alive is sent only when redeTCPGrupo is set, truncated to one byte.
                if (Param.redeTCPGrupo)
                {
                    msg.Add((byte)Param.tcp_KA);
                    msg[10] |= 0x20;
                }
                // Inverted flag: 0 means enabled, matching Rec_Rede_Param, which reads 0 as true.
                // It is sent in every write, with bit 0x40.
                msg.Add((byte)(Param.redeHabilitada ? 0 : 1));
                msg[10] |= 0x40;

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
        /// Reset request with operation byte 2 and the password only. It returns null rather than
        /// an empty array on failure.
        /// </summary>
        public static byte[] Rede_Reset(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> msg = new List<byte>();

                msg.Add(132);
                msg.Add(2);
                msg.Add(0); //Tamanho pacote
                msg.Add(0); //Flags
                msg.Add(0); //ID
                msg.Add(0); //Mask
                msg.Add(0); //OA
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
        /// Copies data[7] to data[23] from a stored reply: the DHCP flag and the four addresses.
        /// These bytes are already in wire order, so no reversal is done. The mask ends as 0x1F and
        /// the length as 24 (31 bytes minus 7). The keep-alive and enabled bytes are not sent. data
        /// must hold at least 24 bytes.
        /// </summary>
        public static byte[] Set_RedeBck(string senha, byte[] data)
        {
            List<byte> msg = new List<byte>();
            try
            {
                // pt starts at the DHCP flag, the first field Rec_Rede_Param reads, and advances
                // once per copied byte.
                int pt = 7;

                msg.Add(132);
                msg.Add(1);
                msg.Add(0); //Tamanho pacote
                msg.Add(0); //Flags
                msg.Add(0); //ID
                msg.Add(0); //Mask
                msg.Add(0); //OA
                msg.Add(Utils.Utils.RetornaByteSenha(1, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(2, senha));
                msg.Add(Utils.Utils.RetornaByteSenha(3, senha));
                msg.Add(0);
                msg.Add(0);
                msg.Add(0);
                msg.Add(0);

                msg.Add(data[pt++]); //SN_NIC_DHCP_ENABLE (N)                             --> 1 231

                msg[10] |= 0x01;

                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg[10] |= 0x02;


                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg[10] |= 0x04;

                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg[10] |= 0x08;

                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg.Add(data[pt++]);
                msg[10] |= 0x10;


            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
            }
            msg[2] = (byte)(msg.Count() - 7);
            return Comandos.MontaPacoteGetSet(msg);

        }

        /// <summary>
        /// Loads a network reply into conf. It returns false when data[0] is 0, and also on any
        /// exception, after showing an error. Bytes 7 to 23 are required; bytes 24 and 25 are read
        /// only when the reply is long enough.
        /// </summary>
        public static bool Rec_Rede_Param(byte[] data, Configurador conf)
        {


            try

            {
                // Uses redeDhcp_1 as it stands before this reply is applied, since that value is
                // only set further down.
                if (conf.redeDhcp_1)
                    conf.redeGrupoDhcp_0 = false;
                else
                    conf.redeGrupoDhcp_0 = true;
                if (data[0] == 0)
                    return false;

                // A flag other than 0 or 1 leaves both DHCP options false.
                conf.redeDhcp_1 = data[7] == 1;
                conf.redeDhcp_0 = data[7] == 0;

                byte[] IP = new byte[4];
                // Each address is copied out of its four reply bytes and reversed into the order
                // Set_Rede started from.
                Buffer.BlockCopy(data, 8, IP, 0, 4);
                IP = Utils.Utils.ReverseByteArray(IP);
                conf.redeIP = IP;

                Buffer.BlockCopy(data, 12, IP, 0, 4);
                IP = Utils.Utils.ReverseByteArray(IP);
                conf.redeMask = IP;

                Buffer.BlockCopy(data, 16, IP, 0, 4);
                IP = Utils.Utils.ReverseByteArray(IP);
                conf.redeGateway = IP;

                Buffer.BlockCopy(data, 20, IP, 0, 4);
                IP = Utils.Utils.ReverseByteArray(IP);
                conf.redeDns = IP;


                //testa se possui mais bytes na receptora (para retro compatibilidade)
                if (data.Length > 24)
                {
                    // Shorter replies leave redeTCP_KA unchanged.
                    conf.redeTCP_KA = data[24];
                }
                //testa se possui mais bytes na receptora (para retro compatibilidade)
                if (data.Length > 25)
                {
                    // 0 means enabled. Without byte 25 the value is set to true and
                    // redeHabilitada_Enabled is cleared.
                    conf.redeHabilitada = data[25] == 0 ? true : false;
                    conf.redeHabilitada_Enabled = true;
                }
                else
                {
                    conf.redeHabilitada = true;
                    conf.redeHabilitada_Enabled = false;

                }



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
        /// Checks IP, mask, gateway and DNS in that order and stops at the first invalid one,
        /// showing a message and setting its focus property to 0. It returns true only when all
        /// four pass.
        /// </summary>
        public static bool Consiste_Campos(Configurador conf)
        {
            if (!(conf.redeIPValid))
            {
                MessageBox.Show("IP informado é inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                conf.redeIPFocus = 0; // 3loca o foco no componente
                return false;
            }

            if (!conf.redeMaskValid)
            {
                MessageBox.Show("Máscara de rede informada é inválida", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                conf.redeMaskFocus = 0; // 3loca o foco no componente
                return false;

            }

            if (!conf.redeGatewayValid)
            {
                MessageBox.Show("Gateway padrão informado é inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                conf.redeGatewayFocus = 0; // 3loca o foco no componente
                return false;
            }

            if (!conf.redeDnsValid)
            {
                MessageBox.Show("DNS informado é inválido", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                conf.redeDnsFocus = 0; // 3loca o foco no componente
                return false;
            }

            return true;
        }

    }
}
