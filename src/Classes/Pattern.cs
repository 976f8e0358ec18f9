/*
 * Enumerations for cell animation state, each layer's flash shape, and the input-driven display
 * mode; MainClass casts integers into the last two, so their member order matters.
 */
namespace TrixPlayer.Classes
{
    public enum CellStatus
    {
        Idle,
        WaitingToFlash,
        Flashing,
        Fading
    }

    public enum PlayPattern
    {
        Plus,
        PlusExplode,
        Diamond,
        DiamondExplode,
        Circle
    }

    public enum PlayerDisplayMode
    {
        Playing,
        PatternSelect,
        F1,
        F2,
        F3,
        F4,
        F5
    }
}
