/// <summary>
/// Top-level game phases; StartGame enters HOMETURN and EndTurn alternates the two turns.
/// </summary>
public enum PlayStates
{
    SPLASH,
    MENU,
    SETUP,
    HOMETURN,
    AWAYTURN,
    HALFTIME,
    GAMEOVER
}
