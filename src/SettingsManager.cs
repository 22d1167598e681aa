/*
 * Holds game settings behind one shared instance. Audio levels, resolution, language, window mode
 * and markers live in PlayerPrefs and are seeded from row 0 of the settings table when a key is
 * missing; after that the setters write only PlayerPrefs. Perks and tutorial progress are read
 * from and saved to that database row directly, and resetResolution applies the stored size to the
 * screen.
 */
using UnityEngine;
using System;
public class SettingsManager: MonoBehaviour
{
    /// <summary>
    /// Each construction stores itself in mgr, so getI returns the instance from the static
    /// initializer until another one is constructed.
    /// </summary>
    public SettingsManager()
    {
        mgr = this;
    }

    #region settings
    static SettingsManager mgr = new SettingsManager();
    
	public static SettingsManager getI
	{
        get
        {
            return mgr;
        }
	}
    
    /// <summary>
    /// The sound column is copied into PlayerPrefs only on the first read; after that, only the
    /// setter changes the value, and it never writes the database.
    /// </summary>
    public int soundsLevel
    {
        get
        {
            if (!PlayerPrefs.HasKey("settings_sound"))
            {
                DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
                PlayerPrefs.SetInt("settings_sound", Convert.ToInt32(dbData.getDataValue("sound")));
            }
            return PlayerPrefs.GetInt("settings_sound");
        }
        set
        {
            PlayerPrefs.SetInt("settings_sound", value);
        }
    }
    
    public int musicLevel
    {
        get
        {
            if (!PlayerPrefs.HasKey("settings_music"))
            {
                DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
                PlayerPrefs.SetInt("settings_music", Convert.ToInt32(dbData.getDataValue("music")));
            }
            
            return PlayerPrefs.GetInt("settings_music"); 
        }
        set
        {
            PlayerPrefs.SetInt("settings_music", value);
        }
    }

    string _passivePerk;
    /// <summary>
    /// Every get and set goes through the database row; _passivePerk only mirrors the last value
    /// seen.
    /// </summary>
    public string passivePerk
    {
        get
        {   
            DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
            _passivePerk = dbData.getDataValue("passive_perk");
            return _passivePerk;
        }
        set
        {
            DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
            dbData.setDataValue("passive_perk", value);
            DbManager.instance.save(dbData);
            _passivePerk = value;
        }
    }

    string _activePerk;
    public string activePerk
    {
        get
        {
            DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
            _activePerk = dbData.getDataValue("active_perk");
            return _activePerk;
        }
        set
        {
            DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
            dbData.setDataValue("active_perk", value);
            DbManager.instance.save(dbData);
            _activePerk = value;
        }
    }

    public string resolutionWidth
    {
        get
        {   
            if(!PlayerPrefs.HasKey("settings_resol_w"))
            {
                DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
                PlayerPrefs.SetString("settings_resol_w", dbData.getDataValue("resol_w"));
            }
            return PlayerPrefs.GetString("settings_resol_w"); 
        }
        set
        {
            PlayerPrefs.SetString("settings_resol_w", value); 
        }
    }

    public string resolutionHeight
    {
        get
        {   
            if(!PlayerPrefs.HasKey("settings_resol_h"))
            {
                DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
                PlayerPrefs.SetString("settings_resol_h", dbData.getDataValue("resol_h"));
            }
            return PlayerPrefs.GetString("settings_resol_h"); 
        }
        set
        {
            PlayerPrefs.SetString("settings_resol_h", value); 
        }
    }

    public string lang
    {
        get
        {
            if (!PlayerPrefs.HasKey("settings_lang"))
            {
                DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
                PlayerPrefs.SetString("settings_lang", dbData.getDataValue("lang"));
            }
            return PlayerPrefs.GetString("settings_lang");
        }
        set
        {
            PlayerPrefs.SetString("settings_lang", value); 
        }
    }
    
    public bool isWindowed
    {
        get
        {
            if (!PlayerPrefs.HasKey("settings_is_windowed"))
            {
                DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
                PlayerPrefs.SetString("settings_is_windowed", dbData.getDataValue("is_windowed"));
            }
            string prefsStr = PlayerPrefs.GetString("settings_is_windowed");
            // An empty or null stored string reads as false; any other text must be True or False,
            // in any case, for Convert.ToBoolean.
            if (String.IsNullOrEmpty(prefsStr))
            {
                return false;
            }
            return Convert.ToBoolean(prefsStr);
        }
        set
        {
            PlayerPrefs.SetString("settings_is_windowed", value.ToString());
        }
    }    

    public bool markers
    {
        get
        {
            if(!PlayerPrefs.HasKey("settings_markers"))
            {
                DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
                PlayerPrefs.SetString("settings_markers", dbData.getDataValue("markers"));
            }
            // With no empty check here, an empty stored string makes Convert.ToBoolean throw
            // FormatException.
            return Convert.ToBoolean(PlayerPrefs.GetString("settings_markers"));
        }
        set
        {
            PlayerPrefs.SetString("settings_markers", value.ToString());
        }
    }    
    #endregion

    public void resetResolution()
    {
        #region reset resolution
        // A stored width of 0 means no chosen resolution, so the else branch uses the last entry
        // of Screen.resolutions.
        if(getI.resolutionWidth != "0")
        {
            int w = Convert.ToInt32(getI.resolutionWidth);
            int h = Convert.ToInt32(getI.resolutionHeight);
            
            Resolution[] resol = Screen.resolutions;
            int installedresolIdx = -1;
            // Looks for an exact match: a stored 1280 and 720 match only a 1280x720 entry.
            for (int i=0; i<resol.Length;i++)
            {
                if(resol[i].width == w && resol[i].height == h)
                {   
                    installedresolIdx =i;
                    break;
                }
            }
            if(installedresolIdx != -1)
            {
                // Fullscreen is the inverse of isWindowed.
                Screen.SetResolution(w, h, !getI.isWindowed);
            }
            else
            {
                Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length-1].width, 
                                     Screen.resolutions[Screen.resolutions.Length-1].height, 
                                     !getI.isWindowed);
                // If the stored size is not offered, width and height are reset to 0 so later
                // calls go straight to the fallback.
                getI.resolutionWidth  = "0";
                getI.resolutionHeight = "0";
            }
            
            
        }
        else
        {
            Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length-1].width, 
                                 Screen.resolutions[Screen.resolutions.Length-1].height, 
                                 !getI.isWindowed);
        }
        #endregion
    }

    public bool letMeShowTutorial(int tutorialID)
    {
        bool letMe = false;

        DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
        string progressTuts = dbData.getDataValue("tutor_prgrs");
        // tutor_prgrs holds one character per tutorial, and a 0 at tutorialID means not shown yet;
        // an index beyond the string's length throws.
        if (progressTuts[tutorialID] == "0".ToCharArray()[0])
        {
            letMe = true;
        }

        string progressNew = string.Empty;
        // Rebuilds the first four characters with the given slot set to 1: 0100 with ID 2 returns
        // true and saves 0110, and the same call again returns false.
        for (int i = 0; i < 4; i++)
        {
            if (i != tutorialID)
            {
                progressNew += progressTuts[i].ToString();
            }
            else
            {
                progressNew += "1";
            }
        }

        dbData.setDataValue("tutor_prgrs", progressNew);
        DbManager.instance.save(dbData);

        return letMe;
    }

    public void clearTutorialProgress()
    {
        DbObject dbData = ((DbObject)DbManager.instance.fetch("settings")[0]);
        // Marks all four tutorial slots as unshown.
        dbData.setDataValue("tutor_prgrs", "0000");
        DbManager.instance.save(dbData);
    }
}
