namespace ConfigCentral
{
    public static class Alarme
    {
        /// <summary>
        /// Set subcommands of the monitoring command (0x85). Each get subcommand is the set value
        /// less one; 18 resets the group.
        /// </summary>
        public enum comandos_get_set
        {
            MONITORAMENTO_MON1_HABILITA = 1,
            MONITORAMENTO_MON1_URL = 3,
            MONITORAMENTO_MON1_PORTA = 5,
            MONITORAMENTO_MON1_SENHA = 6,
            MONITORAMENTO_MON2_HABILITA = 8,
            MONITORAMENTO_MON2_URL = 10,
            MONITORAMENTO_MON2_PORTA = 12,
            MONITORAMENTO_MON2_SENHA = 13,
            MONITORAMENTO_MODOOP = 15,
            MONITORAMENTO_HAB_RADIO = 17,
            MONITORAMENTO_HAB_GPRS = 20,
            MONITORAMENTO_GPRS_APN = 22,
            MONITORAMENTO_GPRS_USER = 24,
            MONITORAMENTO_GPRS_PWD = 26,
            MONITORAMENTO_JFL1 = 28,
            MONITORAMENTO_JFL2 = 30,
            MONITORAMENTO_GPRS_PIN = 32,
            MONITORAMENTO_SEM_SENHA = 34
        }
    }
}
