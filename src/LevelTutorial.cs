/*
 * Tutorial version of Level. Start shows the first step and guides the first route to _posRoute1.
 * Place accepts only a drop on that cell while at step 0 and resets every other drop. Star
 * countdown and the one-argument Guide are turned off.
 */
using UnityEngine;

public class LevelTutorial : Level
{
    #region Privates

    [SerializeField]
    Vector2 _posRoute1 = new Vector2(-2, 3);
    [SerializeField]
    Vector2 _posRoute2 = new Vector2(2, -1);
    [SerializeField]
    Vector2 _posRoute3 = new Vector2(1, -1);
    [SerializeField]
    GameObject _step1;
    [SerializeField]
    GameObject _step2;
    [SerializeField]
    GameObject _step3;

    int _currentStep;

    #endregion

    #region Events

    protected override void Start()
    {
        base.Start();
        _step1.SetActive(true);
        // Casting to int truncates the serialized coordinates before they go to the base Guide
        // overload.
        Guide(_routes[0], (int)_posRoute1.x, (int)_posRoute1.y);
    }

    #endregion

    #region Actions

    public override void Place(Routes routes)
    {
        Vector2 p = routes.transform.position;
        // Rounds to the nearest cell, so (-2.04, 2.97) becomes (-2, 3), which matches the default
        // _posRoute1.
        int x = Mathf.RoundToInt(p.x);
        int y = Mathf.RoundToInt(p.y);

        // After the first success _currentStep is 1, so every later drop is reset.
        if (_currentStep == 0 && x == (int)_posRoute1.x && y == (int)_posRoute1.y)
        {
            _currentStep++;
            // Route 0 is deactivated before the base placement runs.
            _routes[0].IsActive = false;
            _step1.SetActive(false);
            base.Place(routes);

            Analytics.Instance.CompleteTutorial(1);
        }
        else
        {
            routes.Reset();
        }
    }

    /// <summary>
    /// Left empty, so the tutorial runs with no star timer.
    /// </summary>
    public override void StarCountdown()
    {
    }

    public override void Guide(Routes routes)
    {
    }

    #endregion
}
