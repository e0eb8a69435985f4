/*
 * Counts game launches across sessions in PlayerPrefs and exposes that count, plus an in-memory
 * process count, through a static Instance that Awake sets.
 */
using UnityEngine;

public class ProjectInformation : MonoBehaviour
{
    public static ProjectInformation Instance;

    private int countOfOpenGame;
    private int countOfGameProcesses;


  public int GetCountOfOpenGame()
  {
     return   countOfOpenGame;
  }

  public int GetCountOfGameProcesses()
  {
      return countOfGameProcesses;
  }

  public void SetCountOfGameProcesses (int value)
  {
    countOfGameProcesses = value;
  }


    public void Awake()
    {
        Instance = this;

        // The first launch stores 1; each later launch reads the stored value, adds one and writes
        // it back, so a stored 3 becomes 4.
        if (!PlayerPrefs.HasKey("countOfOpenGame"))
        {
            countOfOpenGame = 1;
            PlayerPrefs.SetInt("countOfOpenGame", countOfOpenGame);
        }
        else
        {
            countOfOpenGame = PlayerPrefs.GetInt("countOfOpenGame");
            countOfOpenGame += 1;
            PlayerPrefs.SetInt("countOfOpenGame", countOfOpenGame);
        }
    }
}
