namespace ASCOM.IMG1S2S
{
    /// <summary>
    /// Fast settings shared by the driver's forms. Camera saves them to the profile on its next
    /// CCDTemperature read while FastSettingChanged is set.
    /// </summary>
    public static class Common
    {
        public static bool FastSettingChanged = false;
        public static byte C_Gain;
        public static byte C_Offset;
        public static byte C_ReadoutSpeed;
    }
}
