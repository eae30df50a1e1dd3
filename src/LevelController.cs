/*
 * Runs one level scene. On start it spawns the car and the obstacles of LevelManager's current
 * level, subscribes to CollisionDetector's events and counts down the level time in a coroutine.
 * The level ends at most once, through whichever happens first. If the car stops in the zone,
 * stars are awarded, the next level is unlocked and a victory or final win screen is shown. A
 * collision with a world object, or the timer reaching zero, leads to game over. A levelFinished
 * flag guards every ending, and each ending unsubscribes, so later events are ignored.
 */
using UnityEngine;
using System.Collections;

public delegate void UpdateTimer(int secondsLeft);
public class LevelController : MonoBehaviour 
{
	/// <summary>
	/// Static, so GUI code can listen without holding a reference. On every tick it receives the
	/// remaining time rounded to whole seconds.
	/// </summary>
	public static UpdateTimer updateTimer;
	/// <summary>
	/// Length of one timer tick in seconds. Each loop of levelTimer subtracts this amount and then
	/// waits this long.
	/// </summary>
	float deltatime = 0.5f;
    public GameObject CarPrefab;
    float secondsLeft;
    bool levelFinished;

    void Start()
    {
            PrepareScene();
            Subscribe();

            secondsLeft = LevelManager.instance.currentLevel.levelTime;

            StartCoroutine(levelTimer());

            GUIModule.instance.HideLoadingGUI();
            GUIModule.instance.ShowFullScreenADGUI();
            GUIModule.instance.ShowGameplayGUI();
    }

    void PrepareScene()
    {
            GameObject car = Instantiate(CarPrefab as GameObject) as GameObject;
            car.transform.position = LevelManager.instance.currentLevel.CarPositionTransform.position;
            car.transform.rotation = LevelManager.instance.currentLevel.CarPositionTransform.rotation;

            // Obstacles are parented under a fresh root at the origin. Each one is reset to local
            // zero position, unit scale and no rotation under it.
            GameObject root = new GameObject();
            root.name = "ObstacleRoot";
            root.transform.localPosition = Vector3.zero;
            root.transform.localScale = Vector3.one;
            root.transform.localRotation = Quaternion.Euler(Vector3.zero);

            foreach(GameObject temp in LevelManager.instance.currentLevel.LevelObstacles)
            {
                    GameObject newObstacle = Instantiate(temp as GameObject) as GameObject;
                    newObstacle.transform.parent = root.transform;
                    newObstacle.transform.localPosition = Vector3.zero;
                    newObstacle.transform.localScale = Vector3.one;
                    newObstacle.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
    }

    void Subscribe()
    {
            CollisionDetector.instance.carStoppedInZone += onCarStoppedInZone;
            CollisionDetector.instance.carCollidedWithWorldObject += onCarCollidedWithWorldObject;
    }

    void Unsubscribe()
    {
            CollisionDetector.instance.carStoppedInZone -= onCarStoppedInZone;
            CollisionDetector.instance.carCollidedWithWorldObject -= onCarCollidedWithWorldObject;
    }

    void onCarCollidedWithWorldObject()
    {
            // Both car handlers and the timer share this flag, so only the first ending changes
            // the GUI or the save.
            if(levelFinished == true)
            {
                    return;
            }

            levelFinished = true;
            // Stops the countdown so the timer cannot also report game over after this result.
            StopAllCoroutines();
            Unsubscribe();

            GUIModule.instance.HideGameplayGUI();
            GUIModule.instance.ShowGameoverGUI();
    }

    void onCarStoppedInZone()
    {
            if(levelFinished == true)
            {
                    return;
            }

            levelFinished = true;
            StopAllCoroutines();
            Unsubscribe();

           // The rating depends on LevelManager's retry count. SetupLevelStars saves it only if it
           // beats the stored count for this level.
           int temp = LevelManager.instance.CalculateStars();

            GUIModule.instance.HideGameplayGUI();

            if(LevelManager.instance.HaveNextLevel() == true)
            {
                    GUIModule.instance.ShowVictoryGUI();
            }
            else
            {
                    GUIModule.instance.ShowGameWinGUI();
            }

            LevelManager.instance.SetupLevelStars(temp);
            LevelManager.instance.UnlockNextLevel();
    }

    IEnumerator levelTimer()
    {
        // The time is subtracted before each wait. With levelTime 10, the first broadcast is
        // RoundToInt(9.5), which is 10, and the loop exits after 20 ticks, roughly 10 seconds.
        while(secondsLeft > 0)
        {
                secondsLeft -= deltatime;

                if(updateTimer != null)
                {
                        updateTimer(Mathf.RoundToInt(secondsLeft));
                }

                yield return new WaitForSeconds(deltatime);
        }

        // This runs only when neither car handler ended the level first. A timeout is treated as
        // game over and unsubscribes like the other endings.
        if(levelFinished == false)
        {
                levelFinished = true;
                Unsubscribe();

                GUIModule.instance.HideGameplayGUI();
                GUIModule.instance.ShowGameoverGUI();
        }
    }
}
