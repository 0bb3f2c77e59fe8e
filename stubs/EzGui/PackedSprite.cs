// Stand-in for the sprite package's packed-atlas sprite (PackedSprite); all behaviour is inherited.
public class PackedSprite : AutoSpriteBase
{
}
