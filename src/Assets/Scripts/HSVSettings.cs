/*
 * Serializable type that declares no members of its own.
 */
using System;

[Serializable]
public class HSVSettings
{
}
