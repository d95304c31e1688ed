using System;
using System.Windows.Forms;

namespace ConfigCentral.Utils
{
    public static class Utils
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// Writes one diagnostic line with the time to the console. It is called from the UI, the
        /// socket and the timer threads, so the writes are serialised and never throw.
        /// </summary>
        public static void Log(string msg)
        {
            try
            {
                lock (logLock)
                    Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + msg);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns byte pos (1 to 3) of the password field: two digits per byte in packed BCD, the
        /// first digit in the high nibble, so "123456" is sent as 12 34 56. A digit that a 4- or
        /// 5-digit password lacks is sent as the nibble F ("1234" gives 12 34 FF).
        /// </summary>
        public static byte RetornaByteSenha(int pos, string senha)
        {
            int i = (pos - 1) * 2;
            int alto = i < senha.Length ? senha[i] - '0' : 0x0F;
            int baixo = i + 1 < senha.Length ? senha[i + 1] - '0' : 0x0F;
            return (byte)((alto << 4) | baixo);
        }

        /// <summary>
        /// Checks a time typed as "HH:MM" (00:00 to 23:59) and tells the user when it is not valid.
        /// </summary>
        public static bool ValidaStrHHMM(string hhmm)
        {
            int hh, mm;
            if (hhmm.Length == 5 && hhmm[2] == ':' && int.TryParse(hhmm.Substring(0, 2), out hh) && int.TryParse(hhmm.Substring(3, 2), out mm)
                && hh >= 0 && hh <= 23 && mm >= 0 && mm <= 59)
                return true;

            MessageBox.Show("Horário inválido! Use o formato HH:MM (00:00 a 23:59).", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        /// <summary>
        /// Reverses the array in place and returns it (the panel sends addresses LSB first).
        /// </summary>
        public static byte[] ReverseByteArray(byte[] array)
        {
            Array.Reverse(array);
            return array;
        }
    }
}
