using UnityEngine;

public static class DataManager
{
    // Locks each level button above the reached level by making its child 1 (the lock) active.
    public static void OnStart(int reachedLevelNumber)
    {
        foreach (GameObject level in UIManager.instance.Levels)
        {
            int number = int.Parse(level.name.Substring(5));
            level.transform.GetChild(1).gameObject.SetActive(number > reachedLevelNumber);
        }
    }

    // Saves the stars under the level's name. Completing the reached level saves it as the last
    // completed one and unlocks the next; any other level leaves the reached level as it was.
    public static int OnLevelComplete(int reachedLevelNumber, string levelName, int stars)
    {
        PlayerPrefs.SetInt(levelName, stars);
        int number = int.Parse(levelName.Substring(5));
        if (number != reachedLevelNumber)
        {
            return reachedLevelNumber;
        }
        PlayerPrefs.SetInt("LevelCompleted", number);
        OnStart(number + 1);
        return number + 1;
    }
}
