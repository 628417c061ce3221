/*
 * Plain value type holding a ver character array and two long values.
 */
namespace NAND_Prog
{
    public struct JPnandFileHeader
    {
        public char[] ver { get; set; }
        public long startOffset { get; set; }
        public long sizeOnePortionData { get; set; }
    }
}
