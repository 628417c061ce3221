/*
 * Numbered error codes, with NoErr at zero and E0001 to E0008 following.
 */
namespace NAND_Prog
{
    public enum Error
    {
        NoErr = 0,
        E0001 = 1,
        E0002 = 2,
        E0003 = 3,
        E0004 = 4,
        E0005 = 5,
        E0006 = 6,
        E0007 = 7,
        E0008 = 8
    }
}
