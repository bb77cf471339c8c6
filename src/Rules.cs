/// <summary>
/// How a route spreads from the cell it is dropped on; NodeControl.GetEmptyNode walks each rule of
/// a route in order. Two-word rules go straight first and then turn, e.g. Up_Left runs up and then
/// left from the end of that run; Vertical and Horizontal run both ways.
/// </summary>
public enum Rules
{
    Up,
    Down,
    Right,
    Left,
    Vertical,
    Horizontal,
    Vertical_Right_Left,
    Vertical_Left_Right,
    Horizontal_Up_Down,
    Horizontal_Down_Up,
    Up_Left,
    Up_Right,
    Down_Left,
    Down_Right,
    Left_Up,
    Left_Down,
    Right_Up,
    Right_Down,
    Up_Left_Right,
    Down_Left_Right,
    Right_Up_Down,
    Left_Up_Down
}
