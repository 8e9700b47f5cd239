/*
 * Declares six members numbered 0 to 5 in declared order, so reordering them changes each member's
 * number.
 */
namespace zenviBex
{
    public enum ServiceStart
    {
        Boot,
        System,
        Automatic,
        Manual,
        Disabled,
        Error
    }
}
