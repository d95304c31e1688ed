// Stand-in for the Windows IP-address control (four octet boxes) that the Rede tab used.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ConfigCentral
{
    public class IPAddressControl : UserControl
    {
        private readonly TextBox[] octets = new TextBox[4];

        public IPAddressControl()
        {
            Size = new Size(130, 20);
            for (int i = 0; i < 4; i++)
            {
                octets[i] = new TextBox { Location = new Point(i * 33, 0), Size = new Size(26, 20), MaxLength = 3, TextAlign = HorizontalAlignment.Center };
                octets[i].KeyPress += (s, e) => e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
                Controls.Add(octets[i]);
                if (i < 3)
                    Controls.Add(new Label { Text = ".", Location = new Point(i * 33 + 27, 3), AutoSize = true });
            }
        }

        public bool AnyBlank => Array.Exists(octets, t => t.Text.Length == 0);

        public byte[] GetAddressBytes() => Array.ConvertAll(octets, t => byte.TryParse(t.Text, out byte b) ? b : (byte)0);

        public void SetAddressBytes(byte[] bytes)
        {
            for (int i = 0; i < 4; i++)
                octets[i].Text = bytes[i].ToString();
        }
    }
}
