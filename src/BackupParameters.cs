using System;

namespace ConfigCentral
{
    /// <summary>
    /// Groups of settings chosen for a backup or a restore.
    /// </summary>
    [Flags]
    public enum BackupParameters
    {
        None = 0,
        Zones = 1,
        Partitions = 2,
        Users = 4,
        PGMs = 8,
        Bells = 16,
        Keypads = 32,
        System = 64,
        Monitoring = 128,
        Network = 256,
        Time = 512
    }
}
