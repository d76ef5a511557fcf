/*
 * Serializable wrapper for one car body colour, handed to setColor.
 */
using System;
using UnityEngine;

[Serializable]
public class CarColor
{
    public Color color;
}
