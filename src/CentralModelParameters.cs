/*
 * Maps a panel model name and firmware version to fixed capability counts and feature flags, all
 * set once in the constructor and read-only afterwards. The model string selects one branch by
 * exact match. Within a branch, some counts and flags depend on the firmware version through
 * threshold comparisons. A name that matches no branch, including null, yields zero counts and
 * every flag false instead of an exception.
 */
namespace ConfigCentral
{
    public class CentralModelParameters
    {
        public int ZonesNumber { get; }
        public int WireZonesNumber { get; }
        public int PartitionsNumber { get; }
        public int UsersNumber { get; }
        public int PGMsNumber { get; }
        public int BellsNumber { get; }
        public int KeypadsNumber { get; }
        public int WireKeypadsNumber { get; }
        public bool OnboardKeypad { get; }
        public bool GprsSupported { get; }
        public bool GprsPINSupported { get; }
        public bool OnboardBellOutput { get; }
        public bool EmbeddedBell { get; }
        public bool JFLProtocolSupport { get; }
        public bool MoniSemSenhaSupport { get; }
        /// <summary>
        /// Comparisons are ordinal and case-sensitive, so "cwr-32" or a name with trailing spaces
        /// falls through to the all-zero profile.
        /// </summary>
        public CentralModelParameters(string model, int fw_version, int hw_version)
        {
            if (model == "CWR-32")
            {
                ZonesNumber = 32;
                WireZonesNumber = 0;
                PartitionsNumber = 2;
                UsersNumber = 32;
                PGMsNumber = 1;
                BellsNumber = 0;
                KeypadsNumber = 0;
                WireKeypadsNumber = 0;
                OnboardKeypad = false;
                GprsSupported = false;
                GprsPINSupported = false;
                OnboardBellOutput = true;
                EmbeddedBell = false;
                // Example: fw_version 1030 gives JFLProtocolSupport true (1030 > 1024) but
                // MoniSemSenhaSupport false (1030 < 1034); 1034 turns both on.
                JFLProtocolSupport = fw_version > 1024;
                MoniSemSenhaSupport = fw_version >= 1034;
                // CWR-32 starts with one PGM and no bells or keypads, and later firmware raises
                // them in steps. Up to 780 keeps these values, 781 to 784 gives 4 PGMs and 5
                // bells, and 785 or more also adds 4 keypads. The two ifs are independent, so
                // their order does not matter.
                if (fw_version > 780)
                {
                    PGMsNumber = 4;
                    BellsNumber = 5;
                }
                if (fw_version > 784)
                {
                    KeypadsNumber = 4;
                }
            }
            else if (model == "CWR-32i")
            {
                ZonesNumber = 32;
                WireZonesNumber = 0;
                PartitionsNumber = 2;
                UsersNumber = 32;
                PGMsNumber = 4;
                BellsNumber = 5;
                KeypadsNumber = 4;
                WireKeypadsNumber = 0;
                OnboardKeypad = false;
                GprsSupported = true;
                GprsPINSupported = true;
                OnboardBellOutput = true;
                EmbeddedBell = true;
                JFLProtocolSupport = true;
                MoniSemSenhaSupport = false;
            }
            else if(model == "CWR-128")
            {
                ZonesNumber = 128;
                WireZonesNumber = 0;
                PartitionsNumber = 8;
                UsersNumber = 128;
                PGMsNumber = 4;
                BellsNumber = 5;
                KeypadsNumber = 9;
                WireKeypadsNumber = 0;
                OnboardKeypad = true;
                GprsSupported = true;
                // Unlike the other GPRS-capable models, PIN support here depends on firmware: 1025
                // gives false and 1026 gives true, while GprsSupported stays true.
                GprsPINSupported = fw_version > 1025;
                OnboardBellOutput = true;
                EmbeddedBell = false;
                JFLProtocolSupport = fw_version > 768;
                MoniSemSenhaSupport = fw_version >= 1035;
            }
            else if (model == "CWR-128i")
            {
                ZonesNumber = 128;
                WireZonesNumber = 0;
                PartitionsNumber = 8;
                UsersNumber = 128;
                PGMsNumber = 4;
                BellsNumber = 5;
                KeypadsNumber = 8;
                WireKeypadsNumber = 0;
                OnboardKeypad = false;
                GprsSupported = true;
                GprsPINSupported = true;
                OnboardBellOutput = true;
                EmbeddedBell = true;
                JFLProtocolSupport = true;
                // Thresholds are per model, so the same fw_version can enable this flag on one
                // model and not on another. A new model needs its own cutoffs.
                MoniSemSenhaSupport = fw_version >= 65792;
            }
            else if (model == "CHR-128")
            {
                ZonesNumber = 128;
                // This is the only branch with wired zones and wired keypads; the other recognised
                // models report zero for both.
                WireZonesNumber = 8;
                PartitionsNumber = 8;
                UsersNumber = 128;
                PGMsNumber = 4;
                BellsNumber = 5;
                KeypadsNumber = 8;
                WireKeypadsNumber = 4;
                OnboardKeypad = false;
                GprsSupported = true;
                GprsPINSupported = true;
                OnboardBellOutput = true;
                EmbeddedBell = false;
                JFLProtocolSupport = true;
                MoniSemSenhaSupport = fw_version >= 65795;
            }
            else
            {
                // For unrecognised names, every count is zero and every flag false, so any loop
                // bounded by one of these counts does nothing.
                ZonesNumber = 0;
                WireZonesNumber = 0;
                PartitionsNumber = 0;
                UsersNumber = 0;
                PGMsNumber = 0;
                BellsNumber = 0;
                KeypadsNumber = 0;
                WireKeypadsNumber = 0;
                OnboardKeypad = false;
                GprsSupported = false;
                GprsPINSupported = false;
                OnboardBellOutput = false;
                EmbeddedBell = false;
                JFLProtocolSupport = false;
                MoniSemSenhaSupport = false;
            }
        }
    }
}
