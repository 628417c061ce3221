/*
 * Declares operations that take a block list, map a page, and transform page data.
 */
using System.ComponentModel;

namespace NAND_Prog
{
    public interface IRemapper
    {
        void ChangeCheckedBloks(BindingList<Block> badBlocksTable);
        Page ReMap(Page page);
        byte[] PageDataModify(Page page, byte[] data);
    }
}
