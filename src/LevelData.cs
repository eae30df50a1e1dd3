/*
 * Inspector-edited settings for one level, plus the star count and lock state that LevelManager
 * overwrites from the player save.
 */
using UnityEngine;

[System.Serializable]
public class LevelData  
{
    public int levelNumber;
    public string sceneName;
    public bool isLoked;
    public int levelTime;

    public GameObject[] LevelObstacles;
    public Transform CarPositionTransform;

    [HideInInspector]
    public int starsCount;

    public int StarAttempts_3;
    public int StarAttempts_2;
    public int StarAttempts_1;
}
