namespace TORDABEX.DetNov.Resources
{
    /// <summary>
    /// Labels of the panel's record types.
    /// </summary>
    public static class UIMessagesAndLabels
    {
        public const string LIT_expansores = "Expansores";
        public const string LIT_Sirenas = "Sirenas";
        public const string LIT_entradas = "Entradas";
        public const string LIT_Fault = "Relé de fallo";
        public const string LIT_Relay = "Relé de alarma";
        public const string LIT_PCUs = "Fuente de alimentación";
        public const string LIT_zonas = "Zonas";
    }
}
