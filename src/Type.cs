/*
 * Enumerations for the top-level screen flow, the phases within a level, and the kinds of
 * asteroid, which decide the sprite, collision size and pull strength.
 */
namespace Starcrossed
{
    public enum GameState
    {
        SplashScreen,
        InGame,
        ResumeGamePlay,
        Paused,
        Exit,
        Menu,
        LevelSelect,
        ProtoPlayGameEnd
    }
    public enum InGameState
    {
        GameStart,
        HowToPlay,
        GamePlay,
        GameEndSuccess,
        GameEndFailure
    }
    public enum AsteroidType
    {
        Normal,
        Home,
        BitCold,
        Cold,
        BitHot,
        Hot,
        Exploding,
        Safe,
        BlackHole,
        Start,
        Mud
    }
}
