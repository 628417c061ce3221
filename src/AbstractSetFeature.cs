/*
 * An empty abstract Operation subtype; its protected constructor allows only derived classes.
 */
namespace NAND_Prog
{
    public abstract class AbstractSetFeature : Operation
    {
        protected AbstractSetFeature()
        { }
    }
}
