/*
 * Keeps the best star count for each level of each mode, stored as JSON in a file under the
 * persistent data path that is loaded or created when the component is enabled. SetStar records a
 * result, saves the file and reports the running total to a leaderboard when the local user is
 * signed in. The static CurrentMode and CurrentLevel carry the chosen level across scenes:
 * PlayLevel sets them before loading scene 1. GetCurrentMode and GetCurrentLevel work them out
 * from how many levels each list holds. The Hell list counts only toward GetTotalLevels and
 * GetTotalStars.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class StarControl : ManualSingleton<StarControl>
{
    // 1 based Index
    public static int CurrentLevel = -1;
    public static EMode CurrentMode = EMode.Easy;

    /// <summary>
    /// Public so the values can be set in the inspector; StarLockUI reads the lock thresholds.
    /// </summary>
    public int EasyMaxLevel = 30;
    public int NormalMaxLevel = 30;
    public int NormalLockStars = 80;
    public int HardMaxLevel = 30;
    public int HardLockStars = 140;
    public int VeryHardMaxLevel = 30;
    public int VeryHardLockStars = 200;

    private StarData _data;
    private bool _isLoading;
    /// <summary>
    /// -1 means no total has been summed yet.
    /// </summary>
    private int _totalStars = -1;
    private static string SavePath => Path.Combine(Application.persistentDataPath, "Level.dat");

    private void OnEnable()
    {
        // Keeps this object and its loaded data alive across scene loads.
        DontDestroyOnLoad(gameObject);
        if (File.Exists(SavePath))
        {
            _data = LoadData();
        }
        else
        {
            // With no save file, an empty record is written at once, so the file exists from the
            // first run.
            _data = new StarData();
            SaveData();
        }
    }

    public int GetTotalLevels()
    {
        return _data.Easy.Count + _data.Normal.Count + _data.Hard.Count +
            _data.VeryHard.Count + _data.Hell.Count;
    }

    /// <summary>
    /// level is 1-based, and a level only ever keeps its highest star count.
    /// </summary>
    public void SetStar(EMode mode, int level, int star)
    {
        level--;
        // Read before the change so the cached total gains only this call's increase; an equal or
        // lower star count adds 0.
        int before = GetTotalStar(mode);
        switch (mode)
        {
            case EMode.Easy:
                // An index at or past the end appends to the list: with 2 Easy entries, level 3 or
                // level 5 both land at index 2.
                if (level < _data.Easy.Count)
                {
                    if (star > _data.Easy[level])
                        _data.Easy[level] = star;
                }
                else _data.Easy.Add(star);
                break;

            case EMode.Normal:
                if (level < _data.Normal.Count)
                {
                    if (star > _data.Normal[level])
                        _data.Normal[level] = star;
                }
                else _data.Normal.Add(star);
                break;
            case EMode.Hard:
                if (level < _data.Hard.Count)
                {
                    if (star > _data.Hard[level])
                        _data.Hard[level] = star;
                }
                else _data.Hard.Add(star);
                break;
            case EMode.VeryHard:
                if (level < _data.VeryHard.Count)
                {
                    if (star > _data.VeryHard[level])
                        _data.VeryHard[level] = star;
                }
                else _data.VeryHard.Add(star);
                break;
            default:
                break;
        }

        // The file is saved on every call, even when no value changed.
        SaveData();

        // The first call sums every mode. Later calls add what this mode gained to the cached
        // total instead of summing again.
        if (_totalStars < 0) _totalStars = GetTotalStars();
        else _totalStars += GetTotalStar(mode) - before;
        // The result of the post is ignored by the empty callback.
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(_totalStars, "LEADERBOARD_ID_PLACEHOLDER", (bool postSuccess) => { });
        }
    }

    /// <summary>
    /// The statics set here survive the scene load, so the level scene can read them.
    /// </summary>
    public void PlayLevel(EMode mode, int level)
    {
        CurrentMode = mode;
        CurrentLevel = level;
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }

    public void PlayCurrentLevel()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }

    /// <summary>
    /// ToArray hands out copies, so callers can't change the stored lists; Hell and other modes
    /// give an empty array.
    /// </summary>
    public int[] GetStars(EMode mode)
    {
        switch (mode)
        {
            case EMode.Easy:
                return _data.Easy.ToArray();
            case EMode.Normal:
                return _data.Normal.ToArray();
            case EMode.Hard:
                return _data.Hard.ToArray();
            case EMode.VeryHard:
                return _data.VeryHard.ToArray();
            default:
                return new int[0];
        }
    }

    /// <summary>
    /// Also overwrites the cached total that SetStar keeps.
    /// </summary>
    public int GetTotalStars()
    {
        _totalStars = 0;
        for (int i = 0; i < _data.Easy.Count; i++)
        {
            _totalStars += _data.Easy[i];
        }
        for (int i = 0; i < _data.Normal.Count; i++)
        {
            _totalStars += _data.Normal[i];
        }
        for (int i = 0; i < _data.Hard.Count; i++)
        {
            _totalStars += _data.Hard[i];
        }
        for (int i = 0; i < _data.VeryHard.Count; i++)
        {
            _totalStars += _data.VeryHard[i];
        }
        for (int i = 0; i < _data.Hell.Count; i++)
        {
            _totalStars += _data.Hell[i];
        }
        return _totalStars;
    }

    /// <summary>
    /// Picks the hardest mode that has any recorded level: 30 Easy, 4 Normal and 0 Hard entries
    /// gives Normal.
    /// </summary>
    public EMode GetCurrentMode()
    {
        if (_data.VeryHard.Count > 0)
            CurrentMode = EMode.VeryHard;
        else if (_data.Hard.Count > 0)
            CurrentMode = EMode.Hard;
        else if (_data.Normal.Count > 0)
            CurrentMode = EMode.Normal;
        else CurrentMode = EMode.Easy;
        return CurrentMode;
    }

    /// <summary>
    /// The entry count equals the 1-based number of the last recorded level, so 4 Normal entries
    /// gives 4; any other mode leaves CurrentLevel unchanged.
    /// </summary>
    public int GetCurrentLevel()
    {
        switch (CurrentMode)
        {
            case EMode.Easy:
                CurrentLevel = _data.Easy.Count;
                break;
            case EMode.Normal:
                CurrentLevel = _data.Normal.Count;
                break;
            case EMode.Hard:
                CurrentLevel = _data.Hard.Count;
                break;
            case EMode.VeryHard:
                CurrentLevel = _data.VeryHard.Count;
                break;
            default:
                break;
        }

        return CurrentLevel;
    }

    /// <summary>
    /// Used by SetStar for the change in total; Hell and other modes give 0.
    /// </summary>
    private int GetTotalStar(EMode mode)
    {
        int result = 0;
        switch (mode)
        {
            case EMode.Easy:
                for (int i = 0; i < _data.Easy.Count; i++)
                {
                    result += _data.Easy[i];
                }
                break;
            case EMode.Normal:
                for (int i = 0; i < _data.Normal.Count; i++)
                {
                    result += _data.Normal[i];
                }
                break;
            case EMode.Hard:
                for (int i = 0; i < _data.Hard.Count; i++)
                {
                    result += _data.Hard[i];
                }
                break;
            case EMode.VeryHard:
                for (int i = 0; i < _data.VeryHard.Count; i++)
                {
                    result += _data.VeryHard[i];
                }
                break;
        }
        return result;
    }

    private StarData LoadData()
    {
        StarData result;
        try
        {
            // Malformed JSON throws ArgumentException; that case and a null result both fall back
            // to an empty record.
            result = JsonUtility.FromJson<StarData>(File.ReadAllText(SavePath));
        }
        catch (System.ArgumentException)
        {
            result = null;
        }

        return result ?? new StarData();
    }

    private void SaveData()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(_data));
    }
}
