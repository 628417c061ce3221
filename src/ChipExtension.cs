/*
 * Empty type that ChipPrototype imports as MEF chip extensions.
 */
namespace NAND_Prog
{
    public class ChipExtension
    {
        public ChipExtension()
        {
        }              
    }
}
