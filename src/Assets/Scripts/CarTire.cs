/*
 * Tire choice passed to setTires, identified by a folder string.
 */
using System;

[Serializable]
public class CarTire
{
    public string folder;
}
