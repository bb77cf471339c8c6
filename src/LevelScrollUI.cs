/*
 * Scrolls the level list to a mode's section. MoveTo(mode) forces a layout pass, snaps to the top,
 * and for any mode but Easy tweens the content so that mode's title sits at a fixed offset in the
 * view.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelScrollUI : MonoBehaviour
{
    #region Privates

    [SerializeField]
    ScrollRect _scroll;
    [SerializeField]
    RectTransform _content;
    [SerializeField]
    RectTransform _easyTitle;
    [SerializeField]
    RectTransform _normalTitle;
    [SerializeField]
    RectTransform _hardTitle;
    [SerializeField]
    RectTransform _veryHardTile;

    #endregion

    #region Events

    #endregion

    public void MoveTo(EMode mode)
    {
        // Refreshes the layout so the title positions read below are current.
        Canvas.ForceUpdateCanvases();

        switch (mode)
        {
            case EMode.Easy:
                MoveToTop();       
                break;
            case EMode.Normal:
                MoveToTop();
                MoveTo(_normalTitle.position);
                break;
            case EMode.Hard:
                MoveToTop();
                MoveTo(_hardTitle.position);
                break;
            case EMode.VeryHard:
                MoveToTop();
                MoveTo(_veryHardTile.position);
                break;
        }


   
    
    }

    public void MoveToTop()
    {
        // A normalized y of 1 is the top of a ScrollRect.
        _scroll.normalizedPosition = Vector2.up;
    }

    #region Actions


 

    public void MoveTo(Vector3 postion)
    {
        // Converts the content and title positions into the scroll's local space and takes their
        // difference, so moving the content by this amount brings the title to the scroll's
        // origin.
        var localPos = (Vector2)_scroll.transform.InverseTransformPoint(_content.position) - (Vector2)_scroll.transform.InverseTransformPoint(postion);
        // Then y is lowered by 354 and x is zeroed, so only vertical movement is tweened, over 0.5
        // s.
        localPos.y -= 354;
        localPos.x = 0;
        LeanTween.move(_content, localPos, 0.5f);
    }



    #endregion
}
