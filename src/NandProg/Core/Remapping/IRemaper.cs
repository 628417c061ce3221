using NAND_Prog.NandProg;
using System.ComponentModel;

namespace NAND_Prog
{
    public interface IRemaper
    {
        void ChangeCheckedBloks(BindingList<Block> badBlocksTable);
        Page ReMap(Page page);
        byte[] PageDataModify(Page page, byte[] data);
    }
}
