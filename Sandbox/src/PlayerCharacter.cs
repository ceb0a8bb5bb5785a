/// <summary>
/// The player's character as the wardrobe sees it: DefaultBodyPartsType is the "none" entry of an
/// optional part (glasses, hat, earring), index 1 in the body-part catalogue, which has no image.
/// </summary>
public static class PlayerCharacter
{
    public const short DefaultBodyPartsType = 1;
}
