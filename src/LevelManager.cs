/*
 * Holds the level list and the player's progress for the whole session. On start it registers
 * itself as a persistent instance, indexes the inspector levels by number and applies lock and
 * star values from an XML save in the persistent data path. LevelController reads currentLevel to
 * build the scene. On victory it calls CalculateStars, SetupLevelStars and UnlockNextLevel, and
 * the last two rewrite the whole save file. The retry count since the last LoadLevel decides the
 * star rating.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Framework.Utils.Serialization;

/// <summary>
/// One level's saved progress. It is copied out of LevelData on each save and written back onto it
/// on load.
/// </summary>
[System.Serializable]
public class PlayerSave
{
    public int levelNumber;
    public bool isLoked;
    public int starsCount;

    public PlayerSave() { }

    public PlayerSave(LevelData data)
    {
            levelNumber = data.levelNumber;
            isLoked = data.isLoked;
            starsCount = data.starsCount;
    }
}

public class LevelManager : MonoBehaviour 
{
    public static LevelManager instance;
    [HideInInspector]
    public LevelData currentLevel;

    public LevelData[] levelData;
    Dictionary<int,LevelData>  levels;
    string playerDataPath = "/PlayerLevelData";
    /// <summary>
    /// Number of ReloadLevel calls since the last LoadLevel. Fewer retries earn more stars.
    /// </summary>
    int attemptsCount;

    public void Start()
    {
            instance = this;
            DontDestroyOnLoad(this);
            LoadData();
    }

    public void LoadLevel(int levelNumber)
    {
        // A request for the level already in currentLevel is ignored here. Retries go through
        // ReloadLevel, which keeps and increments the attempt count.
        if (levelNumber == currentLevel.levelNumber)
            {
                    return;
            }

            if (levels.ContainsKey(levelNumber) == false)
            {
                    Debug.LogWarning("there is no level with number: " + levelNumber);
                    return;
            }

            attemptsCount = 0;
            currentLevel = levels[levelNumber];
            // Sounds are stopped before the scene switch, because this object survives the load.
            SoundFactory.instance.StopAllSounds();
            Application.LoadLevel(currentLevel.sceneName);
    }

    public void ReloadLevel()
    {
            attemptsCount += 1;
            SoundFactory.instance.StopAllSounds();
            Application.LoadLevel(currentLevel.sceneName);
    }

    public bool HaveNextLevel()
    {
            // Level 0 never has a successor. Otherwise a next level exists when the next number is
            // below the array length. In a five-entry array numbered 0 to 4, level 3 has a next
            // level and level 4 does not.
            if(currentLevel.levelNumber == 0)
            {
                    return false;
            }


            return currentLevel.levelNumber + 1 < levelData.Length;
    }

    public LevelData GetLevelData(int number)
    {
        if (levels.ContainsKey(number) == false)
            {
                    Debug.LogWarning("there is no level with number: " + number);
                    return null;
            }

            return levels[number];
    }

    public List<LevelData> GetAllLevels()
    {
            return new List<LevelData>(levels.Values);
    }

    public void UnlockNextLevel()
    {
        // Completing level 0 unlocks nothing. For other levels, the save is written only when a
        // level numbered one higher exists.
        if(currentLevel.levelNumber == 0)
            {
                    return;    
            }

            if(levels.ContainsKey(currentLevel.levelNumber + 1) == true)
            {
                    levels[currentLevel.levelNumber + 1].isLoked = false;
                    SaveData();
            }
    }

    public void SetupLevelStars(int starsCount)
    {
        // Stars only ever go up. A lower or equal result leaves the save untouched.
        if(currentLevel.starsCount < starsCount)
        {
            currentLevel.starsCount = starsCount;
            SaveData();
            }
    }

    /// <summary>
    /// Thresholds are checked from three stars down, and each needs the attempt count strictly
    /// below it. With StarAttempts_3 = 1, StarAttempts_2 = 3 and StarAttempts_1 = 5, a first try (0
    /// retries) gives 3 stars. Two retries give 2, four give 1, and five or more give 0.
    /// </summary>
    public int CalculateStars()
    {
        if(attemptsCount < currentLevel.StarAttempts_3)
            {
                    return 3;
            }

            if(attemptsCount < currentLevel.StarAttempts_2)
            {
                    return 2;
            }

            if(attemptsCount < currentLevel.StarAttempts_1)
            {
                    return 1;
            }

            return 0;
    }

    void LoadData()
    {
        levels = new Dictionary<int, LevelData>();

        PlayerSave[] source = null;

        List<LevelData> temporalList = new List<LevelData>(); 

        foreach (LevelData temp in levelData)
        {
            temporalList.Add(temp);
        }

        // Level numbers must be unique, because Dictionary.Add throws on a duplicate key.
        foreach (LevelData temp in temporalList)
        {
            levels.Add(temp.levelNumber, temp);
        }

        Debug.Log(Application.persistentDataPath + playerDataPath);
        if (System.IO.File.Exists(Application.persistentDataPath + playerDataPath) == true)
        {
            source = Dumper.LoadObjectFromXML<PlayerSave[]>(Application.persistentDataPath + playerDataPath);
        }
        
        // Without a save file, the inspector values stand. Saved entries whose level number is not
        // in the inspector list are skipped.
        if(source != null)
        {
            foreach(PlayerSave temp in source)
            {
                if(levels.ContainsKey(temp.levelNumber) == true)
                {
                    levels[temp.levelNumber].starsCount = temp.starsCount;
                    levels[temp.levelNumber].isLoked = temp.isLoked;
                }
            }
        }
    }

    /// <summary>
    /// Writes every level, not just the one that changed, so the file always mirrors the whole
    /// dictionary.
    /// </summary>
    void SaveData()
    {
            List<PlayerSave> dataForSave = new List<PlayerSave>();

            foreach(LevelData temp in GetAllLevels())
            {
                dataForSave.Add(new PlayerSave(temp));
            }

            Dumper.SaveObjectToXML<PlayerSave[]>(dataForSave.ToArray(), Application.persistentDataPath + playerDataPath);
    }
}
