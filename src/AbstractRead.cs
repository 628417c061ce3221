/*
 * An empty abstract Operation subtype; ConfigMG.Run finds a status register's read operation by
 * testing for it.
 */
namespace NAND_Prog
{
    public abstract class AbstractRead : Operation
    {
        protected AbstractRead()
        { }
    }
}
