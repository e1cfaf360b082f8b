/*
 * BP and Password read back an empty string when nothing is stored, and each setter writes under
 * the property's own name through CrossSettings.Current. mobileNum has only a setter, so the
 * stored number cannot be read back through this class. ClearData wipes every key in the store,
 * not only these three.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace DordeZo.Helpers
{
    /// <summary>
    /// The stored login: kept by the settings plugin, so it survives a restart until ClearData.
    /// </summary>
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;

        public static string BP
        {
            get => AppSettings.GetValueOrDefault(nameof(BP), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(BP), value);
        }

        public static string Password
        {
            get => AppSettings.GetValueOrDefault(nameof(Password), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(Password), value);
        }

        public static string mobileNum
        {
            set => AppSettings.AddOrUpdateValue(nameof(mobileNum), value);
        }

        public static void ClearData()
        {
            AppSettings.Clear();
        }
    }
}
