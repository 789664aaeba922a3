/*
 * Left, right or no lateral input for one player.
 */
namespace Assets.Scripts
{
    public enum Position { NONE, LEFT, RIGHT }
}
