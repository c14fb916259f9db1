/*
 * Plain helper class, not a component. It formats a play time in seconds as localized hours and
 * minutes, and it stores the no-ads flag as a string in PlayerPrefs.
 */
using System;
using UnityEngine;

public class ClassOperations {

    public string ConteggioEta(float sec)
    {
        TimeSpan time = TimeSpan.FromSeconds(sec);
       
        // Example: 5400 s has TotalHours 1.5, so the result is 1 plus the hours text, then 30 plus
        // the minutes text. Seconds are dropped, so 59 s shows as 0 minutes.
        if (time.TotalHours >= 1)
        {
            return string.Format("{0}{1} {2}{3}", (int)time.TotalHours, LocalizationService.Instance.GetTextByKey("hours"), time.Minutes, LocalizationService.Instance.GetTextByKey("minutes"));
        }
        else
        {
            return string.Format("{0}{1}", time.Minutes, LocalizationService.Instance.GetTextByKey("minutes"));
        }
    }

    public void WriteNoAds()
    {
        PlayerPrefs.SetString("noads", "true");
    }

    public bool ReadNoAds()
    {
        // The first read writes "false" so the key exists. Any stored value other than exactly
        // "true" reads as false.
        if(PlayerPrefs.HasKey("noads") == false)
        {
            PlayerPrefs.SetString("noads", "false");
            return false;
        }
        else
        {
            if (PlayerPrefs.GetString("noads") == "true")
            {
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
