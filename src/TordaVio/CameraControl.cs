/*
 * Names mouse buttons and the rotation and pan styles; Left, Right and Middle use 0, 1 and 2, and
 * None is 20.
 */
using UnityEngine;
using Allalor.Game.Data;
using DG.Tweening;
using allalor.conman.facade;
namespace TordaVio
{
    public enum MouseButton
    {
        None = 20,
        Left = 0,
        Middle = 2,
        Right = 1
    }
    public enum RotationControlType { Swipe, TwoTouchRotate, Drag }
    public enum PanControlType { Swipe, Drag }
}
