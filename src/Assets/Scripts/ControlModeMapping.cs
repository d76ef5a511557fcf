/*
 * Ties one control and acceleration mode pair to its UI root, gas and brake images and slow-motion
 * widgets; slowMotionFGImage is hidden from the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ControlModeMapping
{
    public ControlMode controlMode;
    public AccelerationMode accelerationMode;
    public GameObject rootGO;
    public Image gasSprite;
    public Image brakeSprite;
    public GameObject slowMotionBGGO;
    public GameObject slowMotionFGGO;
    public GameObject slowMotionClickArea;
    [HideInInspector]
    public Image slowMotionFGImage;
}
