using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Saver
{
    public static DataController dataController; //источник обновления данных

    public static ObscuredInt[] boostPrice = new ObscuredInt[] { 250, 320, 420, 500 };
    public static ObscuredInt[] boostLevelUpStartPrice = new ObscuredInt[] { 550, 700, 950, 1100 };
    public static ObscuredInt[,] boostLevelUpPriceMatrix = new ObscuredInt[,]
    {
        {550,700,950,1100},
        {800,1000,1400,1600},
        {1200,1500,2100,2400},
        {1800,2300,3100,3600},
        {2700,3400,4700,5400},
        {4000,5100,7000,8100},
        {6000,7700,10500,12200},
        {0,0,0,0}
    };
    public static ObscuredFloat[,] boostLevelMatrix = new ObscuredFloat[,]
    {
        {1f,5f,4f,3f},
        {1.14f,5.43f,4.57f,3.43f},
        {1.29f,5.86f,5.14f,3.86f},
        {1.43f,6.29f,5.71f,4.29f},
        {1.57f,6.71f,6.29f,4.71f},
        {1.71f,7.14f,6.86f,5.14f},
        {1.86f,7.57f,7.43f,5.57f},
        {2f,8f,8f,6f}
    };
    public static ObscuredInt[] openBoost = new ObscuredInt[] { 0, 8, 12, 16, 4 };
    public static ObscuredFloat shockTime = 2.5f;
    public static ObscuredFloat shockIncrease = 0.1f;
    public static ObscuredFloat zaglotTime = 3;
    public static ObscuredFloat zaglotDecrease = 0.5f;
    public static ObscuredFloat zaglotMinTime = 0.5f;
    public static ObscuredInt zaglotCountTap = 5;
    public static ObscuredFloat playerEnergyInc = 0.1f;
    public static ObscuredFloat playerForceJump = 20f;
    public static ObscuredFloat timeGodeModeAfterRespawn = 3;
    public static ObscuredFloat heinzTime = 12f;
    public static ObscuredInt playerEnergyIncHeinzKoeff = 3;
    public static ObscuredInt timeAfterFinish = 2;
    public static ObscuredInt timeBeforeStart = 2;


    //состояние главного меню
    public static int activeMenuCanvas = 0;
    public static int activeMainPanel = 0;

    //текущий уровень
    public static int currentLevel = -1;
    public static bool isBoss = false;

    //буст
    public static int babah
    {
        get
        {
            return ObscuredPrefs.GetInt("babah", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("babah", value);
            dataController.babahChange(value);
        }
    }
    
    public static int steroid
    {
        get
        {
            return ObscuredPrefs.GetInt("steroid", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("steroid", value);
            dataController.steroidChange(value);
        }
    }
    
    public static int net
    {
        get
        {
            return ObscuredPrefs.GetInt("net", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("net", value);
            dataController.netChange(value);
        }
    }
    public static int godeMode
    {
        get
        {
            return ObscuredPrefs.GetInt("godMode", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("godMode", value);
            dataController.godModeChange(value);
        }
    }
    public static int heinz
    {
        get
        {
            return ObscuredPrefs.GetInt("heinz", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("heinz", value);
            dataController.heinzChange(value);
        }
    }

    public static int health
    {
        get
        {
            return ObscuredPrefs.GetInt("health", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("health", value);
            dataController.HealthChange(value);
        }
    }

    public static int money
    {
        get
        {
            return ObscuredPrefs.GetInt("money", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("money", value);
            dataController.moneyChange(value);
        }
    }

    public static int getBoostCount(int i
        /* 0 - babah
         * 1 - steroid
         * 2 - godmode
         * 3 - net 
         * 4 - heinz */)
    {
        switch (i)
        {
            case 0:
                return babah;
            case 1:
                return steroid;
            case 2:
                return godeMode;
            case 3:
                return net;
            case 4:
                return heinz;
            default:
                Debug.Log("getBoostCount error");
                return -1;
        }
    }


    //HEARTS
    public static float hearts
    {
        get
        {
            return ObscuredPrefs.GetFloat("hearts");
        }
        private set
        {
            if (Mathf.Abs(hearts - 1f) < 0.1 && Mathf.Abs(value - 0.8f) < 0.1)
            {
                AddHeartsCooldown.updateLastTime();
            }
            ObscuredPrefs.SetFloat("hearts", value);
            dataController.heartsChange(value);
        }
    }

    public static void incHearts()
    {
        hearts = Mathf.Clamp(hearts + 0.2f, hearts, 1f);
    }

    public static void decHearts()
    {
        hearts = Mathf.Clamp(hearts - 0.2f, 0f, hearts);
    }

    public static void fullHearts()
    {
        hearts = 1f;
    }

    //ВРЕМЯ генерации сердец
    public static System.DateTime lastTimeStartGenHearts
    {
        get
        {
            return new System.DateTime(ObscuredPrefs.GetInt("Year", 1), ObscuredPrefs.GetInt("Month", 1), ObscuredPrefs.GetInt("Day", 1),
            ObscuredPrefs.GetInt("Hour", 0), ObscuredPrefs.GetInt("Minute", 0), ObscuredPrefs.GetInt("Second", 0));
        }
        set
        {
            ObscuredPrefs.SetInt("Year", value.Year);
            ObscuredPrefs.SetInt("Month", value.Month);
            ObscuredPrefs.SetInt("Day", value.Day);
            ObscuredPrefs.SetInt("Hour", value.Hour);
            ObscuredPrefs.SetInt("Minute", value.Minute);
            ObscuredPrefs.SetInt("Second", value.Second);
        }
    }

    public static System.DateTime lastTimeCooldown
    {
        get
        {
            return new System.DateTime(ObscuredPrefs.GetInt("YearCooldown", 1), ObscuredPrefs.GetInt("MonthCooldown", 1), ObscuredPrefs.GetInt("DayCooldown", 1),
            ObscuredPrefs.GetInt("HourCooldown", 0), ObscuredPrefs.GetInt("MinuteCooldown", 0), ObscuredPrefs.GetInt("SecondCooldown", 0));
        }
        set
        {
            ObscuredPrefs.SetInt("YearCooldown", value.Year);
            ObscuredPrefs.SetInt("MonthCooldown", value.Month);
            ObscuredPrefs.SetInt("DayCooldown", value.Day);
            ObscuredPrefs.SetInt("HourCooldown", value.Hour);
            ObscuredPrefs.SetInt("MinuteCooldown", value.Minute);
            ObscuredPrefs.SetInt("SecondCooldown", value.Second);
        }
    }

    public static int score
    {
        get
        {
            return ObscuredPrefs.GetInt("score", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("score", value);
        }
    }

    public static int isTutorEnd
    {
        get
        {
            return ObscuredPrefs.GetInt("isTutorEnd", -1);
        }
        set
        {
            ObscuredPrefs.SetInt("isTutorEnd", value);
        }
    }

    //TUTOR
    static int tutorBabah
    {
        get
        {
            return ObscuredPrefs.GetInt("tutorBabah", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("tutorBabah", value);
        }
    }
    static int tutorSteroid
    {
        get
        {
            return ObscuredPrefs.GetInt("tutorSteroid", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("tutorSteroid", value);
        }
    }
    static int tutorGodeMode
    {
        get
        {
            return ObscuredPrefs.GetInt("tutorGodeMode", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("tutorGodeMode", value);
        }
    }

    static int tutorNet
    {
        get
        {
            return ObscuredPrefs.GetInt("tutorNet", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("tutorNet", value);
        }
    }

    static int tutorHeinz
    {
        get
        {
            return ObscuredPrefs.GetInt("tutorHeinz", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("tutorHeinz", value);
        }
    }

    public static bool tutorBoost(int i
        /*0 - Babah
         * 1- Steroid
         * 2- Godemode
         * 3- net
         * 4- heinz*/)
    {
        switch (i)
        {
            case 0:
                return tutorBabah==1;
            case 1:
                return tutorSteroid == 1;
            case 2:
                return tutorGodeMode == 1;
            case 3:
                return tutorNet == 1;
            case 4:
                return tutorHeinz == 1;
            default:
                Debug.Log("tutorBoost error");
                return true;
        }
    }
    public static void tutorBoost(int i, bool value/*true - закончился, false - нет*/)
    {
        switch (i)
        {
            case 0:
                tutorBabah = value ? 1 : 0;
                break;
            case 1:
                tutorSteroid = value ? 1 : 0;
                break;
            case 2:
                tutorGodeMode = value ? 1 : 0;
                break;
            case 3:
                tutorNet = value ? 1 : 0;
                break;
            case 4:
                tutorHeinz = value ? 1 : 0;
                break;
            default:
                Debug.Log("tutorBoost error");
                break;
        }
    }

    public static int isHealthTutor
    {
        get
        {
            return ObscuredPrefs.GetInt("isHealthTutor", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("isHealthTutor", value);
        }
    }

    public static int isShopTutor
    {
        get
        {
            return ObscuredPrefs.GetInt("isShopTutor", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("isShopTutor", value);
        }
    }
    
    //heart
    public static ObscuredBool isNeedDecreaseHeart
    {
        get
        {
            return ObscuredPrefs.GetBool("isNeedDecreaseHeart", false);
        }
        set
        {
            ObscuredPrefs.SetBool("isNeedDecreaseHeart", value);
            dataController.changeHeartsImg(value);
        }
    }

    //Settings
    public static bool isEffect
    {
        get
        {
            return ObscuredPrefs.GetInt("isSound", 0) == 1;
        }
        set
        {
            ObscuredPrefs.SetInt("isSound", (value ? 1 : 0));
            SoundManager.instance.turnEffect(!value);
        }
    }

    public static bool isVibration
    {
        get
        {
            return ObscuredPrefs.GetInt("isVibration", 0) == 1;
        }
        set
        {
            ObscuredPrefs.SetInt("isVibration", (value ? 1 : 0));
        }
    }

    public static bool isMusic
    {
        get
        {
            return ObscuredPrefs.GetInt("isMusic", 0) == 1;
        }
        set
        {
            ObscuredPrefs.SetInt("isMusic", (value ? 1 : 0));
            SoundManager soundManager = SoundManager.instance;
            if(SceneManager.GetActiveScene().name == "MainScene")
            {
                if (isBoss)
                {
                    soundManager.musicSource.clip = soundManager.defoldBoss;
                }
                else
                {
                    soundManager.musicSource.clip = soundManager.defoldLevel;
                }
            }
            else
            {
                soundManager.musicSource.clip = soundManager.defoldMenu;
            }
            soundManager.turnMusic(!value);
        }
    }

    public static bool isEvets
    {
        get
        {
            return ObscuredPrefs.GetInt("isEvets", 0) == 1;
        }
        set
        {
            ObscuredPrefs.SetInt("isEvets", (value ? 1 : 0));
        }
    }

    public static bool getSettings(int i /* 0 - Effect
                                           * 1 - Music
                                           * 2 - Vibration
                                           * 3 - IsEvets */)
    {
        switch(i)
        {
            case 0:
                return isEffect;

            case 1:
                return isMusic;

            case 2:
                return isVibration;

            case 3:
                return isEvets;

            default:
                Debug.Log("Settings error");
                return false;
        }
    }

    public static void setSettings(int i, bool value /* 0 - Effect
                                                      * 1 - Music
                                                      * 2 - Vibration
                                                      * 3 - IsEvets */)
    {
        switch (i)
        {
            case 0:
                isEffect = value;
                break;

            case 1:
                isMusic = value;
                break;

            case 2:
                isVibration = value;
                break;

            case 3:
                isEvets = value;
                break;

            default:
                Debug.Log("SetSettings error");
                break;
        }
    }

    public static float musicVolume
    {
        get
        {
            return ObscuredPrefs.GetFloat("musicVolume", 0.5f);
        }
        set
        {
            ObscuredPrefs.SetFloat("musicVolume", value);
            SoundManager.instance.volumeChange();
        }
    }

    public static float effectVolume
    {
        get
        {
            return ObscuredPrefs.GetFloat("effectVolume", 1f);
        }
        set
        {
            ObscuredPrefs.SetFloat("effectVolume", value);
            SoundManager.instance.volumeChange();
        }
    }

    public static string defoldLanguage
    {
        set
        {
            ObscuredPrefs.SetString("defoldLanguage", value);
        }
        get
        {
            return ObscuredPrefs.GetString("defoldLanguage", string.Empty);
        }
    }


    public static ObscuredInt repeatedDie
    {
        get
        {
            return ObscuredPrefs.GetInt("repeatedDie", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("repeatedDie", value);
        }
    }
    public static ObscuredInt repeatedWin
    {
        get
        {
            return ObscuredPrefs.GetInt("repeatedWin", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("repeatedWin", value);
        }
    }

    public static ObscuredString version
    {
        get
        {
            return ObscuredPrefs.GetString("version", string.Empty);
        }
        set
        {
            ObscuredPrefs.SetString("version", value);
        }
    }

    public static ObscuredBool isDailyActive
    {
        get
        {
            return ObscuredPrefs.GetBool("isDailyActive", false);
        }
        set
        {
            ObscuredPrefs.SetBool("isDailyActive", value);
        }
    }


    public static int progressCount
    {
        get
        {
            return ObscuredPrefs.GetInt("progressCount", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("progressCount", value);
        }
    }

    public static int bossCountOpened
    {
        get
        {
            return ObscuredPrefs.GetInt("bossCountOpened", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("bossCountOpened", value);
        }
    }

    public static int bossCountKilled
    {
        get
        {
            return ObscuredPrefs.GetInt("bossCountKilled", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("bossCountKilled", value);
        }
    }

    //UpgradeBoost
    private static int babahProgressIntLevel
    {
        get
        {
            return ObscuredPrefs.GetInt("babahProgressIntLevel", -1);
        }
        set
        {
            ObscuredPrefs.SetInt("babahProgressIntLevel", value);
        }
    }

    private static int steroidProgressIntLevel
    {
        get
        {
            return ObscuredPrefs.GetInt("steroidProgressIntLevel", -1);
        }
        set
        {
            ObscuredPrefs.SetInt("steroidProgressIntLevel", value);
        }
    }

    private static int godModeProgressIntLevel
    {
        get
        {
            return ObscuredPrefs.GetInt("godModeProgressIntLevel", -1);
        }
        set
        {
            ObscuredPrefs.SetInt("godModeProgressIntLevel", value);
        }
    }

    private static int netProgressIntLevel
    {
        get
        {
            return ObscuredPrefs.GetInt("netProgressIntLevel", -1);
        }
        set
        {
            ObscuredPrefs.SetInt("netProgressIntLevel", value);
        }
    }

    public static float lastWiKiContentPosition
    {
        get
        {
            return ObscuredPrefs.GetFloat("lastWiKiContentPosition", 0f);
        }
        set
        {
            ObscuredPrefs.SetFloat("lastWiKiContentPosition", value);
        }
    }

    public static ObscuredInt newLabelCount
    {
        get
        {
            return ObscuredPrefs.GetInt("newLabelCount", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("newLabelCount", value);
        }
    }

    public static ObscuredBool isRated
    {
        get
        {
            return ObscuredPrefs.GetBool("isRated", false);
        }
        set
        {
            ObscuredPrefs.SetBool("isRated", value);
        }
    }
    public static ObscuredInt mapOpenCount
    {
        get
        {
            return ObscuredPrefs.GetInt("mapOpenCount", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("mapOpenCount", value);
        }
    }


    public static ObscuredFloat playerSpendEnergeJump
    {
        get
        {
            return 0.2f;
        }
    }

    public static void boostProgressIntValue(int i
        /*  0- Babah
         *  1- Steroid
         *  2- Godemode
         *  3- Net */, int value)
    {
        switch (i)
        {
            case 0:
                babahProgressIntLevel = value;
                break;
            case 1:
                steroidProgressIntLevel = value;
                break;
            case 2:
                godModeProgressIntLevel = value;
                break;
            case 3:
                netProgressIntLevel = value;
                break;
            default:
                Debug.Log("ProgressIntLevel error");
                break;
        }
    }
    public static int boostProgressIntValue(int i
        /*  0- Babah
         *  1- Steroid
         *  2- Godemode
         *  3- Net
         *  
         *  4 - default value */)
    {
        switch (i)
        {
            case 0:
                return babahProgressIntLevel;
            case 1:
                return steroidProgressIntLevel;
            case 2:
                return godModeProgressIntLevel;
            case 3:
                return netProgressIntLevel;
            case 4:
                return -1;
            default:
                Debug.LogError("ProgressIntLevel error");
                return -1;
        }
    }

    //DataBase
    public static void downloadAll()
    {
        hearts = ObscuredPrefs.GetFloat("hearts", 1f);
        babah = ObscuredPrefs.GetInt("babah", 0);
        steroid = ObscuredPrefs.GetInt("steroid", 0);
        net = ObscuredPrefs.GetInt("net", 0);
        godeMode = ObscuredPrefs.GetInt("godMode", 0);
        heinz = ObscuredPrefs.GetInt("heinz", 0);
        health = ObscuredPrefs.GetInt("health", 2);
        money = ObscuredPrefs.GetInt("money", 1000);

        bossCountOpened = ObscuredPrefs.GetInt("bossCountOpened", 0);
        progressCount = ObscuredPrefs.GetInt("progressCount", 0);
        bossCountKilled = ObscuredPrefs.GetInt("bossCountKilled", 0);

        babahProgressIntLevel = ObscuredPrefs.GetInt("babahProgressIntLevel", -1);
        steroidProgressIntLevel = ObscuredPrefs.GetInt("steroidProgressIntLevel", -1);
        godModeProgressIntLevel = ObscuredPrefs.GetInt("godModeProgressIntLevel", -1);
        netProgressIntLevel = ObscuredPrefs.GetInt("netProgressIntLevel", -1);

        isNeedDecreaseHeart = ObscuredPrefs.GetBool("isNeedDecreaseHeart", false);
    }

    public static void deleteAll()
    {
        ObscuredPrefs.DeleteAll();
        PlayerPrefs.DeleteAll();
    }
}
