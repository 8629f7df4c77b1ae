/*
 * Converts the localization manager's current language name to the Languages enum, ignoring case
 * and falling back to English when parsing fails.
 */
using I2.Loc;

public class PlayerData
{
    public static Languages Lanuage
    {
        get
        {
            string culture = LocalizationManager.CurrentLanguage;
            try
            {
                return (Languages)System.Enum.Parse(typeof(Languages), culture, true);
            }
            catch (System.Exception)
            {
                return Languages.English;
            }
        }
        set
        {
            LocalizationManager.CurrentLanguage = value.ToString();
        }
    }
}
