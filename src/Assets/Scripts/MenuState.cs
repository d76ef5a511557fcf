/// <summary>
/// Where the menus stand: level selection or inside a game.
/// </summary>
public enum MenuState
{
    LEVELSELECT,
    INGAME
}
