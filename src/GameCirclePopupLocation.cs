/*
 * Six popup anchor positions, three along the bottom and three along the top.
 */
using UnityEngine;


public enum GameCirclePopupLocation
{
    BOTTOM_LEFT,
    BOTTOM_CENTER,
    BOTTOM_RIGHT,
    TOP_LEFT,
    TOP_CENTER,
    TOP_RIGHT,
}
