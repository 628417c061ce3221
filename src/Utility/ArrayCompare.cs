/*
 * Tells whether two byte arrays hold the same bytes in the same order; one shared reference counts
 * as equal without reading any bytes.
 */
namespace NAND_Prog.Utility
{
    static class ArrayCompare
    {
        public static bool CompareByFor(byte[] leftArr, byte[] rightArr)
        {
            if (leftArr == rightArr) return true;
            if (leftArr.Length != rightArr.Length) return false;
            for (int i = 0; i < leftArr.Length; i++)
            {
                if (leftArr[i] != rightArr[i]) return false;
            }
            return true;
        }
    }
}
