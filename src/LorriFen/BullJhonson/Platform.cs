/*
 * Target platforms, with Lenght last, where its value 2 equals the number of platforms.
 */
namespace LorriFen.BullJhonson
{
    public enum Platform
    {
        PlayStation,
        PC,
        Lenght
    }
}
