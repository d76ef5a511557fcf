/*
 * Decal choice passed to setDecal, identified by a folder string.
 */
using System;

[Serializable]
public class CarDecal
{
    public string folder;
}
