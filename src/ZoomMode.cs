/*
 * Three zoom levels, numbered Full 0, Medium 1 and Half 2.
 */
namespace Grand_Class_Melee
{
    public enum ZoomMode
    {
        Full,
        Medium,
        Half,
    }
}
